using System.Collections;
using System.Collections.Generic;
using System.Xml;

using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.DesignPatterns.Observer
{
	/// <summary>
	/// Extends MITEBEX_XmlSerializableDeserializableList to suit specific needs
	/// of rules.
	/// This class is not intended to be used on its own. Instead it serves as the "holder" or "carrier"
	/// of notification definitions ("notification rules").
	/// Allows explicit operations on the notification rules definitions to greatly facilitate programmatic creation of
	/// notification rules
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_ObserverNotificationRulesList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_ObserverNotificationRule>
	{
		public MITEBEX_ObserverNotificationRulesList()
			: base()
		{
		}

		/// <summary>
		/// Implemented method from MITEBEX_XmlSerializableDeserializableList allows the serialization logic to create
		/// child instances of the appropiate type
		/// </summary>
		protected override MITEBEX_ObserverNotificationRule GetNewItemInstance(System.Xml.XmlNode n)
		{
			// Returns a default rule whose fields are then filled by FromXmlNode.
			return new MITEBEX_ObserverNotificationRule();
		}

		/// <summary>
		/// Duplicated items are not allowed in the list
		/// </summary>
		public override bool AllowDuplicatedItems()
		{
			// Duplicates are judged by the rule equality above: same source code, destination code
			// and filter text.
			return false;
		}

		/// <summary>
		/// Null items are not allowed in the list
		/// </summary>
		public override bool AllowNullItems()
		{
			return false;
		}

		/// <summary>
		/// See MITEBEX_XmlSerializableDeserializableList
		/// </summary>
		public override string GetInnerElementTagName()
		{
			return "notificationRule";
		}

		/// <summary>
		/// Turn off reflection binded validation. Because this object is intended to be used as a bridge
		/// to load "rules lists" for a given user-role combination this validation will have no meaning
		/// </summary>
		public override bool CheckItemsValidityByReflectionInspection()
		{
			// Rule lists are bridges for user-role listings, so reflection checks on items are
			// switched off.
			return false;
		}

		/// <summary>
		/// <para>Gets the set of rules for a given key which represents a Source target code.
		/// The method scans all the items part of the collection and checks wether
		/// the SourceTarget of them <see cref="MITEBEX_ObserverNotificationRule">MITEBEX_ObserverNotificationRule</see>
		/// matches the argument specified key.
		/// The result array is allways returned, empty but not null.</para>
		/// </summary>
		/// <param name="key">The key that represents a Source target code to be used as a means for retrieving</param>
		public MITEBEX_ObserverNotificationRule[] GetBySourceTarget(MITEBEX_ICode key)
		{
			List<MITEBEX_ObserverNotificationRule> l = new List<MITEBEX_ObserverNotificationRule>();
			using (IEnumerator<MITEBEX_ObserverNotificationRule> iter = this.GetEnumerator())
			{
				while (iter.MoveNext())
				{
					MITEBEX_ObserverNotificationRule r = iter.Current;
					if (object.Equals(r.SourceTarget.Code, key))
						l.Add(r);
				}
			}
			return l.ToArray();
		}
		/// <summary>
		/// Gets the set of Rules present in this instance that matches with the Destination target
		/// code supplied
		/// </summary>
		/// <param name="key">The key that represents a Destination target code to be used as a means for retrieving</param>
		public MITEBEX_ObserverNotificationRule[] GetByDestinationTarget(MITEBEX_ICode key)
		{
			List<MITEBEX_ObserverNotificationRule> l = new List<MITEBEX_ObserverNotificationRule>();
			using (IEnumerator<MITEBEX_ObserverNotificationRule> iter = this.GetEnumerator())
			{
				while (iter.MoveNext())
				{
					MITEBEX_ObserverNotificationRule r = iter.Current;
					if (object.Equals(r.DestinationTarget.Code, key))
						l.Add(r);
				}
			}
			return l.ToArray();
		}
		/// <summary>
		/// Gets the set of Rules present in this instance that matches with the Filter
		/// supplied
		/// </summary>
		/// <param name="filter">A string that represents a Filter to be used as a means for retrieving</param>
		public MITEBEX_ObserverNotificationRule[] GetByFilter(string filter)
		{
			List<MITEBEX_ObserverNotificationRule> l = new List<MITEBEX_ObserverNotificationRule>();
			using (IEnumerator<MITEBEX_ObserverNotificationRule> iter = this.GetEnumerator())
			{
				while (iter.MoveNext())
				{
					MITEBEX_ObserverNotificationRule r = iter.Current;
					// The argument is treated as an event code tested against each rule's regex,
					// not compared with the filter text; e.g. a rule with an empty filter is
					// always returned.
					if (r.Filter.IsMatch(filter))
						l.Add(r);
				}
			}
			return l.ToArray();
		}
	}
}
