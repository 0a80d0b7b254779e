using System;
using System.Text;

using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;


using FenreTix.Classes.Utils;

using FenreTix.Classes.Codes;

using FenreTix.Classes.Security;

using FenreTix.Classes.Trace;

using FenreTix.Classes.Xml;



using FenreTix.Classes.Reflection;

using FenreTix.Classes.MetaData;

using FenreTix.Classes.IO;


using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Adapter;

namespace FenreTix.Classes.DesignPatterns.Provider {
	/// <summary>
	/// Une classe representant un container pour un item reference dans le provider
	/// </summary>
	[ComVisible(true)]
	public sealed class MITEBEX_ItemHandler : MITEBEX_TrackingHandler, MITEBEX_IItemHandler {
		/// <summary>
		/// L'instance d'objet suivie
		/// </summary>
		private MITEBEX_IFactoryGeneratedObject _objectInstance;

		/// <summary>
		/// L'identite utilisee pour renouveler l'instance
		/// </summary>
		private readonly MITEBEX_IIdentityProfile _identity = MITEBEX_IdentityProfile.CreateSuperAdministrator();

		#region MITEBEX_IHasCode membres
		private MITEBEX_ICode _initialCodeString = null;

		/// <summary>
		/// Le code de l'objet reference par l'instance MITEBEX_ItemContainer
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.PrimaryKey)]
		public MITEBEX_ICode Code {
			get {
				// Before an instance exists, or after a flush, the code kept in _initialCodeString
				// stands in for the instance's code.
				if (_objectInstance == null) {
					return _initialCodeString;
				}
				return _objectInstance.Code;
			}
			set {
				// The setter writes to the live instance when there is one, so the stored initial
				// code can differ from the instance's code afterwards.
				if (this._objectInstance != null) {
					_objectInstance.Code = value;
				} else {
					_initialCodeString = value;
				}
			}
		}
		#endregion

		#region MITEBEX_IItemContainer membres
		/// <summary>
		/// L'objet en cours
		/// </summary>
		public MITEBEX_IFactoryGeneratedObject DynamicReference {
			get {
				// Every read of DynamicReference counts as a request, which updates the time the
				// evaluator may base its decision on.
				this.LastRequestDateTime = DateTime.Now;
				// Renewal happens whenever no instance is held;
				// a deleted handler is never renewed.
				if (CanBeRenewed) {
					AllocationDateTime = DateTime.Now;
					// The new instance is fetched by Code, so after a flush the code kept in
					// _initialCodeString is the key that recreates the object.
					var fgo = this.CreatorProvider.GetNewItemInstanceFromKey(Code, _identity);
                    if (fgo == null){
						throw new MITEBEX_ArgumentNullException(901, "fgo", "Cannot assign a null reference to the object instance");
                    }
					this._objectInstance = fgo;

                    //Check the object instance
                    Check(this);
					this.LastAssignmentDateTime = DateTime.Now;
					this.LastRenewDateTime = this.LastAssignmentDateTime;

				}
				return _objectInstance;
			}
		}

		/// <summary>
		/// La date de dernier renouvellement de l'item handler
		/// </summary>
		public DateTime LastRenewDateTime {
			get;
			private set;
		}

		/// <summary>
		/// L'evaluateur de validite du handler
		/// </summary>
		public MITEBEX_IItemHandlerEvaluator Evaluator {
			get;
			private set;
		}

		/// <summary>
		/// Retourne vrai si l'objet a ete supprime par l'application consommatrice
		/// </summary>
		public bool IsInstanceDeleted {
			get;
			private set;
		}

		/// <summary>
		/// Retourne vrai si l'instance supervisee est un candidat au flush
		/// </summary>
		public bool CandidateForFlush {
			get {
				// A deleted handler is never offered for flushing, and neither is one already
				// empty and waiting for renewal.
				if (IsInstanceDeleted) {
					return false;
				}
				if (CanBeRenewed) {
					return false;
				}
				//Le système de flush dynamique se base sur les informations fournies par l'evaluateur
				return this.Evaluator.CanBeFlushed(this);
			}
		}

		/// <summary>
		/// Le conteneur peut se renouveller lorsqu'il n y'a pas d'objet en cours
		/// </summary>
		public bool CanBeRenewed {
			get {
				if (IsInstanceDeleted) {
					return false;
				}
				// An empty slot means the instance was flushed and can be rebuilt from Code.
				return (this._objectInstance == null);
			}
		}

		/// <summary>
		/// Le fournisseur d'objet trackes
		/// </summary>
		public MITEBEX_IProvider CreatorProvider {
			get;
			private set;
		}

		/// <summary>
		/// Le comportement du cache pour cette instance
		/// </summary>
		public MITEBEX_CacheBehaviour CacheBehaviour {
			get;
			private set;
		}

        /// <summary>
        /// Retourne la factory utilisee pour instancier le nouvel item
        /// </summary>
        public MITEBEX_IAbstractFactory CreatorFactory {
            get;
            private set;
        }
		#endregion

		#region Class constructors
		/// <summary>
		/// Construit un nouveau MITEBEX_ItemHandler
		/// </summary>
		/// <param name="objectInstance">Une instance d'objet factory générée</param>
		/// <param name="provider">Le fournisseur propriétaire du suiveur</param>
		/// <param name="cacheBehaviour">Le comportement de cache lorsque l'instance est detectee candidate a l'expiration</param>
		/// <param name="rule">La regle d'evaluation de la vie de l'item suivi</param>
		internal MITEBEX_ItemHandler(MITEBEX_IProvider provider, MITEBEX_IFactoryGeneratedObject objectInstance, MITEBEX_CacheBehaviour cacheBehaviour, MITEBEX_IItemHandlerEvaluator rule) {
            // Properties are reset to defaults before validation, so a throw below leaves no
            // partial provider or factory assigned.
            this.CreatorFactory = null;
            this.CacheBehaviour = MITEBEX_CacheBehaviour.CacheItem;
            this.CreatorProvider = null;
            this.IsInstanceDeleted = false;
            if (provider == null) {
                throw new MITEBEX_ArgumentNullException(895, "provider", "The given provider is null !");

            }
            if (rule == null) {
                throw new MITEBEX_ArgumentNullException(896, "rule", "The given life rule is null !");

            }
			if (objectInstance == null) {
				throw new MITEBEX_ArgumentNullException(897, "objectInstance", "Cannot wrap a null instance");

			}
			if (objectInstance.Code == null) {
				throw new MITEBEX_ArgumentNullException(898, "objectInstance", "The given object instance has a null code !");
			}
			if (objectInstance.CreatorFactory == null) {
				throw new MITEBEX_ArgumentNullException(899, "objectInstance", "The given object instance is not associated to a creator factory");
			}
            // The instance's factory must belong to the provider, because renewal later asks this
            // provider for a new instance.
            if (!provider.Factories.Contains(objectInstance.CreatorFactory)) {
                throw new MITEBEX_ArgumentException(900, "The given object instance's factory is not supported by the provider", "objectInstance");
            }

			this._objectInstance = objectInstance;
			// The back link lets NotifyDeletion reach this handler when given only the generated
			// object.
			this._objectInstance.ParentItemHandler = this;
			// The code is copied now so it survives a later flush that drops the instance.
			this._initialCodeString = this._objectInstance.Code;
			this.CacheBehaviour = cacheBehaviour;
			this.Evaluator = rule;
			this.CreatorProvider = provider;
            this.CreatorFactory = objectInstance.CreatorFactory;
            Check(this);
		}
		#endregion

        #region Static functions
        /// <summary>
        /// Retourne la liste des objets contenus dans les conteneurs internes la liste
        /// </summary>
        /// <typeparam name="T">Le type de l'objet attendu</typeparam>
        /// <param name="array">La liste de conteneurs a examiner</param>
        /// <returns>La liste des objets contenus dans les conteneurs passes en parametre</returns>
        public static T[] UnwrapContainersList<T>(MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_IItemHandler> array) 
            where T : MITEBEX_IFactoryGeneratedObject {
            return UnwrapContainersArray<T>(array.ToArray());
        }
        /// <summary>
        /// Retourne la liste des objets contenus dans les conteneurs internes la liste
        /// </summary>
        /// <typeparam name="T">Le type de l'objet attendu</typeparam>
        /// <param name="array">La liste de conteneurs a examiner</param>
        /// <returns>La liste des objets contenus dans les conteneurs passes en parametre</returns>
        public static T[] UnwrapContainersList<T>(List<MITEBEX_IItemHandler> array) 
            where T : MITEBEX_IFactoryGeneratedObject {
            return UnwrapContainersArray<T>(array.ToArray());
        }

        /// <summary>
        /// Retourne la liste des objets contenus dans les conteneurs internes la liste
        /// </summary>
        /// <typeparam name="T">Le type de l'objet attendu</typeparam>
        /// <param name="array">Le tableau de conteneurs a examiner</param>
        /// <returns>La liste des objets contenus dans les conteneurs passes en parametre</returns>
        public static T[] UnwrapContainersArray<T>(MITEBEX_IItemHandler[] array) 
            where T : MITEBEX_IFactoryGeneratedObject {
            if (array == null) {
                return null;
            }
            var items = new T[array.Length];
            int i = 0;

            // Each element is cast to MITEBEX_ItemHandler, so an array holding another
            // MITEBEX_IItemHandler implementation throws an InvalidCastException, and a null element
            // throws on access.
            foreach (MITEBEX_ItemHandler item in array) {
                // Reading DynamicReference can renew the instance and updates the request time as
                // a side effect.
                if (item.DynamicReference == null) {
                    // A handler with no instance gives default(T) at the same index, so the output
                    // keeps the input's length and order.
                    items[i] = default(T);
                } else {
                    if (!MITEBEX_UtilsReflection.IsInstanceDerivedFromType(item.DynamicReference, typeof(T))) {
						throw new MITEBEX_Exception(902, string.Format("Cannot unwrap the container with index {0}, because the DynamicReference ({1}) is not compatible with the given type {2}", i, item.DynamicReference.GetType().FullName, typeof(T).FullName));
                    }
                    items[i] = (T)item.DynamicReference;
                }
                i++;
            }
            return items;
        }

        /// <summary>
        /// Retourne la liste sans duplicata des MITEBEX_IItemContainer passee en parametre
        /// </summary>
        /// <param name="foundItems">Le tableau a nettoyer</param>
        /// <returns>Le tableau dont les doublons ont ete retires</returns>
        public static MITEBEX_IItemHandler[] GetUniqueArray(MITEBEX_IItemHandler[] foundItems) {
            return GetArray(GetUniqueContainers(foundItems));
        }
        /// <summary>
        /// Retourne un tableau d'item containers depuis un hashtable
        /// </summary>
        /// <param name="retHT">Le hastable comportant les MITEBEX_IItemContainer</param>
        /// <returns>Le tableau contenant les items du hastable</returns>
        public static MITEBEX_IItemHandler[] GetArray(Hashtable retHT) {
            // The result order follows the Hashtable's enumeration, not the order of the original
            // input.
            var retArray = new MITEBEX_IItemHandler[retHT.Count];
            IDictionaryEnumerator de = retHT.GetEnumerator();
            int i = 0;
            while (de.MoveNext()) {
                retArray[i] = (MITEBEX_IItemHandler)de.Value;
                i++;
            }
            return retArray;
        }
        /// <summary>
        /// Retourne un hashtable comportant les MITEBEX_IItemContainer
        /// </summary>
        /// <param name="foundItems">Les elements a filtrer</param>
        /// <returns>Le hashtable des MITEBEX_IItemContainer issus de foundItems</returns>
        public static Hashtable GetUniqueContainers(MITEBEX_IItemHandler[] foundItems) {
            var retHT = new Hashtable();
            foreach (MITEBEX_IItemHandler container in foundItems) {
                if (container != null) {
                    if (container.DynamicReference != null) {
                        // Handlers are keyed by CodeString; with duplicates the last handler with
                        // that code wins, and handlers without an instance are dropped.
                        retHT[container.DynamicReference.CodeString] = container;
                    }
                }
            }
            return retHT;
        }
        /// <summary>
        /// Rempli le tableau de MITEBEX_IItemContainer avec un tableau de MITEBEX_ItemHandler
        /// </summary>
        /// <param name="destList">Le tableau de MITEBEX_ItemContainer a alimenter</param>
        /// <param name="srcList">Le tableau de MITEBEX_ItemHanlder servant d'entree</param>
        public static void FillWithItemsHandlers(Hashtable destList, SortedList<string, MITEBEX_ItemHandler> srcList) {
            foreach (KeyValuePair<string, MITEBEX_ItemHandler> kvp in srcList) {
                // Null keys are skipped; entries with the same key overwrite earlier values in
                // destList.
                if (kvp.Key != null) {
                    destList[kvp.Key] = kvp.Value;
                }
            }
        }
		/// <summary>
		/// Retourne vrai si la notification a reussi.
		/// Permet a l'application qui obtient l'objet instancie d'informer le provider de la suppression de l'item
		/// </summary>
		/// <param name="o">La factory generated object ou l'item handler a flagger</param>
        public static bool NotifyDeletion(object o) {
            if (o == null) {
                throw new MITEBEX_ArgumentNullException(903, "o", "Cannot kill a null instance");
            }

            // A generated object is handled through its parent handler; false is returned if it
            // has none or that handler is already deleted.
            if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(o, typeof(MITEBEX_IFactoryGeneratedObject))) {
                var fgo = ((MITEBEX_IFactoryGeneratedObject)o);
                if (fgo.ParentItemHandler != null && !fgo.ParentItemHandler.IsInstanceDeleted) {
                    fgo.ParentItemHandler.NotifyDeletion();
                    return true;
                }
                return false;
            }
            if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(o, typeof(MITEBEX_ItemHandler))) {
                var handler = ((MITEBEX_ItemHandler)o);
                if (!handler.IsInstanceDeleted) {
                    handler.NotifyDeletion();
                    return true;
                }
                return false;
            }
			throw new MITEBEX_ArgumentException(904, "Unable to notify deletion, unsupported item of type " + o.GetType().FullName, "o");
		}
        /// <summary>
        /// Retourne vrai si le container est valide
        /// </summary>
        /// <param name="handler">Le container a examiner</param>
        /// <returns>Vrai si le container a passe la validation</returns>
        public static bool SafeCheck(MITEBEX_IItemHandler handler) {
            bool retValue;
            try {
                Check(handler);
                retValue = true;
            } catch (Exception ex) {
                // The failure is only written to the console; callers see only false.
                Console.WriteLine("MITEBEX_ItemContainer.IsValid:" + ex);
                retValue = false;
            }
            return retValue;
        }

        /// <summary>
        /// Verifier que le conteneur est correct
        /// et sinon sort l'exception correspondante
        /// </summary>
        /// <param name="handler">Le conteneur a checker</param>
        /// <param name="errorDescription">Le message de description de l'erreur encapsulant l'exception de check</param>
        public static void Check(MITEBEX_IItemHandler handler, string errorDescription) {
            try {
                Check(handler);
            } catch (Exception ex) {
				throw new MITEBEX_Exception(905, errorDescription, ex);
            }
        }

        /// <summary>
        /// Verifier que le conteneur est correct
        /// et sinon sort l'exception correspondante
        /// </summary>
        /// <param name="handler">Le conteneur a checker</param>
        public static void Check(MITEBEX_IItemHandler handler) {
            if (handler == null) {
                throw new MITEBEX_ArgumentNullException(906, "handler", "A null container is not valid");
            }
            // Reading DynamicReference here may renew the instance, so a check can change state.
            if (handler.DynamicReference == null) {
                throw new MITEBEX_ArgumentException(907, "A null container.Value is not valid");
            }
            if (string.IsNullOrEmpty(handler.DynamicReference.CodeString)) {
                throw new MITEBEX_ArgumentException(908, "A null or empty container.Value.CodeString is not valid");
            }
            if (string.IsNullOrEmpty(handler.DynamicReference.CodeString)) {
                throw new MITEBEX_ArgumentException(909, "A null or empty container.Value.CodeString is not valid");
            }
            if (handler.Code == null) {
                throw new MITEBEX_ArgumentException(910, "A null container.Code is not valid");
            }
        }

        /// <summary>
        /// Retourne une version textuelle d'un conteneur
        /// </summary>
        /// <param name="handler">Le conteneur</param>
        /// <returns>La chaine decrivant le conteneur</returns>
        public static string ToString(MITEBEX_IItemHandler handler) {
            if (handler == null) {
                return "NULL CONTAINER";
            }
            return handler.ToString();
        }
        #endregion

        #region Contract implementation
        public event EventHandler AfterFlushing;
        public event EventHandler BeforeFlushing;

        /// <summary>
        /// Libere la reference dynamique
        /// </summary>
        public void Flush() {
            if (BeforeFlushing != null) {
                BeforeFlushing(this, null);
            }

            // Listeners run before and after the instance is dropped; the code is still available
            // through _initialCodeString.
            _objectInstance = null;
            if (AfterFlushing != null) {
                AfterFlushing(this, null);
            }
        }
        #endregion
        #region ToString override
        /// <summary>
        /// Retourne une chaine decrivant les proprietes de l'item handler, ainsi que son état
        /// </summary>
        /// <returns>La decription du conteneur</returns>
        public override string ToString() {
            var msb = new StringBuilder();
            msb.Append("Code = ");
			msb.AppendLine(this.Code == null ? "NULL" : this.Code.Value);
			msb.Append("Object Instance = ");
			msb.AppendLine(this._objectInstance == null ? "NULL" : this._objectInstance.ToString());
			msb.Append("Life Rule = ");
			// Evaluator is set by the constructor, so it is not null here.
			msb.AppendLine(this.Evaluator.ToString());
			msb.Append(base.ToString());
			return msb.ToString();
		}
		#endregion

		/// <summary>
		/// Notifie que l'instance a ete detruite par l'application lors d'un accès
		/// </summary>
		public void NotifyDeletion() {
			// The handler is flushed first and then marked deleted, so it will never renew or be
			// offered for flushing again.
			Flush();
			this.IsInstanceDeleted = true;
		}
	}
}
