/*
 * Observes notification generators and routes each notification they raise. Notifications whose
 * identity has an ignored username or role are dropped. The rest are matched against the rule
 * list, and for each matching rule every registered dispatcher gets one event that pairs the
 * notification with that rule. Generators must be attached through StartObserving, and dispatchers
 * must be added to Dispatchers before anything is routed. The service is also a dispatcher itself:
 * DispatchNotification re-sends a notification retargeted to a rule's destination. The rules, the
 * three provider keys and both ignore lists round-trip through XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.Xml;
using FenreTix.Classes.Xml;


using FenreTix.Classes.DesignPatterns.Observer;
using FenreTix.Classes.Services;
using System.Security.Principal;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Membership;

namespace FenreTix.Classes.Notifications
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_NotificationsService : MITEBEX_Service, MITEBEX_IObserverNotificationDispatcher, GenericInterfaces.MITEBEX_IFind<MITEBEX_ObserverNotificationRulesList, MITEBEX_IObserverNotification>
    {

        #region private constants

        const string _rulesTagName = "rules";
        const string _sourceTargetsProviderKeyTagName = "sourceTargetsProviderKey";
        const string _destinationTargetsProviderKeyTagName = "destinationTargetsProviderKey";
        const string _filtersProviderKeyTagName = "filtersProviderKey";
        const string _ignoredUsernamesTagName = "ignoredUsernames";
        const string _ignoredRolesTagName = "ignoredRoles";

        #endregion private constants

        #region private fields

        /// <summary>
        /// One static logger is shared by all instances. Every debug message is guarded by
        /// IsDebugEnabled, so the strings are built only when debugging is on.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_NotificationsService));

        /// <summary>
        /// FromXmlNode reassigns this field from the value the serialization processor returns.
        /// </summary>
        private MITEBEX_ObserverNotificationRulesList _rules = new MITEBEX_ObserverNotificationRulesList();
        /// <summary>
        /// Records which generators carry this service's handler. StartObserving and StopObserving
        /// check it, so a generator is subscribed at most once.
        /// </summary>
        private readonly List<MITEBEX_IObserverNotificationGenerator> _observedObjects = new List<MITEBEX_IObserverNotificationGenerator>();
        /// <summary>
        /// Receivers of routed events, called in list order. It is exposed as a live list through
        /// Dispatchers.
        /// </summary>
        private readonly List<MITEBEX_IObserverNotificationDispatcher> _dispatchers = new List<MITEBEX_IObserverNotificationDispatcher>();

        /// <summary>
        /// The three provider keys are only stored, exposed and serialized; no method here reads
        /// them for routing.
        /// </summary>
        private string _sourceTargetsProviderKey = string.Empty;
        private string _destinationTargetsProviderKey = string.Empty;
        private string _filtersProviderKey = string.Empty;

        /// <summary>
        /// Both ignore lists are consulted in ForwardNotificationDispatch before any rule matching.
        /// </summary>
        private MITEBEX_XmlSerializableStringList _ignoredUsernames = new MITEBEX_XmlSerializableStringList();
        private MITEBEX_XmlSerializableStringList _ignoredRoles = new MITEBEX_XmlSerializableStringList();

        #endregion private fields

        #region  ctor

        public MITEBEX_NotificationsService(MITEBEX_IService o)
            : base(o)
        { }

        #endregion ctor

        #region private methods

        /// <summary>
        /// Entry point subscribed to each observed generator's Notification event. For example, if
        /// _ignoredRoles holds "guest" and the identity's roles include "guest", the method returns
        /// before any rule is looked up.
        /// </summary>
        private void ForwardNotificationDispatch(object sender, MITEBEX_IObserverNotification n)
        {
            if (n == null)
                return;

            if (_log.IsDebugEnabled)
                _log.DebugFormat("Trying to dispatch " + n);

            // A notification without an identity skips both ignore filters and always reaches rule
            // matching.
            if (n.Identity != null)
                if (this._ignoredUsernames.Contains(n.Identity.Username))
                {
                    if (_log.IsDebugEnabled)
                        _log.Debug("ForwardNotificationDispatch: Ignoring username " + n.Identity.Username);
                    return;
                }

            if (n.Identity != null)
                foreach (string s in n.Identity.Roles)
                    if (this._ignoredRoles.Contains(s))
                    {
                        if (_log.IsDebugEnabled)
                            _log.Debug("ForwardNotificationDispatch: Ignored role " + s);
                        return;
                    }

            // Find builds a new list on each call, possibly empty but never null.
            MITEBEX_ObserverNotificationRulesList l = Find(n);
            if ((l != null) && (l.Count > 0))
                if (_log.IsDebugEnabled)
                    _log.DebugFormat("ForwardNotificationDispatch: Found {0} rules for {1}", l.Count, n);
            // This forwards even when nothing matched. The array overload logs the empty case and
            // returns.
            ForwardNotificationDispatch(sender, n, l.ToArray());
        }

        private void ForwardNotificationDispatch(object sender, MITEBEX_IObserverNotification e, MITEBEX_ObserverNotificationRule[] rules)
        {
            // With zero rules nothing reaches the dispatchers.
            if(rules.Length == 0) { 
                if (_log.IsDebugEnabled)
                    _log.DebugFormat("Nothing to dispatch for {0}", e);
                return;
            }

            if (_log.IsDebugEnabled)
                _log.DebugFormat("Dispatching {0} with {1} rules", e, rules.Length);

            // Each matching rule is dispatched separately. A notification matching three rules
            // produces three events for every dispatcher.
            foreach (MITEBEX_ObserverNotificationRule r in rules)
                ForwardNotificationDispatch(sender, e, r);
        }

        private void ForwardNotificationDispatch(object sender, MITEBEX_IObserverNotification e, MITEBEX_ObserverNotificationRule r)
        {

            if (_log.IsDebugEnabled)
                _log.DebugFormat("Dispatching '{0}' with '{1}' to '{2}' dispatchers", e, r, _dispatchers.Count);

            // One event object is built per rule and handed to all dispatchers in turn. An
            // exception from one dispatcher propagates out and the later ones are not called.
            // Adding or removing dispatchers from inside a dispatch breaks the foreach over the
            // list.
            MITEBEX_ObserverNotificationEvent notificationEvent = new MITEBEX_ObserverNotificationEvent(e, r);
            foreach (MITEBEX_IObserverNotificationDispatcher d in _dispatchers)
                d.DispatchNotification(sender, notificationEvent);
        }

        #endregion private methods

        #region public properties

        /// <summary>
        /// Gets the list of ignored usernames
        /// </summary>
        public MITEBEX_XmlSerializableStringList IgnoredUsernames
        {
            get { return _ignoredUsernames; }
        }

        public MITEBEX_XmlSerializableStringList IgnoredRoles
        {
            get { return _ignoredRoles; }
        }


        /// <summary>
        /// Gets or sets the source targets provider key
        /// </summary>
        public string SourceTargetsProviderKey
        {
            get { return _sourceTargetsProviderKey; }
            set { _sourceTargetsProviderKey = value; }
        }

        /// <summary>
        /// Gets or sets the destination targets provider key
        /// </summary>
        public string DestinationTargetsProviderKey
        {
            get { return _destinationTargetsProviderKey; }
            set { _destinationTargetsProviderKey = value; }
        }

        /// <summary>
        /// Gets or sets the filters provider key
        /// </summary>
        public string FiltersProviderKey
        {
            get { return _filtersProviderKey; }
            set { _filtersProviderKey = value; }
        }

        /// <summary>
        /// This fixed name is returned regardless of configuration.
        /// </summary>
        public override string  Name
        {
 	        get { return "NotificationsSubSystem"; }
        }

        public MITEBEX_ObserverNotificationRule GetRule(MITEBEX_ICode sourceTargetCodeString,
                                                MITEBEX_ICode destinationTargetCodeString,
                                                string filter)
        {
            // A probe rule is built from the three arguments and compared with == against each
            // stored rule. The first stored instance that compares equal is returned, or null if
            // none does.
            MITEBEX_ObserverNotificationRule r = new MITEBEX_ObserverNotificationRule(sourceTargetCodeString, destinationTargetCodeString, filter);
            foreach (MITEBEX_ObserverNotificationRule x in this.Rules)
                if (x == r)
                    return x;
            return null;

        }



        #endregion public properties

        #region serialization

        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            try
            {

                // The base state is written first, then this service's fields, each under its own
                // tag.
                base.SerializeIntoXmlNode(parentNode);

                SerializationProcessor.SerializeIntoXmlNode(parentNode, _rules, _rulesTagName, MITEBEX_TypeSerializationMode.DontSerialize);
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _sourceTargetsProviderKey, _sourceTargetsProviderKeyTagName, MITEBEX_TypeSerializationMode.DontSerialize);
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _destinationTargetsProviderKey, _destinationTargetsProviderKeyTagName, MITEBEX_TypeSerializationMode.DontSerialize);
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _filtersProviderKey, _filtersProviderKeyTagName, MITEBEX_TypeSerializationMode.DontSerialize);

                SerializationProcessor.SerializeIntoXmlNode(parentNode, _ignoredUsernames, _ignoredUsernamesTagName, MITEBEX_TypeSerializationMode.DontSerialize);
                SerializationProcessor.SerializeIntoXmlNode(parentNode, _ignoredRoles, _ignoredRolesTagName, MITEBEX_TypeSerializationMode.DontSerialize);



            }
            catch (Exception e)
            {
                // Any failure while writing is wrapped with code 1131, and the original exception
                // is kept as the inner exception.
                throw new MITEBEX_DeserializationException(1131, "Unable to serialize the Notifications Subsystem", e);
            }
        }


        public override void FromXmlNode(XmlNode nodo)
        {
            // The null check sits outside the try, so the argument exception reaches the caller
            // without being wrapped in code 1132.
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(752, "nodo", "Unable to deserialize the Notifications Subsystem because the given xml node is null");

            try
            {
                base.FromXmlNode(nodo);
                _rules = SerializationProcessor.FromParentXmlNode<MITEBEX_ObserverNotificationRulesList>(nodo, _rules, _rulesTagName);
                _sourceTargetsProviderKey = SerializationProcessor.FromParentXmlNode<string>(nodo, _sourceTargetsProviderKey, _sourceTargetsProviderKeyTagName, string.Empty);
                _destinationTargetsProviderKey = SerializationProcessor.FromParentXmlNode<string>(nodo, _destinationTargetsProviderKey, _destinationTargetsProviderKeyTagName, string.Empty);
                _filtersProviderKey = SerializationProcessor.FromParentXmlNode<string>(nodo, _filtersProviderKey, _filtersProviderKeyTagName, string.Empty);


                // Each ignore list is emptied before it is read back. That emptied instance is
                // passed both as the current value and as the last argument.
                this._ignoredRoles.Clear();
                this._ignoredRoles = SerializationProcessor.FromParentXmlNode<MITEBEX_XmlSerializableStringList>(nodo, this._ignoredRoles, _ignoredRolesTagName, this._ignoredRoles);
                this._ignoredUsernames.Clear();
                this._ignoredUsernames = SerializationProcessor.FromParentXmlNode<MITEBEX_XmlSerializableStringList>(nodo, this._ignoredUsernames, _ignoredUsernamesTagName, this._ignoredUsernames);
                
            }

            catch (Exception e)
            {
                throw new MITEBEX_DeserializationException(1132, "Unable to deserialize the Notifications Subsystem", e);
            }

        }

        #endregion serialization

        #region public properties

        /// <summary>
        /// Gets the property field 
        /// </summary>
        public List<MITEBEX_IObserverNotificationGenerator> ObservedObjects
        {
            // Adding to this list directly does not subscribe to the generator. Only
            // StartObserving attaches the handler.
            get { return _observedObjects; }
        }

        /// <summary>
        /// Gets the property field 
        /// </summary>
        public List<MITEBEX_IObserverNotificationDispatcher> Dispatchers
        {
            get { return _dispatchers; }
        }

        #endregion public properties

        #region MITEBEX_NotificationsService members

        /// <summary>
        /// Gets the property field _rules
        /// </summary>
        public MITEBEX_ObserverNotificationRulesList Rules
        {
            get { return _rules; }
        }

        /// <summary>
        /// Linear scan that keeps the stored rules' order, using each rule's IsMatch against the
        /// notification.
        /// </summary>
        public MITEBEX_ObserverNotificationRulesList Find(MITEBEX_IObserverNotification e)
        {
            MITEBEX_ObserverNotificationRulesList l = new MITEBEX_ObserverNotificationRulesList();
            foreach (MITEBEX_ObserverNotificationRule r in _rules)
            {
                if (r.IsMatch(e))
                    l.Add(r);
            }
            return l;
        }

        /// <summary>
        /// Same scan, but it matches rules against another rule instead of a notification.
        /// </summary>
        public MITEBEX_ObserverNotificationRulesList Find(MITEBEX_ObserverNotificationRule e)
        {
            MITEBEX_ObserverNotificationRulesList l = new MITEBEX_ObserverNotificationRulesList();
            foreach (MITEBEX_ObserverNotificationRule r in _rules)
            {
                if (r.IsMatch(e))
                    l.Add(r);
            }
            return l;
        }

        /// <summary>
        /// Same scan, using the source-target-only comparison IsMatchBySourceTarget.
        /// </summary>
        public MITEBEX_ObserverNotificationRulesList FindBySourceTarget(MITEBEX_ObserverNotificationRule e)
        {
            MITEBEX_ObserverNotificationRulesList l = new MITEBEX_ObserverNotificationRulesList();
            foreach (MITEBEX_ObserverNotificationRule r in _rules)
            {
                if (r.IsMatchBySourceTarget(e))
                    l.Add(r);
            }
            return l;
        }

        /// <summary>
        /// Changes the configuration in order to LookOut for notifications generated by the <paramref name="g"/> object.
        /// </summary>
        /// <param name="g"></param>
        public void StartObserving(MITEBEX_IObserverNotificationGenerator g)
        {
            // A null generator is ignored. The Contains check stops a second subscription, which
            // would otherwise route every notification twice.
            if (g == null)
                return;
            if (!_observedObjects.Contains(g))
            {
                _observedObjects.Add(g);
                g.Notification += this.ForwardNotificationDispatch;
            }
        }

        /// <summary>
        /// Changes the configuration in order to not LookOut for notifications generated by the <paramref name="g"/> object.
        /// </summary>
        /// <param name="g"></param>
        public void StopObserving(MITEBEX_IObserverNotificationGenerator g)
        {
            if (g == null)
                return;
            // The handler is detached before the generator is removed from the list. Generators
            // that were never observed are left untouched.
            if (_observedObjects.Contains(g))
            {
                g.Notification -= this.ForwardNotificationDispatch;
                _observedObjects.Remove(g);

            }
        }
        #endregion MITEBEX_NotificationsService members

        #region MITEBEX_IObserverNotificationDispatcher members

        public void DispatchNotification(object sender, MITEBEX_ObserverNotificationEvent evt)
        {
            // Keeps the original event and identity but swaps in the rule's destination target.
            // The copy then goes back through the ignore filters and rule matching, so rules keyed
            // on that destination can pick it up.
            MITEBEX_ObserverNotification n = new MITEBEX_ObserverNotification(
                evt.Notification.Event,
                evt.Rule.DestinationTarget,
                evt.Notification.Identity
                );
            ForwardNotificationDispatch(sender, (MITEBEX_IObserverNotification)n);
        }

        #endregion MITEBEX_IObserverNotificationDispatcher members

    }
}
