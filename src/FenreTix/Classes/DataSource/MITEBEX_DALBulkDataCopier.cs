/*
 * Copies every item from one data-access layer to another and reports the outcome per key.
 * BulkCopy reads all keys from the source, then calls CopyItem for each one. CopyItem loads the
 * item's XML from the source and saves it to the destination under the same key, save mode and
 * identity. Each key gets one result, which holds the exception if that copy failed.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Xml;
using log4net;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;

#endregion

namespace FenreTix.Classes.DataSource {

    /// <summary>
    /// Classe finalizzata alla copia in blocco dei dati presenti in un DAL
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_DALBulkDataCopier {

        #region Internal fields
        private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_DALBulkDataCopier));
        #endregion

        #region Public methods
        public ReadOnlyCollection<MITEBEX_DALBulkDataCopierResult> BulkCopy(MITEBEX_IDAL sourceDAL, MITEBEX_IDAL destinationDAL, MITEBEX_DataSourceSaveMode saveMode,MITEBEX_IdentityProfile identity, bool continuesOnError,bool throwsOnError) {
            List<MITEBEX_DALBulkDataCopierResult> toReturn = new List<MITEBEX_DALBulkDataCopierResult>();
            MITEBEX_ICode[] allKeys = sourceDAL.GetAllKeys();
            foreach (MITEBEX_ICode sourceCode in allKeys) {
                try {
                    CopyItem(sourceDAL, sourceCode, destinationDAL, saveMode, identity);
                    toReturn.Add(new MITEBEX_DALBulkDataCopierResult(sourceCode, null));
                }
                catch (Exception ex) {
                    toReturn.Add(new MITEBEX_DALBulkDataCopierResult(sourceCode, ex));
                    // When continuesOnError is set, throwsOnError is ignored and the loop logs the
                    // failure and goes on. Otherwise the loop stops at the first failure and
                    // either rethrows, so the caller gets no result list, or returns the results
                    // gathered so far, ending with the failed key.
                    if (continuesOnError) {
                        _log.Error("BulkCopy", ex);
                    } else {
                        if (throwsOnError) {
                            throw;
                        }
                        break;
                    }
                }
            }
            return new ReadOnlyCollection<MITEBEX_DALBulkDataCopierResult>(toReturn);
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// BulkCopy records any exception thrown here against the key, so an override that swallows
        /// a failure makes that item count as correctly copied.
        /// </summary>
        protected virtual void CopyItem(MITEBEX_IDAL sourceDAL, MITEBEX_ICode sc, MITEBEX_IDAL destinationDAL, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IdentityProfile identity) {
            XmlNode content = sourceDAL.LoadData(sc, identity);
            destinationDAL.SaveData(content, sc, saveMode, identity);
        }
        #endregion
    }
}
