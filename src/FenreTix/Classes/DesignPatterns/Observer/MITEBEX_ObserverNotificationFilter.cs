using System;
using System.Text.RegularExpressions;
using System.Xml;

using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Security;

namespace FenreTix.Classes.DesignPatterns.Observer
{
	/// <summary>
	/// Filter of a MITEBEX_ObserverNotificationRule. 
	/// Holds a regular expression that is matched against the event codes of the notifications
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_ObserverNotificationFilter : MITEBEX_XmlSerializableDeserializable,
		MITEBEX_IHasValue<String>,
		MITEBEX_IIsMatch<String>,
		MITEBEX_Initialize<String>
	{
		private Regex _regeexFilter;
		private const string _regeexFilterTagName = "regExFilter";

		/// <summary>
		/// Important, needed for the serialization process
		/// </summary>
		public MITEBEX_ObserverNotificationFilter()
		{
			// An empty pattern matches every string, so a default filter lets every event code
			// through.
			this._regeexFilter = new Regex(String.Empty);
		}

		public MITEBEX_ObserverNotificationFilter(String val)
		{
			// A null value is first turned into a string; an invalid pattern throws
			// ArgumentException here.
			this._regeexFilter = new Regex(MITEBEX_Utils.SafeCastToString(val));
		}

		#region MITEBEX_Serializable and MITEBEX_Deserializable Members
		/// <summary>
		/// Save the the data source definition to the parent XML node
		/// </summary>
		/// <param name="parentNode">The parent XML node (i.e. "RefQueries")</param>
		public override void SerializeIntoXmlNode(System.Xml.XmlNode parentNode)
		{
			try
			{
				base.SerializeIntoXmlNode(parentNode);
				// Only the pattern text is written, so regex options are never round-tripped.
				SerializationProcessor.SerializeIntoXmlNode_String(parentNode, this.Value, MITEBEX_ObserverNotificationFilter._regeexFilterTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			}
			catch (Exception ex)
			{
				throw new MITEBEX_SerializationException(1100L,
					"Unable to serialize the Notifications Subsystem", ex);
			}
		}
		/// <summary>
		/// Assigns "this" object the values specified to the xml node argument specified
		/// </summary>
		/// <param name="nodo">nodo the xmlnode with the date to initialize "this" instance</param>
		public override void FromXmlNode(XmlNode nodo)
		{
			if (nodo == null)
				throw new MITEBEX_ArgumentNullException(926L, "nodo",
				 "Unable to deserialize the Notification Rule because the given xml node is null");

			try
			{
				String tmp = String.Empty;
				// If the tag is absent the empty default is kept, and the rebuilt filter then
				// matches everything.
				tmp = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<String>(nodo, tmp, _regeexFilterTagName);
				this._regeexFilter = new Regex(tmp);
			}
			catch (Exception ex)
			{
				throw new MITEBEX_DeserializationException(1136L,
					"Unable to deserialize the Notification Rule", ex);
			}
		}
		#endregion

		#region MITEBEX_IIsMatch & MITEBEX_IHasValue & MITEBEX_Initialize Members

		/// <summary>
		/// See MITEBEX_IHasValue.Value
		/// </summary>
		public String Value
		{
			get { return this._regeexFilter.ToString(); }
		}

		/// <summary>
		/// The underlying regular expression
		/// </summary>
		public Regex RegexValue
		{
			get { return _regeexFilter; }
		}

		/// <summary>
		/// See MITEBEX_IIsMatch.IsMatch
		/// </summary>
		public bool IsMatch(String v)
		{
			// Unanchored match: a pattern "Save" also matches an event code "AutoSaveDone". A null
			// argument makes Regex throw.
			return this._regeexFilter.IsMatch(v);
		}

		/// <summary>
		/// See MITEBEX_Initialize.Iniitialize
		/// </summary>
		public void Initialize(String value, MITEBEX_IIdentityProfile identity)
		{
			this._regeexFilter = new Regex(value);
		}
		#endregion

		#region Equality members
		/// <summary>
		/// "Equals" is "not true" required
		/// </summary>
		public static bool operator !=(MITEBEX_ObserverNotificationFilter l1, MITEBEX_ObserverNotificationFilter l2)
		{
			return !(l1 == l2);
		}
		/// <summary>
		/// "Equals" is "true" required
		/// </summary>
		public static bool operator ==(MITEBEX_ObserverNotificationFilter l1, MITEBEX_ObserverNotificationFilter l2)
		{
			// Casts to Object force reference comparison and avoid recursing into this operator.
			if ((Object)l1 == (Object)l2)
				return true;

			// cast first comparison argument to object to avoid endless recursion
			if ((Object)l1 == null || (Object)l2 == null)
				return false;

			// Equality is by pattern text only; two patterns that match the same codes but are
			// spelled differently are unequal.
			return l1.Value == l2.Value;
		}
		/// <summary>
		/// Returns true if "obj" is a MITEBEX_ObserverNotificationFilter and the underlying Value
		/// is equals
		/// </summary>
		public override bool Equals(Object obj)
		{
			if (obj == null)
				return false;

			MITEBEX_ObserverNotificationFilter l = obj as MITEBEX_ObserverNotificationFilter;

			if (l != null)
			{
				return this.Value == l.Value;
			}
			return false;
		}

		/// <summary>
		/// Returns the underlying String Value
		/// </summary>
		public override string ToString()
		{
			return this.Value;
		}


		public override int GetHashCode()
		{
			// Hashes the same pattern text used for equality, keeping hash and equality
			// consistent.
			return MITEBEX_Utils.SafeCastToString(Value).GetHashCode();
		}

		#endregion

	}
}
