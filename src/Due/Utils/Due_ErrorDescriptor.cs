using System;
using System.Collections;
using System.Text;
using System.Xml.Serialization;
using log4net;
using System.Runtime.InteropServices;

namespace Due.Utils {
    /// <summary>
    /// Standardizza la descrizione di un errore
    /// </summary>
    [ComVisible(true)]
    public class Due_ErrorDescriptor : Due.Sys.Due_IHasDescription, Due.Sys.Due_IHasShortDescription {
        #region Properties

        /// <summary>
        /// Titolo generico dell'errore
        /// </summary>
        public string Title { get; set; }
        
        /// <summary>
        /// Messaggio all'utente finale
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Messaggio all'utente finale esteso, da mostrare se presente
        /// </summary>
        public string ExtendedMessage { get; set; }

        /// <summary>
        /// Errore generato a runtime (es. una Exception)
        /// </summary>
        [SoapIgnore]
        [XmlIgnore]
        public Exception Error { get; set; }

        /// <summary>
        /// Contesto applicativo
        /// </summary>
        [SoapIgnore]
        [XmlIgnore]
        public Hashtable Context { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Costruttore
        /// </summary>
        public Due_ErrorDescriptor() {
            // Every constructor creates Context, so it is never null after construction.
            this.Context = new Hashtable();
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="exc">Exception</param>
        public Due_ErrorDescriptor(Exception exc) {
            // A null exception throws here.
            this.Title = exc.Message;
            this.Error = exc;
            this.Context = new Hashtable();
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="title">Titolo generico dell'errore</param>
        /// <param name="exc">Exception</param>
        public Due_ErrorDescriptor(string title, Exception exc) {
            this.Title = title;
            this.Error = exc;
            this.Context = new Hashtable();
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="title">Titolo generico dell'errore</param>
        /// <param name="message">Messaggio all'utente finale</param>
        /// <param name="exc">Exception</param>
        public Due_ErrorDescriptor(string title, string message, Exception exc) : this(title, exc){
            this.Message = message;
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="title">Titolo generico dell'errore</param>
        /// <param name="message">Messaggio all'utente finale</param>
        /// <param name="extendedMessage">Messaggio all'utente finale esteso, da mostrare se presente</param>
        /// <param name="exc">Exception</param>
        public Due_ErrorDescriptor(string title, string message, string extendedMessage, Exception exc) : this(title, message, exc) {
            this.ExtendedMessage = extendedMessage;
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="title">Titolo generico dell'errore</param>
        /// <param name="message">Messaggio all'utente finale</param>
        /// <param name="extendedMessage">Messaggio all'utente finale esteso, da mostrare se presente</param>
        /// <param name="exc">Exception</param>
        /// <param name="log">Logger</param>
        public Due_ErrorDescriptor(string title, string message, string extendedMessage = null, Exception exc = null, ILog log = null) : this(title, message, extendedMessage, exc) {
            // Runs after the chained constructors have set every field. The logger receives this
            // object, whose ToString is the full Description.
            if(log != null) { log.Error(this); }
        }

        #endregion Constructors

        #region IHasDescription Members

        /// <summary>
        /// Restituisce la descrizione dell'errore
        /// </summary>
        public string Description {
            get {
                StringBuilder retVal = new StringBuilder();
                // addBreak puts one blank line between sections and never before the first one.
                bool addBreak = false;
                
                if(Due_StringUtils.HasContent(this.Title)) {
                    if(addBreak) { retVal.AppendLine(); }
                    retVal.AppendLine("Errore:");
                    retVal.AppendLine(this.Title);
                    addBreak = true;
                }

                if(Due_StringUtils.HasContent(this.Message)) {
                    if(addBreak) { retVal.AppendLine(); }
                    retVal.AppendLine("Causa:");
                    retVal.AppendLine(this.Message);
                    addBreak = true;
                }

                if(Due_StringUtils.HasContent(this.ExtendedMessage)) {
                    if(addBreak) { retVal.AppendLine(); }
                    retVal.AppendLine("Dettagli:");
                    retVal.AppendLine(this.ExtendedMessage);
                    addBreak = true;
                }

                if(this.Error != null) {
                    if(addBreak) { retVal.AppendLine(); }
                    // Sections always appear in the order Title, Message, ExtendedMessage,
                    // Exception, each with its own heading.
                    string extendedDescr = Due_ReflectionUtils.GetExtendedDescription(this.Error);
                    // Tolgo il messaggio in testa se ripetuto nella Exception
                    if(Due_StringUtils.HasContent(extendedDescr) && 
                       Due_StringUtils.HasContent(this.Message) && 
                        extendedDescr.Contains(this.Message)) {
                            // Removes every occurrence of Message, not only a leading one. Message
                            // "Disk full" with "Disk full: D:" leaves ": D:".
                            extendedDescr = extendedDescr.Replace(this.Message, string.Empty);
                    }
                    // The Exception section is dropped when nothing is left after the removal.
                    if(Due_StringUtils.HasContent(extendedDescr)) {
                        retVal.AppendLine("Eccezione:");
                        retVal.AppendLine(extendedDescr);
                        addBreak = true;
                    }
                }

                return retVal.ToString();
            }
        }

        #endregion IHasDescription Members

        #region IHasShortDescription Members

        /// <summary>
        /// Restituisce una descrizione breve dell'errore
        /// </summary>
        public string ShortDescription {
            get {
                // Priority is Title, then Message, then ExtendedMessage, then the exception
                // message. The result is an empty string when none has content.
                if(Due_StringUtils.HasContent(this.Title)) { return this.Title; }
                else if(Due_StringUtils.HasContent(this.Message)) { return this.Message; }
                else if(Due_StringUtils.HasContent(this.ExtendedMessage)) { return this.ExtendedMessage; }
                else if(this.Error != null) { return this.Error.Message; }
                return string.Empty;
            }
        }

		#endregion IHasShortDescription Members
		#region Overrides
        /// <summary>
        /// Formatta la descrizione
        /// </summary>
        /// <returns>la descrizione dell'errore</returns>
        public override string ToString() {
            // Logging this object writes the full multi-section description.
            return this.Description;
        }
		#endregion Overrides
	}
}
