using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Chronos;

namespace FenreTix.Classes.Xml
{
   #region TIPI DI DATA (classes di MITEBEX)
        /// <summary>
        /// Rappresenta il super-tipo per tutte i tipi di data serializzabile/deserializzabile da XML
        /// </summary>
        internal class MITEBEX_XmlSerializableDeserializableSmartDate: MITEBEX_XmlSerializableDeserializable, MITEBEX_IResettable, MITEBEX_IHasRFC822Date, ICloneable
        {
            private readonly bool _editableByXML = true;
            private readonly bool _editableBySetMethods = true;
            
            /// <summary>
            /// Constructor. It sets whether the date can be changed by XML deserialization and by set methods
            /// </summary>
            public MITEBEX_XmlSerializableDeserializableSmartDate(bool ebx, bool ebm) 
            { 
             // Both flags are readonly, so these lock settings are fixed for the life of the
             // instance.
             _editableBySetMethods = ebm;
             _editableByXML = ebx;
            }

            public MITEBEX_XmlSerializableDeserializableSmartDate(bool ebx, bool ebm, long ticks):this(ebx, ebm)
            {
             // Writes the field directly, so a date can be built with an initial
             // value even when ebm is false.
             this._dt = new DateTime(ticks);
            }
        
            public MITEBEX_XmlSerializableDeserializableSmartDate(bool ebx, bool ebm, DateTime d):this(ebx, ebm)
            {
             // Writes the field directly, so a date can be built with an initial
             // value even when ebm is false.
             this._dt = d; 
            }

            public MITEBEX_XmlSerializableDeserializableSmartDate(DateTime d):this(true, true)
            { 
             Date = d;
            }

             protected const string _dateTicksXmlNodeTagName = "ticks";
             protected const string _dateXmlNodeTagName = "date";
             protected const string _RFC822DateTagName = "dateRFC822";

             /// <summary>
             /// Starts at DateTime.MinValue until a constructor, a setter, Reset or FromXmlNode
             /// changes it.
             /// </summary>
             protected DateTime _dt = DateTime.MinValue;

            #region Interface implementation methods

            /// <summary>
            /// Questo metodo serializza l'entità DateTime (trasportata dalla classe corrente) in un nodo XML già esistente passato come argomento
            /// </summary>
            /// <param name="parentNode">il nodo XML (espresso in forma di oggetto della classe XmlNode)</param>
            public override void SerializeIntoXmlNode(XmlNode parentNode)
            {
                base.SerializeIntoXmlNode(parentNode);
                
                // Writes the same instant three times: ticks, invariant "g" text and RFC-822. Only
                // the ticks element is read back by FromXmlNode.
                SerializationProcessor.SerializeIntoXmlNode(parentNode, Date.Ticks, _dateTicksXmlNodeTagName,MITEBEX_TypeSerializationMode.DontSerialize);
                // The "g" pattern drops seconds, so this text cannot round-trip the value; for
                // example 2:05:37 PM becomes "... 14:05".
                SerializationProcessor.SerializeIntoXmlNode_String(parentNode, Date.ToString("g", CultureInfo.InvariantCulture.DateTimeFormat),
                                _dateXmlNodeTagName,MITEBEX_TypeSerializationMode.DontSerialize);

                this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode, MITEBEX_Utils.GetRFC822Date(this.Date), _RFC822DateTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            }


            /// <summary>
            /// Questo metodo deserializza l'entità DateTime da un nodo XML e l'assegna all'entità corrente trasportata dalla classe corrente
            /// </summary>
            /// <param name="nodo">il nodo XML (espresso in forma di oggetto della classe XmlNode)</param>
            /// <exception cref="MITEBEX_ArgumentNullException">if 'nodo' is null</exception>
            /// <exception cref="MITEBEX_Exception">if '_editableByXML' member disallow deserialize to this object</exception>
            public override void FromXmlNode(XmlNode nodo)
            {
                if (nodo == null)
                {
                    // The date is set to now before the exception, so a null node still changes
                    // the instance.
                    this.Reset();
                    throw new MITEBEX_ArgumentNullException(587, "nodo", "Unable to deserialize because the given xml node is null");
                }

                // The null check runs first, so a locked instance given a null node is reset
                // instead of being left untouched.
                if (!EditableByXML)
                {
                    throw new MITEBEX_Exception(588, "Cannot deserialize because this operation was not allowed by '_editableByXML'");
                }

                // MinValue ticks is the default handed to the deserializer for the "ticks"
                // element.
                long ticks = DateTime.MinValue.Ticks;

                ticks = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode<long>(nodo, ticks, _dateTicksXmlNodeTagName);
                
                // Writes the field directly, bypassing the Date setter, so XML deserialization
                // works even when EditableBySetMethods is false.
                this._dt = new DateTime(ticks);
            }
            #endregion

            /// <summary>
            /// Gets a value indicating whether EditableByXML
            /// </summary>
            public bool EditableByXML { get { return _editableByXML; } }

            /// <summary>
            /// Gets a value indicating whether EditableBySetMethods
            /// </summary>
            public bool EditableBySetMethods { get { return _editableBySetMethods; } }

            #region Metodi di accesso offerti alla classe interna dalla classe esterna

            /// <summary>
            /// Restituisce o imposta la data rappresentata dalla classe corrente.
            /// L'impostazione è consentita solo se EditableBySetMethods è true.
            /// </summary>                
            public DateTime Date
            {
                get { return _dt; }
                set
                {
                    if (!EditableBySetMethods)
                    {
                        throw new MITEBEX_InvalidOperationException(1210, "Cannot set the date, since EditableBySetMethods=false");
                    }

                    this._dt = value;
                }
            }

        /// <summary>
        /// Stringa della data in formato RFC-822
        /// </summary>
        public string RFC822Date
        {
            get { return MITEBEX_Utils.GetRFC822Date(this.Date); }
        }

            /// <summary>
            /// Resetta l'entità DateTime trasportata nella classe alla data attuale (DateTime.Now)
            /// </summary>
            public virtual void Reset()
            {
                try
                {
                    // Writes the field directly, so Reset also works when EditableBySetMethods is
                    // false.
                    this._dt = DateTime.Now;
                }
                catch (Exception ex)
                {
                    throw new MITEBEX_ResetException(1148, "Error while resetting the date", ex);
                }
            }
            #endregion

            /// <summary>
            /// Restituisce la rappresentazione come stringa di "questo" smart date
            /// </summary>
            /// <returns>stringa</returns>
            public override string ToString()
            {
                // Shows only the long time, so two dates on different days at the same time print
                // alike.
                return this.Date.ToLongTimeString();
            }

            /// <summary>
            /// Imposta la data a now
            /// </summary>
            public void SetToNow()
            {
                // Goes through the setter, unlike Reset, so this throws when EditableBySetMethods
                // is false.
                this.Date = DateTime.Now;
            }

            public object Clone()
            {
                return new MITEBEX_XmlSerializableDeserializableSmartDate(this.EditableByXML, this.EditableBySetMethods, this.Date);
            }

            #region Gestione degli operatori di aritmetica
            /// <summary>
            /// Overload generico utilizzato per testare due date per (NOT!!!) stabilirne l'uguaglianza (poichè true restituisce se esse sono differenti!)
            /// </summary>
            /// <param name="l1">data 1</param>
            /// <param name="l2">data 2</param>
            /// <returns>true se le date non sono uguali</returns>
            public static bool operator !=(MITEBEX_XmlSerializableDeserializableSmartDate l1, MITEBEX_XmlSerializableDeserializableSmartDate l2)
            {
                return !(l1 == l2);
            }


            public static bool operator ==(MITEBEX_XmlSerializableDeserializableSmartDate l1, MITEBEX_XmlSerializableDeserializableSmartDate l2)
            {
                // The casts to object avoid calling this operator again recursively; two nulls
                // compare equal here.
                if ((object)l1 == (object)l2)
                    return true;

                if (((object)l1 == null) || ((object)l2 == null))
                    return false;

                return l1.Date == l2.Date;
            }

            /// <summary>
            /// Verifica se l'istanza corrente e l'oggetto passato alla funzione siano due date effettivamente uguali
            /// </summary>
            /// <param name="obj">l'altra data</param>
            /// <returns>true se le date sono uguali</returns>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                MITEBEX_XmlSerializableDeserializableSmartDate other = obj as MITEBEX_XmlSerializableDeserializableSmartDate;

                if (other != null)
                    return (this.Date == other.Date);

                return false;
            }

            /// <summary>
            /// Overload generico utilizzato per sommare da data (l1) un intrevallo di tempo (l2). 
            /// </summary>
            /// <param name="l1">
            /// La data alla quale fare riferimento per sommare nuove infomazioni di tempo
            /// </param>
            /// <param name="l2">
            /// L intervallo di tempo da sommare alla data di riferimento
            /// </param>
            /// <returns>
            /// </returns>
            public static MITEBEX_XmlSerializableDeserializableSmartDate operator +(MITEBEX_XmlSerializableDeserializableSmartDate l1, TimeSpan l2)
            {
                // A null left operand yields a new editable date set to now, not a shifted value.
                if ((object)l1 == null)
                    return new MITEBEX_XmlSerializableDeserializableSmartDate(true,true,DateTime.Now);
                
                MITEBEX_XmlSerializableDeserializableSmartDate ds =
                    new MITEBEX_XmlSerializableDeserializableSmartDate(l1.EditableByXML, l1.EditableBySetMethods, l1.Date + l2);
                
                return ds;
            }

            /// <summary>
            /// Overload generico utilizzato per sottrarre da data (l1) un intrevallo di tempo (l2).
            /// </summary>
            /// <param name="l1">
            /// La data alla quale fare riferimento per sottraere nuove informazioni di tempo
            /// </param>
            /// <param name="l2">
            /// L intervallo di tempo da sottrarre alla data di riferimento
            /// </param>
            /// <returns>
            /// </returns>
            public static MITEBEX_XmlSerializableDeserializableSmartDate operator -(MITEBEX_XmlSerializableDeserializableSmartDate l1, TimeSpan l2)
            {
                if ((object)l1 == null)
                    return new MITEBEX_XmlSerializableDeserializableSmartDate(true,true,DateTime.Now);
                
                MITEBEX_XmlSerializableDeserializableSmartDate ds =
                    new MITEBEX_XmlSerializableDeserializableSmartDate(l1.EditableByXML, l1.EditableBySetMethods, l1.Date - l2);
                
                return ds;
            }


            /// <summary>
            /// Overload generico utilizzato per sattestare se la data contenuta  in l1 è minore (precedente) della data contenuta in l2
            /// </summary>
            /// <param name="l1">
            /// La data dell indice sinistro
            /// </param>
            /// <param name="l2">
            /// La data dell inice destor
            /// </param>
            /// <returns>
            /// Il risultato dell operazione booleana (true per "minore", contrario in caso negativo)
            /// </returns>        
            public static bool operator <(MITEBEX_XmlSerializableDeserializableSmartDate l1, MITEBEX_XmlSerializableDeserializableSmartDate l2)
            {
                // Uses the overloaded ==, so a null on either side makes both < and > false.
                if ((l1 == null) || (l2 == null))
                    return false;

                return (l1.Date < l2.Date);
            }


            /// <summary>
            /// Overload generico utilizzato per sattestare se la data contenuta  in l1 è maggiore (posteriore) della data contenuta in l2
            /// </summary>
            /// <param name="l1">
            /// La data dell indice sinistro
            /// </param>
            /// <param name="l2">
            /// La data dell inice destor
            /// </param>
            /// <returns>
            /// Il risultato dell operazione booleana (true per "maggiore", contrario in caso negativo)
            /// </returns>        
            public static bool operator >(MITEBEX_XmlSerializableDeserializableSmartDate l1, MITEBEX_XmlSerializableDeserializableSmartDate l2)
            {
                if ((l1 == null) || (l2 == null))
                    return false;

                return (l1.Date > l2.Date);
            }

            #endregion

            public override int GetHashCode()
            {
                // Hashes only Date, matching Equals and ==, which ignore the lock flags.
                return this.Date.GetHashCode();
            }

        }

        #endregion
        
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_XmlSerializableStringList : MITEBEX_XmlWeakTypedSerializableDeserializableList<string>
    {
        public MITEBEX_XmlSerializableStringList()
            : base()
        { }

        public MITEBEX_XmlSerializableStringList(string item)
            : base(item)
        {}

        public MITEBEX_XmlSerializableStringList(string[] array)
            : base(array)
        {}

        public MITEBEX_XmlSerializableStringList(List<string> list)
            : base(list)
        {}

        public MITEBEX_XmlSerializableStringList(MITEBEX_XmlWeakTypedSerializableDeserializableList<string> srcList)
            : base ((MITEBEX_IXmlWeakTypedSerializableDeserializableList<string>)srcList)
        {}

        protected override string GetNewItemInstance(XmlNode n)
        {
            // Every item rebuilt from XML starts as an empty string.
            return String.Empty;
        }

        public override bool AllowDuplicatedItems()
        {
            // Repeated strings are not allowed in this list.
            return false;
        }

        public override bool AllowNullItems()
        {
            return false;
        }

        public override string GetInnerElementTagName()
        {
            return "item";
        }

        public override bool CheckItemsValidityByReflectionInspection()
        {
            return false;
        }

        public void Add(IEnumerable<string> list)
        {
            foreach (string entry in list)
            {
                // Each entry goes through Add one at a time, so the list's duplicate and null
                // rules apply to every item.
                this.Add(entry);
            }
        }
    }
}
