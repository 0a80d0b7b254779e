/*
 * Shows a last-update descriptor as its "author (date)" text when a string is requested; other
 * target types, or a null value, fall through to the expandable base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Converter for <i>MITEBEX_LastUpdateDescriptor</i>
    /// </summary>
    class MITEBEX_LastUpdateDescriptorConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == typeof(string) && value is MITEBEX_ActionDescriptor)
            {
                MITEBEX_ActionDescriptor ad = (MITEBEX_LastUpdateDescriptor)value;
                if (ad != null)
                    return ad.ToString();
            }

            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
