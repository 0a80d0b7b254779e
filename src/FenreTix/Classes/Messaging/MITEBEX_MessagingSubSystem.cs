/*
 * Base class for messaging services that render a message body from an XSLT template and then send
 * it, queue it or skip it, recording each message as a tracking event. SendMessage loads or
 * receives a template, runs GetMessageContent to produce the body and has the subclass build the
 * message object with CreateMessageItem. It attaches that object to the event, then sends
 * synchronously, enqueues for the spooler, or skips sending in simulation mode, and persists the
 * event afterwards. Queued events are drained by a per-instance timer: EnqueueMessage starts it,
 * each tick sends at most one event through SendMessageItemAsync, and the timer stops itself when
 * the queue is empty. The queue and the timer reference are shared between callers and timer
 * threads and guarded by _spoolerLock, while counters and events report progress.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using log4net;
using FenreTix.Classes.Business;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Observer;
using FenreTix.Classes.Events;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Messaging
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_MessagingSubSystem : MITEBEX_Service, 
        MITEBEX_IObserverNotificationDispatcher, 
        MITEBEX_ISpooler
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_MessagingSubSystem));

        private const string _spoolerWaitTimeMilliSecondsTagName = "spoolerWaitTimeMilliSeconds";

        /// <summary>
        /// Incremented by OnMessageSent, so it counts only spooled messages that
        /// SendMessageItemAsync accepted without throwing; synchronous sends are not counted here.
        /// </summary>
        private int _totalMessagesSent = 0;

        /// <summary>
        /// Counts every call to EnqueueMessage, including messages later dropped by ClearQueue.
        /// </summary>
        private int _totalMessagesQueued = 0;

        /// <summary>
        /// Protected so subclasses can count their own failures; the spooler increments it when a
        /// send throws.
        /// </summary>
        protected int _totalMessagesErrors = 0;
        public abstract bool CanSend { get; }

        public abstract void DispatchNotification(Object sender, MITEBEX_ObserverNotificationEvent evt);
        protected abstract object CreateMessageItem(MITEBEX_IContact recipient, List<MITEBEX_IContact> ccAddresses, List<MITEBEX_IContact> bccAddresses, String title, String body);

        /// <summary>
        /// Called from spooler ticks for queued events, whereas SendMessageItemSync is called
        /// directly by SendMessage when async mode is off.
        /// </summary>
        protected abstract void SendMessageItemAsync(MITEBEX_Event m);

        protected abstract void SendMessageItemSync(MITEBEX_Event m);
        public event EventHandler<MITEBEX_Event> MessageSent;
        public event EventHandler<MITEBEX_Event> MessageError;
        public event EventHandler<MITEBEX_Event> MessageSending;
        public event EventHandler<MITEBEX_Event> MessageEnqueued;
        public event EventHandler<MITEBEX_Event> MessageEnqueuing;

        public event EventHandler SpoolerStarted;

        public event EventHandler SpoolerStopped;
        public event EventHandler<MITEBEX_EventArgs<Exception>> SpoolerStartError;

        /// <summary>
        /// One timer per instance, so each instance's queue is drained by its own spooler.
        /// </summary>
        private System.Threading.Timer _spooler;

        /// <summary>
        /// Read and written from the caller's thread and from timer callbacks under _spoolerLock.
        /// </summary>
        private readonly Queue<MITEBEX_Event> _queue = new Queue<MITEBEX_Event>();

        /// <summary>
        /// Guards _queue and _spooler. Monitor locks are reentrant, so StopSpooler can be called
        /// from code already holding this lock, as ClearQueue and SpoolerLoop do.
        /// </summary>
        private readonly object _spoolerLock = new object();

        /// <summary>
        /// May be null, in which case SaveMessageData skips persistence and only logs the event.
        /// </summary>
        protected MITEBEX_IDAL _repositoryDataSource;

        private DateTime _spoolerLastStartTime = DateTime.MinValue;
        private DateTime _spoolerLastStopTime = DateTime.MinValue;

        /// <summary>
        /// Serves as both the timer's first delay and its period, and as the per-message estimate
        /// in ExpectedRemainingTimeForDequeueCompletion.
        /// </summary>
        private Int32 _spoolerWaitTimeMilliSeconds = 1500;

        /// <summary>
        /// Only the two template sources are required; the storage source may be null.
        /// </summary>
        protected MITEBEX_MessagingSubSystem(MITEBEX_IService o, MITEBEX_IDAL storageDataSource, MITEBEX_IDAL messageTemplatesSource, MITEBEX_IDAL messageTemplateStylesSource)
            : base(o)
        {
            if (messageTemplatesSource == null) throw new MITEBEX_ArgumentNullException(1251, "messageTemplatesSource", "Cannot initialize using a null Templates Data Source");
            if (messageTemplateStylesSource == null) throw new MITEBEX_ArgumentNullException(1252, "messageTemplateStylesSource", "Cannot initialize using a null Templates Styles Source");
            _repositoryDataSource = storageDataSource;
            MessageTemplatesSource = messageTemplatesSource;
            MessageTemplateStylesSource = messageTemplateStylesSource;
        }

        protected MITEBEX_IDAL RepositoryDataSource
        {
            get { return _repositoryDataSource; }
        }

        public MITEBEX_IDAL MessageTemplatesSource { get; set; }

        public MITEBEX_IDAL MessageTemplateStylesSource { get; set; }

        public int TotalMessagesSent
        {
            get { return _totalMessagesSent; }
        }

        public int TotalMessagesQueued
        {
            get { return _totalMessagesQueued; }
        }

        public int TotalMessagesErrors
        {
            get { return _totalMessagesErrors; }
        }

        public TimeSpan SpoolerLastActivityTimeSpan
        {
            get
            {
                TimeSpan r;
                // Both times are truncated to midnight, so the result is a whole number of days: a
                // start and a stop on the same day give zero.
                r = _spoolerLastStopTime.Date - _spoolerLastStartTime.Date;
                return r;
            }
        }

        public TimeSpan ExpectedRemainingTimeForDequeueCompletion
        {
            get
            {
                TimeSpan r;
                // The spooler sends at most one message per tick, so 4 queued messages at the
                // default 1500 ms give an estimate of 6 seconds.
                r = TimeSpan.FromMilliseconds(SpoolerQueueSize * SpoolerWaitTimeMilliSeconds);
                return r;
            }
        }

        public DateTime ExpectedDateTimeOfDequeueCompletion
        {
            get
            {
                DateTime r;
                r = DateTime.Now + ExpectedRemainingTimeForDequeueCompletion;
                return r;
            }
        }

        public DateTime SpoolerLastStartTime
        {
            get { return _spoolerLastStartTime; }
        }
        public DateTime SpoolerLastStopTime
        {
            get { return _spoolerLastStopTime; }
        }

        public int SpoolerQueueSize
        {
            get
            {
                return _queue.Count;
            }
        }

        public bool SpoolerEnabled
        {
            get
            {
                // StopSpooler clears the timer reference, so this turns false once the spooler
                // stops itself on an empty queue.
                return _spooler != null;
            }
        }

        public Int32 SpoolerWaitTimeMilliSeconds
        {
            get { return _spoolerWaitTimeMilliSeconds; }
            set
            {
                // Only timers created after the change use the new value; a running spooler keeps
                // the period it was started with.
                _spoolerWaitTimeMilliSeconds = MITEBEX_Utils.SafeCastToInt32(value, 1000, 100, 30000);
            }
        }

        public override string Name
        {
            get { return "Messaging Sub System"; }
        }

        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _spoolerWaitTimeMilliSeconds, _spoolerWaitTimeMilliSecondsTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }

        public override void FromXmlNode(XmlNode nodo)
        {
            // The null check runs before base deserialization, so a missing node never reaches it.
            if (nodo == null) throw new MITEBEX_ArgumentNullException(768, "nodo", "Unable to deserialize because the given xml node is null");
            base.FromXmlNode(nodo);
            try
            {
                // Assigns the field directly, bypassing the setter's SafeCastToInt32 call. Any
                // failure in this read is wrapped in a deserialization exception.
                _spoolerWaitTimeMilliSeconds = SerializationProcessor.FromParentXmlNode<Int32>(nodo, _spoolerWaitTimeMilliSeconds, _spoolerWaitTimeMilliSecondsTagName, 1500);
            }
            catch (Exception e)
            {
                throw new MITEBEX_DeserializationException(1134, "Unable to initialize the messaging subsystem", e);
            }
        }

        /// <summary>
        /// Enqueuing is raised before the event enters the queue and Enqueued after. StartSpooler
        /// does nothing when a timer already exists, so only the first message of a batch creates
        /// one.
        /// </summary>
        protected void EnqueueMessage(MITEBEX_Event evt)
        {
            _totalMessagesQueued++;
            OnMessageEnqueuing(evt);
            lock (_spoolerLock) _queue.Enqueue(evt);
            OnMessageEnqueued(evt);
            StartSpooler();
        }

        public void ClearQueue()
        {
            lock (_spoolerLock)
            {
                _queue.Clear();
                // Stopping after clearing keeps the next tick from running on an empty queue.
                StopSpooler();
            }
        }

        public void StartSpooler()
        {
            lock (_spoolerLock)
            {
                // Returning early keeps a single timer per instance even when several threads
                // enqueue at once.
                if (_spooler != null) return;
                try
                {
                    // The first tick fires after one wait period and then repeats every period on
                    // a thread-pool thread. The lock is still held while SpoolerStarted handlers
                    // run.
                    _spooler = new System.Threading.Timer(SpoolerLoop, null, _spoolerWaitTimeMilliSeconds, _spoolerWaitTimeMilliSeconds);
                    _spoolerLastStartTime = DateTime.Now;
                    OnSpoolerStarted();
                }
                catch (Exception e)
                {
                    // If the Timer constructor threw, _spooler is still null and StopSpooler
                    // returns at once. The error is reported through SpoolerStartError rather than
                    // rethrown.
                    StopSpooler();
                    OnSpoolerStartError(e);
                }
            }
        }

        public void StopSpooler()
        {
            lock (_spoolerLock)
            {
                if (_spooler == null) return;
                try
                {
                    // Change(-1, -1) disables both the due time and the period, so no further
                    // ticks are scheduled.
                    _spooler.Change(-1, -1);
                    _spooler = null;
                    _spoolerLastStopTime = DateTime.Now;
                    OnSpoolerStopped();
                }
                catch (Exception e)
                {
                    // The reference is cleared even on failure so that a later StartSpooler can
                    // create a new timer.
                    _spooler = null;
                    _log.Error("Unable to stop the spooler", e);
                }
            }
        }

        private void SpoolerLoop(object stateInfo)
        {
            lock (_spoolerLock)
            {
                // An empty queue ends the spooler, and the next EnqueueMessage starts a new timer.
                if (_queue.Count == 0)
                {
                    StopSpooler();
                    return;
                }
            }

            // When CanSend is false the event stays queued, and the timer keeps ticking until
            // sending becomes possible or the queue is cleared.
            if (CanSend)
            {
                MITEBEX_Event evt = null;
                try
                {
                    lock (_spoolerLock)
                    {
                        // Checked again because ClearQueue or another tick may have emptied the
                        // queue after the first lock was released.
                        if (_queue.Count == 0) return;
                        evt = _queue.Dequeue();
                    }
                    // Sending happens outside the lock, so callers can keep enqueuing while a
                    // message is in flight. Ticks can overlap if a send outlasts the period, but
                    // each event is dequeued only once.
                    _log.Info("Sending email with CodeString = " + evt.Code);
                    OnMessageSending(evt);
                    SendMessageItemAsync(evt);
                    OnMessageSent(evt);
                    _log.Info("Sent email with CodeString = " + evt.Code);
                }
                catch (Exception exc)
                {
                    // A failed send is counted and reported but not requeued; the timer keeps
                    // running and the next tick takes the next event.
                    _totalMessagesErrors++;
                    _log.Error("Errore inatteso, l'invio dell'email è fallito. Lo spooler continuerà ad eseguire la coda di invio corrente. Tracker Event: " + MITEBEX_Utils.SafeCastToString(evt), exc);
                    OnMessageError(evt);
                }
            }
            else if (_log.IsDebugEnabled)
            {
                _log.Debug("CanSend=false: Email not sent !");
            }
        }

        private void OnMessageEnqueued(MITEBEX_Event evt)
        {
            if (MessageEnqueued != null) MessageEnqueued(this, evt);
        }

        private void OnMessageError(MITEBEX_Event evt)
        {
            if (MessageError != null) MessageError(this, evt);
        }

        private void OnMessageEnqueuing(MITEBEX_Event evt)
        {
            if (MessageEnqueuing != null) MessageEnqueuing(this, evt);
        }

        private void OnMessageSent(MITEBEX_Event m)
        {
            // Counted before handlers run, so a handler reading TotalMessagesSent sees this
            // message included.
            _totalMessagesSent++;
            if (MessageSent != null) MessageSent(this, m);
        }

        private void OnMessageSending(MITEBEX_Event m)
        {
            if (MessageSending != null) MessageSending(this, m);
        }

        private void OnSpoolerStarted()
        {
            // Raised with null event args, as is SpoolerStopped, so handlers must not dereference
            // them.
            if (SpoolerStarted != null) SpoolerStarted(this, null);
        }

        private void OnSpoolerStopped()
        {
            if (SpoolerStopped != null) SpoolerStopped(this, null);
        }

        private void OnSpoolerStartError(Exception exc)
        {
            if (SpoolerStartError != null) SpoolerStartError(this, new MITEBEX_EventArgs<Exception>(exc));
        }

        protected string GetMessageContent(MITEBEX_IContact recipient,
                MITEBEX_MessageTemplate et,
                object info,
                MITEBEX_ICode messageCodeString,
                IDictionary<string, object> externalStylesheetArguments)
        {
            // The transform input is a document holding only an empty DocumentRoot element, so all
            // content comes from the stylesheet and its extension objects.
            var nodo = new XmlDocument();
            nodo.AppendChild(nodo.CreateElement("DocumentRoot"));
            var t = et.GetStyleSheet(Identity);
            if (t == null) throw new MITEBEX_InvalidOperationException(1249, "The given message template '" + et + "' cannot provide a valid " + typeof(XslCompiledTransform));
            var sb = new StringBuilder();
            var set = new XmlWriterSettings();
            set.OmitXmlDeclaration = true;
            // DebugMode also controls indentation, so debug bodies are pretty-printed; the XML
            // declaration is omitted in every mode.
            set.Indent = DebugMode;
            var w = XmlWriter.Create(new System.IO.StringWriter(sb), set);
            // The virtual list is built first so subclasses can add their own objects; the fixed
            // ext: entries and then the external ones are added after it.
            var args = GetMessageContentArgumentsList(recipient, info);
            args.AddExtensionObject("ext:MessageID", messageCodeString.Value);
            args.AddExtensionObject("ext:MessageCreationDateTime", MITEBEX_Utils.GetRFC822Date(DateTime.Now));
            args.AddExtensionObject("ext:MessageSender", Name);
            args.AddExtensionObject("ext:MessageTemplateKey", et.Key);
            args.AddExtensionObject("ext:DebugMode", DebugMode);
            // XsltArgumentList.AddExtensionObject throws ArgumentException for a namespace URI
            // already in the list. An external key equal to ext:User, ext:MessageID or any other
            // existing key therefore makes the call fail.
            if (externalStylesheetArguments != null)
            {
                foreach (var id in externalStylesheetArguments)
                {
                    args.AddExtensionObject(id.Key, id.Value);
                }
            }
            t.Transform(nodo, args, w);
            return sb.ToString();
        }

        protected virtual XsltArgumentList GetMessageContentArgumentsList(MITEBEX_IContact recipient, object info)
        {
            var args = new XsltArgumentList();
            args.AddExtensionObject("ext:User", recipient);
            args.AddExtensionObject("ext:Info", info);
            return args;
        }

        protected virtual MITEBEX_Event InsertMessageInfoIntoTrackerEvent(MITEBEX_Event trackingEvt, object message, MITEBEX_MessageTemplate template)
        {
            // Mutates and returns the same event instance, adding the current time as a tick
            // string, the template's properties under Template, and the message object as
            // metadata.
            trackingEvt.ExtendedProperties["DateTimeTicks"] = DateTime.Now.Ticks.ToString();
            trackingEvt.ExtendedProperties.AddObjectProperties("Template", template);
            trackingEvt.MetaData.SetObject(message);
            return trackingEvt;
        }

        protected MITEBEX_Event SaveMessageData(MITEBEX_Event emailSentEvt)
        {
            // The event is stored under its code with DontAllowOverwrite. Any exception is logged
            // and turned into a null result rather than propagated.
            try
            {
                _log.Info(emailSentEvt);
                if (_repositoryDataSource != null)
                    _repositoryDataSource.SaveData(emailSentEvt.ToXmlNode(), emailSentEvt.Code, MITEBEX_DataSourceSaveMode.DontAllowOverwrite, Identity);
                return emailSentEvt;
            }
            catch (Exception e)
            {
                _log.Error("Unable to save the email data using the given " + _repositoryDataSource, e);
                return null;
            }
        }

        public MITEBEX_Event SendMessage(MITEBEX_IContact recipient, List<MITEBEX_IContact> ccAddresses, List<MITEBEX_IContact> bccAddresses, String templateKey, String subject, object info, bool simulationMode, IDictionary<string, object> externalStylesheetArguments, MITEBEX_IIdentityProfile identity, bool asyncMode)
        {
            // Loads the template for the caller's identity, then delegates to the overload that
            // takes a template object.
            var et = GetTemplate(templateKey, identity);
            if (et == null) throw new MITEBEX_ArgumentException(769, "templateKey", "The template '" + templateKey + "' doesn't exists");
            return SendMessage(recipient, ccAddresses, bccAddresses, et, subject, info, simulationMode, externalStylesheetArguments, asyncMode);
        }

        private MITEBEX_MessageTemplate GetTemplate(string templateKey, MITEBEX_IIdentityProfile identity)
        {
            // The key is wrapped as a string code for the lookup, and the resulting template reads
            // its stylesheets from MessageTemplateStylesSource.
            var nodo = MessageTemplatesSource.LoadData(new MITEBEX_StringCode(templateKey), identity);
            var res = new MITEBEX_MessageTemplate(MessageTemplateStylesSource);
            res.FromXmlNode(nodo);
            return res;
        }

        public MITEBEX_Event SendMessage(MITEBEX_IContact recipient, List<MITEBEX_IContact> ccAddresses, List<MITEBEX_IContact> bccAddresses, MITEBEX_MessageTemplate template, String subject, object info, bool simulationMode, IDictionary<string, object> externalStylesheetArguments, bool asyncMode)
        {
            String t = String.Format("A:{0}; Oggetto:{1}", recipient, subject);
            String d = String.Format("Messaggio email inviato in data {0} a {1} ({4}) con oggetto '{2}'. Informazioni aggiuntive: {3}",
                    DateTime.Now,
                    recipient,
                    subject,
                    info,
                    recipient == null ? String.Empty : recipient.Email1Address);
            // The event's Code identifies the message throughout: it becomes ext:MessageID in the
            // body, appears in the logs and keys the persisted record.
            var nevent = new MITEBEX_Event(t, d);

            // Get MIME body
            String bodyCode = GetMessageContent(recipient, template, info, nevent.Code, externalStylesheetArguments);
            // An explicit subject wins. A null subject falls back to the template title, while an
            // empty string is kept as is.
            String title = subject ?? template.Title;
            var message = CreateMessageItem(recipient, ccAddresses, bccAddresses, title, bodyCode);
            InsertMessageInfoIntoTrackerEvent(nevent, message, template);

            // Simulation mode takes precedence over asyncMode, so a simulated message is neither
            // sent nor queued.
            if (simulationMode)
            {
                _log.Info("SendMessage is no simulation mode. Sending skipped for message: " + nevent.Code);
            }
            else if (!asyncMode)
            {
                _log.Info("Sending a message using SYNC mode: " + nevent.Code);
                SendMessageItemSync(nevent);
                _log.Info("Sent a message using SYNC mode: " + nevent.Code);
            }
            else
            {
                _log.Info("Spooling a message using ASYNC mode: " + nevent.Code);
                // In async mode the returned event may not have been sent yet; delivery and
                // failure are reported later through MessageSent and MessageError.
                EnqueueMessage(nevent);
                _log.Info("Spooled a message using ASYNC mode: " + nevent.Code);
            }

            // Persistence
            SaveMessageData(nevent);

            // Persistence runs in every mode, simulation included. Its null result on failure is
            // ignored, so the event is returned even if saving failed.
            return nevent;

        }

    }
}
