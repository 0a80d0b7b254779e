/*
 * Identifies a service method by name on top of the inherited identifier matching. A service
 * matches only when the base descriptor accepts it and reflection finds, on the service's runtime
 * type, a public instance method with that name taking an object and a MITEBEX_EventArgs<object>.
 * The method name is written to and read from XML after the base fields, under the same element
 * name in both directions.
 */
using System;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System.ComponentModel;
using System.Xml;
using System.Runtime.InteropServices;
using log4net;
using System.Reflection;

namespace FenreTix.Classes.Services
{
    /// <summary>
    /// Defines a descriptor parametrically identifying a method of a MITEBEX_ServiceSubSystem.
    /// </summary>
    [ComVisible(true)]
    [Description("The descriptor used to parametrically identify a method of a MITEBEX_ServiceSubSystem")]
    [Browsable(true)]
    public class MITEBEX_ServiceSubSystemMethodDescriptor : MITEBEX_ServiceSubSystemIdentifierDescriptor
    {
        /// <summary>
        /// Used only to record reflection failures in FindMethodInfoInType, which are logged
        /// instead of thrown.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_ServiceSubSystemMethodDescriptor));

        /// <summary>
        /// Shared by SerializeIntoXmlNode and FromXmlNode, so a change here changes both the
        /// written and the expected element name.
        /// </summary>
        private const string _methodNameTagName = "methodName";

        [Description("The name of the method to find")]
        [Browsable(true)]
        public string MethodName
        {
            get { return _methodName; }
            set { _methodName = value; }
        }
        private string _methodName = string.Empty;

        public MITEBEX_ServiceSubSystemMethodDescriptor()
            : base()
        {
        }

        /// <summary>
        /// Base fields are written first, then the method name. Any failure, including one from the
        /// base, is rethrown as 1099 with the original exception kept as the inner exception.
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            try
            {
                base.SerializeIntoXmlNode(parentNode);
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _methodName, _methodNameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            }
            catch (Exception e)
            {
                throw new MITEBEX_SerializationException(1099, "Unable to serialize the Service Method Descriptor", e);
            }
        }
        /// <summary>
        /// The null check sits outside the try, so a null node raises 659 directly instead of being
        /// wrapped as 1129. The current method name is passed to the reader together with the tag.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo)
        {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(659, "nodo", "Unable to deserialize because the given xml node is null");
            try
            {
                base.FromXmlNode(nodo);
                _methodName = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<string>(nodo, _methodName, _methodNameTagName);
            }
            catch (Exception e)
            {
                throw new MITEBEX_DeserializationException(1129, "Unable to deserialize the Service Method Descriptor", e);
            }
        }

        /// <summary>
        /// Static and non-public methods are excluded, so a method of the right name and signature
        /// declared static never matches.
        /// </summary>
        public BindingFlags MethodBindingFlags
        {
            get
            {
                return BindingFlags.Public | BindingFlags.Instance;
            }
        }

        /// <summary>
        /// A new array is built on each read. It gives the parameter types, in order, that
        /// GetMethod looks for.
        /// </summary>
        public Type[] MethodParametersTypes
        {
            get
            {
                return
                            new Type[]
                            {
                                typeof(object),
                                typeof(MITEBEX_EventArgs<object>)
                            };
            }
        }

        /// <summary>
        /// A service matches on its base identifier first; the method lookup runs only when that
        /// succeeds, and both must match.
        /// </summary>
        protected override bool IsMatch(MITEBEX_IService s)
        {
            if (!base.IsMatch(s))
                return false;

            // The runtime type is used, so a method declared on a subclass of the service counts.
            return FindMethodInfoInType(s.GetType()) != null;
        }
        /// <summary>
        /// Returns null for a null type, for a type without a public instance method of this name
        /// taking (object, MITEBEX_EventArgs&lt;object&gt;), and when reflection throws, which is
        /// logged rather than rethrown.
        /// </summary>
        public MethodInfo FindMethodInfoInType(Type t)
        {
            if (t == null)
                return null;
            MethodInfo res;
            try
            {
                // Reflection throws for a null MethodName (ArgumentNullException) and when more
                // than one method fits (AmbiguousMatchException). Both end up in the catch below,
                // which logs the error and makes the result null.
                res = t.GetMethod
                                (
                                    MethodName,
                                    MethodBindingFlags,
                                    null,
                                    MethodParametersTypes,
                                    null
                                );
            }
            catch (Exception ex)
            {
                _log.Error("Cannot get a method '" + MethodName + "' from type " + t.AssemblyQualifiedName, ex);
                res = null;
            }

            return res;
        }
    }
}
