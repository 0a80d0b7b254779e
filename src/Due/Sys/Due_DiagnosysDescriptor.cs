using System;
using System.Runtime.InteropServices;
using System.Text;
using Due.Sys.Diagnosys;
using Due.Utils;

namespace Due.Sys
{
    /// <summary>
    /// Espone il descrittore di un espressione di tipo diagnostico per trace, log, aggregazione
    /// di informazioni per detection di malfunzionamenti o comportamenti da parte di uno specifico target
    ///
    /// <para>Se il risultato del test è valido (Result.Failed||Result.Passed)
    /// sarà possibile valutare anche i dettagli ottenuti come risultato</para>
    /// </summary>
    [ComVisible(true)]
    public sealed class Due_DiagnosysDescriptor : Due_IHasShortDescription, Due_IHasDescription
    {
        #region Constructors

        /// <summary>
        /// Inizializza il descrittore per l'esecuzione di un test nei confronti di un target valutandone
        /// il risultato sulla base dell'informazione fornitagli in input e identificando una short-description
        /// identificativa del test
        /// </summary>
        /// <param name="target"></param>
        /// <param name="testName"></param>
        /// <param name="testDescription"></param>
        /// <param name="result"></param>
        public Due_DiagnosysDescriptor(object target, string testName, string testDescription, Due_DiagnosysResult result)
            : this(target, testName, testDescription, result, null)
        { }

        /// <summary>
        /// Inizializza il descrittore per l'esecuzione di un test diagnostico come sopra
        /// eventualmente arricchendolo con ulteriori dettagli
        /// </summary>
        /// <param name="target"></param>
        /// <param name="testName"></param>
        /// <param name="testDescription"></param>
        /// <param name="result"></param>
        /// <param name="resultDetails"></param>
        public Due_DiagnosysDescriptor(object target,
            string testName,
            string testDescription,
            Due_DiagnosysResult result,
            object resultDetails)
        {
            // Stores the values exactly as given. No check is made, so a null name or description
            // passes through to the description properties.
            this.Target = target;
            this.TestName = testName;
            this.TestDescription = testDescription;
            this.Result = result;
            this.ResultDetails = resultDetails;
        }

        /// <summary>
        /// Convenient constructor
        /// </summary>
        /// <param name="target"></param>
        /// <param name="testName"></param>
        /// <param name="testDescription"></param>
        /// <param name="testAction"></param>
        public Due_DiagnosysDescriptor(object target,
            string testName,
            string testDescription,
            EventHandler<Due_DiagnosysResultArgs> testAction)
        {
            this.Target = target;
            this.TestName = testName;
            this.TestDescription = testDescription;

            //Exec test action and if error occur set failed result
            if (testAction != null) {
                try {
                    var args = new Due_DiagnosysResultArgs();
                    // The action receives this descriptor as sender and reports through the args.
                    // Target, TestName and TestDescription are already set at this point, so the
                    // action can read them.
                    testAction(this, args);
                    this.Result = args.Result;
                    this.ResultDetails = args.ResultDetails;
                } catch (Exception exc) {
                    // Any exception thrown by the action becomes a Failed result, with the
                    // exception itself kept as the details, so the constructor never throws
                    // because of the test.
                    this.Result = Due_DiagnosysResult.Failed;
                    this.ResultDetails = exc;
                }
            }
        }

        #endregion

        #region Diagnosys Properties

        /// <summary>
        /// espone il target nei confronti del quale viene condotto il test diagnostico
        /// </summary>
        public object Target { get; set; }

        /// <summary>
        /// Espone il nome del test, utile per l'identificazione in un contesto diagnostico
        /// </summary>
        public string TestName { get; set; }

        /// <summary>
        /// Espone una descrizione del test, utile per l'identificazione in un contesto diagnostico
        /// di informazioni a maggior contenuto
        /// </summary>
        public string TestDescription { get; set; }

        /// <summary>
        /// Espone il risultato di quanto analizzato dal test o l'esito del test stesso
        /// </summary>
        public Due_DiagnosysResult Result { get; set; }

        /// <summary>
        /// Espone eventuali dettagli a diagnostici aggiuntivi utili all'identificazione di
        /// una anomalia rilevata dal test diagnostico
        /// </summary>
        public object ResultDetails {get; set;}

        #endregion

        /// <summary>
        /// Returns the descriptor description
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Description;
        }

        #region IHasShortDescription Membri di

        /// <summary>
        /// Returns a string containing the TestName:TestDescription if operation is valid
        /// String.Empty otherwise
        /// </summary>
        public string ShortDescription {
            get {
                // A NotExecuted result yields an empty string, so list summaries show an empty line
                // for that entry.
                if (Result == Due_DiagnosysResult.NotExecuted) { return String.Empty; }
                return TestName + ":" + TestDescription;
            }
        }

        /// <summary>
        /// Returns a string containing the descriptor of the test
        /// </summary>
        public string Description {
            get {
                var sb = new StringBuilder();
                // Only arguments 0 and 2 appear in the format, so the text starts as "TestName:
                // Result" and Target is not printed.
                sb.AppendFormat("{0}: {2}",
                    this.TestName,
                    Target,
                    this.Result);

                // Details are appended only when the result is not NotExecuted.
                if (this.Result != Due_DiagnosysResult.NotExecuted) {
                    var testDescr = this.TestDescription;
                    if (testDescr.HasContent()) {
                        //invalid info appending
                        sb.Append("\r\n  -Details: ");
                        sb.Append(testDescr);
                    }

                    // Details equal to the test description are skipped, so the same text is not
                    // printed twice.
                    var resultDetail = Due.Utils.Due_StringUtils.ToString(this.ResultDetails, String.Empty);
                    if (resultDetail.HasContent() && testDescr != resultDetail) {
                        sb.Append("\r\n  -Result Details: ");
                        sb.Append(resultDetail);
                    }
                }

                return sb.ToString();
            }
        }

        #endregion
    }
}
