/*
 * An HTTP handler that checks an encryption round trip with the provider a subclass supplies and
 * answers in plain text. It builds a small document, asks the provider for a new random key pair,
 * encrypts with the encryption key and decrypts with the decryption key. It writes "OK" only if
 * the encrypted text differs from the input and the decrypted text equals it exactly. Every
 * failure, including any exception, ends with a line starting "ERROR.", and no exception leaves
 * the handler.
 */
using System;
using System.Runtime.InteropServices;
using System.Web;
using System.Xml;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public abstract class MITEBEX_EncryptionTestHandler : IHttpHandler
    {
        protected abstract MITEBEX_EncryptionProvider GetEncryptionProvider();

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            try
            {
                // prepare an easy document
                string testInputXml =
                    "<xmlTest xmlns=\"\">" +
                    "<xmlNode>Textual test node</xmlNode></xmlTest>";

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(testInputXml);

                // get a new encryption provider
                MITEBEX_EncryptionProvider provider =
                    GetEncryptionProvider();

                // get the key pair
                MITEBEX_EncryptionDecryptionKeyPair pair =
                    provider.GetNewRandomKeyPair();

                // get an encrypted DOM
                XmlDocument doc2 =
                    provider.GetEncryptedDom(doc, string.Empty,
                        pair.GetEncryptionKey());

                if (doc2 == null)
                {
                    context.Response.Write("ERROR. The decryptedNode " +
                        "must not be null");
                    return;
                }

                // check difference
                if (testInputXml == doc2.OuterXml)
                {
                    context.Response.Write("ERROR. The encrypted DOM " +
                        "equals the original DOM");
                    return;
                }

                // decrypt (also, tests private key loading)
                XmlDocument doc3 =
                    provider.GetDecryptedDom(doc2,
                        pair.GetDecryptionKey());

                // The check is on exact serialized text, so a decrypted document with the same
                // content but different formatting still counts as an error; a null doc3 throws
                // here and is reported by the catch below.
                if (testInputXml != doc3.OuterXml)
                {
                    context.Response.Write("ERROR. The decrypted xml " +
                        "is different from the input xml");
                    return;
                }

                else
                {
                    context.Response.Write("OK");
                    return;
                }
            }

            catch (Exception e)
            {
                context.Response.Write("ERROR. The test failed: " +
                    e.Message);
            }
        }

        public bool IsReusable
        {
            get
            {
                // False makes ASP.NET create a new handler for each request.
                return false;
            }
        }
    }
}
