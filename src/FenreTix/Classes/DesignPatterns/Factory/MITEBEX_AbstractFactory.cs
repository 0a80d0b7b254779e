using System;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DesignPatterns.Factory
{
    /// <summary>
    /// Factory che genera oggetti di tipo MITEBEX_IFactoryGeneratedObject a partire da una chiave
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_AbstractFactory : MITEBEX_GenericAbstractFactory<MITEBEX_IFactoryGeneratedObject>, MITEBEX_IAbstractFactory
    {
        /// <summary>
        /// Allocates and fills the supported basic types array
        /// </summary>
        public abstract void InitializeSupportedBasicTypesArray();

        /// <summary>
        /// Returns the basic types supported by the factory
        /// </summary>
        public Type[] SupportedBasicTypes
        {
            // Filled by the derived InitializeSupportedBasicTypesArray, which runs from the base
            // constructor before any derived constructor body has run.
            get;
            protected set;
        }

        /// <summary>
        /// Inizializza una nuova istanza della classe MITEBEX_AbstractFactory
        /// </summary>
        protected MITEBEX_AbstractFactory(MITEBEX_IDAL ds)
            : base(ds)
        {
            // Initialize the supported types
            InitializeSupportedBasicTypesArray();

            // Check the supported types array
            if (SupportedBasicTypes == null)
                throw new MITEBEX_Exception(934, "Fatal error, the implementation of the factory doesn't allocate an instance for the SupportedBasicTypes array");

            // A factory that supports no types is rejected during construction, so
            // SupportedBasicTypes is never null or empty once an instance exists.
            if (SupportedBasicTypes.Length == 0)
                throw new MITEBEX_Exception(935, "Fatal error, the implementation of the factory doesn't declare at least one supported class type");
        }

        /// <summary>
        /// Returns true if the factory can generate instances of the given type
        /// </summary>
        public virtual bool CanGenerateInstancesOfType(Type t)
        {
            // Abstract, array, enum and interface types are refused before the lists are searched,
            // even when one of them appears in SupportedBasicTypes.
            if (t == null)
                throw new MITEBEX_ArgumentNullException(938, "t", "Cannot evaluate a null type reference for instantiation capabilities");

            // Types that cannot be instantiated
            if (t.IsAbstract)
                return false;

            if (t.IsArray)
                return false;

            if (t.IsEnum)
                return false;

            if (t.IsInterface)
                return false;

            // Look for an exact match
            foreach (Type supported in SupportedBasicTypes)
            {
                if (supported.Equals(t))
                    return true;
            }

            // Look for a derived type with identical constructors
            foreach (Type supported in SupportedBasicTypes)
            {
                // A derived type is only accepted when its constructors match the supported base
                // type's, so it can be built the same way.
                if (MITEBEX_UtilsReflection.IsTypeDerivedFromType(t, supported) && MITEBEX_UtilsReflection.TypesHasIdenticalConstructors(t, supported))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if the factory can generate instances for the given key
        /// </summary>
        public bool CanGenerateInstancesOfKey(MITEBEX_ICode key)
        {
            // Any failure, including an exception from the key lookup, is reported as "cannot
            // generate" instead of being thrown.
            try
            {
                // Get the requested object type from the key
                Type requestedObjType = GetRequestedObjectTypeFromKey(key);

                return requestedObjType != null ? CanGenerateInstancesOfType(requestedObjType) : false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Initialize the given item from the data source
        /// </summary>
        protected override void InitializeItem(MITEBEX_ICode key, MITEBEX_IFactoryGeneratedObject o, MITEBEX_IIdentityProfile identity)
        {
            if (key == null)
                throw new MITEBEX_ArgumentNullException(943, "key", "The given key is null !");

            // The cast below throws InvalidCastException if the item does not implement
            // MITEBEX_IDataSourceDeserializable.
            if (o == null)
                throw new MITEBEX_ArgumentException(944, "Cannot initialize a null item !", "o");

            ((MITEBEX_IDataSourceDeserializable)o).Initialize(key, Source, identity);
        }

        /// <summary>
        /// Returns a string representation of the current instance
        /// </summary>
        public override string ToString()
        {
            return string.Format("Abstract factory: {0} basic types supported", SupportedBasicTypes.Length);
        }
    }
}
