/*
 * Exception that carries the service it was raised for. ToString puts the service's string form,
 * or a placeholder when the service is missing, in front of the base exception text.
 */
using FenreTix.Classes.Utils;
using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Services
{
    [ComVisible(true)]
    public class MITEBEX_ServiceException : MITEBEX_Exception
    {
        public MITEBEX_ServiceException(long code, MITEBEX_IService ss, string message) :
            base(code, message)
        {
            this._subSystem = ss;
        }

        public MITEBEX_ServiceException(long code, MITEBEX_IService ss, string message, Exception innerException) :
            base(code, message, innerException)
        {
            this._subSystem = ss;
        }

        public MITEBEX_IService SubSystem
        {
            get
            {
                return this._subSystem;
            }
        }

        public override string ToString()
        {
            // The service's ToString returns its Name, so the text reads as "Name:" followed by
            // the base exception text.
            return MITEBEX_Utils.SafeCastToString(this._subSystem, "UNKNOW SUBSYSTEM") + ":" + base.ToString();
        }

        private readonly MITEBEX_IService _subSystem;
    }
}
