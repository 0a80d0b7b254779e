using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using log4net;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;


namespace FenreTix.Classes.DataSource
{
	/// <summary>
	/// <para lang="en">
	/// Default implementation for <see cref="MITEBEX_IDALProvider"/> interface that manages a shared thread-safe list of <see cref="MITEBEX_IDAL"/> instances.
	/// </para>
	/// <para lang="cs">Výchozí implementace rozhraní <see cref="MITEBEX_IDALProvider"/>, které poskytuje sdílený viceprocesově
	/// bezpečný seznam instancí <see cref="MITEBEX_IDAL"/>.</para>
	/// </summary>
    [ComVisible(true)]
    public class MITEBEX_DALProvider : MITEBEX_Service, MITEBEX_IDALProvider
    {
        /// <summary>
        /// Static, so one logger is shared by every provider instance.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof (MITEBEX_DALProvider));
        /// <summary>
        /// Replaced as a whole by FromXmlNode, so references to the old list do not see reloaded
        /// DALs.
        /// </summary>
        private MITEBEX_DALList _dals;

        /// <summary>
        /// The list is created with this provider as parent, and each DAL deserialized into it
        /// receives that parent as its environment hook.
        /// </summary>
        public MITEBEX_DALProvider(MITEBEX_IService o)
            : base(o)
        {
            _dals = new MITEBEX_DALList(this);

        }

        #region MITEBEX_IDALProvider

        /// <summary>
        /// <para lang="en">Returns an <see cref="MITEBEX_IDAL"/> instance that is found with the given Key in the instance registry and allows accessing to the given <see cref="MITEBEX_IIdentityProfile"/>.</para>
        /// <para lang="cs">Vrátí instanci <see cref="MITEBEX_IDAL"/>, která je nalezena v seznamu instancí, která má porovnávaný
        /// klíč v sobě uložém a která má povolen přístup pro daný <see cref="MITEBEX_IIdentityProfile"/> profil.</para>
        /// </summary>
        /// <param name="key"><para lang="en">Key is used to find an item in the repository.</para>
        /// <para lang="cs">Klíč je využit k nalezení instance v seznamu instancí.</para></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        public MITEBEX_IDAL GetItem(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            // The identity is passed on, but lookup by MITEBEX_DALList.GetItem compares only the
            // key value.
            MITEBEX_IDAL dal = _dals.GetItem(key, identity);
            // Messages are built only when debug logging is on, which avoids the string
            // concatenation otherwise.
            if (_log.IsDebugEnabled)
            {
                if (dal == null)
                {
                    _log.Debug("Cannot find " + typeof (MITEBEX_IDAL) + " with key '" + key + "'");
                }
                else
                {
                    _log.Debug("Found '" + dal + "' with key '" + key + "'");
                }
            }

            return dal;
        }

        /// <summary>
        /// <para lang="en">Adds an <see cref="MITEBEX_IDAL"/> instance to the instances registry.</para>
        /// <para lang="cs">Přidá instanci <see cref="MITEBEX_IDAL"/> k seznamu jejích instancí.</para>
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(MITEBEX_IDAL item)
        {
            _dals.Add(item);
        }

        /// <summary>
        /// <para lang="en">
        /// Gets number of <see cref="MITEBEX_IDAL"/> instances in the instance registry.
        /// </para>
        /// <para lang="cs">Zjistí počet instancí <see cref="MITEBEX_IDAL"/> v seznamu instancí.</para>
        /// </summary>
        public int Count
        {
            get { return _dals.Count; }
        }

        /// <summary>
        /// <para lang="en">Gets array of all <see cref="MITEBEX_IDAL"/> instances registered Key(s).</para>
        /// <para lang="cs">Zjistí pole klíčů všech existujících instancí <see cref="MITEBEX_IDAL"/>.</para>
        /// </summary>
        /// <returns></returns>
        public string[] GetKeys()
        {
            // Sized from Count before enumerating; if the list changes in between, the array can
            // be too short or keep null slots.
            var retVal = new String[Count];
            Int32 i = 0;
            foreach (MITEBEX_IDAL d in _dals)
            {
                retVal[i] = d.CodeString;
                i++;
            }
            return retVal;
        }

        #endregion

        #region MITEBEX_IService

        public override String Name
        {
            get { return "Data Abstraction Layer Factory"; }
        }

        #endregion

        #region XML Serialization

        private const String _dalsTagName = "dals";

        /// <summary>
        /// Base state is restored first so that SerializationProcessor and the parent are usable
        /// when the list is read from the "dals" child element.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo)
        {
            base.FromXmlNode(nodo);
            _dals = ((MITEBEX_IXmlDeserializer) SerializationProcessor).FromParentXmlNode_IXmlDeserializable(nodo, _dalsTagName,
                                                                                new MITEBEX_DALList(this));
        }

        /// <summary>
        /// The list is written without a type attribute, since FromXmlNode always rebuilds it as
        /// MITEBEX_DALList; each item still carries its own type.
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            SerializationProcessor.SerializeIntoXmlNode_IXmlSerializable(parentNode, _dals,
                                                                         _dalsTagName,
                                                                         MITEBEX_TypeSerializationMode.DontSerialize);
        }

        #endregion
    }


    /// <summary>
    /// <para lang="en">Defines a list of <see cref="MITEBEX_IDAL"/> instances.</para>
    /// <para lang="cs">Definuje seznam instancí <see cref="MITEBEX_IDAL"/>.</para>
    /// </summary>
    [ComVisible(true)]
    public sealed class MITEBEX_DALList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_IDAL>, MITEBEX_IHasParent<MITEBEX_IService>, MITEBEX_IGenericAbstractFactory<MITEBEX_IDAL>
    {
        private MITEBEX_IService _parent;
        private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_DALList));
        public MITEBEX_DALList(MITEBEX_IService parent)
        {
            SetParent(parent);
        }

        public MITEBEX_DALList(MITEBEX_IService parent, MITEBEX_IDAL item)
            : base(item)
        {
            SetParent(parent);
        }

        public MITEBEX_DALList(MITEBEX_IService parent, MITEBEX_IDAL[] array): base(array)
        {
            SetParent(parent);
        }

        public MITEBEX_DALList(MITEBEX_IService parent, List<MITEBEX_IDAL> list)
            : base(list)
        {
            SetParent(parent); 
        }

        public MITEBEX_DALList(MITEBEX_IService parent, MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_IDAL> srcList)
            : base(srcList)
        {
            SetParent(parent);
        }

        public MITEBEX_IService Parent { get { return _parent; } }

        /// <summary>
        /// Each dal element must carry an assembly-qualified type name. The type needs a public
        /// constructor taking the parent service, and the remaining state is then read from the
        /// node itself.
        /// </summary>
        protected override MITEBEX_IDAL GetNewItemInstance(XmlNode n)
        {
            XmlAttribute typeAttrib =
                n.Attributes[
                    SerializationProcessor.TypeTagName];
            if (typeAttrib == null)
                throw
                    new MITEBEX_InvalidOperationException(
                        1263,
                        "Cannot deserialize an item of type '" + typeof(MITEBEX_IDAL) +
                        "', because the given node doesn't contain a valid '" +
                        SerializationProcessor.TypeTagName + "' attribute: " + n.OuterXml);
            String type = typeAttrib.Value;
            if (MITEBEX_Utils.HasReadableContent(type) == false)
                throw
                    new MITEBEX_InvalidOperationException(
                        1256,
                        "Cannot create a new " + typeof(MITEBEX_IDAL) + ", unable to get a valid AssemblyQualifiedName from the given " +
                        typeof(XmlNode));
            _log.Debug("DAL class to resolve is '" + type + "'");
            // Returns null instead of throwing when the type or its assembly cannot be found; that
            // case is turned into error 1257 below.
            Type t = Type.GetType(type);
            if (null == t)
                throw
                    new MITEBEX_InvalidOperationException(
                        1257,
                        "Cannot create a new " + typeof(MITEBEX_IDAL) + ", unable to resolve the type '" + type + "'");
            _log.Debug("DAL class resolved as '" + t.AssemblyQualifiedName + "'");

            // Throws MissingMethodException when the type lacks a constructor that accepts the
            // parent, and InvalidCastException when it does not implement MITEBEX_IDAL.
            var retVal = (MITEBEX_IDAL)Activator.CreateInstance(t, new object[] { Parent });

            if (retVal == null)
                throw
                    new MITEBEX_InvalidOperationException(
                        1257,
                        "Cannot create a new " + t.FullName + " instance");
            _log.Debug("DAL of type '" + t.AssemblyQualifiedName + "' has been created: '" + retVal + "'");
            retVal.FromXmlNode(n);
            _log.Debug("DAL initialized: '" + retVal + "'");
            return retVal;
        }
        protected override void SerializeItem(XmlNode parentNode, MITEBEX_IDAL tp)
        {
            // Writes the assembly-qualified class name so that GetNewItemInstance can create the
            // same type again.
            SerializationProcessor.SerializeIntoXmlNode(parentNode, tp, GetInnerElementTagName(),
                                                        MITEBEX_TypeSerializationMode.ClassAssemblyQualifiedName);
        }

        public override bool AllowDuplicatedItems()
        {
            return false;
        }


        public override bool AllowNullItems()
        {
            return false;
        }
        public override bool CheckItemsValidityByReflectionInspection()
        {
            return true;
        }

        public override String GetInnerElementTagName()
        {
            return "dal";
        }

        /// <summary>
        /// Two DALs count as equal when they are the same object or share a CodeString, so with
        /// duplicates disallowed, keys stay unique.
        /// </summary>
        public override bool Contains(MITEBEX_IDAL item)
        {
            if (item == null)
            {
                return false;
            }

            foreach (MITEBEX_IDAL dal in this)
            {
                if (dal == item)
                {
                    return true;
                }
                if (dal.CodeString == item.CodeString)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first DAL whose code value equals the key, or null. A null key throws.
        /// </summary>
        public MITEBEX_IDAL GetItem(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            foreach (MITEBEX_IDAL dal in this)
            {
                if (dal.Code.Value == key.Value)
                {
                    return dal;
                }
            }
            return null;
        }

        /// <summary>
        /// Every constructor calls this, so Parent is never null after construction.
        /// </summary>
        private void SetParent(MITEBEX_IService parent)
        {
            if (parent == null)
                throw
                    new MITEBEX_ArgumentNullException(
                        1256,
                        "parent",
                        "Unable to allocate '" + this + "' using a null " + typeof(MITEBEX_IService));
            _parent = parent;
        }
    }
}
