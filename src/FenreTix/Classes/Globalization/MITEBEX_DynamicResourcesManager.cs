/*
 * Declares the contracts for a service that looks up localized strings, images, icons and other
 * objects by identifier and switches the current culture. The manager interface inherits every
 * lookup from MITEBEX_ILocaleManager, together with service, code, loading, parent and
 * attach/detach contracts. It adds a flag saying whether a resources cache is in use, a
 * string-keyed SortedList of cached objects, a way to add resource assemblies, and an event raised
 * when a locale manager is cached. Searches return result objects that pair each found object with
 * its Assembly. Smaller interfaces expose a globalization service, a culture name that is either
 * writable or read-only, and a list of supported culture names with fallback lookups.
 */
using FenreTix.Classes.DataSource;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using System.Collections;
using System.Collections.Generic;
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;
using System.Reflection;
using System.Globalization;
using FenreTix.Classes.Codes;

namespace FenreTix.Classes.Globalization
{
    /// <summary>
    /// MITEBEX_IDynamicResourcesManager.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IDynamicResourcesManager : MITEBEX_IService, MITEBEX_Initialize<MITEBEX_ICode>, MITEBEX_IHasCode<MITEBEX_ICode>, MITEBEX_IAttach<MITEBEX_IService>, MITEBEX_IDetach<MITEBEX_IService>, MITEBEX_IDetach<MITEBEX_ICode>, MITEBEX_IImpersonated, MITEBEX_IHasParent<MITEBEX_IService>, MITEBEX_ILoad<MITEBEX_ICode>, MITEBEX_ILoad, MITEBEX_ILocaleManager
    {

        
        /// <summary>
        /// UsesResourcesCache.
        /// </summary>
        bool UsesResourcesCache { get; }
        
        /// <summary>
        /// ObjectsCache.
        /// </summary>
        SortedList<string, object> ObjectsCache { get; }
        
        /// <summary>
        /// ApplicationLocaleManager.
        /// </summary>
        MITEBEX_ILocaleManager ApplicationLocaleManager { get; }
        
        /// <summary>
        /// ApplicationAssemly.
        /// </summary>
        System.Reflection.Assembly ApplicationAssemly { get; }
        
        
        /// <summary>
        /// GetUsesResourcesCache.
        /// </summary>
        bool GetUsesResourcesCache();

        
        /// <summary>
        /// GetObjectsCache.
        /// </summary>
        SortedList<string, object> GetObjectsCache();

        
        /// <summary>
        /// This is an overload of the GetLocalizedObject methods inherited from
        /// MITEBEX_ILocaleManager. The parameter lists differ, (string, bool, bool) against
        /// (string) and (string, object), so the methods do not clash. This one returns an array of
        /// search results, each pairing a found object with its Assembly, so it can report more
        /// than one match for the same id. The two flags are only named in the contract. The
        /// interface does not fix how an implementer skips the ApplicationAssemly or stops after
        /// the first match.
        /// </summary>
        MITEBEX_IDynamicResourcesManager_SearchResult[] GetLocalizedObject(string id, bool ignoreApplicationAssembly, bool stopAtFirstOccurrency);

        
        /// <summary>
        /// Returns an AddResourcesAssemblyResult, declared below. Its two values let a caller tell
        /// a first add of an assembly, NewlyCached, from a repeated add of one already held,
        /// AlreadyCached. Whether an assembly qualifies at all is a separate query through
        /// CanUseAssembly.
        /// </summary>
        AddResourcesAssemblyResult AddResourcesAssembly(Assembly a);

        /// <summary>
        /// LocaleManagerCached.
        /// </summary>
        event MITEBEX_DynamicResourcesManagerEventHandler LocaleManagerCached;
        
        /// <summary>
        /// OnLocaleManagerCached.
        /// </summary>
        void OnLocaleManagerCached(MITEBEX_DynamicResourcesManagerEventArgs e);
        
        /// <summary>
        /// CanUseAssembly.
        /// </summary>
        bool CanUseAssembly(Assembly assembly);
        

    }
    
    /// <summary>
    /// AddResourcesAssemblyResult enum.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum AddResourcesAssemblyResult
    {
        /// <summary>
        /// NewlyCached
        /// </summary>
        NewlyCached, 
        /// <summary>
        /// AlreadyCached
        /// </summary>
        AlreadyCached
    }

    /// <summary>
    /// MITEBEX_DynamicResourcesManagerEventHandler.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public delegate void MITEBEX_DynamicResourcesManagerEventHandler(object sender, MITEBEX_DynamicResourcesManagerEventArgs e);

    /// <summary>
    /// MITEBEX_IDynamicResourcesManager_SearchResult.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IDynamicResourcesManager_SearchResult
    {
        /// <summary>
        /// ResourceAssembly.
        /// </summary>
        Assembly ResourceAssembly { get; }

        
        /// <summary>
        /// ResourceObject.
        /// </summary>
        object ResourceObject { get; }

    }

    /// <summary>
    /// MITEBEX_IHasGlobalizationService
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasGlobalizationService
    {
        /// <summary>
        /// This is a getter-only property, so code that holds this interface can read the
        /// globalization service but cannot replace it through this contract.
        /// </summary>
        MITEBEX_IGlobalizationService GlobalizationService { get; }
    }
    
    /// <summary>
    /// MITEBEX_IHasRFC1766CultureName.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasRFC1766CultureName: MITEBEX_IHasReadOnlyRFC1766CultureName
    {
        /// <summary>
        /// The new modifier hides the getter-only RFC1766CultureName of the base interface with a
        /// get/set version. One public property on an implementing class satisfies both members.
        /// Explicit interface implementations must supply each member separately. An RFC 1766 name
        /// has the form "en-US".
        /// </summary>
        new string RFC1766CultureName { get; set; }
    }
    
    /// <summary>
    /// MITEBEX_IHasReadOnlyRFC1766CultureName.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasReadOnlyRFC1766CultureName
    {
        /// <summary>
        /// The attribute marks the name as an output-only data field of this read-only contract.
        /// The hiding property in MITEBEX_IHasRFC1766CultureName carries no such attribute, because
        /// attributes on one interface member are not carried over to a member that hides it.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.Output, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        string RFC1766CultureName { get; }
    }

    /// <summary>
    /// MITEBEX_IHasSupportedCultures
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasSupportedCultures
    {
        /// <summary>
        /// Supported cultures are exposed as a MITEBEX_ICultureNamesList. It is a list typed on
        /// string names that also accepts CultureInfo objects and resolves fallback cultures for a
        /// given name.
        /// </summary>
        MITEBEX_ICultureNamesList SupportedCultures { get; }
    }
    
    /// <summary>
    /// MITEBEX_ILocaleManager.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ILocaleManager
    {
        
        /// <summary>
        /// CurrentCultureNativeName.
        /// </summary>
        string CurrentCultureNativeName { get; }
        
        /// <summary>
        /// SourceAssembly.
        /// </summary>
        Assembly SourceAssembly { get; }
        
        /// <summary>
        /// CurrentCultureName.
        /// </summary>
        string CurrentCultureName { get; }
        
        /// <summary>
        /// GetLocalizedIcon.
        /// </summary>
        System.Drawing.Icon GetLocalizedIcon(string id);

        
        /// <summary>
        /// GetLocalizedIcon.
        /// </summary>
        System.Drawing.Icon GetLocalizedIcon(string id, System.Drawing.Icon def);

        
        /// <summary>
        /// GetLocalizedImage.
        /// </summary>
        System.Drawing.Image GetLocalizedImage(string id);

        
        /// <summary>
        /// GetLocalizedImage.
        /// </summary>
        System.Drawing.Image GetLocalizedImage(string id, System.Drawing.Image def);

        
        /// <summary>
        /// GetLocalizedObject.
        /// </summary>
        object GetLocalizedObject(string id);

        
        /// <summary>
        /// GetLocalizedObject.
        /// </summary>
        object GetLocalizedObject(string id, object def);

        
        /// <summary>
        /// GetLocalizedString.
        /// </summary>
        string GetLocalizedString(string id, string def);


        /// <summary>
        /// GetLocalizedString.
        /// </summary>
        string GetLocalizedString(string id);

        /// <summary>
        /// SetCurrentCulture.
        /// </summary>
        bool SetCurrentCulture(CultureInfo c);
        
        /// <summary>
        /// SetCurrentCulture.
        /// </summary>
        bool SetCurrentCulture(string cultureName);
        

    }

    /// <summary>
    /// MITEBEX_ICultureNamesList.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ICultureNamesList: MITEBEX_IXmlWeakTypedSerializableDeserializableList<string>
    {
        /// <summary>
        /// Add.
        /// </summary>
        void Add(CultureInfo ci);

        /// <summary>
        /// GetFirstCultureName.
        /// </summary>
        string GetFirstCultureName();
        
        /// <summary>
        /// GetFirstCultureInfo.
        /// </summary>
        CultureInfo GetFirstCultureInfo();
        
        /// <summary>
        /// GetCultureInfo.
        /// </summary>
        CultureInfo GetCultureInfo(int index);
        
        /// <summary>
        /// GetCultureInfoFallBack.
        /// </summary>
        CultureInfo GetCultureInfoFallBack(string cultureName);
        
        /// <summary>
        /// GetCultureInfoFallBack.
        /// </summary>
        CultureInfo GetCultureInfoFallBack(CultureInfo ci);
        
        /// <summary>
        /// GetCultureFallBack.
        /// </summary>
        string GetCultureFallBack(string cultureName);
        
        /// <summary>
        /// SafeGetCultureInfoFallBack.
        /// </summary>
        CultureInfo SafeGetCultureInfoFallBack(string cultureName);
        
        /// <summary>
        /// Contains.
        /// </summary>
        bool Contains(CultureInfo ci);
    }
}
