using FenreTix.Classes.Translations;
using FenreTix.Classes.Services;
using FenreTix.Classes.Codes;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Text
{
    #region Interfaces

    /// <summary>
    /// The method and the property both give the length of the text in characters.
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasTextContentInfo
    {

        #region Methods

        /// <summary>
        /// Ottiene la lunghezza in caratteri del testo contenuto in questa istanza.
        /// </summary>
        int GetTextContentLength();
        
        #endregion
        
        #region Properties
        
        int TextContentLength { get; }

        #endregion

    }

    #endregion

}
