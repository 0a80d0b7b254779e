/*
 * Describes how to recognise a service: an identifier string, and a type that says whether the
 * string is an exact assembly-qualified class name, an assignable class name or a code value.
 * Match exposes IsMatch as a predicate that ServiceFinder calls on each node it visits. The
 * identifier and type can be written to and read from XML. A resolved Type is cached between
 * matches and dropped whenever the identifier changes.
 */
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace FenreTix.Classes.Services {
    /// <summary>
    /// The descriptor used to parametrically identify a MITEBEX_ServiceSubSystem
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [System.ComponentModel.Description("The descriptor used to parametrically identify a MITEBEX_ServiceSubSystem")]
    [ComVisible(true)]
    public class MITEBEX_ServiceSubSystemIdentifierDescriptor : MITEBEX_XmlSerializableDeserializable {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_ServiceSubSystemIdentifierDescriptor));

        /// <summary>
        /// Holds the Type resolved from ServiceIdentifier for the assignable mode. It is cleared by
        /// the ServiceIdentifier setter and checked again in IsMatch.
        /// </summary>
        private Type _lazyServiceIdentifierAsClassType;
        private string _serviceIdentifier = string.Empty;
        /// <summary>
        /// Assignable class name is the mode used when none is set.
        /// </summary>
        private MITEBEX_ServiceSubSystemIdentifierType _serviceIdentifierType = MITEBEX_ServiceSubSystemIdentifierType.AssignableClassAssemblyQualifiedName;

        public MITEBEX_ServiceSubSystemIdentifierDescriptor() {
        }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("Gets the predicate to use")]
        public System.Predicate<MITEBEX_IService> Match {
            get {
                return IsMatch;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("The identifier of the class of the service subsystem to search. The meaning of this String is described by ServiceIdentifierType")]
        public string ServiceIdentifier {
            get {
                return _serviceIdentifier;
            }
            set {
                _serviceIdentifier = value;
                // Clearing the cache forces the next assignable match to resolve the new name.
                _lazyServiceIdentifierAsClassType = null;
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("The type of the ServiceIdentifier of the service subsystem to search.")]
        public MITEBEX_ServiceSubSystemIdentifierType ServiceIdentifierType {
            get {
                return _serviceIdentifierType;
            }
            set {
                _serviceIdentifierType = value;
            }
        }

        private const string _serviceIdentifierTagName = "serviceIdentifier";
        private const string _serviceIdentifierTypeTagName = "serviceIdentifierType";

        #region MITEBEX_Xml.NJS_IXmlSerializeDeserialize
        public override void SerializeIntoXmlNode(XmlNode parentNode) {
            try {
                base.SerializeIntoXmlNode(parentNode);
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _serviceIdentifier, _serviceIdentifierTagName, MITEBEX_TypeSerializationMode.DontSerialize);

                SerializationProcessor.SerializeIntoXmlNode(parentNode, _serviceIdentifierType, _serviceIdentifierTypeTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            } catch (Exception ex) {
                throw new MITEBEX_SerializationException(1098, "Unable to serialize the Service Identifier Descriptor", ex);
            }
        }

        /// <summary>
        /// Reads go through the ServiceIdentifier property, so the cached type is cleared as well.
        /// Failures other than a null node are wrapped as error 1128.
        /// </summary>
        public override void FromXmlNode(System.Xml.XmlNode nodo) {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(657, "nodo", "Unable to deserialize because the given xml node is null");
            try {
                ServiceIdentifier = this.SerializationProcessor.FromParentXmlNode<string>(nodo, _serviceIdentifier, _serviceIdentifierTagName);
                ServiceIdentifierType = this.SerializationProcessor.FromParentXmlNode<MITEBEX_ServiceSubSystemIdentifierType>(nodo, _serviceIdentifierType, _serviceIdentifierTypeTagName);
            } catch (Exception ex) {
                throw new MITEBEX_DeserializationException(1128, "Unable to deserialize the Service  Identifier Descriptor", ex);
            }
        }
        #endregion MITEBEX_Xml.NJS_IXmlSerializeDeserialize

        /// <summary>
        /// Returns true only when the active mode's test passes. A null service, an unknown mode
        /// and any exception (which is logged) all give false.
        /// </summary>
        protected virtual bool IsMatch(MITEBEX_IService s) {
            if (s == null)
                return false;

            try {
                switch (ServiceIdentifierType)
                {
                    case MITEBEX_ServiceSubSystemIdentifierType.ClassAssemblyQualifiedName:
                        // Ordinal string comparison with the service's runtime type name;
                        // subclasses do not match.
                        if (ServiceIdentifier == s.GetType().AssemblyQualifiedName)
                            return true;
                        break;
                    case MITEBEX_ServiceSubSystemIdentifierType.AssignableClassAssemblyQualifiedName:
                        // The cache is reused only while its assembly-qualified name is exactly
                        // the identifier. A shorter name that Type.GetType can still resolve is
                        // resolved again on every call.
                        if (_lazyServiceIdentifierAsClassType == null || _lazyServiceIdentifierAsClassType.AssemblyQualifiedName != ServiceIdentifier)
                            _lazyServiceIdentifierAsClassType = Type.GetType(ServiceIdentifier);

                        // This throw is caught by the handler below, so an unresolvable name never
                        // matches and logs an error for each service tested.
                        if (_lazyServiceIdentifierAsClassType == null)
                            throw new MITEBEX_InvalidOperationException(658, "Unable to resolve the AssemblyQualifiedName " + ServiceIdentifier);

                        if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(s, _lazyServiceIdentifierAsClassType))
                            return true;
                        break;
                    case MITEBEX_ServiceSubSystemIdentifierType.CodeValue:
                        // Compares the code's Value string exactly, case-sensitive. A service with
                        // a null Code never matches.
                        if (s.Code != null && s.Code.Value == ServiceIdentifier)
                            return true;
                        break;
                    default:
                        break;
                }

                return false;
            } catch (Exception ex) {
                _log.Error("Error trying to check the match for the subsystem " + s, ex);
                return false;
            }
        }
    }
}
