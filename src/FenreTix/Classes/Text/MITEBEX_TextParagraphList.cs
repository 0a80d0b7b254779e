using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using System.Runtime.InteropServices;

using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Translations;
using FenreTix.Classes.Services;

namespace FenreTix.Classes.Text
{
	/// <summary>
	/// Xml serializable/deserializable list of text paragraphs.
	/// </summary>
	[ComVisible(true)]
	public sealed class MITEBEX_TextParagraphList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_ITextParagraph>, MITEBEX_ITextParagraphList
	{
		#region public constructors

		/// <summary>
		/// Constructor. Default.
		/// </summary>
		public MITEBEX_TextParagraphList()
			: base()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public MITEBEX_TextParagraphList(MITEBEX_ITextParagraph item)
			: base(item)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public MITEBEX_TextParagraphList(MITEBEX_ITextParagraph[] array)
			: base(array)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public MITEBEX_TextParagraphList(List<MITEBEX_ITextParagraph> list)
			: base(list)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public MITEBEX_TextParagraphList(MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_ITextParagraph> srcList)
			: base(srcList)
		{
		}

		#endregion

		#region public methods

		/// <summary>
		/// Use this methods is you want to add paragraph titles without bodies
		/// </summary>
		public void AddParagraphTitle(string title)
		{
			// The body is the empty string rather than null, so later string work on the paragraph
			// has a value to operate on.
			MITEBEX_TextParagraph par = new MITEBEX_TextParagraph(title, string.Empty);
			base.Add(par);
		}

		/// <summary>
		/// Use this methods is you want to add paragraph bodies without titles
		/// </summary>
		public void AddParagraphBody(string body)
		{
			MITEBEX_TextParagraph par = new MITEBEX_TextParagraph(string.Empty, body);
			base.Add(par);
		}

		/// <summary>
		/// This method allows you to directly add a couple of "title" & "body",
		///  without creating a Paragraph instance yourself.
		/// </summary>
		public void Add(string title, string body)
		{
			// Duplicates and nulls are refused by this list's own rules below, so adding the same
			// title and body twice may not produce a second entry, depending on how the base list
			// compares items.
			MITEBEX_TextParagraph par = new MITEBEX_TextParagraph(title, body);
			base.Add(par);
		}

		/// <summary>
		/// The overriden ToString() implementation
		/// </summary>
		public override string ToString()
		{
			return this.ToString(Environment.NewLine);
		}

		/// <summary>
		///  This version of ToString allows to choose the line break to use.
		/// </summary>
		public string ToString(string lineBreak)
		{
			// The break goes only between paragraphs, so two paragraphs give "A" + lineBreak + "B"
			// with no trailing break, and an empty list gives an empty string.
			StringBuilder txt = new StringBuilder();
			for (int i = 0; i < this.Count; i++)
			{
				MITEBEX_ITextParagraph par = this[i];
				if (i > 0)
				{
					txt.Append(lineBreak);
				}
				// Each paragraph also gets the same line break, so its own title and body are
				// joined the same way as the paragraphs.
				txt.Append(par.ToString(lineBreak));
			}
			return txt.ToString();
		}

		/// <summary>
		///  gets the inner element tag name for the serialization, in the form of "textParagraph".
		/// </summary>
		public override string GetInnerElementTagName()
		{
			return "textParagraph";
		}

		/// <summary>
		/// This method removes all the instances of a given string from titles and bodies.
		/// </summary>
		public int RemoveString(string txt)
		{
			// Null or empty input returns 0 without visiting the paragraphs; removing an empty
			// string has no meaning.
			if (string.IsNullOrEmpty(txt))
				return 0;
			int totRemoved = 0;
			// The loop casts every item to MITEBEX_TextParagraph, so any other MITEBEX_ITextParagraph
			// implementation in the list throws InvalidCastException here.
			foreach (MITEBEX_TextParagraph par in this)
				totRemoved += par.RemoveString(txt);
			return totRemoved;
		}

		/// <summary>
		/// This method removes a given placeholder from titles and bodies.
		/// </summary>
		public int RemovePlaceHolder(string placeHolderKey)
		{
			// Same guard as RemoveString: an empty key removes nothing and returns 0.
			if (string.IsNullOrEmpty(placeHolderKey))
				return 0;
			int totRemoved = 0;
			foreach (MITEBEX_TextParagraph par in this)
				totRemoved += par.RemovePlaceHolder(placeHolderKey);
			return totRemoved;
		}

		#endregion

		#region protected & internal methods

		/// <summary>
		/// Implementation of the abstract base method that returns a new instance of a generic item of this list.
		/// </summary>
		protected override MITEBEX_ITextParagraph GetNewItemInstance(XmlNode n)
		{
			// The node is ignored; every item is created empty and then filled from its XML by the
			// base class.
			return new MITEBEX_TextParagraph();
		}

		/// <summary>
		/// Returns false if the class should not accept duplicated items
		/// </summary>
		public override bool AllowDuplicatedItems()
		{
			// Together with AllowNullItems this is read by the base list to decide what Add
			// accepts.
			return false;
		}

		/// <summary>
		/// Distiguishes null items
		/// </summary>
		public override bool AllowNullItems()
		{
			return false;
		}

		/// <summary>
		/// Verifies if the class need to inspect the member properties/type via reflection
		/// to compare items
		/// </summary>
		public override bool CheckItemsValidityByReflectionInspection()
		{
			return false;
		}

		#endregion

		#region MITEBEX_HasTextProperties implementation

		/// <summary>
		/// Returns the total length of all paragraphs text contents
		/// </summary>
		public int GetTextContentLength()
		{
			// The total is recomputed on each call, so it always reflects the current paragraphs;
			// an empty list gives 0.
			int length = 0;
			foreach (MITEBEX_TextParagraph par in this)
				length += par.TextContentLength;
			return length;
		}

		/// <summary>
		/// Returns the total length of all paragraphs text contents
		/// </summary>
		public int TextContentLength
		{
			get { return this.GetTextContentLength(); }
		}

		#endregion

		#region MITEBEX_ApplySubstitutionRules implementation

		/// <summary>
		/// Applies all the substitution rules supplied, in given sequence
		/// </summary>
		public void ApplySubstitutionRules(MITEBEX_ISubstitutionRulesList rules)
		{
			// Rules are applied paragraph by paragraph in list order, each paragraph applying the
			// whole rule list in its given sequence.
			foreach (MITEBEX_ITextParagraph par in this)
				par.ApplySubstitutionRules(rules);
		}

		#endregion

		#region MITEBEX_ITranslatableFromCulture

		/// <summary>
		/// Translate this object from the current culture settings to a destination culture
		/// </summary>
		public void TranslateTo(System.Globalization.CultureInfo sourceCultureInfo, System.Globalization.CultureInfo destinationCultureInfo, string contentType, MITEBEX_ITranslatorService translationService)
		{
			foreach (MITEBEX_ITextParagraph item in this)
				item.TranslateTo(sourceCultureInfo, destinationCultureInfo, contentType, translationService);
		}

		#endregion

		#region public static method

		/// <summary>
		/// This static convenience method creates a Description List given an array
		/// of Xml Element nodes respecting the correct description format or
		/// returns null.
		/// </summary>
		public static MITEBEX_TextParagraphList GetParagraphsList(XmlElement[] description)
		{
			// A null array gives null, not an empty list, while an empty array gives an empty
			// list; callers must tell these apart.
			MITEBEX_TextParagraphList par = null;
			if (description != null)
			{
				par = new MITEBEX_TextParagraphList();
				for (int i = 0; i < description.Length; i++)
				{
					MITEBEX_TextParagraph paragraph = new MITEBEX_TextParagraph();
					// Each element is parsed before being added, so the list's duplicate rule sees
					// the filled paragraph.
					paragraph.FromXmlNode(description[i]);
					par.Add(paragraph);
				}
			}
			return par;
		}
		#endregion
	}
}
