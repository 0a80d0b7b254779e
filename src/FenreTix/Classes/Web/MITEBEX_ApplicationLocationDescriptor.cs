/*
 * Holds an application's base URL and folder path as two strings, and exposes each both raw and as
 * a Uri or DirectoryInfo object built fresh on every read. The same strings go to and from XML
 * after whatever the base service class handles. The one-argument constructor leaves both strings
 * null until FromXmlNode fills them. Writing and reading both run the base part first, then the
 * URI, then the folder, under fixed tag names. Any failure is rethrown as a project exception with
 * its own code.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Xml;
using System.Runtime.InteropServices;

using FenreTix.Classes.MetaData;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Web
{
    #region MITEBEX_IApplicationLocationDescriptor
    /// <summary>
    /// Declares no members of its own; it only joins the service, URL and folder-path contracts
    /// into one type.
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IApplicationLocationDescriptor : MITEBEX_IService, MITEBEX_IHasApplicationUrl, MITEBEX_IHasApplicationFolderPath
    {

    }
    #endregion MITEBEX_IApplicationLocationDescriptor


    #region MITEBEX_ApplicationLocationDescriptor
    [ComVisible(true)]
    public sealed class MITEBEX_ApplicationLocationDescriptor :
        FenreTix.Classes.Services.MITEBEX_Service,
        MITEBEX_IApplicationLocationDescriptor
    {
        #region MITEBEX_ApplicationLocationDescriptor

        #region Costructors

        public MITEBEX_ApplicationLocationDescriptor(MITEBEX_IService o)
            : base(o)
        {
        }

        public MITEBEX_ApplicationLocationDescriptor(MITEBEX_IService o, Uri applicationUri, string applicationFolderPath)
            : base(o)
        {
            // A null applicationUri leaves the stored URI null, while the folder path is stored
            // exactly as given, null included.
            if (applicationUri != null)
                _applicationUri = applicationUri.ToString();
            _applicationFolderPath = applicationFolderPath;
        }

        #endregion Costructors


        #region MITEBEX_IApplicationLocationDescriptor

        public Uri ApplicationUrl
        {
            get
            {
                if (_applicationUri == null)
                    return null;
                // Parses the stored string on every read, so a relative value, whether it came
                // from a relative Uri given to the constructor or from XML, throws
                // UriFormatException here rather than when it was stored.
                return new Uri(_applicationUri, UriKind.Absolute);
            }
        }

        public string ApplicationUrlString
        {
            get
            {
                // Returns the raw string without parsing it, so unlike ApplicationUrl this getter
                // never throws.
                return _applicationUri;
            }
        }

        public string ApplicationFolderPath
        {
            get
            {
                return _applicationFolderPath;
            }
        }

        public DirectoryInfo ApplicationFolder
        {
            get
            {
                if (_applicationFolderPath == null)
                    return null;
                // A new DirectoryInfo is made on each read, and making it does not check that the
                // folder exists.
                return new DirectoryInfo(_applicationFolderPath);
            }
        }

        #endregion MITEBEX_IApplicationLocationDescriptor


        #region MITEBEX_IHasName_Get Implementation

        public override string Name
        {
            get
            {
                return "Application Location Descriptor";
            }
        }

        #endregion MITEBEX_IHasName_Get Implementation


        #region Object Overriding

        public override string ToString()
        {
            // Goes through ApplicationUrl, so it shares that property's parsing of the stored
            // string; a null URL is appended as empty text.
            return MITEBEX_Utils.GetRowsSpannedString(Environment.NewLine, Environment.NewLine,
                "Web Site Descriptor:", "ApplicationUrl = " + ApplicationUrl, "ApplicationFolderPath = " + ApplicationFolderPath);
        }

        #endregion Object Overriding

        #region IXmlSerializableDeserializable Implementation

        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            try
            {
                // The base data is written first, matching FromXmlNode, which also reads the base
                // part before the URI and the folder.
                base.SerializeIntoXmlNode(parentNode);

                //applicationUri
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _applicationUri, _applicationUriTagName, MITEBEX_TypeSerializationMode.DontSerialize);

                //applicationFolderPath
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _applicationFolderPath, _applicationFolderPathTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            }
            catch (Exception exc)
            {
                // Any failure, including one from the base call, is rethrown as code 1259 with the
                // original as the inner exception.
                throw new MITEBEX_SerializationException(1259, "Unable to serialize the Service", exc);
            }
        }

        /// <summary>
        /// Reads the base part first, then both strings; any failure is wrapped with code 1258.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo)
        {
            try
            {
                // Each string read below passes the field's current value along with its tag name,
                // so the deserializer's handling of a missing tag decides whether the old value is
                // kept.
                base.FromXmlNode(nodo);

                //applicationUri
                _applicationUri = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<string>(nodo, _applicationUri, _applicationUriTagName);

                //applicationFolderPath
                _applicationFolderPath = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<string>(nodo, _applicationFolderPath, _applicationFolderPathTagName);

            }
            catch (Exception exc)
            {
                throw new MITEBEX_DeserializationException(1258, "Unable to deserialize the Service", exc);
            }
        }

        #endregion IXmlSerializableDeserializable Implementation

        #endregion MITEBEX_ApplicationLocationDescriptor

        #region Data Members
        /// <summary>
        /// Kept as a string rather than a Uri; ApplicationUrl and ApplicationUrlString are both
        /// derived from it.
        /// </summary>
        private string _applicationUri;
        private const string _applicationUriTagName = "applicationUri";
        private string _applicationFolderPath;
        private const string _applicationFolderPathTagName = "applicationFolderPath";

        #endregion Data Members
    }
    #endregion MITEBEX_ApplicationLocationDescriptor
}
