using FenreTix.Classes.GenericInterfaces;
using System;

namespace FenreTix.Classes.Utils {
    /// <summary>
    /// Excepción específica para excepciones asociadas a operaciones inválidas.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_InvalidOperationException : System.InvalidOperationException, MITEBEX_IException {
        /// <summary>
        /// Código de la excepción.
        /// </summary>
        private long _code;

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_InvalidOperationException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        public MITEBEX_InvalidOperationException(long code) {
            // No message is passed on, so Message falls back to the base default text with the
            // code prefix in front.
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_InvalidOperationException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        public MITEBEX_InvalidOperationException(long code, string message): base(message) {
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_InvalidOperationException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        /// <param name="innerException">InnerException de la excepción, es decir, otra excepción causante de la misma. Es nulo si no aplica.</param>
        public MITEBEX_InvalidOperationException(long code, string message, System.Exception innerException)
            : base(message, innerException) {
            _code = code;
        }

        /// <summary>
        /// Código identificativo de la excepción.
        /// </summary>
        public long Code {
            get {
                return _code;
            }
        }

        /// <summary>
        /// Descripción del código de la excepción.
        /// </summary>
        public string ErrorCodeDescription {
            get {
                // The trailing space lets Message join this prefix straight to the base text. For
                // code 5 and "Busy" Message gives "[ErrorCode=5] Busy".
                return "[ErrorCode=" + _code + "] ";
            }
        }

        /// <summary>
        /// Mensaje completo de la excepción.
        /// </summary>
        public override string Message {
            get {
                // With the code-only constructor the base text is the framework's default message,
                // so Message is still prefixed, e.g. "[ErrorCode=5] " followed by that default.
                return ErrorCodeDescription + base.Message;
            }
        }
    }

    /// <summary>
    /// Excepción general sobre cualquier funcionalidad del framework FenreTix.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_Exception : System.Exception, MITEBEX_IException {
        /// <summary>
        /// Código de la excepción.
        /// </summary>
        private readonly long _code;

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_Exception.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        public MITEBEX_Exception(long code) {
            // With no message the base supplies its default text, and GetErrorMessage still
            // prefixes the code.
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_Exception.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        public MITEBEX_Exception(long code, string message): base(message) {
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_Exception.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        /// <param name="innerException">InnerException de la excepción, es decir, otra excepción causante de la misma. Es nulo si no aplica.</param>
        public MITEBEX_Exception(long code, string message, System.Exception innerException)
            : base(message, innerException) {
            _code = code;
        }

        /// <summary>
        /// Código identificativo de la excepción.
        /// </summary>
        public long Code {
            get {
                return _code;
            }
        }

        /// <summary>
        /// Descripción del código de la excepción.
        /// </summary>
        public string ErrorCodeDescription {
            get {
                // This returns the prefix without the trailing space, while the other classes'
                // ErrorCodeDescription ends with one. Code that joins the two strings must not
                // assume either form.
                return GetErrorCodeDescription(_code);
            }
        }

        /// <summary>
        /// Mensaje completo de la excepción.
        /// </summary>
        public override string Message {
            get {
                // Both the static helpers and this property build the prefix, so callers can
                // format a code the same way without creating an exception.
                return GetErrorMessage(_code, base.Message);
            }
        }

        /// <summary>
        /// Obtiene una descripción de un código de error.
        /// </summary>
        /// <param name="code">Código de error.</param>
        /// <returns>Descripción del código de error.</returns>
        public static string GetErrorCodeDescription(long code) {
            // Unlike the other exception classes in this file, this description has no trailing
            // space. GetErrorMessage adds that space, so changing either one doubles or drops the
            // space.
            return "[ErrorCode=" + code + "]";
        }

        /// <summary>
        /// Construye un mensaje específico relacionado con las excepciones del framework FenreTix.
        /// </summary>
        /// <param name="code">Código de la excepción.</param>
        /// <param name="message">Mensaje asociado a la excepción.</param>
        /// <returns>String con el mensaje de error resultante.</returns>
        public static string GetErrorMessage(long code, string message) {
            // A single space is added here because GetErrorCodeDescription ends without one. For
            // code 42 and "Disk full" the result is "[ErrorCode=42] Disk full". A null message
            // gives "[ErrorCode=42] ".
            return GetErrorCodeDescription(code) + " " + message;
        }
    }

    /// <summary>
    /// Excepción específica para excepciones asociadas a errores relacionados con un argumento inválido.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_ArgumentException : System.ArgumentException, MITEBEX_IException {
        /// <summary>
        /// Código de la excepción.
        /// </summary>
        private long _code;

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        public MITEBEX_ArgumentException(long code) {
            // No message or parameter name is passed, so ParamName is null and Message is the
            // default text with the code prefix in front.
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        public MITEBEX_ArgumentException(long code, string message) : base(message) {
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        /// <param name="innerException">InnerException de la excepción, es decir, otra excepción causante de la misma. Es nulo si no aplica.</param>
        public MITEBEX_ArgumentException(long code, string message, System.Exception innerException)
            : base(message, innerException) {
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        /// <param name="paramName">Nombre del parámetro asociado a la excepción. Es nulo si no aplica.</param>
        public MITEBEX_ArgumentException(long code, string message, string paramName) : base(message, paramName) {
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        /// <param name="paramName">Nombre del parámetro asociado a la excepción. Es nulo si no aplica.</param>
        /// <param name="innerException">InnerException de la excepción, es decir, otra excepción causante de la misma. Es nulo si no aplica.</param>
        public MITEBEX_ArgumentException(long code, string message, string paramName, System.Exception innerException)
            : base(message, paramName, innerException) {
            _code = code;
        }

        /// <summary>
        /// Código identificativo de la excepción.
        /// </summary>
        public long Code {
            get {
                return _code;
            }
        }

        /// <summary>
        /// Descripción del código de la excepción.
        /// </summary>
        public string ErrorCodeDescription {
            get {
                // This format must stay the same as the other classes' prefixes so that logs show
                // codes in the same way for every exception type.
                return "[ErrorCode=" + _code + "] ";
            }
        }

        /// <summary>
        /// Mensaje completo de la excepción.
        /// </summary>
        public override string Message {
            get {
                // ArgumentException.Message already adds the parameter name line when paramName is
                // set, so the code prefix goes before the whole text. For code 12, message "bad"
                // and paramName "x" the result is "[ErrorCode=12] bad" followed by the parameter
                // name line.
                return ErrorCodeDescription + base.Message;
            }
        }
    }
    /// <summary>
    /// Excepción específica para excepciones asociadas a errores relacionados con un argumento inválido nulo.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_ArgumentNullException : System.ArgumentNullException, MITEBEX_IException {
        /// <summary>
        /// Código de la excepción.
        /// </summary>
        private long _code;

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentNullException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        public MITEBEX_ArgumentNullException(long code) {
            // ParamName stays null and the base default message is used, with the code prefix in
            // front.
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentNullException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="paramName">Nombre del parámetro asociado a la excepción.</param>
        public MITEBEX_ArgumentNullException(long code, string paramName) : base(paramName) {
            // The single string passed to the base is the parameter name, not the message, so the
            // base supplies its default null-argument message and the code prefix is put in front
            // of it.
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentNullException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        /// <param name="innerException">InnerException de la excepción, es decir, otra excepción causante de la misma. Es nulo si no aplica.</param>
        public MITEBEX_ArgumentNullException(long code, string message, System.Exception innerException): base(message, innerException) {
            // This overload sets no parameter name, so ParamName stays null and the message
            // carries no parameter name line.
            _code = code;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ArgumentNullException.
        /// </summary>
        /// <param name="code">Código identificativo de la excepción.</param>
        /// <param name="paramName">Nombre del parámetro asociado a la excepción.</param>
        /// <param name="message">Mensaje explicativo de la excepción.</param>
        public MITEBEX_ArgumentNullException(long code, string paramName, string message) : base(paramName, message) {
            // The order here is parameter name first, then message, as in ArgumentNullException.
            // Swapping the arguments at a call site puts the message where the name belongs.
            _code = code;
        }

        /// <summary>
        /// Código identificativo de la excepción.
        /// </summary>
        public long Code {
            get {
                return _code;
            }
        }

        /// <summary>
        /// Descripción del código de la excepción.
        /// </summary>
        public string ErrorCodeDescription {
            get {
                // This has the same prefix form as MITEBEX_ArgumentException, with a trailing space so
                // Message can join it directly.
                return "[ErrorCode=" + _code + "] ";
            }
        }

        /// <summary>
        /// Mensaje completo de la excepción.
        /// </summary>
        public override string Message {
            get {
                // This prefixes whatever text ArgumentNullException builds, including its
                // parameter name line when a name was given.
                return ErrorCodeDescription + base.Message;
            }
        }
    }
    /// <summary>
    /// Argumento de evento estandarizado con FenreTix.
    /// </summary>
    /// <typeparam name="V">Tipo del valor asociado al evento.</typeparam>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_EventArgs<V> : EventArgs, MITEBEX_IHasValue<V> {
        #region Atributos
        /// <summary>
        /// Valor del evento.
        /// </summary>
        private V _val;
        #endregion Atributos

        #region Constructores y destructor
        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_EventArgs.
        /// </summary>
        public MITEBEX_EventArgs() { }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_EventArgs.
        /// </summary>
        /// <param name="val">Valor del evento.</param>
        public MITEBEX_EventArgs(V val) { _val = val; }
        #endregion Constructores y destructor

        #region Propiedades
        /// <summary>
        /// Valor asociado al evento.
        /// </summary>
        public V Value { get { return _val; } }
        #endregion Propiedades
    }
    /// <summary>
    /// Excepción específica para cualquier error producido en una colección IElementValue siendo indexado.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_IndexedElementValueException : System.Exception {
        #region Atributos
        /// <summary>
        /// This exception has no code and does not override Message, so its text carries no
        /// "[ErrorCode=...]" prefix, unlike the MITEBEX_IException types in this file.
        /// </summary>
        private object sourceContainer;
        private int elementIndex;
        #endregion Atributos

        #region Constructores y destructor
        /// <summary>
        /// Crea una instancia de la clase MITEBEX_IndexedElementValueException.
        /// </summary>
        /// <param name="src">Container que produce el error.</param>
        /// <param name="eI">Índice del elemento donde se produce el error.</param>
        public MITEBEX_IndexedElementValueException(object src, int eI) {
            // Neither value is checked, so the container may be null and the index may be negative
            // or past the end. Handlers must not index into SourceContainer without checking
            // first.
            sourceContainer = src;
            elementIndex = eI;
        }
        /// <summary>
        /// Crea una instancia de la clase MITEBEX_IndexedElementValueException.
        /// </summary>
        /// <param name="src">Container que produce el error.</param>
        /// <param name="eI">Índice del elemento donde se produce el error.</param>
        /// <param name="message">Mensaje de error.</param>
        public MITEBEX_IndexedElementValueException(object src, int eI, string message) : base(message) {
            sourceContainer = src;
            elementIndex = eI;
        }

        /// <summary>
        /// Crea una instancia de la clase MITEBEX_IndexedElementValueException.
        /// </summary>
        /// <param name="src">Container que produce el error.</param>
        /// <param name="eI">Índice del elemento donde se produce el error.</param>
        /// <param name="message">Mensaje de error.</param>
        /// <param name="inner">Excepción interna.</param>
        public MITEBEX_IndexedElementValueException(object src, int eI, string message, System.Exception inner): base(message, inner) {
            sourceContainer = src;
            elementIndex = eI;
        }
        #endregion Constructores y destructor

        #region Propiedades
        /// <summary>
        /// Container que produce el error.
        /// </summary>
        public object SourceContainer { get { return sourceContainer; } }

        /// <summary>
        /// Índice del elemento del container donde se produce el error.
        /// </summary>
        public int ElementIndex { get { return elementIndex; } }
        #endregion Propiedades
    }
    /// <summary>
    /// Excepción que indica un error con un parámetro pasado a un método.
    /// Muchas clases e interfaces de FenreTix producen esta excepción al recibir un parámetro de entrada erroneo.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_ParameterException : MITEBEX_Exception, MITEBEX_IException {
        #region Atributos
        /// <summary>
        /// Nombre del parámetro.
        /// </summary>
        private string _paramName;

        /// <summary>
        /// Valor del parámetro.
        /// </summary>
        private object _paramValue;
        #endregion Atributos

        #region Constructores y destructor
        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ParameterException.
        /// </summary>
        /// <param name="message">Mensaje de error.</param>
        public MITEBEX_ParameterException(long code, string message) : base(code, message) { }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ParameterException.
        /// </summary>
        /// <param name="message">Mensaje de error.</param>
        /// <param name="parameterName">Nombre del parámetro con error.</param>
        public MITEBEX_ParameterException(long code, string message, string parameterName) : base(code, message) {
            // Message and ToString use only the code and message passed to the base. The name and
            // value show up only through ToString and the properties.
            _paramName = parameterName;
            _paramValue = null;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ParameterException.
        /// </summary>
        /// <param name="message">Mensaje de error.</param>
        /// <param name="parameterName">Nombre del parámetro con error.</param>
        /// <param name="parameterValue">Valor del parámetro con error.</param>
        public MITEBEX_ParameterException(long code, string message, string parameterName, object parameterValue): base(code, message) {
            // The value is kept as object, so value types are boxed, and ToString prints whatever
            // that object's ToString returns.
            _paramName = parameterName;
            _paramValue = parameterValue;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ParameterException.
        /// </summary>
        /// <param name="message">Mensaje de error.</param>
        /// <param name="innerException">Excepción interna.</param>
        public MITEBEX_ParameterException(long code, string message, System.Exception innerException) : base(code, message, innerException) { }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ParameterException.
        /// </summary>
        /// <param name="message">Mensaje de error.</param>
        /// <param name="innerException">Excepción interna.</param>
        /// <param name="parameterName">Nombre del parámetro con error.</param>
        public MITEBEX_ParameterException(long code, string message, System.Exception innerException, string parameterName)
            : base(code, message, innerException) {
            // The inner exception's text reaches ToString through base.ToString, after the
            // "Details:" line.
            _paramName = parameterName;
            _paramValue = null;
        }

        /// <summary>
        /// Crea una nueva instancia de la clase MITEBEX_ParameterException.
        /// </summary>
        /// <param name="message">Mensaje de error.</param>
        /// <param name="innerException">Excepción interna.</param>
        /// <param name="parameterName">Nombre del parámetro con error.</param>
        /// <param name="parameterValue">Valor del parámetro con error.</param>
        public MITEBEX_ParameterException(long code, string message, System.Exception innerException, string parameterName, object parameterValue)
            : base(code, message, innerException) {
            _paramName = parameterName;
            _paramValue = parameterValue;
        }
        #endregion Constructores y destructor

        #region Propiedades
        /// <summary>
        /// Nombre del parámetro con error.
        /// </summary>
        public string ParameterName { get { return _paramName; } }
        
        /// <summary>
        /// Valor del parámetro con error.
        /// </summary>
        public object ParameterValue { get { return _paramValue; } }

        /// <summary>
        /// Devuelve la descripción de la excepción incluyendo el nombre y el valor del parámetro con error.
        /// </summary>
        public override string ToString() {
            // A null parameter name or value prints as empty text, so constructors that take no
            // name give "Error in parameter  with value ". The base text already holds the code
            // prefix through Message. For code 7, name "size" and value -1 the text starts "Error
            // in parameter size with value -1", then a line "Details:", then
            // "MITEBEX_ParameterException: [ErrorCode=7] msg" and the stack trace.
            return string.Format("Error in parameter {0} with value {1}{2}Details:{3}{4}", _paramName, _paramValue, System.Environment.NewLine, System.Environment.NewLine, base.ToString());
        }
        #endregion Propiedades
    }
}
