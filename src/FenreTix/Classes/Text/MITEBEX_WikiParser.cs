using System;
using System.Collections.Generic;
using System.Text;

using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;


namespace FenreTix.Classes.Text
{
	/// <summary>
	/// This class converts simple strings in Wiki Format into a collection of paragraph.
	/// </summary>
	/// <example>
	/// Given the folloging source text:
	/// <para>
	/// src = "== List of my Values ||\r\n
	/// Key1 = Value1\r\n
	/// Key2 = Value2\r\n
	/// Key3 = Value3
	/// == Informazioni Aggiuntive ||
	/// Scrivo codice tutto il giorno
	/// ";
	/// </para>
	/// We obtain the following output, after passing the above src to the GetParagraphs methods:
	/// <para>
	/// Finding: ...text data src...
	///    #0 Title --> List of my Values
	///          Body --> Key1 = Value1
	///         Key2 = Value2
	///         Key3 = Value3
	///    #1 Title --> Informazioni Aggiuntive
	///         Body --> Scrivo codice tutto il giorno
	/// </para>
	/// </example>
	[ComVisible(true)]
	public class MITEBEX_WikiParser
	{
		#region members
		/// <summary>
		/// These defaults make a title look like "== Title ||".
		/// </summary>
		private string _titleStartDelimiter = "==";
		private string _titleEndDelimiter = "||";
		#endregion

		#region constructors

		/// <summary>
		/// Default constructor
		/// </summary>
		public MITEBEX_WikiParser()
		{
		}

		/// <summary>
		/// Customized constructor.
		/// </summary>
		public MITEBEX_WikiParser(string titleStartDelimiter, string titleEndDelimiter)
		{
			this._titleStartDelimiter = titleStartDelimiter;
			this._titleEndDelimiter = titleEndDelimiter;
		}

		#endregion

		#region public properties

		/// <summary>
		/// Start delimiter for title paragraphs of the inpupt Wiki text string
		/// </summary>
		public string TitleStartDelimiter
		{
			get { return _titleStartDelimiter; }
			set { _titleStartDelimiter = value; }
		}

		/// <summary>
		/// End delimiter for title paragraphs of the inpupt Wiki text string
		/// </summary>
		public string TitleEndDelimiter
		{
			get { return _titleEndDelimiter; }
			set { _titleEndDelimiter = value; }
		}

		#endregion

		#region public methods
		/// <summary>
		/// This method will convert a list of Paragraphs into a wiki string.
		/// </summary>
		public StringBuilder Wikify(MITEBEX_ITextParagraphList paragraphs)
		{
			StringBuilder sb = new StringBuilder();
			if (paragraphs == null || paragraphs.Count == 0)
				return sb;
			// Each paragraph becomes start delimiter, title, end delimiter and a line break, then
			// the body and a line break, so the output can be read back by GetParagraphs with the
			// same delimiters.
			foreach (MITEBEX_TextParagraph paragraph in paragraphs)
			{
				sb.Append(_titleStartDelimiter);
				sb.Append(paragraph.Title);
				sb.AppendLine(_titleEndDelimiter);
				sb.AppendLine(paragraph.Body);
			}
			return sb;
		}

		/// <summary>
		/// This method will Parse the input Wiki text string and return 
		/// the correspondigt list of paragraphs.
		/// </summary>
		public MITEBEX_ITextParagraphList GetParagraphs(string src)
		{
			if (!MITEBEX_Utils.HasReadableContent(src))
			{
				throw new MITEBEX_ParserException(1301, "The source text must be not null and not empty");
			}
			// Trimming first lets leading blank lines pass the start check below.
			src = src.Trim();
			if (!src.StartsWith(this._titleStartDelimiter))
			{
				throw new MITEBEX_ParserException(1302, "The source text must start with the title start delimiter '" + this._titleStartDelimiter + "'");
			}

			int i = 0;
			MITEBEX_ITextParagraphList paragraphs = new MITEBEX_TextParagraphList();
			do
			{
				int iTitleStart = src.IndexOf(this._titleStartDelimiter, i);
				if (iTitleStart < 0)
					break;
				// The search for the end delimiter starts after the start delimiter, so a title
				// such as "==||" yields an empty title rather than matching inside the start
				// delimiter.
				int iTitleEnd = src.IndexOf(this._titleEndDelimiter, iTitleStart + this._titleStartDelimiter.Length);
				if (iTitleEnd < 0)
				{
					throw new MITEBEX_ParserException(1303, "Can't find the title end delimiter '" + this._titleEndDelimiter + "' after index " + iTitleStart);
				}
				// For "== Info ||" with the default delimiters, the title starts at 2 and ends at
				// 8, giving " Info " and, trimmed, "Info".
				String titleTrimmed = src.Substring(iTitleStart + this._titleStartDelimiter.Length, iTitleEnd - iTitleStart - this._titleStartDelimiter.Length).Trim();
				int iBodyStart = iTitleEnd + this._titleEndDelimiter.Length;
				// Any later start delimiter ends the body, so a body cannot contain the start
				// delimiter text itself.
				int iBodyEnd = src.IndexOf(this._titleStartDelimiter, iBodyStart);
				String bodyTrimmed;
				if (iBodyEnd < 0)
				{
					// copies to the end of the source string
					bodyTrimmed = src.Substring(iBodyStart, src.Length - iBodyStart).Trim();
				}
				else
				{
					// copies up to the next title start delimiter
					bodyTrimmed = src.Substring(iBodyStart, iBodyEnd - iBodyStart).Trim();
				}
				// Blocks where both title and body are blank are dropped instead of adding empty
				// paragraphs.
				if ((titleTrimmed != null && titleTrimmed.Length > 0) || (bodyTrimmed != null && bodyTrimmed.Length > 0))
				{
					MITEBEX_TextParagraph par = new MITEBEX_TextParagraph();
					par.Title = titleTrimmed;
					par.Body = bodyTrimmed;
					paragraphs.Add(par);
				}

				// A negative iBodyEnd means no further title, which ends the loop.
				i = iBodyEnd;
			} while (i >= 0);

			return paragraphs;
		}
		#endregion
	}
}
