using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;

using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Security;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Xml
{
    
    /// <summary>
    /// Classe astratta che rappresenta il "Super-Tipo" per tutte le liste tipizzate di oggetti 
    /// serializzabili/deserializzabili in dati XML, derivate dalle liste semi-tipizzate (MITEBEX_XmlWeakTypedSerializableDeserializableList)
    /// e con esse compatibili.
    /// Attraverso la specifica MITEBEX_IFindAsDataSet, i risultati delle ricerche sulla lista
    /// possono essere restituiti in forma di DataSet.
    /// </summary>       
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_XmlSerializableDeserializableList<T> :
        MITEBEX_XmlWeakTypedSerializableDeserializableList<T>, 
        MITEBEX_IXmlSerializableDeserializableList<T>,
        MITEBEX_IFindAsDataSet where T : MITEBEX_IXmlSerializableDeserializable
    {

        #region COSTRUTTORI

        protected MITEBEX_XmlSerializableDeserializableList(): base() {}

        /// <summary>
        /// Costruisce la lista a partire da un singolo elemento
        /// </summary>
        /// <param name="item">
        /// elemento con cui inizializzare la lista
        /// </param>
        protected MITEBEX_XmlSerializableDeserializableList(T item)
            : base(item)
        {}

        protected MITEBEX_XmlSerializableDeserializableList(T[] array)
            : base(array)
        {}

        protected MITEBEX_XmlSerializableDeserializableList(List<T> list)
            : base (list)
        {}

        /// <summary>
        /// Costruisce la lista a partire da una lista semi-tipizzata
        /// </summary>
        /// <param name="srcList">
        /// Lista semi-tipizzata da cui costruire l'istanza corrente
        /// </param>
        protected MITEBEX_XmlSerializableDeserializableList(MITEBEX_XmlWeakTypedSerializableDeserializableList<T> srcList):
            base((MITEBEX_IXmlWeakTypedSerializableDeserializableList<T>)srcList)
        {}

        #endregion

        /// <summary>
        /// Runs the same search as FindAsDataSetBySearchString with an empty search string, so the
        /// filtering rule for "no search text" belongs to FindAsArrayBySearchString.
        /// </summary>
        public DataSet FindAsDataSet(MITEBEX_IIdentityProfile identity)
        {
            return this.FindAsDataSetBySearchString(String.Empty, identity);
        }


        /// <summary>
        /// Hides the base member with 'new', so a caller holding the list through the semi-typed
        /// base type reaches the base version instead of this one.
        /// </summary>
        public new DataSet FindAsDataSetBySearchString(string searchString, MITEBEX_IIdentityProfile identity)
        {
            // The raw argument is never passed on; only the value returned by
            // MITEBEX_Utils.SafeCastToString reaches the search.
            string safeSearchString = MITEBEX_Utils.SafeCastToString(searchString);

            T[] results =
                this.FindAsArrayBySearchString(safeSearchString, identity);

            MITEBEX_DataAdapter da = new MITEBEX_DataAdapter();
            // The typed array from the search becomes a DataSet through the adapter, keyed on T.
            DataSet ds = da.GetDataSet<T>(results);

            return ds;
        }
        
    }
}
