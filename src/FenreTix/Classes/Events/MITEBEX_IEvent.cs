using FenreTix.Classes.Codes;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;
using System;
using System.ComponentModel;
using FenreTix.Classes.MetaData;

namespace FenreTix.Classes.Events
{
    /// <summary>
    /// MITEBEX_IEvent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IEvent: MITEBEX_IXmlSerializableDeserializable, MITEBEX_IHasXmlSerializableContainer, MITEBEX_IHasCode<MITEBEX_ICode>, MITEBEX_IHasExtendedProperties, MITEBEX_IHasShortDescription, MITEBEX_IHasDescription<string>, MITEBEX_IFromInstance<MITEBEX_IEvent>
    {
        
        
        /// <summary>
        /// Event date.
        /// </summary>
        [Category("General"), DisplayName("Event date"), Description("ActionDate and time of the event firing"), ParenthesizePropertyName(true)]
        DateTime ActionDate { get; }

    }
}
