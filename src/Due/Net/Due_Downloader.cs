using System;
using System.Linq;
using System.Threading;
using System.Net;
using log4net;
using System.Runtime.InteropServices;


namespace Due.Net
{
    [ComVisible(true)]
    public class Due_Downloader
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_Downloader));

        public event DownloadProgressChangedEventHandler DownloadProgressChanged;

        public Exception Error { get; protected set; }

        /// <summary>
        /// Opens a webclient and download
        /// </summary>
        /// <param name="sourceUrl"></param>
        /// <param name="destinationPath"></param>
        public void Download(string sourceUrl, string destinationPath)
        {
            // Signalled by the completion handler through UserState, so Download stays
            // synchronous.
            var downloadCompleted = new ManualResetEvent(false);

            using (var wClient = new WebClient())
            {
                wClient.DownloadProgressChanged += (sender, eventArgs) =>
                {
                    // TotalBytesToReceive is -1 when the server does not send a length.
                    _log.Info(string.Format("Downloaded {0} or {1}", eventArgs.BytesReceived, eventArgs.TotalBytesToReceive));

                    OnDownloadProgressChanged(eventArgs);
                };

                wClient.DownloadFileCompleted += (sender, eventArgs) =>
                {
                    _log.Info("File downloaded");
                    // A failure (404, refused) is kept in Error. Download itself does not throw
                    // for it.
                    Error = eventArgs.Error;
                    (eventArgs.UserState as ManualResetEvent).Set();
                };

                _log.Info(string.Format("Downloading product full setup package from {0}", sourceUrl));
                // The destination file is overwritten. A malformed sourceUrl throws
                // UriFormatException here.
                wClient.DownloadFileAsync(new Uri(sourceUrl), destinationPath, downloadCompleted);

                //block until the thread is signal
                downloadCompleted.WaitOne();
                downloadCompleted.Close();
            }
        }
        /// <summary>
        /// Raises the OnDownloadProgressChanged event
        /// </summary>
        /// <param name="eventArgs"></param>
        protected virtual void OnDownloadProgressChanged(DownloadProgressChangedEventArgs eventArgs)
        {
            try
            {
                // Subscriber exceptions are logged and swallowed so they cannot break the download
                // callbacks.
                if (DownloadProgressChanged != null)
                    DownloadProgressChanged(this, eventArgs);
            }
            catch (Exception exc)
            {
                _log.Error("An error occurred in OnDownloadProgressChanged", exc);
            }
        }
    }
}
