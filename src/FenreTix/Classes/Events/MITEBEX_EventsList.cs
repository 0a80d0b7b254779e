using System;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Events
{
    /// <summary>
    /// Holds events with no null and no duplicate entries; items read from XML start as plain
    /// MITEBEX_Event instances.
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_EventsList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_IEvent>, MITEBEX_IEventsList
    {
        public MITEBEX_EventsList()
        {
        }

        public override string GetInnerElementTagName()
        {
            return "events";
        }

        public override string ToString()
        {
            string Result = string.Empty;

            Result += string.Format("{0}({1}){2}", GetType().Name, Count, Environment.NewLine);
            // The loop casts each item to MITEBEX_Event, so an item of another MITEBEX_IEvent type
            // throws InvalidCastException here.
            foreach (MITEBEX_Event inv in this)
            {
                Result += inv.ToString() + Environment.NewLine;
            }

            return Result;
        }

        public override bool AllowDuplicatedItems()
        {
            return false;
        }

        public override bool AllowNullItems()
        {
            return false;
        }

        protected override MITEBEX_IEvent GetNewItemInstance(XmlNode n)
        {
            return new MITEBEX_Event();
        }

        public override bool CheckItemsValidityByReflectionInspection()
        {
            return false;
        }
    }
}
