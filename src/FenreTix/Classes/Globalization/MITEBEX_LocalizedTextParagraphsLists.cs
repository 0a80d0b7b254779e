/*
 * Provides the localization types: a property bag of paragraph lists keyed by culture, a list of
 * culture names that rejects names the runtime cannot resolve and picks fallbacks, and a service
 * that looks up resource objects across an ordered collection of locale managers. The service
 * takes its current culture from the first entry of that collection. CurrentCultureName, the cache
 * keys and CanUseAssembly all depend on that entry existing. The typed getters for strings, images
 * and icons all pass through GetLocalizedObject(id, def), which asks for the first hit only and
 * caches it under the current culture plus the id.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Text;

namespace FenreTix.Classes.Globalization {
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_LocalizedTextParagraphsLists : MITEBEX_XmlSerializablePropertyBag<MITEBEX_TextParagraphList> {
		public MITEBEX_LocalizedTextParagraphsLists() { }
		public MITEBEX_LocalizedTextParagraphsLists(bool safeMode, MITEBEX_TextParagraphList defaultValue) : base(safeMode, defaultValue) { }
		public MITEBEX_LocalizedTextParagraphsLists(string key, MITEBEX_TextParagraphList value) : base(key, value) { }

		public MITEBEX_LocalizedTextParagraphsLists(System.Xml.XmlNode node) {
			if (node != null) this.FromXmlNode(node);
		}

		/// <summary>
		/// After loading, this turns SafeMode on and makes the first stored value the default. When
		/// the node was null or held no entries, the default is null.
		/// </summary>
		public MITEBEX_LocalizedTextParagraphsLists(System.Xml.XmlNode node, bool fallbackToFirstCulture) {
			if (node != null) this.FromXmlNode(node);
			if (fallbackToFirstCulture) {
				this.SafeMode = true;
				this.DefaultValue = (this._internalList != null && this._internalList.Count > 0 ? this._internalList.Values[0] : null);
			}
		}

		/// <summary>
		/// Writes one "key: value" line per entry. An empty bag returns a fixed message instead of
		/// an empty string.
		/// </summary>
		public override string ToString() {
			// Dump all elements (for debug purpose)

			if (this.Count == 0) return "Localized string list is empty";
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, MITEBEX_TextParagraphList> kvp in this._internalList) {
				sb.Append(kvp.Key);
				sb.Append(": ");
				sb.AppendLine(kvp.Value.SafeCastToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gives the base class a blank pair, with an empty key and a new empty paragraph list,
		/// whenever it needs a new entry instance.
		/// </summary>
		protected override KeyValuePair<string, MITEBEX_TextParagraphList> GetNewKVPInstance() {
			return new KeyValuePair<string, MITEBEX_TextParagraphList>(string.Empty, new MITEBEX_TextParagraphList());
		}
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_CultureNamesList : MITEBEX_XmlSerializableStringList, MITEBEX_ICultureNamesList {
		public MITEBEX_CultureNamesList() { }
		public MITEBEX_CultureNamesList(string item) : base(item) { }
		public MITEBEX_CultureNamesList(string[] array) : base(array) { }
		public MITEBEX_CultureNamesList(List<string> list) : base(list) { }
		public MITEBEX_CultureNamesList(MITEBEX_XmlWeakTypedSerializableDeserializableList<string> srcList) : base(srcList) { }

		#region New methods

		/// <summary>
		/// Stores only the culture's Name string, so later lookups compare against that exact name.
		/// </summary>
		public void Add(System.Globalization.CultureInfo ci) {
			if (ci == null) throw new MITEBEX_ArgumentNullException(809, "ci", "Cannot add a null culture info");
			this.Add(ci.Name);
		}

		/// <summary>
		/// Tests if a name is considered a valid culture name, according to RFC1766.
		/// </summary>
		/// <param name="v">The input string</param>
		/// <returns>True if the given string is valid; otherwise false.</returns>
		public static bool CheckCultureName(string v) {
			// GetCultureInfo throws for names the runtime does not know and for null. Either
			// exception is caught, written to the console and turned into false.
			try {
				System.Globalization.CultureInfo.GetCultureInfo(v);
				return true;
			} catch (Exception ex) {
				// ES: Invalid RFC1766 culturename
				System.Console.Write("Safe try-catch test. Ignore this exception:" + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns an empty string for an empty list, so callers cannot tell an empty list from an
		/// empty stored name.
		/// </summary>
		public string GetFirstCultureName() {
			if (this.Count <= 0) return string.Empty;
			return this[0];
		}

		public System.Globalization.CultureInfo GetFirstCultureInfo() {
			if (this.Count <= 0) return null;
			return this.GetCultureInfo(0);
		}

		/// <summary>
		/// Builds a new CultureInfo on each call. An index outside the list throws from the
		/// indexer.
		/// </summary>
		public System.Globalization.CultureInfo GetCultureInfo(int index) {
			return new System.Globalization.CultureInfo(this[index]);
		}

		/// <summary>
		/// Returns null when the fallback name has no readable content, which is the case for an
		/// empty list.
		/// </summary>
		public System.Globalization.CultureInfo GetCultureInfoFallBack(string cultureName) {
			string t = GetCultureFallBack(cultureName);
			if (t.HasReadableContent()) return new System.Globalization.CultureInfo(t);
			return null;
		}

		/// <summary>
		/// A missing or blank name skips the membership test and yields the first listed culture,
		/// or null when the list is empty.
		/// </summary>
		public System.Globalization.CultureInfo SafeGetCultureInfoFallBack(string cultureName) {
			if (!cultureName.HasReadableContent()) {
				if (this.Count == 0) return null;
				return new System.Globalization.CultureInfo(this[0]);
			}
			else return this.GetCultureInfoFallBack(cultureName);
		}

		/// <summary>
		/// A null culture is passed on as an empty name and goes through the same fallback as a
		/// string.
		/// </summary>
		public System.Globalization.CultureInfo GetCultureInfoFallBack(System.Globalization.CultureInfo ci) {
			string cultureName = (ci == null ? string.Empty : ci.Name);
			return this.GetCultureInfoFallBack(cultureName);
		}

		/// <summary>
		/// Example with the list {"it-IT", "en-US"}: "en-US" returns "en-US", "fr-FR" returns
		/// "it-IT", and an empty list returns "".
		/// </summary>
		public string GetCultureFallBack(string cultureName) {
			if (this.Count == 0) return string.Empty;
			return this.Contains(cultureName) ? cultureName : this[0];
		}

		/// <summary>
		/// Compares the stored strings with == against ci.Name, so the match is case-sensitive. A
		/// stored "en-us" does not match a CultureInfo whose Name is "en-US".
		/// </summary>
		public bool Contains(System.Globalization.CultureInfo ci) {
			if (ci == null) return false;
			foreach (string s in this)
				if (s == ci.Name) return true;
			return false;
		}
		#endregion New methods

		/// <summary>
		/// Prints the runtime type name followed by the items as CSV in parentheses.
		/// </summary>
		public override string ToString() {
			return this.GetType() + "(" + this.GetCSV<string>() + ")";
		}

		/// <summary>
		/// Sets the XML element name written for each culture name in the list.
		/// </summary>
		public override string GetInnerElementTagName() {
			return "cultureName";
		}

		/// <summary>
		/// Runs the base checks first. It then rejects any item that the runtime cannot resolve as
		/// a culture, with error code 810.
		/// </summary>
		protected override void CheckItemValue(string item) {
			base.CheckItemValue(item);
			if (!CheckCultureName(item)) throw new MITEBEX_Exception(810, string.Format("'{0}' is not a valid RFC1766 Culture Name", item.SafeCastToString()));
		}

		public override bool CheckItemsValidityByReflectionInspection() {
			return false;
		}
	}

	/// <summary>
	/// The collection order is the search order: index 0 is the application manager when one was
	/// generated, followed by assemblies in the order AddResourcesAssembly accepted them. Found
	/// objects are cached under "culture_id" keys.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class MITEBEX_DynamicResourcesManager : FenreTix.Classes.Services.MITEBEX_Service, MITEBEX_IDynamicResourcesManager {
		private readonly System.Reflection.Assembly applicationAssembly;
		/// <summary>
		/// Set only when index 0 holds the application assembly's manager. It lets searches skip
		/// that index.
		/// </summary>
		private readonly bool localeManagerForApplicationAssemblyWasGenerated;
		private readonly List<MITEBEX_LocaleManager> localeManagersCollection = new List<MITEBEX_LocaleManager>();
		/// <summary>
		/// Initialized to true and never reassigned in this class, so the cache branches are always
		/// taken.
		/// </summary>
		private readonly bool usesResourcesCache = true;
		/// <summary>
		/// Holds only hits from searches that stopped at the first occurrence. Its keys come from
		/// GetFullLocalizedIdForCachedItems.
		/// </summary>
		private readonly SortedList<string, object> objectsCache = new SortedList<string, object>();

		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_DynamicResourcesManager));

		/// <summary>
		/// A null assembly is refused. Without a generated manager the collection starts empty, and
		/// the culture members need an assembly to be added before they can be used.
		/// </summary>
		public MITEBEX_DynamicResourcesManager(
			FenreTix.Classes.Services.MITEBEX_IService o,
			System.Reflection.Assembly appAssembly,
			bool generateLocaleManagerForApplicationAssembly
		)
			: base(o) {
			if (appAssembly == null) throw new MITEBEX_DynamicResourcesManagerException("Can't instanciate a Dynamic Resource Manager without a valid application assembly !");
			this.applicationAssembly = appAssembly;
			if (generateLocaleManagerForApplicationAssembly) {
				_log.Info("MITEBEX_DynamicResourcesManager will use the assembly " + appAssembly.FullName);
				localeManagersCollection.Add(new MITEBEX_LocaleManager(appAssembly));
				localeManagerForApplicationAssemblyWasGenerated = true;
			}
		}

		/// <summary>
		/// Returns whatever sits at index 0, even when that is not the application assembly's
		/// manager. Returns null for an empty collection.
		/// </summary>
		private MITEBEX_LocaleManager GetApplicationLocaleManager() {
			if (this.localeManagersCollection.Count >= 1) return this.localeManagersCollection[0];
			return null;
		}

		public bool UsesResourcesCache {
			get { return this.GetUsesResourcesCache(); }
		}

		public SortedList<string, object> ObjectsCache {
			get { return this.GetObjectsCache(); }
		}

		public MITEBEX_ILocaleManager ApplicationLocaleManager {
			get { return GetApplicationLocaleManager(); }
		}

		public Assembly ApplicationAssemly {
			get { return applicationAssembly; }
		}

		public bool GetUsesResourcesCache() {
			return this.usesResourcesCache;
		}

		public SortedList<string, object> GetObjectsCache() {
			return this.objectsCache;
		}

		/// <summary>
		/// Example: culture "it-IT" and id "btnOk" give the key "it-IT_btnOk". Switching culture
		/// therefore gives each culture its own cache entries.
		/// </summary>
		private static string GetFullLocalizedIdForCachedItems(string resourceID, string cultureName) {
			return cultureName + "_" + resourceID;
		}

		/// <summary>
		/// A cache hit returns exactly one result with a null assembly, whatever the two flags say.
		/// Otherwise every manager from the start index is asked in order, and each non-null object
		/// becomes a result.
		/// </summary>
		public MITEBEX_IDynamicResourcesManager_SearchResult[] GetLocalizedObject(string id, bool ignoreApplicationAssembly, bool stopAtFirstOccurrency) {
			if (this.UsesResourcesCache) {
				string fullResIdForCahing = GetFullLocalizedIdForCachedItems(id, this.CurrentCultureName);
				_log.Info("Searching for cached resource '" + fullResIdForCahing + "'... [ignoreApplicationAssembly=" + ignoreApplicationAssembly + ",stopAtFirstOccurrency=" + stopAtFirstOccurrency + "]");
				if (this.objectsCache.ContainsKey(fullResIdForCahing)) {
					_log.Info("Found cached resource '" + fullResIdForCahing);
					return new MITEBEX_IDynamicResourcesManager_SearchResult[] {
						new MITEBEX_DynamicResourcesManager_SearchResult(this.objectsCache[fullResIdForCahing], null)
					};
				}
			}

			_log.Info("Searching for resource '" + id + "'... [ignoreApplicationAssembly=" + ignoreApplicationAssembly + ",stopAtFirstOccurrency=" + stopAtFirstOccurrency + "]");
			List<MITEBEX_DynamicResourcesManager_SearchResult> tmp = new List<MITEBEX_DynamicResourcesManager_SearchResult>();
			// The start is 1 only when both the caller's flag and the generation flag are true. If
			// no application manager was generated, index 0 is searched even when
			// ignoreApplicationAssembly is true.
			for (int i = (ignoreApplicationAssembly && localeManagerForApplicationAssemblyWasGenerated ? 1 : 0); i < this.localeManagersCollection.Count; i++) {
				object o = ((MITEBEX_ILocaleManager)this.localeManagersCollection[i]).GetLocalizedObject(id);
				if (o != null) {
					tmp.Add(new MITEBEX_DynamicResourcesManager_SearchResult(o, null));
					// Appena trovo, esco dall'elaborazione
					if (stopAtFirstOccurrency) {
						// Il risultato lo cachizzo
						if (!this.UsesResourcesCache) break;
						// The first hit is cached before stopping. A failed Add, such as one with
						// a duplicate key, is logged, and the search still stops with the hit it
						// found.
						try {
							this.objectsCache.Add(GetFullLocalizedIdForCachedItems(id, this.CurrentCultureName), o);
							_log.Info("Cached resource '" + id);
							break;
						} catch (Exception ex) {
							_log.Error("GetLocalizedObject", ex);
							break;
						}
					}
				}
			}
			_log.Info("Found " + tmp.Count + " resources in " + this.localeManagersCollection.Count + " locale managers with id='" + id + "'");
			// Copies the hits into an array of the interface type. An empty array means no manager
			// returned the id.
			MITEBEX_IDynamicResourcesManager_SearchResult[] ret = new MITEBEX_DynamicResourcesManager_SearchResult[tmp.Count];
			for (int i = 0; i < ret.Length; i++)
				ret[i] = tmp[i];
			return ret;
		}

		public bool IsAssemblyCached(System.Reflection.Assembly a) {
			if (a == null) return false;
			return this.IsAssemblyCached(a.GetName());
		}

		/// <summary>
		/// Matches on the assembly FullName string of each manager's source assembly. Any exception
		/// during the scan is logged and reported as not cached.
		/// </summary>
		public bool IsAssemblyCached(AssemblyName an) {
			if (an == null) return false;
			string k = an.FullName;
			try {
				for (int i = 0; i < this.localeManagersCollection.Count; i++)
					if (((MITEBEX_ILocaleManager)this.localeManagersCollection[i]).SourceAssembly.FullName == k) return true;
			} catch (Exception ex) {
				_log.Error("IsAssemblyCached(AssemblyName an) executed on " + an.FullName, ex);
				return false;
			}
			return false;
		}

		/// <summary>
		/// Tests the assembly against the current culture of the first manager, so it needs that
		/// manager to exist.
		/// </summary>
		public bool CanUseAssembly(System.Reflection.Assembly asm) {
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(this.CurrentCultureName);
			return MITEBEX_LocaleManager.CanUseAssembly(asm, ci);
		}

		/// <summary>
		/// Steps in order: return AlreadyCached if present, check suitability, create the manager,
		/// append it to the end of the search order, raise LocaleManagerCached, then return
		/// NewlyCached. Every failure, including the unsuitable-assembly exception, is rethrown
		/// wrapped as the inner exception of a new MITEBEX_DynamicResourcesManagerException.
		/// </summary>
		public AddResourcesAssemblyResult AddResourcesAssembly(System.Reflection.Assembly a) {
			if (a == null) throw new MITEBEX_ArgumentNullException(811, "a", "Cant' process a null assembly reference !");
			try {
				if (this.IsAssemblyCached(a)) {
					_log.Info("Assembly " + a.FullName + " already cached. Procedure will exit successfully");
					return AddResourcesAssemblyResult.AlreadyCached;
				}

				_log.Info("Analyzing candidate assembly " + a.FullName + " for suitable resources");
				if (!this.CanUseAssembly(a)) {
					string msg = "Unable to use the given assembly " + a.FullName + ", cause it doesn't contain suitable resources";
					_log.Info(msg);
					throw new MITEBEX_DynamicResourcesManagerException(msg);
				}
				_log.Info("Candidate assembly " + a.FullName + " has been accepted for suitable resources");
				_log.Info("Allocating locale manager for assembly " + a.FullName + "...");
				MITEBEX_LocaleManager lm = new MITEBEX_LocaleManager(a);
				_log.Info("Caching locale manager for assembly " + a.FullName + "...");
				this.localeManagersCollection.Add(lm);
				this.OnLocaleManagerCached(new MITEBEX_DynamicResourcesManagerEventArgs(lm)); // Ev. Post evento di cache
				_log.Info("The assembly " + a.FullName + " has been cached");
				return AddResourcesAssemblyResult.NewlyCached;
			} catch (Exception ex) {
				string msg = "Unexpected error while trying to cache the assembly " + a;
				throw new MITEBEX_DynamicResourcesManagerException(msg, ex);
			}
		}

		public string CurrentCultureNativeName {
			get { return this.GetApplicationLocaleManager().CurrentCultureNativeName; }
		}

		public System.Reflection.Assembly SourceAssembly {
			get { return this.GetApplicationLocaleManager().SourceAssembly; }
		}

		public string CurrentCultureName {
			get { return this.GetApplicationLocaleManager().CurrentCultureName; }
		}

		/// <summary>
		/// When the id is missing, def comes back. When a resource is found but is not an Icon, the
		/// failed cast is logged and null is returned, not def.
		/// </summary>
		public System.Drawing.Icon GetLocalizedIcon(string id, System.Drawing.Icon def) {
			try {
				return (System.Drawing.Icon)this.GetLocalizedObject(id, def);
			} catch (Exception ex) {
				_log.Error("GetLocalizedIcon, error processing the search result collection", ex);
				return null;
			}
		}

		public System.Drawing.Icon GetLocalizedIcon(string id) {
			return this.GetLocalizedIcon(id, null);
		}

		/// <summary>
		/// When the found object is not an Image, the failed cast is logged and null is returned
		/// instead of def.
		/// </summary>
		public System.Drawing.Image GetLocalizedImage(string id, System.Drawing.Image def) {
			try {
				return (System.Drawing.Image)this.GetLocalizedObject(id, def);
			} catch (Exception ex) {
				_log.Error("GetLocalizedImage, error processing the search result collection", ex);
				return null;
			}
		}

		public System.Drawing.Image GetLocalizedImage(string id) {
			return this.GetLocalizedImage(id, null);
		}

		/// <summary>
		/// Gets a localized object according to the default current culture.
		/// </summary>
		/// <param name="id">The resource id</param>
		/// <param name="def">The value returned when no resource is found</param>
		/// <returns>The first found resource object, or the default value</returns>
		public object GetLocalizedObject(string id, object def) {
			// Always includes the application manager and stops at the first hit, so this path
			// fills the cache. Exceptions thrown by the search itself happen outside the try block
			// and reach the caller.
			MITEBEX_IDynamicResourcesManager_SearchResult[] searchResultSet = this.GetLocalizedObject(id, false, true);
			try {
				if (searchResultSet.Length == 0) return def;
				return searchResultSet[0].ResourceObject;
			} catch (Exception ex) {
				_log.Error("GetLocalizedObject, error processing the search result collection", ex);
				return null;
			}
		}

		public object GetLocalizedObject(string id) {
			return this.GetLocalizedObject(id, null);
		}

		/// <summary>
		/// A resource that is not a string makes the cast fail, which is logged and returns null.
		/// </summary>
		public string GetLocalizedString(string id, string def) {
			try {
				return (string)this.GetLocalizedObject(id, def);
			} catch (Exception ex) {
				_log.Error("GetLocalizedString, error processing the search result collection", ex);
				return null;
			}
		}

		public string GetLocalizedString(string id) {
			return this.GetLocalizedString(id, null);
		}

		/// <summary>
		/// Only the first manager's culture changes. Cached entries for the old culture stay, but
		/// their keys no longer match new lookups.
		/// </summary>
		public bool SetCurrentCulture(System.Globalization.CultureInfo c) {
			return this.GetApplicationLocaleManager().SetCurrentCulture(c);
		}

		public bool SetCurrentCulture(string cultureName) {
			return this.GetApplicationLocaleManager().SetCurrentCulture(cultureName);
		}

		public override string Name { get { return "Dynamic resources manager"; } }

		public event MITEBEX_DynamicResourcesManagerEventHandler LocaleManagerCached;
		/// <summary>
		/// Raises the event with this manager as sender, and only when handlers are attached.
		/// </summary>
		public void OnLocaleManagerCached(MITEBEX_DynamicResourcesManagerEventArgs e) {
			if (this.LocaleManagerCached != null) this.LocaleManagerCached(this, e);
		}
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_DynamicResourcesManagerException : Exception {
		public MITEBEX_DynamicResourcesManagerException() { }
		public MITEBEX_DynamicResourcesManagerException(string message) : base(message) { }
		public MITEBEX_DynamicResourcesManagerException(string message, Exception inner) : base(message, inner) { }
	}

	/// <summary>
	/// Holds an immutable object-and-assembly pair. The searches in this class always pass null for
	/// the assembly.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class MITEBEX_DynamicResourcesManager_SearchResult : MITEBEX_IDynamicResourcesManager_SearchResult {
		private readonly System.Reflection.Assembly resAsm;
		private readonly object resObj;
		public System.Reflection.Assembly ResourceAssembly { get { return this.resAsm; } }
		public object ResourceObject { get { return this.resObj; } }
		public MITEBEX_DynamicResourcesManager_SearchResult(object o, System.Reflection.Assembly a) {
			this.resObj = o;
			this.resAsm = a;
		}
	}
}
