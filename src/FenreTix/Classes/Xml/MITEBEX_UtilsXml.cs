using System;
using System.Xml;
using System.Text;
using System.Globalization;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using log4net;

using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// <para>Classe rappresentante un elenco di funzioni di utilità per la gestione di XML.<br />
    /// Tale classe non contiene stato e non istanzia alcuna classe.<br />
    /// Presume inoltre la presenza di un nodo radice di tipo corretto.</para>
    /// </summary>
    /// <seealso cref="MITEBEX_CompositeXslCompiledTransform"/>
    /// <version>1.0 (20121124)</version>
    [ComVisible(true)]
    public static class MITEBEX_UtilsXml
    {
        #region [ATTRIBUTI]

        /// <summary>
        /// Version written into every header built by the overloads that take no version argument.
        /// </summary>
        private const string versioneDefaultXml = "1.0";

        #endregion [ATTRIBUTI]
        #region [LOGGER]

        private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_UtilsXml));

        #endregion [LOGGER]
        #region [METODI]

        #region [MITEBEX_EncodingXml]

        #region [UTF8]

        /// <summary>
        /// Identifica l'encoding <c>UTF-8</c>.
        /// </summary>
        /// <returns>La stringa <c>UTF-8</c>.</returns>
        public static string getEncoding_UTF8()
        {
            return "UTF-8";
        } // getEncoding_UTF8 (string)

        #endregion [UTF8]
        #region [UTF16]

        /// <summary>
        /// Identifica l'encoding <c>UTF-16</c>.
        /// </summary>
        /// <returns>La stringa <c>UTF-16</c>.</returns>
        public static string getEncoding_UTF16()
        {
            return "UTF-16";
        } // getEncoding_UTF16 (string)

        #endregion [UTF16]
        #region [ISO-8859-1]

        /// <summary>
        /// Identifica l'encoding <c>ISO-8859-1</c>.
        /// </summary>
        /// <returns>La stringa <c>ISO-8859-1</c>.</returns>
        public static string getEncoding_ISO88591()
        {
            return "ISO-8859-1";
        } // getEncoding_ISO88591 (string)

        #endregion [ISO-8859-1]
        #region [getIntestazione]

        /// <summary>
        /// Restituisce la stringa rappresentante la firma del file xml scritta usando la codifica <c>UTF-8</c>.
        /// </summary>
        /// <returns>La stringa rappresentante la firma del file xml scritta usando la codifica <c>UTF-8</c>.</returns>
        public static string getIntestazione_UTF8()
        {
            return getIntestazione(versioneDefaultXml, getEncoding_UTF8());
        } // getIntestazione_UTF8 (string)

        /// <summary>
        /// Restituisce la stringa rappresentante la firma del file xml scritta usando la codifica <c>UTF-16</c>.
        /// </summary>
        /// <returns>La stringa rappresentante la firma del file xml scritta usando la codifica <c>UTF-16</c>.</returns>
        public static string getIntestazione_UTF16()
        {
            return getIntestazione(versioneDefaultXml, getEncoding_UTF16());
        } // getIntestazione_UTF16 (string)

        /// <summary>
        /// Restituisce la stringa rappresentante la firma del file xml scritta usando la codifica <c>ISO-8859-1</c>.
        /// </summary>
        /// <returns>La stringa rappresentante la firma del file xml scritta usando la codifica <c>ISO-8859-1</c>.</returns>
        public static string getIntestazione_ISO88591()
        {
            return getIntestazione(versioneDefaultXml, getEncoding_ISO88591());
        } // getIntestazione_ISO88591 (string)


        /// <summary>
        /// Restituisce la stringa rappresentante la firma del file xml.
        /// </summary>
        /// <returns>La stringa rappresentante la firma del file xml.</returns>
        public static string getIntestazione(string versione, string encoding)
        {
            // Both values are concatenated as they are, with no escaping; a quote in either one
            // breaks the declaration.
            return "<?xml version=\"" + versione + "\" encoding=\"" + encoding + "\"?>";
        } // getIntestazione (string)
        #endregion [getIntestazione]
        #region [getIntestazione]

        /// <summary>
        /// Restituisce la stringa rappresentante la firma del file xml con la versione di default.<br />
        /// In caso di codifica non prevista usa <c>ISO-8859-1</c>.
        /// </summary>
        /// <returns>La stringa rappresentante la firma del file xml.</returns>
        public static string getIntestazione(MITEBEX_EncodingXml encoding)
        {
            return getIntestazione(versioneDefaultXml, encoding);
        } // getIntestazione (string)


        /// <summary>
        /// Restituisce la stringa rappresentante la firma del file xml.<br />
        /// In caso di <c>qualeEncoding</c> diverso da UTF-8, UTF-16 e ISO-8859-1 usa <c>ISO-8859-1</c>.
        /// </summary>
        /// <returns>La stringa rappresentante la firma del file xml.</returns>
        public static string getIntestazione(string versione, MITEBEX_EncodingXml qualeEncoding)
        {
            string encoding;

            switch (qualeEncoding)
            {
                case MITEBEX_EncodingXml.UTF8:
                    encoding = getEncoding_UTF8();
                    break;
                case MITEBEX_EncodingXml.UTF16:
                    encoding = getEncoding_UTF16();
                    break;
                case MITEBEX_EncodingXml.ISO88591:
                    encoding = getEncoding_ISO88591();
                    break;
                // Any value not listed, BASE64 included, falls back to ISO-8859-1.
                default:
                    encoding = getEncoding_ISO88591();
                    break;
            } // switch

            return getIntestazione(versione, encoding);
        } // getIntestazione (string)

        #endregion [getIntestazione]
        #endregion [MITEBEX_EncodingXml]
        #region [DOM]
        #region [mappatura]

        /// <summary>
        /// Builds a copy of the tree in which every element is renamed to nomeNodi, and its
        /// original name is kept in the attribute nomeAttributiNome. For example,
        /// &lt;a&gt;&lt;b/&gt;&lt;/a&gt; with "n","t" becomes &lt;nodo&gt;&lt;n
        /// t="b"/&gt;&lt;/nodo&gt;.
        /// </summary>
        public static XmlDocument getDomANodiCoerenti(XmlDocument domOrigine, string nomeNodi, string nomeAttributiNome)
        {
            if (domOrigine == null)
            {
                return null;
            } // if (domOrigine == null)

            XmlDocument domRitorno = new XmlDocument();

            // The root is always a fixed <nodo> element, and the source root's own name is not
            // copied; only its descendants are mapped.
            domRitorno.LoadXml(getIntestazione_ISO88591() + "<nodo/>");
            
            copiaRamoInStrutturaANodiCoerenti(
                    domOrigine, domRitorno,
                    domOrigine.DocumentElement, domRitorno.DocumentElement,
                    nomeNodi, nomeAttributiNome
            ); // copiaRamoInStrutturaANodiCoerenti

            return domRitorno;
        } // getDomANodiCoerenti

        /// <summary>
        /// Any null argument, or an empty name, ends the recursion silently, so an empty-named call
        /// returns only the bare &lt;nodo&gt; root.
        /// </summary>
        private static void copiaRamoInStrutturaANodiCoerenti(
                XmlDocument domOrigine, XmlDocument domRitorno,
                XmlNode nodoPadreOrigine, XmlNode nodoPadreRitorno,
                string nomeNodi, string nomeAttributiNome
        )
        {
            if (domOrigine == null)
            {
                return;
            } // if (domOrigine == null)

            if (domRitorno == null)
            {
                return;
            } // if (domRitorno == null)

            if (nodoPadreOrigine == null)
            {
                return;
            } // if (nodoPadreOrigine == null)

            if (nodoPadreRitorno == null)
            {
                return;
            } // if (nodoPadreRitorno == null)

            if (String.IsNullOrEmpty(nomeNodi))
            {
                return;
            } // if (String.IsNullOrEmpty(nomeNodi))

            if (String.IsNullOrEmpty(nomeAttributiNome))
            {
                return;
            } // if (String.IsNullOrEmpty(nomeAttributiNome))

            int i = 0;
            // Every child node is mapped, text and comment nodes included; a text node becomes an
            // element whose attribute holds "#text".
            for (; i < nodoPadreOrigine.ChildNodes.Count; i++)
            {
                XmlNode nodoOriginale = nodoPadreOrigine.ChildNodes.Item(i);

                if (nodoOriginale != null)
                {
                    XmlNode nodo = domRitorno.CreateElement(nomeNodi);
                    XmlAttribute attributoNomeTag = domRitorno.CreateAttribute(nomeAttributiNome);

                    attributoNomeTag.Value = nodoOriginale.Name;
                    nodo.Attributes.Append(attributoNomeTag);

                    nodoPadreRitorno.AppendChild(nodo);

                    copiaRamoInStrutturaANodiCoerenti(
                            domOrigine, domRitorno,
                            nodoOriginale, nodo,
                            nomeNodi, nomeAttributiNome
                    ); // copiaRamoInStrutturaANodiCoerenti
                } // if (nodoOriginale != null)
            } // for
        } // copiaRamoInStrutturaANodiCoerenti
        #endregion [mappatura]
        #region [manipola strutture tag]

        #region [per attributo]

        #region [getStringaPerAttributo]

        /// <summary>
        /// <para>Prepara la stringa a essere contenuta all'interno di un attributo.<br />
        /// Esegue i seguenti replace:
        /// <list type="bullet">
        /// <item>converte &amp; e &lt; nelle rispettive entità</item>
        /// <item>converte l'apice doppio in apice singolo</item>
        /// </list>
        /// </para>
        /// </summary>
        /// <returns>La stringa da posizionare in codifica attributo.</returns>
        public static string getStringaPerAttributo(string str)
        {
            // Double quotes become single quotes so that the value can sit inside a double-quoted
            // attribute. The characters & and < are replaced by their entities.
            string val = MITEBEX_Utils.SafeCastToString(str).Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "'");

            return val;
        } // getStringaPerAttributo

        #endregion [getStringaPerAttributo]
        #region [getXmlPerAttributo]

        /// <summary>
        /// Costruisce la stringa <c>nome="valore"</c> di un attributo, eventualmente seguita da uno spazio.
        /// </summary>
        /// <param name="nomeAttributo">Il nome dell'attributo.</param>
        /// <param name="valore">Il valore dell'attributo.</param>
        /// <param name="spazio">Se <c>true</c> aggiunge uno spazio in coda.</param>
        /// <returns>La stringa dell'attributo, o una stringa vuota se il nome è <c>null</c> o vuoto.</returns>
        public static string getXmlPerAttributo(string nomeAttributo, string valore, bool spazio)
        {
            if (String.IsNullOrEmpty(nomeAttributo))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nomeAttributo))

            // Example: ("id", "a\"b", true) gives id="a'b" followed by a space.
            return nomeAttributo + "=\"" + getStringaPerAttributo(valore) + "\"" + (spazio ? " " : String.Empty);
        } // getXmlPerAttributo

        /// <summary>
        /// Costruisce la stringa <c>nome="valore"</c> di un attributo, eventualmente seguita da uno spazio.
        /// </summary>
        /// <param name="nomeAttributo">Il nome dell'attributo.</param>
        /// <param name="valore">Il valore dell'attributo.</param>
        /// <param name="spazio">Se <c>true</c> aggiunge uno spazio in coda.</param>
        /// <returns>La stringa dell'attributo, o una stringa vuota se il nome è <c>null</c> o vuoto.</returns>
        public static string getXmlPerAttributo(string nomeAttributo, int valore, bool spazio)
        {
            if (String.IsNullOrEmpty(nomeAttributo))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nomeAttributo))

            // int.ToString() uses the current culture, but integers contain no quote characters,
            // so the replace has no effect here.
            return nomeAttributo + "=\"" + getStringaPerAttributo(valore.ToString()) + "\"" + (spazio ? " " : String.Empty);
        } // getXmlPerAttributo

        /// <summary>
        /// Costruisce la stringa <c>nome="valore"</c> di un attributo, eventualmente seguita da uno spazio.
        /// </summary>
        /// <param name="nomeAttributo">Il nome dell'attributo.</param>
        /// <param name="valore">Il valore dell'attributo.</param>
        /// <param name="spazio">Se <c>true</c> aggiunge uno spazio in coda.</param>
        /// <returns>La stringa dell'attributo, o una stringa vuota se il nome è <c>null</c> o vuoto.</returns>
        public static string getXmlPerAttributo(string nomeAttributo, double valore, bool spazio)
        {
            if (String.IsNullOrEmpty(nomeAttributo))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nomeAttributo))

            // The value is written with the invariant culture, so the decimal separator is always
            // a dot.
            return nomeAttributo + "=\"" + getStringaPerAttributo(valore.ToString(CultureInfo.InvariantCulture)) + "\"" + (spazio ? " " : String.Empty);
        } // getXmlPerAttributo

        /// <summary>
        /// Costruisce la stringa <c>nome="valore"</c> di un attributo, eventualmente seguita da uno spazio.
        /// </summary>
        /// <param name="nomeAttributo">Il nome dell'attributo.</param>
        /// <param name="valore">Il valore dell'attributo.</param>
        /// <param name="spazio">Se <c>true</c> aggiunge uno spazio in coda.</param>
        /// <returns>La stringa dell'attributo, o una stringa vuota se il nome è <c>null</c> o vuoto.</returns>
        public static string getXmlPerAttributo(string nomeAttributo, float valore, bool spazio)
        {
            if (String.IsNullOrEmpty(nomeAttributo))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nomeAttributo))

            return nomeAttributo + "=\"" + getStringaPerAttributo(valore.ToString(CultureInfo.InvariantCulture)) + "\"" + (spazio ? " " : String.Empty);
        } // getXmlPerAttributo

        #endregion [getXmlPerAttributo]

        #region [getStringaPulita]

        /// <summary>
        /// <para>Sostituisce con uno spazio ogni carattere che non sia ASCII stampabile (da spazio a <c>}</c>)
        /// o una delle lettere accentate e dei simboli ammessi (à, è, é, ò, ù, Ì, Í, ©, ®).<br />
        /// L'argomento inserito non viene alterato; viene restituita una copia del contenuto valido.
        /// </para>
        /// </summary>
        /// <returns>La stringa da inserire in codifica xml.</returns>
        public static string getStringaPulita(string str)
        {
            // A null str makes Regex.Replace throw an ArgumentNullException.
            string returnValue;

            // Newlines and tabs also fall outside the allowed range, so multi-line text becomes a
            // single line with spaces.
            returnValue = Regex.Replace(str, @"[^\u0020-\u007D\u00E0\u00E8\u00E9\u00F2\u00F9\u00CC\u00CD\u00A9\u00AE]", " ");

            return returnValue;
        } // getStringaPulita

        #endregion [getStringaPulita]
        #region [EscapeStringForCDATA]

        /// <summary>
        /// Replaces the five markup characters with their predefined entities. Null in gives null
        /// out. UnescapeStringFromCDATA reverses this.
        /// </summary>
        public static string EscapeStringForCDATA(string src)
        {
            if (src == null)
            {
                return null;
            }

            StringBuilder retVal = new StringBuilder();
            // & is encoded once, character by character, so an existing entity such as &lt; turns
            // into &amp;lt;.
            foreach (char ch in src)
            {
                switch (ch)
                {
                    case '"':
                        {
                            retVal.Append("&quot;");
                            break;
                        }
                    case '\'':
                        {
                            retVal.Append("&apos;");
                            break;
                        }
                    case '<':
                        {
                            retVal.Append("&lt;");
                            break;
                        }
                    case '>':
                        {
                            retVal.Append("&gt;");
                            break;
                        }
                    case '&':
                        {
                            retVal.Append("&amp;");
                            break;
                        }
                    default:
                        {
                            retVal.Append(ch);
                            break;
                        }
                } // switch
            } // foreach

            return retVal.ToString();
        } // EscapeStringForCDATA


        /// <summary>
        /// Decodes only the five entities produced by EscapeStringForCDATA. Null in gives null out.
        /// </summary>
        public static string UnescapeStringFromCDATA(string src)
        {
            if (src == null)
            {
                return null;
            }

            StringBuilder retVal = new StringBuilder();

            int iEnding = src.Length;
            for (int i = 0; i < iEnding; i++)
            {
                char ch = src[i];
                if (ch != '&')
                {
                    retVal.Append(ch);
                }
                else
                {
                    // Looks at most 5 characters after '&', which is enough for the longest token,
                    // "quot;" or "apos;".
                    int iTokenCheckEnding = i + 6;
                    int iStart = i + 1;

                    StringBuilder token = new StringBuilder();
                    // The token stops at the first ';', so "&lt;x" yields "lt;", and i then moves
                    // past those 3 characters.
                    for (int checker = iStart; checker < iTokenCheckEnding && checker < iEnding; checker++)
                    {
                        token.Append(src[checker]);
                        if (src[checker] == ';')
                        {
                            break;
                        } // if
                    } // for

                    switch (token.ToString())
                    {
                        case "lt;":
                            {
                                retVal.Append('<');
                                // This skip, together with the loop's own i++, moves past the
                                // whole entity: '&' plus 3 characters.
                                i += 3; // skip lt from string.
                                break;
                            }
                        case "gt;":
                            {
                                retVal.Append('>');
                                i += 3; // skip gt from string.
                                break;
                            }
                        case "amp;":
                            {
                                retVal.Append('&');
                                i += 4; // skip amp from string.
                                break;
                            }
                        case "quot;":
                            {
                                retVal.Append('"');
                                i += 5; // skip quot from string.
                                break;
                            }
                        case "apos;":
                            {
                                retVal.Append('\'');
                                i += 5; // skip apos from string.
                                break;
                            }
                        // An unknown token drops the '&' itself, and the characters after it are
                        // copied on later passes. For example, "&x" becomes "x".
                        default:
                            {
                                continue;
                            }
                    } // switch
                } // if
            } // for

            return retVal.ToString();
        } // UnescapeStringFromCDATA

        #endregion [EscapeStringForCDATA]

        #endregion [per attributo]
        #region [per nodo]

        #region [generica]

        #region [getXmlPerNodoCDATA]

        /// <summary>
        /// Costruisce il tag di <c>CDATA</c>.<br />
        /// </summary>
        /// <param name="str">Il contenuto da racchiudere nella sezione <c>CDATA</c>.<br />
        /// </param>
        /// <returns>La stringa con la sezione <c>CDATA</c>.<br />
        /// In caso di <c>null</c> restituisce una sezione <c>CDATA</c> vuota.</returns>
        public static string getXmlPerNodoCDATA(string str)
        {
            // A null value becomes an empty section. A "]]>" inside the value would close the
            // section early, since it is not split.
            string val = MITEBEX_Utils.SafeCastToString(str);

            return "<![CDATA[" + val + "]]>";
        } // getXmlPerNodoCDATA

        /// <summary>
        /// Costruisce il tag di <c>CDATA</c>.<br />
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="str">Il tag di testa da ritornare senza indentazioni.<br />
        /// </param>
        /// <param name="elencoAttributi">La stringa con l'elenco degli attributi.<br />
        /// Deve essere pre-formattata in maniera opportuna.<br />
        /// E' possibile usare l'ausilio della funzione <c>getXmlPerAttributo()</c> per ottenere metodi formattati correttamente.
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.<br />
        /// In caso di elenco attributi <c>null</c> o vuoto lo ignora.</returns>
        public static string getXmlPerNodoCDATA(string nometag, string str, string elencoAttributi)
        {
            // The tag name is not validated; any characters are inserted into the markup as they
            // are.
            if (String.IsNullOrEmpty(nometag))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nometag))

            string cdataStartEnd = getXmlPerNodoCDATA(str);

            if (!String.IsNullOrEmpty(elencoAttributi))
            {
                return
                    "<" + nometag + " " + elencoAttributi + ">" +
                     cdataStartEnd +
                        "</" + nometag + ">"
                ; // return
            } // if (!String.IsNullOrEmpty(elencoAttributi))
            
            return
                "<" + nometag + ">" +
                    cdataStartEnd +
                "</" + nometag + ">"
            ; // return
        } // getXmlPerNodoCDATA

        /// <summary>
        /// Costruisce il tag di <c>CDATA</c>.<br />
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="str">Il tag di testa da ritornare senza indentazioni.<br />
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.</returns>
        public static string getXmlPerNodoCDATA(string nometag, string str)
        {
            return getXmlPerNodoCDATA(nometag, str, String.Empty);
        } // getXmlPerNodoCDATA

        /// <summary>
        /// Costruisce il tag di <c>CDATA</c>.<br />
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="numero">Il tag di testa da ritornare senza indentazioni.<br />
        /// </param>
        /// <param name="elencoAttributi">La stringa con l'elenco degli attributi.<br />
        /// Deve essere pre-formattata in maniera opportuna.<br />
        /// E' possibile usare l'ausilio della funzione <c>getXmlPerAttributo()</c> per ottenere metodi formattati correttamente.
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.<br />
        /// In caso di elenco attributi <c>null</c> o vuoto lo ignora.</returns>
        public static string getXmlPerNodoCDATA(string nometag, int numero, string elencoAttributi)
        {
            return getXmlPerNodoCDATA(nometag, numero.ToString(), elencoAttributi);
        } // getXmlPerNodoCDATA

        /// <summary>
        /// Costruisce il tag di <c>CDATA</c>.<br />
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="numero">Il tag di testa da ritornare senza indentazioni.<br />
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.</returns>
        public static string getXmlPerNodoCDATA(string nometag, int numero)
        {
            return getXmlPerNodoCDATA(nometag, numero.ToString(), String.Empty);
        } // getXmlPerNodoCDATA

        /// <summary>
        /// Costruisce il tag di <c>CDATA</c>.<br />
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="data">Il tag di testa da ritornare senza indentazioni.<br />
        /// </param>
        /// <param name="elencoAttributi">La stringa con l'elenco degli attributi.<br />
        /// Deve essere pre-formattata in maniera opportuna.<br />
        /// E' possibile usare l'ausilio della funzione <c>getXmlPerAttributo()</c> per ottenere metodi formattati correttamente.
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.<br />
        /// In caso di elenco attributi <c>null</c> o vuoto lo ignora.</returns>
        public static string getXmlPerNodoCDATA(string nometag, DateTime data, string elencoAttributi)
        {
            // DateTime.ToString() uses the current culture, so the same date can produce different
            // text on different machines.
            return getXmlPerNodoCDATA(nometag, data.ToString(), elencoAttributi);
        } // getXmlPerNodoCDATA

        /// <summary>
        /// Costruisce il tag di <c>CDATA</c>.<br />
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="data">Il tag di testa da ritornare senza indentazioni.<br />
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.</returns>
        public static string getXmlPerNodoCDATA(string nometag, DateTime data)
        {
            return getXmlPerNodoCDATA(nometag, data.ToString(), String.Empty);
        } // getXmlPerNodoCDATA

        #endregion [getXmlPerNodoCDATA]

        #endregion [generica]
        #region [numerica]

        #region [getXmlPerNodoNumerico]

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="numero">Il numero da inserire all'interno del tag da ritornare.<br />
        /// </param>
        /// <param name="elencoAttributi">La stringa con l'elenco degli attributi.<br />
        /// Deve essere pre-formattata in maniera opportuna.<br />
        /// E' possibile usare l'ausilio della funzione <c>getXmlPerAttributo()</c> per ottenere metodi formattati correttamente.
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.<br />
        /// In caso di elenco attributi <c>null</c> o vuoto lo ignora.</returns>
        public static string getXmlPerNodoNumerico(string nometag, int numero, string elencoAttributi)
        {
            // The number is written through the current culture's formatting, with no escaping
            // needed.
            if (String.IsNullOrEmpty(nometag))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nometag))

            if (!String.IsNullOrEmpty(elencoAttributi))
            {
                return
                    "<" + nometag + " " + elencoAttributi + ">" + numero + "</" + nometag + ">"
                ; // return
            } // if (!String.IsNullOrEmpty(elencoAttributi))

            return "<" + nometag + ">" + numero + "</" + nometag + ">";
        } // getXmlPerNodoNumerico

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="numero">Il numero da inserire all'interno del tag da ritornare.<br />
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.</returns>
        public static string getXmlPerNodoNumerico(string nometag, int numero)
        {
            return getXmlPerNodoNumerico(nometag, numero, String.Empty);
        } // getXmlPerNodoNumerico

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="numero">Il numero da inserire all'interno del tag da ritornare.<br />
        /// </param>
        /// <param name="elencoAttributi">La stringa con l'elenco degli attributi.<br />
        /// Deve essere pre-formattata in maniera opportuna.<br />
        /// E' possibile usare l'ausilio della funzione <c>getXmlPerAttributo()</c> per ottenere metodi formattati correttamente.
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.<br />
        /// In caso di elenco attributi <c>null</c> o vuoto lo ignora.</returns>
        public static string getXmlPerNodoNumerico(string nometag, double numero, string elencoAttributi)
        {
            if (String.IsNullOrEmpty(nometag))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nometag))

            if (!String.IsNullOrEmpty(elencoAttributi))
            {
                return
                    "<" + nometag + " " + elencoAttributi + ">" + numero.ToString(CultureInfo.InvariantCulture) + "</" + nometag + ">"
                ; // return
            } // if (!String.IsNullOrEmpty(elencoAttributi))

            return "<" + nometag + ">" + numero.ToString(CultureInfo.InvariantCulture) + "</" + nometag + ">";
        } // getXmlPerNodoNumerico

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="numero">Il numero da inserire all'interno del tag da ritornare.<br />
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.</returns>
        public static string getXmlPerNodoNumerico(string nometag, double numero)
        {
            return getXmlPerNodoNumerico(nometag, numero, String.Empty);
        } // getXmlPerNodoNumerico

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="numero">Il numero da inserire all'interno del tag da ritornare.<br />
        /// </param>
        /// <param name="elencoAttributi">La stringa con l'elenco degli attributi.<br />
        /// Deve essere pre-formattata in maniera opportuna.<br />
        /// E' possibile usare l'ausilio della funzione <c>getXmlPerAttributo()</c> per ottenere metodi formattati correttamente.
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.<br />
        /// In caso di elenco attributi <c>null</c> o vuoto lo ignora.</returns>
        public static string getXmlPerNodoNumerico(string nometag, float numero, string elencoAttributi)
        {
            if (String.IsNullOrEmpty(nometag))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nometag))

            if (!String.IsNullOrEmpty(elencoAttributi))
            {
                return
                    "<" + nometag + " " + elencoAttributi + ">" + numero.ToString(CultureInfo.InvariantCulture) + "</" + nometag + ">"
                ; // return
            } // if (!String.IsNullOrEmpty(elencoAttributi))

            return "<" + nometag + ">" + numero.ToString(CultureInfo.InvariantCulture) + "</" + nometag + ">";
        } // getXmlPerNodoNumerico

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="numero">Il numero da inserire all'interno del tag da ritornare.<br />
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.</returns>
        public static string getXmlPerNodoNumerico(string nometag, float numero)
        {
            return getXmlPerNodoNumerico(nometag, numero, String.Empty);
        } // getXmlPerNodoNumerico

        #endregion [getXmlPerNodoNumerico]

        #endregion [numerica]
        #region [padre]

        #region [getXmlPerNodoPadre]

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="str">Il contenuto del tag da ritornare senza indentazioni.<br />
        /// </param>
        /// <param name="elencoAttributi">La stringa con l'elenco degli attributi.<br />
        /// Deve essere pre-formattata in maniera opportuna.<br />
        /// E' possibile usare l'ausilio della funzione <c>getXmlPerAttributo()</c> per ottenere metodi formattati correttamente.
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.<br />
        /// In caso di elenco attributi <c>null</c> o vuoto lo ignora.</returns>
        public static string getXmlPerNodoPadre(string nometag, string str, string elencoAttributi)
        {
            // The content is inserted raw, with no escaping, so the caller must pass well-formed
            // XML or text that has already been escaped.
            if (String.IsNullOrEmpty(nometag))
            {
                return String.Empty;
            } // if (String.IsNullOrEmpty(nometag))

            if (!String.IsNullOrEmpty(elencoAttributi))
            {
                return
                    "<" + nometag + " " + elencoAttributi + ">" + str + "</" + nometag + ">"
                ; // return
            } // if (!String.IsNullOrEmpty(elencoAttributi))

            return "<" + nometag + ">"  + str + "</" + nometag + ">";
        } // getXmlPerNodoPadre

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="str">Il contenuto del tag da ritornare senza indentazioni.<br />
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.</returns>
        public static string getXmlPerNodoPadre(string nometag, string str)
        {
            return getXmlPerNodoPadre(nometag, str, String.Empty);
        } // getXmlPerNodoPadre

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="carattere">Il tag di testa da ritornare senza indentazioni.<br />
        /// </param>
        /// <param name="elencoAttributi">La stringa con l'elenco degli attributi.<br />
        /// Deve essere pre-formattata in maniera opportuna.<br />
        /// E' possibile usare l'ausilio della funzione <c>getXmlPerAttributo()</c> per ottenere metodi formattati correttamente.
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.<br />
        /// In caso di elenco attributi <c>null</c> o vuoto lo ignora.</returns>
        public static string getXmlPerNodoPadre(string nometag, char carattere, string elencoAttributi)
        {
            return getXmlPerNodoPadre(nometag, carattere.ToString(), elencoAttributi);
        } // getXmlPerNodoPadre

        /// <summary>
        /// Ritorna un tag XML tipicamente da inserirsi in un DOM o in un qualunque file.
        /// </summary>
        /// <param name="nometag">Il nome del tag da ritornare.<br />
        /// </param>
        /// <param name="carattere">Il tag di testa da ritornare senza indentazioni.<br />
        /// </param>
        /// <returns>La stringa con la rappresentazione del tag di testa.<br />
        /// In caso di <c>null</c> o di stringhe vuote restituisce una stringa vuota.</returns>
        public static string getXmlPerNodoPadre(string nometag, char carattere)
        {
            return getXmlPerNodoPadre(nometag, carattere.ToString(), String.Empty);
        } // getXmlPerNodoPadre

        #endregion [getXmlPerNodoPadre]

        #endregion [padre]

        #endregion [per nodo]
        #endregion [manipola strutture tag]
        #region [manipola strutture DOM]

        /// <remarks>
        /// Restituisce un <see cref="XmlDocument"/> caricato a partire dalla stringa xml fornita.
        /// </remarks>
        public static XmlDocument GetDOMFromString(string srcXml)
        {
            XmlDocument rootDom = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities. A null or
            // malformed srcXml throws.
            rootDom.XmlResolver = null;
            rootDom.LoadXml(srcXml);

            return rootDom;
        } // GetDOMFromString


        /// <remarks>
        /// Restituisce l'elemento radice del DOM ottenuto tramite <see cref="GetDOMFromString"></see>.
        /// </remarks>
        public static XmlElement GetDocumentElementFromXmlString(string srcXml)
        {
            XmlDocument rootDocument = GetDOMFromString(srcXml);
            return rootDocument.DocumentElement;
        } // GetDocumentElementFromXmlString


        /// <summary>
        /// Checks for an empty string before any decoding. Invalid base64 makes
        /// Convert.FromBase64String throw a FormatException.
        /// </summary>
        public static XmlNode GetDocumentElement(string srcXml, MITEBEX_EncodingXml e)
        {
            if (String.IsNullOrEmpty(srcXml))
            {
                throw new MITEBEX_ArgumentException(559, "Cannot build a DOM, cause the given xml String is empy or null !");
            } // if (String.IsNullOrEmpty(srcXml))

            string rawXml;

            if (e == MITEBEX_EncodingXml.BASE64)
            {
                byte[] dc = Convert.FromBase64String(srcXml);
                // Base64 input is always read as UTF-8, whatever encoding its declaration names.
                rawXml = System.Text.Encoding.UTF8.GetString(dc);
            } // if (e == MITEBEX_EncodingXml.BASE64)
            else
            {
                rawXml = srcXml;
            } // if-else (e == MITEBEX_EncodingXml.BASE64)

            XmlDocument rootDom = new XmlDocument();
            rootDom.XmlResolver = null;
            rootDom.LoadXml(rawXml);

            return rootDom.DocumentElement;
        } // GetDocumentElement

        public static string GetEncodedXmlDom(string outerXml, bool intesta, MITEBEX_EncodingXml e)
        {
            // For BASE64 the header falls back to encoding="ISO-8859-1", but the bytes are
            // produced as UTF-8, so that declaration does not match the bytes.
            string input = intesta ? getIntestazione(e) + outerXml : outerXml;

            string encGood;
            if (e == MITEBEX_EncodingXml.BASE64)
            {
                encGood = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(input), Base64FormattingOptions.None);
            } // if (e == MITEBEX_EncodingXml.BASE64)
            else
            {
                encGood = input;
            } // if-else (e == MITEBEX_EncodingXml.BASE64)

            return encGood;
        } // GetEncodedXmlDom

        public static XmlNode GetDocumentElementFromFile(string nomeFile)
        {
            if (String.IsNullOrEmpty(nomeFile))
            {
                throw new MITEBEX_ArgumentException(560, "Cannot build a DOM Document Element, cause the given xml file name is empy or null !");
            } // if (String.IsNullOrEmpty(nomeFile))

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Loading content from file " + nomeFile);
            } // if (_log.IsDebugEnabled)

            XmlDocument rootDom;
            rootDom = GetDomFromFile(nomeFile);

            // GetDomFromFile either returns a document or throws, so in the code shown this branch
            // is never taken.
            if (rootDom == null)
            {
                return null;
            } // if (rootDom == null)

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Loaded content from file " + nomeFile);
            } // if (_log.IsDebugEnabled)

            return rootDom.DocumentElement;
        } // GetDocumentElementFromFile

        public static XmlDocument GetDomFromFile(string nomeFile)
        {
            if (String.IsNullOrEmpty(nomeFile))
            {
                throw new MITEBEX_ArgumentException(561, "Cannot build a DOM, cause the given xml file name is empy or null !");
            } // if (String.IsNullOrEmpty(nomeFile))

            if (_log.IsDebugEnabled)
            {
                _log.Debug("Loading DOM from file " + nomeFile);
            } // if (_log.IsDebugEnabled)
         
            if (nomeFile.ToLower().StartsWith("http://"))
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("The file name identify a remote resource: " + nomeFile);
                } // if (_log.IsDebugEnabled)
     
                // The resolver is used only to open the stream. Resolving inside the document is
                // then turned off on both the reader and the DOM.
                XmlUrlResolver resolver = new XmlUrlResolver();
                Uri uri = new Uri(nomeFile);

                XmlTextReader reader = new XmlTextReader(
                        (System.IO.Stream)resolver.GetEntity(uri, null, typeof(System.IO.Stream))
                ); // reader
                reader.XmlResolver = null;
                
                XmlDocument rootDom = new XmlDocument();
                rootDom.XmlResolver = null;
                // The stream and the reader are not closed after loading.
                rootDom.Load(reader);

                if (_log.IsDebugEnabled)
                {
                    _log.Debug("DOM loaded from remote file " + nomeFile);
                } // if (_log.IsDebugEnabled)

                return rootDom;
            } // if

            if (_log.IsDebugEnabled)
            {
                _log.Debug("The file name identify a local resource: " + nomeFile);
            } // if (_log.IsDebugEnabled)
         
            XmlDocument rootDomLocal = new XmlDocument();
            rootDomLocal.XmlResolver = null;
            rootDomLocal.Load(nomeFile);

            if (_log.IsDebugEnabled)
            {
                _log.Debug("DOM loaded from local file " + nomeFile);
            } // if (_log.IsDebugEnabled)

            return rootDomLocal;
        } // GetDomFromFile

        public static void ToXmlFile(XmlNode node, string nomeFile)
        {
            // Copying the node into a new document lets the saved file hold only this node and its
            // descendants.
            if (node == null) {
                throw new MITEBEX_ArgumentNullException(562, "node", "Cannot save to file a null node");
            } // if (node == null)

            XmlDocument retVal = new XmlDocument();
            // Passing a document node here makes ImportNode throw, because a document cannot be
            // imported.
            XmlNode fresh = retVal.ImportNode(node, true);
            retVal.AppendChild(fresh);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = false;
            
            // If Save throws, Close is not reached and the file handle stays open.
            XmlWriter writer = XmlWriter.Create(nomeFile, settings);
            retVal.Save(writer);
            writer.Close();
        } // ToXmlFile

        /// <summary>
        /// Always returns a new document: a document is deep-cloned, and any other node is
        /// deep-imported as the root. Attribute or text nodes cannot be a document's root, so
        /// appending them throws.
        /// </summary>
        public static XmlDocument WrapNodeIntoDom(XmlNode node)
        {
            if (node == null)
            {
                throw new MITEBEX_ArgumentNullException(563, "node", "Cannot wrap a null node");
            } // if (node == null)

            XmlDocument retVal;
            if (node is XmlDocument)
            {
                retVal = (XmlDocument)node.CloneNode(true);
            } // if (node is XmlDocument)
            else
            {
                retVal = new XmlDocument();
                retVal.AppendChild(retVal.ImportNode(node, true));
            } // if-else (node is XmlDocument)

            return retVal;
        } // WrapNodeIntoDom

        /// <summary>
        /// Matches the qualified name exactly and case-sensitively. A node with no attribute
        /// collection, such as a text node, throws on the null Attributes.
        /// </summary>
        public static string SafeAttributeGet(this XmlNode node, string name, string defaultVal)
        {
            if (node == null)
            {
                throw new MITEBEX_ArgumentNullException(564, "node", "Cannot get an attribute for a null node");
            } // if (node == null)

            if (String.IsNullOrEmpty(name))
            {
                throw new MITEBEX_ArgumentException(565, "Cannot get an attribute without a valid name", "name");
            } // if (String.IsNullOrEmpty(name))

            foreach (XmlAttribute attrib in node.Attributes)
            {
                if (attrib.Name.Equals(name))
                {
                    return MITEBEX_Utils.SafeCastToString(attrib.Value);
                } // if (attrib.Name.Equals(name))
            } // foreach

            return defaultVal;
        } // SafeAttributeGet

        /// <summary>
        /// Overwrites the first attribute with a matching name, or appends a new one. A null val is
        /// passed through SafeCastToString.
        /// </summary>
        public static void SafeAttributeSet(XmlNode node, string name, object val)
        {
            if (node == null)
            {
                throw new MITEBEX_ArgumentNullException(566, "node", "Cannot add an attribute to a null node");
            } // if (node == null)

            if (String.IsNullOrEmpty(name))
            {
                throw new MITEBEX_ArgumentException(567, "Cannot add an attribute without a valid name", "name");
            } // if (String.IsNullOrEmpty(name))

            foreach (XmlAttribute attrib in node.Attributes)
            {
                if (attrib.Name.Equals(name))
                {
                    attrib.Value = MITEBEX_Utils.SafeCastToString(val);
                    return;
                } // if (attrib.Name.Equals(name))
            } // foreach

            // A document node has a null OwnerDocument, so this call throws when node is an
            // XmlDocument.
            XmlAttribute newAttrib = node.OwnerDocument.CreateAttribute(name);
            newAttrib.Value = MITEBEX_Utils.SafeCastToString(val);
            node.Attributes.Append(newAttrib);
        } // SafeAttributeSet

        public static void SafeRemoveAttributes(XmlNode node, System.Collections.Generic.IEnumerable<string> names)
        {
            if (node == null)
            {
                return;
            } // if (node == null)

            if ((node.Attributes == null) || node.Attributes.Count == 0)
            {
                return;
            } // if ((node.Attributes == null) || node.Attributes.Count == 0)

            if (names == null)
            {
                return;
            } // if (names == null)

            foreach (string name in names)
            {
                // The loop breaks right after Remove, which avoids enumerating a collection that
                // has just been changed. As a result, only the first attribute with each name is
                // removed.
                foreach (XmlAttribute attrib in node.Attributes)
                {
                    if (attrib.Name.Equals(name))
                    {
                        node.Attributes.Remove(attrib);
                        break;
                    } // if (attrib.Name.Equals(name))
                } // foreach
            } // foreach
        } // SafeRemoveAttributes

        public static void SafeRemoveAttributes(XmlNode node, System.Collections.Generic.IEnumerable<string> names, bool recurseChildren)
        {
            // Recursion continues even when the node has no attributes, because the early returns
            // above apply only to this node.
            SafeRemoveAttributes(node, names);

            if (recurseChildren && node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    SafeRemoveAttributes(child, names, true);
                } // foreach (XmlNode child in node.ChildNodes)
            } // if (recurseChildren && node != null)
        } // SafeRemoveAttributes

        /// <summary>
        /// Replaces each selected node's children with their own markup as plain text, so
        /// "&lt;b&gt;x&lt;/b&gt;" ends up escaped as text.
        /// </summary>
        public static void FlattenNodes(XmlNode node, string xPath)
        {
            // A null node or an invalid XPath throws.
            foreach (XmlNode target in node.SelectNodes(xPath))
            {
                string val = target.InnerXml;
                target.InnerText = val;
            } // foreach
        } // FlattenNodes

        public static string FormatXml(string xml, bool indent, string indendChars)
        {
            StringBuilder sb = new StringBuilder();

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = indent;
            settings.IndentChars = indendChars;

            XmlWriter xWrt = XmlWriter.Create(sb, settings);
            // The input is parsed with the resolver turned off, so malformed XML throws here and
            // the writer is left open.
            GetDOMFromString(xml).WriteTo(xWrt);
            xWrt.Close();

            return sb.ToString();
        } // FormatXml

        public static string EscapeStringForXPathValue(string value)
        {
            string retVal;

            // Every single quote is replaced by the text &quot;, not by a quote character. A null
            // value becomes an empty string.
            retVal = MITEBEX_Utils.SafeCastToString(value).Replace("'", "&quot;");

            return retVal;
        } // EscapeStringForXPathValue

        #region [GetXPath, CreateXPath]

        /// <summary>
        /// Builds a positional path from the root down. Each step uses the node's own name and its
        /// 1-based position among same-named sibling elements (node() for non-element nodes).
        /// </summary>
        public static string GetNodeXPath(XmlNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node", "Cannot find the XPath of a null node");
            } // if (node == null)

            if (node.NodeType == XmlNodeType.Attribute)
            {
                return String.Format("{0}/@{1}", GetNodeXPath(((XmlAttribute)node).OwnerElement), node.Name);
            } // if (node.NodeType == XmlNodeType.Attribute)

            // The document node contributes an empty prefix, so every path starts with "/".
            if (node.ParentNode == null)
            {
                return "";
            } // if (node.ParentNode == null)

            return String.Format("{0}/{1}[{2}]", GetNodeXPath(node.ParentNode), 
                (node.NodeType == XmlNodeType.Element ? node.Name : "node()"), GetNodePosition(node));
        } // GetNodeXPath

        /// <summary>
        /// For an element the position is counted among sibling elements with the same name, as
        /// XPath counts them; for other nodes it is counted among all child nodes.
        /// </summary>
        private static int GetNodePosition(XmlNode child)
        {
            int pos = 0;
            for (int i = 0; i < child.ParentNode.ChildNodes.Count; i++)
            {
                XmlNode sibling = child.ParentNode.ChildNodes[i];
                if (child.NodeType != XmlNodeType.Element || (sibling.NodeType == XmlNodeType.Element && sibling.Name == child.Name))
                {
                    pos++;
                }

                if (sibling == child)
                {
                    return pos;
                } // if (sibling == child)
            } // for

            throw new System.InvalidOperationException("Child node somehow not found in its parent's ChildNodes property.");
        } // GetNodePosition

        /// <summary>
        /// Walks a path starting with "/", creating each missing step. Existing single matches are
        /// reused, and more than one match throws.
        /// </summary>
        public static XmlNode CreateXPath(XmlDocument doc, string xpath)
        {
            XmlNode retVal = doc;

            // The first character is assumed to be "/", and it is dropped without being checked.
            string[] path = xpath.Substring(1).Split(new char[] { '/' }); // Remove the first /.
            for (int i = 0; i < path.Length; i++)
            {
                string xp = path[i];

                XmlNodeList currentNodes = retVal.SelectNodes(xp);
                if (currentNodes.Count > 1)
                {
                    throw new MITEBEX_InvalidOperationException(223949324566, "Xpath '" + xpath + "' was not found multiple times!");
                } // if (currentNodes.Count > 1)

                if (currentNodes.Count == 1)
                {
                    retVal = currentNodes[0];
                    continue;
                } // if (currentNodes.Count == 1)

                // A missing attribute step is created empty, and the walk continues from the
                // attribute.
                if (xp.StartsWith("@"))
                {
                    XmlAttribute att = doc.CreateAttribute(xp.Substring(1));
                    retVal.Attributes.Append(att);
                    retVal = att;
                    continue;
                } // if (xp.StartsWith("@"))

                string constraint = null;
                string tagName;
                if (xp.Contains("["))
                {
                    // Everything after the first "[" becomes the constraint, and it must end with
                    // "]".
                    MITEBEX_Utils.SplitOnce(xp, "[", out tagName, out constraint);
                    if (!constraint.EndsWith("]"))
                    {
                        throw new MITEBEX_InvalidOperationException(456788012344, "Unsupported XPath (missing ]): " + xp);
                    } // if (!constraint.EndsWith("]"))

                    constraint = constraint.Substring(0, constraint.Length - 1);
                } // if (xp.Contains("["))
                else
                {
                    tagName = xp;
                } // if-else (xp.Contains("["))

                // The new element is created even when the constraint turns out to be invalid, so
                // the exceptions below leave it attached to the document.
                XmlNode newNode = doc.CreateElement(tagName);
                retVal.AppendChild(newNode);
                retVal = newNode;

                if (constraint != null)
                {
                    // Can only parse constraints of the form "[@attrib='value']".
                    if (!constraint.StartsWith("@"))
                    {
                        throw new MITEBEX_InvalidOperationException(278386786105, "Unsupported XPath attrib (missing @): " + xp);
                    } // if (!constraint.StartsWith("@"))

                    string name;
                    string val;
                    // Example: "@k='v'" splits into the name "k" and "v'", and the closing quote
                    // is trimmed below to give "v".
                    MITEBEX_Utils.SplitOnce(constraint.Substring(1), "='", out name, out val);
                    if (String.IsNullOrEmpty(val) || !val.EndsWith("'"))
                    {
                        throw new MITEBEX_InvalidOperationException(745685533218, "Unsupported XPath attrib: " + xp);
                    } // if (String.IsNullOrEmpty(val) || !val.EndsWith("'"))

                    val = val.Substring(0, val.Length - 1);

                    XmlAttribute att = doc.CreateAttribute(name);
                    att.Value = val;
                    retVal.Attributes.Append(att);
                } // if (constraint != null)
            } // for

            return retVal;
        } // CreateXPath

        #endregion [GetXPath, CreateXPath]

        #endregion [manipola strutture DOM]
        #endregion [DOM]

        #endregion [METODI]
    } // Classe MITEBEX_UtilsXml
} // Namespace FenreTix.Classes.Xml
