using System;

using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Security;
using FenreTix.Classes.MetaData;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DesignPatterns.Observer
{
	/// <summary>
	/// Holds the information Notification rule info
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_ObserverNotificationRule : MITEBEX_XmlSerializableDeserializable
	{
		private MITEBEX_IObserverNotificationTarget _sourceTarget;
		private const string _sourceTargetTagName = "sourceTarget";
		private MITEBEX_IObserverNotificationTarget _destinationTarget;
		private const string _destinationTargetTagName = "destinationTarget";
		private MITEBEX_ObserverNotificationFilter _filter;
		private const string _filterTagName = "filter";

		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.DestinationTarget
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
		public MITEBEX_IObserverNotificationTarget DestinationTarget
		{
			set { _destinationTarget = value; }
			get { return _destinationTarget; }
		}

		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.DestinationTarget
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
		public string DestinationTargetString
		{
			// Throws when DestinationTarget is null, unlike DestinationTargetCodeString which
			// returns null.
			get { return DestinationTarget.ToString(); }
		}

		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.DestinationTarget
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.PrimaryKey)]
		public string DestinationTargetCodeString
		{
			get
			{
				if (DestinationTarget != null && DestinationTarget.Code != null)
					return DestinationTarget.Code.Value;
				else
					return null;
			}
		}


		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.Filter
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
		public MITEBEX_ObserverNotificationFilter Filter
		{
			set { _filter = value; }
			get { return _filter; }
		}

		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.Filter
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
		public string FilterString
		{
			// Throws when Filter is null; FilterValue is the null-tolerant variant.
			get { return this.Filter.ToString(); }
		}

		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.Filter
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.PrimaryKey)]
		public string FilterValue
		{
			get { return this.Filter == null ? null : this.Filter.Value; }
		}
		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.SourceTarget
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
		public MITEBEX_IObserverNotificationTarget SourceTarget
		{
			set { _sourceTarget = value; }
			get { return _sourceTarget; }
		}

		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.SourceTarget
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.PrimaryKey)]
		public string SourceTargetCodeString
		{
			get
			{
				if (SourceTarget != null && SourceTarget.Code != null)
					return SourceTarget.Code.Value;
				else
					return null;
			}
		}

		/// <summary>
		/// See MITEBEX_ObserverNotifcationRulesListHandler.SourceTarget
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
		public string SourceTargetString
		{
			get { return this.SourceTarget.ToString(); }
		}

		#region Constructors
		/// <summary>
		/// Important, needed for the serialization process
		/// </summary>
		public MITEBEX_ObserverNotificationRule()
		{
			// Empty codes and an empty filter give the deserializer defaults to overwrite; the
			// empty filter alone would match every event.
			this._sourceTarget = new MITEBEX_ObserverNotificationTarget(new MITEBEX_StringCode(String.Empty), null);
			this._destinationTarget = new MITEBEX_ObserverNotificationTarget(new MITEBEX_StringCode(String.Empty), null);
			this._filter = new MITEBEX_ObserverNotificationFilter(String.Empty);
		}

		public MITEBEX_ObserverNotificationRule(MITEBEX_ObserverNotificationTarget src, MITEBEX_ObserverNotificationTarget dst)
		{
			if (src == null)
				throw new MITEBEX_ArgumentNullException(927L, "src",
					"Cannot allocate a MITEBEX_ObserverNotificationRule without a valid source target");
			if (dst == null)
				throw new MITEBEX_ArgumentNullException(928L, "dst",
					"Cannot allocate a MITEBEX_ObserverNotificationRule without a valid destination target");

			this._sourceTarget = src;
			this._destinationTarget = dst;
			this._filter = new MITEBEX_ObserverNotificationFilter(String.Empty);
		}

		public MITEBEX_ObserverNotificationRule(MITEBEX_ObserverNotificationTarget src, MITEBEX_ObserverNotificationTarget dst, MITEBEX_ObserverNotificationFilter f)
		{
			if (src == null)
				throw new MITEBEX_ArgumentNullException(929L, "src",
					 "Cannot allocate a MITEBEX_ObserverNotificationRule without a valid source target");
			if (dst == null)
				throw new MITEBEX_ArgumentNullException(930L, "dst",
					"Cannot allocate a MITEBEX_ObserverNotificationRule without a valid destination target");
			if (f == null)
				throw new MITEBEX_ArgumentNullException(931L, "f",
				 "Cannot allocate a MITEBEX_ObserverNotificationRule without a valid filter");

			this._sourceTarget = src;
			this._destinationTarget = dst;
			this._filter = f;
		}

		/// <summary>
		/// No null checks here; a null code yields a target whose code string is null.
		/// </summary>
		public MITEBEX_ObserverNotificationRule(
			MITEBEX_ICode sourceTargetCodeString,
			MITEBEX_ICode destinationTargetCodeString,
			String filter)		{
			this._sourceTarget = new MITEBEX_ObserverNotificationTarget(sourceTargetCodeString, null);
			this._destinationTarget = new MITEBEX_ObserverNotificationTarget(destinationTargetCodeString, null);
			// A null filter string becomes an empty pattern, which matches every event.
			this._filter = new MITEBEX_ObserverNotificationFilter(filter);
		}

		#endregion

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
				SerializationProcessor.SerializeIntoXmlNode(parentNode, this._sourceTarget, _sourceTargetTagName, MITEBEX_TypeSerializationMode.DontSerialize);
				SerializationProcessor.SerializeIntoXmlNode(parentNode, this._destinationTarget, _destinationTargetTagName, MITEBEX_TypeSerializationMode.DontSerialize);
				SerializationProcessor.SerializeIntoXmlNode(parentNode, this._filter, _filterTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			}
			catch (Exception ex)
			{
				throw new MITEBEX_SerializationException(1101L,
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
				throw new MITEBEX_ArgumentNullException(932L, "nodo",
					"Unable to deserialize the Notification Rule because the given xml node is null");

			try
			{
				this._sourceTarget = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<MITEBEX_IObserverNotificationTarget>(nodo, this._sourceTarget, _sourceTargetTagName);
				this._destinationTarget = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<MITEBEX_IObserverNotificationTarget>(nodo, this._destinationTarget, _destinationTargetTagName);
				// A missing filter tag falls back to a new empty filter, which matches everything.
				this._filter = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<MITEBEX_ObserverNotificationFilter>(nodo, this._filter, _filterTagName, new MITEBEX_ObserverNotificationFilter(string.Empty));
			}
			catch (Exception ex)
			{
				throw new MITEBEX_DeserializationException(1137L,
				   "Unable to deserialize the Notification Rule", ex);
			}
		}
		#endregion

		#region IIsMatch

		/// <summary>
		/// Returns true if both the Filter and the SourceTarget identifier argument specified match with
		/// the propierties of "this" instance. The method first checks the sourceTarget and then the filter
		/// if the sourcetartget property is not matched the filter is not check (in an AND way).
		/// The comparing starts by de SourceTarget property because generaly there are more source targets
		/// that different filters for any source target.
		/// </summary>
		/// <param name="val">The MITEBEX_IObserverNotification to compare</param>
		public bool IsMatch(MITEBEX_IObserverNotification val)
		{
			if (val == null)
				return false;

			//these first because generaly there are more source targets than different filters
			if (this.SourceTargetCodeString != val.SourceTarget.Code.Value)
				return false;
			// The filter is a regex tested against the event code, not compared for equality.
			if (this.Filter.IsMatch(val.Event.Code.Value) == false)
				return false;

			return true;
		}

		/// <summary>
		/// Returns true if both any the SourceTarget, the destinationTarget and the filter
		/// match with  the corrersponding propierties of "this" instance. The method
		/// first checks the sourceTarget and Destination target and ten the filter
		/// if the sourcetartget property is not matched the filter is not check (in an AND way).
		/// The comparing starts by de SourceTarget property because generaly there are more source targets
		/// that diferent filters for any source target
		/// </summary>
		/// <param name="val">The ObserverNotificationRule to compare</param>
		public bool IsMatch(MITEBEX_ObserverNotificationRule val)
		{
			if (val == null)
				return false;
			if (this.SourceTargetCodeString != val.SourceTargetCodeString)
				return false;
			if (this.DestinationTargetCodeString != val.DestinationTargetCodeString)
				return false;
			// Rule matching compares filter texts, not regex behaviour, so it agrees with Equals.
			if (this.FilterValue != val.FilterValue)
				return false;

			return true;
		}

		/// <summary>
		/// Rules with null source codes on both sides count as matching.
		/// </summary>
		public bool IsMatchBySourceTarget(MITEBEX_ObserverNotificationRule val)
		{
			if (val == null)
				return false;

			return this.SourceTargetCodeString == val.SourceTargetCodeString;
		}

		#endregion

		#region Equals
		/// <summary>
		/// "Equals" is "not true" required
		/// </summary>
		public static bool operator !=(MITEBEX_ObserverNotificationRule l1, MITEBEX_ObserverNotificationRule l2)
		{
			return !(l1 == l2);
		}

		/// <summary>
		/// "Equals" is "true" required
		/// </summary>
		public static bool operator ==(MITEBEX_ObserverNotificationRule l1, MITEBEX_ObserverNotificationRule l2)
		{
			// If both are null, or both are same instance, return true.
			if ((Object)l1 == (Object)l2)
				return true;

			// If one is null, but not both, return false.
			if ((Object)l1 == null || (Object)l2 == null)
				return false;

			// Same three-field comparison as Equals and IsMatch(rule); keep all of them in step
			// when a key field changes.
			if (l1.SourceTargetCodeString == l2.SourceTargetCodeString &&
				l1.DestinationTargetCodeString == l2.DestinationTargetCodeString)
				return l1.FilterValue == l2.FilterValue;

			return false;
		}

		/// <summary>
		/// "Equals" if both the SourceTargetCodeString, the DestinationTargetCodeString and the Filter
		/// are equal to means that them are the same instance
		/// </summary>
		public override bool Equals(Object obj)
		{
			// If parameter is null return false.
			if (obj == null)
				return false;

			MITEBEX_ObserverNotificationRule l = obj as MITEBEX_ObserverNotificationRule;

			if (l != null)
			{
				if (SourceTargetCodeString == l.SourceTargetCodeString &&
					DestinationTargetCodeString == l.DestinationTargetCodeString)
					return FilterValue == l.FilterValue;

				return false;
			}

			return false;
		}

		/// <summary>
		/// Just gets the default string? from the NObserverNotificationRule
		/// </summary>
		public override string ToString()
		{
			return this.FriendlyDescription;
		}

		/// <summary>
		/// Just calls GetHashCode on the String returned by "this.ToString"
		/// </summary>
		public override int GetHashCode()
		{
			// The hash comes from FriendlyDescription, built from the targets' ToString, while
			// equality uses code strings; two equal rules hash alike only if their targets'
			// ToString also agree.
			return MITEBEX_Utils.SafeCastToString(ToString()).GetHashCode();
		}

		public string FriendlyDescription
		{
			get { return String.Format("Notification rule for event '{0}' executed on '{1}' notified to '{2}'", Filter, SourceTarget, DestinationTarget); }
		}
		#endregion

	}
}
