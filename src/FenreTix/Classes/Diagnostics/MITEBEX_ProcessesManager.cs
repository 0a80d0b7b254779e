using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Diagnostics
{
    
	/// <summary>
	/// Classe permettant de gérer un lot de drivers de processus,<br/>
	/// Exemple: d'un mouchard, d'un serveur.<br/>
	/// </summary>
	[ComVisible(true)]
    public sealed class MITEBEX_ProcessesManager : MITEBEX_XmlSerializableDeserializable, MITEBEX_IResettable, IList<MITEBEX_ProcessDriver> {
        #region Tag names
        /// <summary>
        /// Tag d'un driver de processus
        /// </summary>
        private const string processDriverTagName = "processDriver";
        #endregion

		/// <summary>
		/// Event declenché lorsqu'un driver de processus termine
		/// </summary>
		[MonitoringDescription("ProcessDriverExited")]
        [Category("Behavior")]
		public event EventHandler ProcessDriverExited;

        /// <summary>
        /// Les drivers de process
        /// </summary>
        private readonly List<MITEBEX_ProcessDriver> _processDrivers = new List<MITEBEX_ProcessDriver>();

		/// <summary>
		/// Construit un gestionnaire de processus
		/// </summary>
		public MITEBEX_ProcessesManager() {
            // The constructor starts from an empty driver list, so a new manager holds no drivers
            // until Add or FromXmlNode fills it.
            Reset();
        } 
            
        /// <summary>
        /// Lance les processus
        /// </summary>
        public void Start(){
            // Drivers are started in list order, and a failing Start stops the loop, leaving later
            // drivers unstarted.
            foreach(MITEBEX_ProcessDriver theProcess in _processDrivers){
                theProcess.Start();
            }
        }
        /// <summary>
        /// Analogue a un kill -15, essaie de killer les processus pour lesquels on garde un Process.Handle.
        /// </summary>
        public void Kill(){
            // Kill goes through every driver in list order; an exception from one driver leaves
            // the rest untouched.
            foreach(MITEBEX_ProcessDriver theProcess in _processDrivers){
                theProcess.Kill();
            }
        }
        /// <summary>
        /// Envoie aux processus la requete de fermeture de leur fenetre principale
        /// </summary>
        public void CloseMainWindow(){
            foreach(MITEBEX_ProcessDriver theProcess in _processDrivers){
                theProcess.CloseMainWindow();
            }
        }
        /// <summary>
        /// Surcharge de serialisation
        /// Termine la serialisation par le node
        /// </summary>
		/// <param name="parentNode">Nodo de parent où sera serialisé le contenu</param>
        public override void SerializeIntoXmlNode(XmlNode parentNode) {
            base.SerializeIntoXmlNode(parentNode);
            //Les drivers de process
            foreach(MITEBEX_ProcessDriver entry in _processDrivers){
                // Each driver is written as its own child under the parent node, tagged with
                // processDriverTagName, in list order, so FromXmlNode reads them back in the same
                // order.
                SerializationProcessor.SerializeIntoXmlNode(parentNode, entry, processDriverTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            }
        }
        /// <summary>
        /// Surcharge de serialisation
        /// Termine la deserialisation depuis un nodo
        /// </summary>
		/// <param name="nodo">Nodo contenant le contenu serialisé</param>
        public override void FromXmlNode(XmlNode nodo) {
            //Check
            if(nodo == null){
                // The list is emptied before throwing, so a null node leaves the manager with no
                // drivers rather than with a partial state.
                Reset();
				throw new MITEBEX_ArgumentNullException(888, "nodo", "Unable to deserialize because the given xml node is null");
            }

            //Les drivers de process
            foreach(XmlNode child in nodo.ChildNodes){
                MITEBEX_ProcessDriver pd = new MITEBEX_ProcessDriver();
                pd = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromXmlNode<MITEBEX_ProcessDriver>(child, pd);
                // Drivers read here go straight into the list without passing through Add, so
                // their Exited event is subscribed here to be forwarded to ProcessDriverExited.
                if (pd != null) {
                    pd.Exited += new EventHandler(item_Exited);
                }
                _processDrivers.Add(pd);
            }
        }
		#region MITEBEX_IResettable membres
		/// <summary>
		/// Reinitialise l'objet
		/// </summary>
		public void Reset() {
			try {
                _processDrivers.Clear();
            }catch(Exception ex){
				throw new MITEBEX_ResetException(1153, "Error while resetting the process manager", ex);
            }
		}
		#endregion


		#region IList membres
		public int IndexOf(MITEBEX_ProcessDriver item) {
			return _processDrivers.IndexOf(item);
		}

		/// <summary>
		/// Insert and the indexer bypass Add, so drivers placed this way are not null-checked and
		/// their exits are not reported.
		/// </summary>
		public void Insert(int index, MITEBEX_ProcessDriver item) {
			_processDrivers.Insert(index, item);
		}

		MITEBEX_ProcessDriver IList<MITEBEX_ProcessDriver>.this[int index] {
			get {
				return _processDrivers[index];
			}
			set {
				_processDrivers[index] = value;
			}
		}

		#endregion

		#region ICollection membres

		public void Add(MITEBEX_ProcessDriver item) {
            if (item == null) {
                throw new MITEBEX_ArgumentNullException(889, "item", "Can't add a null process driver !");
            }
            // Subscribing here is what forwards a driver's exit to ProcessDriverExited, with the
            // driver as sender.
            item.Exited += new EventHandler(item_Exited);
			_processDrivers.Add(item);
		}

		private void item_Exited(object sender, EventArgs e) {
            if (ProcessDriverExited != null) {
                ProcessDriverExited(sender, e);
            }
        }

		public bool Contains(MITEBEX_ProcessDriver item) {
			return _processDrivers.Contains(item);
		}

		public void CopyTo(MITEBEX_ProcessDriver[] array, int arrayIndex) {
			_processDrivers.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removing a driver does not unsubscribe item_Exited, so its exits still reach
		/// ProcessDriverExited.
		/// </summary>
		public bool Remove(MITEBEX_ProcessDriver item) {
            if (item == null) {
                throw new MITEBEX_ArgumentNullException(890, "item", "Can't remove a null process driver !");
            }
            return _processDrivers.Remove(item);
		}

        IEnumerator<MITEBEX_ProcessDriver>  IEnumerable<MITEBEX_ProcessDriver>.GetEnumerator() {
            return _processDrivers.GetEnumerator();
        }
		public void RemoveAt(int index) {
			_processDrivers.RemoveAt(index);
		}

		public void Clear() {
			_processDrivers.Clear();
		}

		public int Count {
			get {
				return _processDrivers.Count;
			}
		}

		public bool IsReadOnly {
			get {
				return ((ICollection<MITEBEX_ProcessDriver>)_processDrivers).IsReadOnly;
			}
		}
		#endregion
		#region IEnumerable membres
		public IEnumerator GetEnumerator() {
			return _processDrivers.GetEnumerator();
		}
		#endregion
    }
}
