using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Xml
{ 
    /// <remarks>
    /// <para>E' l'identificativo di una eccezione di serializzazione.</para>
    /// </remarks>
    /// <since>2.20130611.0</since>
    [ComVisible(true)]
    public sealed class MITEBEX_SerializationException : MITEBEX_ParameterException
    {
        #region [COSTRUTTORI]

        /// <summary>
        /// Sealed subclass that only forwards to the MITEBEX_ParameterException base, so callers
        /// can catch serialization failures by type.
        /// </summary>
        public MITEBEX_SerializationException(long code, string message)
            : base(code, message)
        {
        } // MITEBEX_SerializationException

        public MITEBEX_SerializationException(long code, string message, string parameterName)
            : base(code, message, parameterName)
        {
        } // MITEBEX_SerializationException

        public MITEBEX_SerializationException(long code, string message, string parameterName, object parameterValue)
            : base(code, message, parameterName, parameterValue)
        {
        } // MITEBEX_SerializationException

        public MITEBEX_SerializationException(long code, string message, Exception innerException)
            : base(code, message, innerException)
        {
        } // MITEBEX_SerializationException

        public MITEBEX_SerializationException(long code, string message, Exception innerException, string parameterName)
            : base(code, message, innerException, parameterName)
        {
        } // MITEBEX_SerializationException

        public MITEBEX_SerializationException(long code, string message, Exception innerException, string parameterName, object parameterValue)
            : base(code, message, innerException, parameterName, parameterValue)
        {
        } // MITEBEX_SerializationException

        #endregion [COSTRUTTORI]
    } // Classe MITEBEX_SerializationException
} // Namespace FenreTix.Classes.Xml
