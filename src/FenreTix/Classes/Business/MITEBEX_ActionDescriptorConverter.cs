/*
 * Shows an action descriptor in property grids as its one-line "author (date)" text when a string
 * is requested; every other conversion goes to the expandable base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Coverter for <i>MITEBEX_ActionDescriptor</i>
    /// </summary>
    class MITEBEX_ActionDescriptorConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) &&
                value is Xml.MITEBEX_XmlSerializableDeserializable)
            {
                return ((MITEBEX_ActionDescriptor)value).ToString();
            }

            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
