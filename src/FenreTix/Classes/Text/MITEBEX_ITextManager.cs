/*
 * Declares a text service that returns strings located by an XPath expression, given either
 * compiled or as a string. Each lookup comes in a raw and a parsed form, with a silentMode flag
 * and an optional CultureInfo. That gives eight overloads in all.
 */
using System;
using FenreTix.Classes.Services; 
using FenreTix.Classes.Codes;
using FenreTix.Classes.GenericInterfaces;
using System.Xml.XPath;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Text
{
    [ComVisible(true)]
    public interface MITEBEX_ITextManager :
        MITEBEX_IService, 
        MITEBEX_Initialize<MITEBEX_ICode>
    {

        #region MITEBEX_ITextConverter

        #region Element getText(Raw)

        System.String getText_Raw(XPathExpression xpe, System.Boolean silentMode);

        System.String getText_Raw(System.String xpe, System.Boolean silentMode);

        #endregion

        #region Element getText(Parsed)

        System.String getText_Parsed(XPathExpression xpe, System.Boolean silentMode);

        System.String getText_Parsed(System.String xpe, System.Boolean silentMode);

        #endregion

        #region Element getText(Raw, CultureInfo)

        /// <summary>
        /// The CultureInfo overloads let a caller pick the culture per call; the overloads without
        /// it leave the culture to the implementation.
        /// </summary>
        System.String getText_Raw(XPathExpression xpe, System.Boolean silentMode, System.Globalization.CultureInfo ci);

        System.String getText_Raw(System.String xpe, System.Boolean silentMode, System.Globalization.CultureInfo ci);

        #endregion

        #region Element getText(Parsed, CultureInfo)

        System.String getText_Parsed(XPathExpression xpe, System.Boolean silentMode, System.Globalization.CultureInfo ci);

        System.String getText_Parsed(System.String xpe, System.Boolean silentMode, System.Globalization.CultureInfo ci);

        #endregion

        #endregion
    }

}
