/*
 * Groups four small web helpers: a native connectivity check, a UriBuilder subclass that keeps its
 * query string in a property bag, a client for the W3C markup validator's SOAP output, and a
 * wrapper that sends a Wake-on-LAN packet. The URL builder parses Query into the bag when it is
 * built from a full URL. After that, each change the bag reports through its Changed event
 * rebuilds Query. The validator builds its request with that URL builder, loads the response into
 * a DataSet, and fills its error and warning collections from tables at fixed positions.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

using FenreTix.Classes.Xml;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Services;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;

namespace FenreTix.Classes.Web
{
    #region MITEBEX_InternetCS
    [ComVisible(true)]
    public class MITEBEX_InternetCS
    {
        #region Internet

        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        public static bool verificaConnessioneInternet()
        {
            int desc;
            // Returns only the flag from wininet's InternetGetConnectedState; the connection
            // description written to desc is discarded.
            return InternetGetConnectedState(out desc, 0);
        }

        #endregion
    }
    #endregion MITEBEX_InternetCS


    #region MITEBEX_UrlBuilder
    [ComVisible(true)]
    public class MITEBEX_UrlBuilder : UriBuilder
    {
        #region QueryString

        private MITEBEX_XmlSerializablePropertyBag _queryStringList;
        public string this[string key]
        {
            get
            {
                // The bag is created on first use, so keys can be read or set even on a builder
                // whose constructor skipped parsing.
                EnsureQueryStringList();
                return _queryStringList[key];
            }
            set
            {
                EnsureQueryStringList();
                _queryStringList[key] = value;
            }
        }

        public MITEBEX_XmlSerializablePropertyBag QueryString
        {
            get
            {
                EnsureQueryStringList();
                return _queryStringList;
            }
        }

        public string PageName
        {
            get
            {
                // Returns the text after the last '/': a Path of "/site/page.aspx" gives
                // "page.aspx", and a Path ending in '/' gives an empty string.
                string path = Path;
                return path.Substring(path.LastIndexOf("/") + 1);
            }
            set
            {
                string path = Path;
                // Keeps everything before the last '/', so setting "new.aspx" on "/site/old.aspx"
                // gives "/site/new.aspx".
                path = path.Substring(0, path.LastIndexOf("/"));
                Path = path + "/" + value;
            }
        }

        public MITEBEX_UrlBuilder()
        {
        }

        public MITEBEX_UrlBuilder(string uri)
            : base(uri)
        {
            PopulateQueryStringList();
        }

        public MITEBEX_UrlBuilder(Uri uri)
            : base(uri)
        {
            PopulateQueryStringList();
        }

        /// <summary>
        /// The relative URI is resolved against uri before parsing, so the query that fills the bag
        /// is the resolved URI's query.
        /// </summary>
        public MITEBEX_UrlBuilder(Uri uri, string relativeUri)
            : base(new Uri(uri, relativeUri))
        {
            PopulateQueryStringList();
        }

        /// <summary>
        /// Like the other scheme and host overloads below, this skips PopulateQueryStringList, so
        /// QueryString starts empty; with the extraValue overload, any query that value carries is
        /// not copied into the bag.
        /// </summary>
        public MITEBEX_UrlBuilder(string schemeName, string hostName)
            : base(schemeName, hostName)
        {
        }

        public MITEBEX_UrlBuilder(string scheme, string host, int portNumber)
            : base(scheme, host, portNumber)
        {
        }

        public MITEBEX_UrlBuilder(string scheme, string host, int port, string pathValue)
            : base(scheme, host, port, pathValue)
        {
        }

        public MITEBEX_UrlBuilder(string scheme, string host, int port, string path, string extraValue)
            : base(scheme, host, port, path, extraValue)
        {
        }

        /// <summary>
        /// Starts from the current request's absolute URL, so the incoming query string becomes the
        /// bag's first contents.
        /// </summary>
        public MITEBEX_UrlBuilder(System.Web.UI.Page page)
            : base(page.Request.Url.AbsoluteUri)
        {
            PopulateQueryStringList();
        }

        public MITEBEX_UrlBuilder(System.Web.UI.Page page, string relativeUri)
            : base(new Uri(page.Request.Url, relativeUri))
        {
            PopulateQueryStringList();
        }

        #endregion QueryString

        #region Utils

        /// <summary>
        /// Hides UriBuilder.ToString with new, so a call through a UriBuilder or object reference
        /// skips this rebuild. Query is rebuilt from the bag before AbsoluteUri is read, so an
        /// empty bag clears any existing query.
        /// </summary>
        public new string ToString()
        {
            UpdateQueryString();
            return Uri.AbsoluteUri;
        }

        public void Navigate()
        {
            _Navigate(true);
        }

        public void Navigate(bool endResponse)
        {
            _Navigate(endResponse);
        }

        private void _Navigate(bool endResponse)
        {
            string url = ToString();
            // With endResponse true, which Navigate() uses, ASP.NET ends the current response and
            // throws ThreadAbortException; false lets the page go on running after the redirect is
            // set.
            System.Web.HttpContext.Current.Response.Redirect(url, endResponse);
        }

        #endregion Utils

        #region Private Methods

        private void EnsureQueryStringList()
        {
            if (_queryStringList == null)
            {
                _queryStringList = new MITEBEX_XmlSerializablePropertyBag();
                // The handler is attached only when the bag is first created, so it is never
                // subscribed twice.
                _queryStringList.Changed += new EventHandler<MITEBEX_EventArgs<KeyValuePair<string, string>>>(_queryStringList_Changed);
            }
        }

        private void _queryStringList_Changed(object sender, MITEBEX_EventArgs<KeyValuePair<string, string>> e)
        {
            UpdateQueryString();
        }

        private void PopulateQueryStringList()
        {
            // Query is copied to a local first, because Clear and the assignments below may raise
            // Changed and rewrite Query while the loop is still parsing the original text.
            string query = Query;
            if (query == string.Empty || query == null)
                return;

            EnsureQueryStringList();
            QueryString.Clear();
            // UriBuilder.Query keeps its leading '?', which this strips before splitting on '&'.
            query = query.Substring(1);
            string[] arr = query.Split('&');
            for (int i = 0; i < arr.Length; i++)
            {
                // Values are not unescaped, and only the first '=' separates key and value: "x=a=b"
                // gives x="a=b".
                string[] arr2 = arr[i].Split(new char[] { '=' }, 2);
                // A bare key such as "flag" is stored with an empty value, and an empty segment
                // such as the one in "a=1&&b=2" is stored under an empty key.
                QueryString[arr2[0]] = arr2.Length > 1 ? arr2[1] : string.Empty;
            }
        }

        private void UpdateQueryString()
        {
            int count = QueryString.Count;
            if (count == 0)
            {
                Query = string.Empty;
                return;
            }

            string[] keys = new string[count];
            string[] values = new string[count];
            string[] arr = new string[count];
            QueryString.Keys.CopyTo(keys, 0);
            QueryString.Values.CopyTo(values, 0);
            for (int i = 0; i < count; i++)
                arr[i] = keys[i] + "=" + values[i];
            Query = string.Join("&", arr);
        }
        #endregion Private Methods
    }
    #endregion MITEBEX_UrlBuilder


    #region MITEBEX_W3CMarkupValidator

    [ComVisible(true)]
    public class MITEBEX_W3CMarkupValidator : IDisposable
    {
        #region Data Members

        private string _url;
        private string _docType;
        private Encoding _charset;
        /// <summary>
        /// Both collections are created once and never replaced, and Validate only appends to them,
        /// so a second Validate adds to the first run's results.
        /// </summary>
        private Collection<ValidationError> _errors = new Collection<ValidationError>();
        private Collection<ValidationError> _warnings = new Collection<ValidationError>();
        private bool _isDisposed;

        #endregion Data Members

        #region Constructor

        public MITEBEX_W3CMarkupValidator(string url)
        {
            _url = url;
        }

        #endregion Constructor

        #region Public Properties

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public string Doctype
        {
            get { return _docType; }
        }

        public Encoding Charset
        {
            get { return _charset; }
        }

        public Collection<ValidationError> Errors
        {
            get { return _errors; }
        }

        public Collection<ValidationError> Warnings
        {
            get { return _warnings; }
        }

        public bool IsValid
        {
            // Depends only on errors; warnings never make a document invalid.
            get { return _errors.Count == 0; }
        }

        #endregion Public Properties

        #region Public Methods

        public bool Validate()
        {
            if (string.IsNullOrEmpty(Url))
            {
                throw new MITEBEX_ArgumentNullException(632, "Url");
            }

            using (DataSet dataSet = RetrieveData())
            {
                // A Fault element in the SOAP response loads as a table named Fault, which is
                // reported here as a name-resolution failure.
                if (dataSet.Tables.Contains("Fault"))
                {
                    throw new WebException("The specified Url does not exist",
                        WebExceptionStatus.NameResolutionFailure);
                }
                // Tables are taken by position: index 1 holds the document metadata, 4 the errors
                // and 7 the warnings, as laid out by DataSet.ReadXml's inference from the soap12
                // response.
                ParseMetaData(dataSet.Tables[1]);
                ParseErrors(dataSet.Tables[4], _errors);
                ParseErrors(dataSet.Tables[7], _warnings);
            }

            return IsValid;
        }

        #endregion Public Methods

        #region Private Methods

        private DataSet RetrieveData()
        {
            MITEBEX_UrlBuilder builder = new MITEBEX_UrlBuilder("http://validator.w3.org/check");

            // The target URL is escaped here because UpdateQueryString joins values without
            // escaping them.
            builder["uri"] = Uri.EscapeDataString(Url);
            builder["output"] = "soap12";

            using (XmlReader xmlReader =
                    XmlReader.Create(builder.ToString()))
            {
                DataSet dataSet = new DataSet();
                dataSet.ReadXml(xmlReader);
                return dataSet;
            }
        }

        private void ParseMetaData(DataTable table)
        {
            // Expects at least one row with doctype and charset columns; Encoding.GetEncoding
            // throws ArgumentException for a charset name it does not know.
            DataRow dataRow = table.Rows[0];
            _docType = dataRow["doctype"].ToString();
            _charset = Encoding.GetEncoding(dataRow["charset"].ToString());
        }

        private void ParseErrors(DataTable table, Collection<ValidationError> col)
        {
            foreach (DataRow dataRow in table.Rows)
            {
                // Rows with no line value are skipped; for the rest, line and col must parse as
                // integers or int.Parse throws FormatException.
                if (dataRow.Table.Columns.Contains("line") &&
                    dataRow["line"].ToString() != string.Empty)
                {
                    int lineNumber = int.Parse(dataRow["line"].ToString());
                    int columnIndex = int.Parse(dataRow["col"].ToString());
                    string message = dataRow["message"].ToString();
                    col.Add(new ValidationError(lineNumber, columnIndex, message));
                }
            }
        }

        #endregion Private Methods

        #region Dispose Pattern

        private void Dispose(bool disposing)
        {
            // Only resets managed state; once _isDisposed is set, later calls return at once.
            if (disposing && !_isDisposed)
            {
                // dispose explicit resources
                _errors.Clear();
                _warnings.Clear();
                _docType = null;
                _charset = null;
                _url = null;
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Dispose Pattern 

        #region ValidationError

        /// <summary>
        /// Immutable once built; its default value has zero line and column and a null message.
        /// </summary>
        public struct ValidationError
        {
            private int _LineNumber;
            private int _ColumnIndex;
            private string _Message;

            public ValidationError(int lineNumber, int columnIndex, string message)
            {
                _LineNumber = lineNumber;
                _ColumnIndex = columnIndex;
                _Message = message;
            }

            public int LineNumber
            {
                get { return _LineNumber; }
            }

            public int ColumnIndex
            {
                get { return _ColumnIndex; }
            }

            public string Message
            {
                get { return _Message; }
            }
        }

        #endregion ValidationError
    }

    #endregion MITEBEX_W3CMarkupValidator


    #region MITEBEX_WakeOnLan
    [ComVisible(true)]
    public class MITEBEX_WakeOnLan
    {
        /// <summary>
        /// Any exception from building or sending the packet becomes -1; other results come from
        /// MITEBEX_MagicPacket.WakeUp.
        /// </summary>
        public static int WakeUp(string macAdress)
        {
            try
            {
                // Building the packet is inside the try, so an exception from the constructor also
                // yields -1.
                int result = new MITEBEX_MagicPacket(macAdress).WakeUp();
                return result;
            }
            catch
            {
                return -1;
            }
        }
    }
    #endregion MITEBEX_WakeOnLan
}
