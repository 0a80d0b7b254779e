/*
 * Declares a paragraph with a typed title and body, both limited to reference types. It can be
 * serialized to XML, reset, filled from another instance, measured in text length and rendered
 * with a string argument; the two removal methods return an int.
 */
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces; 
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Text
{
    [ComVisible(true)]
    public interface MITEBEX_ITextParagraph<TTitle, TBody> :
        MITEBEX_IXmlSerializableDeserializable,
        MITEBEX_IHasTextContentInfo,
        MITEBEX_IResettable,
        MITEBEX_IFromInstance<MITEBEX_ITextParagraph<TTitle, TBody>>,
        MITEBEX_IHasToString<string>
        where TTitle : class
        where TBody : class
    {

        #region Properties

        TBody Body { get; set; }

        TTitle Title { get; set; }

        #endregion

        #region Methods

        int RemovePlaceHolder(string placeHolderKey);

        int RemoveString(string txt);

        #endregion

    }

}
