using FenreTix.Classes.Services; 
using System.Runtime.InteropServices;
using System.Globalization;

namespace FenreTix.Classes.Translations
{
    #region Interfaces

    /// <summary>
    /// Translatable classes must assume
    /// that the source culture info is the one
    /// normally used in the instance. 
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ITranslatable
    {

        #region Methods

        /// <summary>
        /// The source culture is the one the instance normally uses.
        /// </summary>
        void TranslateTo(CultureInfo destinationCultureInfo, MITEBEX_ITranslatorService translationService);

        #endregion

    }

    /// <summary>
    /// Translatable classes may allow an explicit source culture for the translation.
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ITranslatableFromCulture
    {

        #region Methods

        /// <summary>
        /// The source culture is given explicitly here, and contentType tells the translator what
        /// kind of content it is.
        /// </summary>
        void TranslateTo(CultureInfo sourceCultureInfo, CultureInfo destinationCultureInfo, string contentType, MITEBEX_ITranslatorService translationService);

        #endregion

    }

    #endregion

}
