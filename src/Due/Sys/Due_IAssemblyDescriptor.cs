using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Due.Utils;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche previste per un descrittore di Assembly
    /// </summary>
    [ComVisible(true)]
    public interface Due_IAssemblyDescriptor : Due_IHasDescription, Due_IXmlSerializable
    {
        /// <summary>
        /// La compagnia che ha prodotto l'assembly
        /// </summary>
        [XmlElement]
        string AssemblyCompany { get; }

        /// <summary>
        /// I diritti sull'assembly
        /// </summary>
        [XmlElement]
        string AssemblyCopyright { get; }

        /// <summary>
        /// La descrizione dell'assembly
        /// </summary>
        [XmlElement]
        string AssemblyDescription { get; }

        /// <summary>
        /// Il prodotto cui appartiene l'assembly
        /// </summary>
        [XmlElement]
        string AssemblyProduct { get; }

        /// <summary>
        /// Il titolo dell'assembly
        /// </summary>
        [XmlElement]
        string AssemblyTitle { get; }

        /// <summary>
        /// La versione dell'assembly
        /// </summary>
        [XmlElement]
        string AssemblyVersion { get; }

        /// <summary>
        /// L'architettura del processore dell'assembly
        /// </summary>
        [XmlElement]
        ProcessorArchitecture AssemblyProcessorArchitecture { get; }
    }
}
