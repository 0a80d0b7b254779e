using System;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DesignPatterns.Factory
{
    /// <summary>
    /// Implementazione che restituisce una nuova istanza da un oggetto di tipo MITEBEX_ICode
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_GenericAbstractFactory<T> : MITEBEX_IGenericAbstractFactory<T>
    {
        /// <summary>
        /// Returns the data source
        /// </summary>
        public MITEBEX_IDAL Source
        {
            // Set once by the constructor; derived factories may replace it, and every item they
            // initialize will then load from the new source.
            get;
            protected set;
        }

        /// <summary>
        /// Inizializza una nuova istanza della classe MITEBEX_GenericAbstractFactory
        /// </summary>
        protected MITEBEX_GenericAbstractFactory(MITEBEX_IDAL ds)
        {
            // Set the data source
            Source = ds;
        }

        /// <summary>
        /// Genera l'oggetto relativo alla chiave richiesta
        /// </summary>
        /// <param name="key">Codice dell'oggetto da caricare</param>
        /// <param name="identity">Identita' con la quale caricare l'oggetto</param>
        /// <returns>L'oggetto</returns>
        public T GetItem(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            // Checked before the try block so a null key surfaces as an argument error rather than
            // being wrapped in error 937.
            if (key == null)
                throw new MITEBEX_ArgumentNullException(936, "key", "The given key is empty or null !");

            // The order matters: resolve the type, build a bare instance, then fill it from the
            // key. A failure in any step is wrapped in error 937, together with the key.
            try
            {
                // Get the requested object type from the key
                Type requestedObjType = GetRequestedObjectTypeFromKey(key);

                // Get a new instance of the requested type
                T newItem = GetNewItemInstanceFromType(requestedObjType, identity);

                // Initialize the new item with the key
                InitializeItem(key, newItem, identity);

                // Return the new item
                return newItem;
            }
            catch (Exception e)
            {
                throw new MITEBEX_Exception(937, string.Format("Unable to load the requested item ({0}), an exception occourred.", key), e);
            }
        }

        /// <summary>
        /// Returns a string representation of the current instance
        /// </summary>
        public override string ToString()
        {
            return string.Format("Generico Abstract factory");
        }

        /// <summary>
        /// Initialize the given item
        /// </summary>
        protected abstract void InitializeItem(MITEBEX_ICode key, T o, MITEBEX_IIdentityProfile identity);

        /// <summary>
        /// Returns a new instance of the given type
        /// </summary>
        public abstract T GetNewItemInstanceFromType(Type itemType, MITEBEX_IIdentityProfile identity);

        /// <summary>
        /// Returns the type of the object to instantiate from the given key
        /// </summary>
        public abstract Type GetRequestedObjectTypeFromKey(MITEBEX_ICode key);
    }
}
