using System;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Xml
{ 
    /// <remarks>
    /// <para>E' l'identificativo di una eccezione di deserializzazione.</para>
    /// </remarks>
    /// <since>2.20130611.0</since>
    [ComVisible(true)]
    public sealed class MITEBEX_DeserializationException : MITEBEX_ParameterException
    {
        #region [COSTRUTTORI]

        /// <summary>
        /// Sealed subclass that only forwards each overload to the MITEBEX_ParameterException base,
        /// so callers can catch deserialization failures by type.
        /// </summary>
        public MITEBEX_DeserializationException(long code, string message)
            : base(code, message)
        {
        } // MITEBEX_DeserializationException

        public MITEBEX_DeserializationException(long code, string message, string parameterName)
            : base(code, message, parameterName)
        {
        } // MITEBEX_DeserializationException

        public MITEBEX_DeserializationException(long code, string message, string parameterName, object parameterValue)
            : base(code, message, parameterName, parameterValue)
        {
        } // MITEBEX_DeserializationException

        public MITEBEX_DeserializationException(long code, string message, Exception innerException)
            : base(code, message, innerException)
        {
        } // MITEBEX_DeserializationException

        public MITEBEX_DeserializationException(long code, string message, Exception innerException, string parameterName)
            : base(code, message, innerException, parameterName)
        {
        } // MITEBEX_DeserializationException

        public MITEBEX_DeserializationException(long code, string message, Exception innerException, string parameterName, object parameterValue)
            : base(code, message, innerException, parameterName, parameterValue)
        {
        } // MITEBEX_DeserializationException

        #endregion [COSTRUTTORI]
    } // Classe MITEBEX_DeserializationException
} // Namespace FenreTix.Classes.Xml
