using System.Runtime.InteropServices;
using FenreTix.Classes.Translations;

namespace FenreTix.Classes.Text
{
    /// <summary>
    /// Text paragraph with string title and body
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ITextParagraph : MITEBEX_ITextParagraph<string, string>, MITEBEX_IApplySubstitutionRules, MITEBEX_ITranslatableFromCulture { }
}
