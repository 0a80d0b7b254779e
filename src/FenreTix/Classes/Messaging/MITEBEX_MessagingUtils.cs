/*
 * Opens the user's registered mail handler with a mailto URI built from the given recipients, copy
 * lists, subject, body and attachment path.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using FenreTix.Classes.Utils;
using System.Diagnostics;

namespace FenreTix.Classes.Messaging
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public static class MITEBEX_MessagingUtils
    {

        public static void OpenDefaultEmailClient(string mailToCsvList, string ccCsvList, string bccCsvList, string subjectCsvList, string bodyCsvList, string attachedFilePath)
        {
            var sb = new StringBuilder();
            // Each part has every & replaced with _, so the only ampersands left are the parameter
            // separators.
            sb.Append(String.Format("mailto:{0}", MITEBEX_Utils.SafeCastToString(mailToCsvList).Replace("&", "_")));
            if (MITEBEX_Utils.HasReadableContent(ccCsvList)) sb.Append(String.Format("&cc={0}", ccCsvList.Replace("&", "_")));
            if (MITEBEX_Utils.HasReadableContent(bccCsvList)) sb.Append(String.Format("&bcc={0}", bccCsvList.Replace("&", "_")));
            if (MITEBEX_Utils.HasReadableContent(subjectCsvList)) sb.Append(String.Format("&subject={0}", subjectCsvList.Replace("&", "_")));
            if (MITEBEX_Utils.HasReadableContent(bodyCsvList)) sb.Append(String.Format("&body={0}", bodyCsvList.Replace("&", "_")));
            if (MITEBEX_Utils.HasReadableContent(attachedFilePath)) sb.Append(String.Format("&Attach=\"{0}\"", attachedFilePath.Replace("&", "_")));
            var p = new Process();
            p.StartInfo.FileName = new System.Text.RegularExpressions.Regex("&").Replace(sb.ToString(), "?", 1);
            // Shell execution hands the URI to whatever program is registered for mailto. The
            // process object is disposed right after Start without waiting.
            p.StartInfo.UseShellExecute = true;
            p.StartInfo.RedirectStandardOutput = false;
            p.Start();
            p.Dispose();

        }

    }
}
