using System;
using System.Runtime.Serialization;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.DesignPatterns.Command
{
	/// <summary>
	/// Definizione di oggetto elementare del pattern Command con il supporto alla parametrizzazione
	/// </summary>
	/// <remarks>fonti utilizzate:
	/// [GoF95] - Gamma, Helm, Johnson, Vlissides: "Design Patterns. Elements of Reusable Object-Oriented Software", Addison-Wesley Pub.Co., 1995.
	/// </remarks>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_ParametricCommand : MITEBEX_XmlSerializableDeserializable, MITEBEX_IParametricCommand
	{
		#region Costruttore-Distruttore
		/// <summary>
		/// Costruttore dell'oggetto Command
		/// </summary>
		public MITEBEX_ParametricCommand()
		{
		}

		/// <summary>
		/// Costruttore richiamto automaticamente nell richiamo da serializzazione
		/// </summary>
		/// <param name="info">Informazioni cha riguardano la Xml da deserializzare</param>
		/// <param name="context">Informazioni relative al contesto</param>
		public MITEBEX_ParametricCommand(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }
		#endregion
		#region MITEBEX_ICommand membri di

		/// <summary>
		/// Interfaccia che contiene il codice del comando 
		/// </summary>
		public MITEBEX_ICode Code
		{
			// There is no default, so Code stays null until it is assigned or read from XML.
			get;
			set;
		}

		private const string _parametersTagName = "parameters";

		/// <summary>
		/// Lista di parametri relativi alla funzione da svolgere
		/// </summary>
		public MITEBEX_XmlSerializableStringList Parameters
		{
			get
			{
				return _parameters;
			}
		}
		/// <summary>
		/// The list exists from construction, so Parameters never returns null unless
		/// deserialization replaces it with null.
		/// </summary>
		private MITEBEX_XmlSerializableStringList _parameters = new MITEBEX_XmlSerializableStringList();

		#endregion
		#region MITEBEX_IHasName Members

		private const string _nameTagName = "name";
        
		/// <summary>
		/// Name of the current instance
		/// </summary>
		public string Name
		{
			get;
			set;
        }

        #endregion
		#region MITEBEX_XmlSerializableDeserializable membri di
        
		/// <summary>
		/// Serializza l'oggetto corrente in un nodo xml
		/// </summary>
		/// <param name="parentNode">Nodo di tipo XmlNode al di sotto del quale verrà inserito il nodo corrente</param>
		public override void SerializeIntoXmlNode(System.Xml.XmlNode parentNode)
		{
			base.SerializeIntoXmlNode(parentNode);

            // Written in the order name, parameters, code; the reading side looks each one up by
            // tag name, so this order is not relied on.
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, Name, _nameTagName, MITEBEX_TypeSerializationMode.DontSerialize);

            // Unlike the factory object, this overload does not check the node for null before
            // reading from it.
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _parameters, _parametersTagName, MITEBEX_TypeSerializationMode.DontSerialize);

            SerializationProcessor.SerializeIntoXmlNode(parentNode, Code, _codeTagName, MITEBEX_TypeSerializationMode.DontSerialize);
		}

		/// <summary>
        /// Code tag name
        /// </summary>
        private const string _codeTagName = "code";

        /// <summary>
        /// Target device code tag name
        /// </summary>
        private const string _targetDeviceCodeTagName = "deviceCode";

        /// <summary>
        /// Deserializza l'oggetto da un nodo xml
        /// </summary>
        /// <param name="nodo">Nodo dal quale sarà deserializzato l'oggetto</param>
        public override void FromXmlNode(System.Xml.XmlNode nodo)
		{
            // Read the name
			Name = SerializationProcessor.FromParentXmlNode_String(nodo, _nameTagName, string.Empty);

            // Read the parameters
            _parameters = SerializationProcessor.FromParentXmlNode<MITEBEX_XmlSerializableStringList>(nodo, _parameters, _parametersTagName);

            // Read the code
            Code = SerializationProcessor.FromParentXmlNode<MITEBEX_ICode>(nodo, Code, _codeTagName);

		}
        #endregion
    }
}
