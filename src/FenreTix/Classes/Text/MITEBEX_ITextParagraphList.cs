/*
 * Declares an XML-serializable list of paragraphs that can add a title, a body or both, and can
 * remove strings or placeholders, returning an int. It can also apply substitution rules, render
 * with a string argument and translate from an explicit source culture.
 */
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Translations;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Text
{
    [ComVisible(true)]
    public interface MITEBEX_ITextParagraphList :
        MITEBEX_IXmlSerializableDeserializableList<MITEBEX_ITextParagraph>,
        MITEBEX_IHasTextContentInfo,
        MITEBEX_IHasToString<string>,
        MITEBEX_IApplySubstitutionRules,
        MITEBEX_ITranslatableFromCulture
    {

        #region Methods

        void AddParagraphTitle(string title);

        void AddParagraphBody(string body);

        void Add(string title, string body);

        int RemoveString(string txt);

        int RemovePlaceHolder(string placeHolderKey);

        #endregion

    }

}
