using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// Eccezione di save
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_SaveException : Utils.MITEBEX_Exception, GenericInterfaces.MITEBEX_IHasValue<MITEBEX_ISave>
    {
        /// <summary>
        /// Oggetto su cui è capitata l'eccezione
        /// </summary>
        private readonly MITEBEX_ISave _obj;

        /// <summary>
        /// Eccezione
        /// </summary>
        /// <param name="code">Codice</param>
        /// <param name="obj">Oggetto che ha innescato l'eccezione</param>
        public MITEBEX_SaveException(long code, MITEBEX_ISave obj)
            : base(code)
        {
            // obj may be null; ToString then prints no object name after "Can't save ".
            this._obj = obj;
        }

        /// <summary>
        /// Eccezione
        /// </summary>
        /// <param name="message">Messaggio</param>
        /// <param name="obj">Oggetto</param>
        public MITEBEX_SaveException(long code, MITEBEX_ISave obj, string message)
            : base(code, message)
        {
            this._obj = obj;
        }

        /// <summary>
        /// Eccezione
        /// </summary>
        /// <param name="message">Messaggio</param>
        /// <param name="innerException">Inner exception</param>
        /// <param name="obj">Oggetto</param>
        public MITEBEX_SaveException(long code, MITEBEX_ISave obj, string message, Exception innerException)
            : base(code, message, innerException)
        {
            this._obj = obj;
        }

        #region MITEBEX_HasValue<MITEBEX_ISave> Members

        public MITEBEX_ISave Value
        {
            get { return this._obj; }
        }

        #endregion

        /// <summary>
        /// To string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The message and code of the base exception are not part of this text, only the
            // failed object.
            return "Can't save " + this._obj;
        }
    }
}
