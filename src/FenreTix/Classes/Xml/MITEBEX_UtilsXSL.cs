using System;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.Xml.Xsl;
using System.IO;


namespace FenreTix.Classes.Xml
{
    [ComVisible(true)]
    public class MITEBEX_UtilsXSL
    {
        /// <summary>
        /// si applica un filtro XSL all'xml dato come argomento, ottenendo quindi una trasformazione. Si restituisce il risultato come una stringa di testo
        /// </summary>
        /// <param name="xmlSorgente">il codice xml al quale applicare il filtro</param>
        /// <param name="nomeFileFiltroXSL">il nome del file di filtro da applicare</param>
        /// <returns> il risultato della trasformazione sotto forma di stringa di testo</returns>
        public static string GetXslTransformation(string xmlSorgente, string nomeFileFiltroXSL)
        {
            
            try
            {
                XmlDocument document = new XmlDocument();
                // Leaving the resolver null keeps LoadXml from fetching any external DTD or entity
                // while the source string is parsed.
                document.XmlResolver = null;
                document.LoadXml(xmlSorgente);
                XmlElement root = document.DocumentElement;

                MemoryStream memStream = new MemoryStream();
                XslCompiledTransform transform = new XslCompiledTransform();
                transform.Load(nomeFileFiltroXSL);
                // Only the document element is handed to the transform, so a prolog or comments
                // outside the root never reach the stylesheet.
                transform.Transform(root.CreateNavigator(), null, memStream);
                // The output bytes are read back as UTF-8, so a stylesheet that declares another
                // output encoding will come back garbled.
                string result = Encoding.UTF8.GetString(memStream.ToArray()).TrimStart('\uFEFF');
                return result;
            }
            catch (Exception ex)
            {

                // Any failure, whether a parse, stylesheet load or transform error, is written to
                // the console and rethrown, so it is never taken for an empty result.
                Console.Write(ex.Message);
                throw;
            }
            
        }


    }

   
}
