/*
 * Wraps a lazily created cache provider as a service: every lookup, search, cache and save call is
 * forwarded to the provider, which a subclass builds in GetNewItemsProviderInstance. Each data
 * source passed to AddDataSource is stored, has its events wired to this object's handlers, and
 * gets a factory from AllocatesFactory added to the provider's factory list. Loaded, saved and
 * deleted events from a data source are turned into observer notifications and raised through
 * Notification, with the codes taken from a list that Reset fills. The other data source events go
 * to empty virtual hooks that subclasses may override. Search results from the abstract
 * FindAsArrayBySearchString can be filtered by identity authorization and turned into a DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Observer;
using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.Events;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Membership;
using FenreTix.Classes.Scheduling;
using FenreTix.Classes.Security;
using FenreTix.Classes.Trace;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.DesignPatterns.Adapter;

namespace FenreTix.Classes.Services
{
  /// <summary>
  /// Base class of a MITEBEX_ProviderService.
  /// </summary>
  /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/*' />
  [ComVisible(true)]
  public abstract class
    MITEBEX_ProviderService<BaseType>
    :
    MITEBEX_Service,
    MITEBEX_IProviderService<BaseType>
    where BaseType : MITEBEX_IdentityAuthorizationDrivenObject
  {


    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/constructor[@name="constructor_1"]/*' />
    public MITEBEX_ProviderService(MITEBEX_IService o)
      :
      base(o)
    {
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/constructor[@name="constructor_2"]/*' />
    public MITEBEX_ProviderService(MITEBEX_IService o, MITEBEX_IDAL ds)
      :
      base(o)
    {
      // Anything thrown while registering the data source, including failures while the provider,
      // its scheduler timer or the factory is being created, is wrapped in a single exception with
      // code 635.
      try
      {
        // A null data source is skipped here, so this overload then acts like the single-argument
        // constructor, whereas calling AddDataSource directly with null throws.
        if (ds != null)
        {
          // This runs inside the base class constructor chain, so GetNewItemsProviderInstance and
          // AllocatesFactory overrides are invoked before the derived class constructor body has
          // run and must not rely on fields it sets.
          AddDataSource(ds);
        }
      }
      catch (Exception ex)
      {
        // The original exception is kept as the inner exception, so the real cause is still
        // available to callers.
        throw new MITEBEX_Exception(
          635L,
          "Unable to allocate the provider", ex);
      }
    }

    /// <summary>
    /// Called at most once per instance, by the Provider getter the first time it finds no cached
    /// provider; the result becomes the target of every forwarding member below.
    /// </summary>
    protected abstract MITEBEX_Provider GetNewItemsProviderInstance();

    /// <summary>
    /// Stays null until the Provider getter first runs; after that it holds the same provider for
    /// the life of the service.
    /// </summary>
    private MITEBEX_Provider _lazyProvider;

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/property[@name="Provider"]/*' />
    protected MITEBEX_Provider Provider
    {
      get
      {
        // Any member that touches Provider, including the property setters and AddDataSource,
        // triggers this creation, so the provider and its scheduled rules exist from the first
        // such call onward.
        if (_lazyProvider == null)
        {
          // The instance is stored before it is registered with the scheduler, so the ExecuteRules
          // delegates below are bound to this exact provider.
          _lazyProvider = GetNewItemsProviderInstance();
          // The key is a constant shared by every provider service, so the first service to create
          // its provider creates the timer and every later one only attaches its own ExecuteRules
          // to that same timer.
          if (!RulesScheduler.ExistsTimer(_rulesSchedulerKey)) {
            // The timer is created with intervals of 100 and 200 seconds; those values apply to
            // all services that later attach to this key.
            RulesScheduler.AddTimer(_rulesSchedulerKey, TimeSpan.FromSeconds(100), TimeSpan.FromSeconds(200), _lazyProvider.ExecuteRules);
          }
          else {
            // Adds this provider's rules to the existing timer, so one timer tick runs the rules
            // of every provider registered under the shared key.
            RulesScheduler.AddCallback(_rulesSchedulerKey,  _lazyProvider.ExecuteRules);
          }
        }
        return _lazyProvider;
      }
    }

    /// <summary>
    /// Cached role subsystem; filled on first access of RoleSubSystem.
    /// </summary>
    private MITEBEX_IRoleSubSystem _lazyRoleSubSystem;

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/property[@name="RoleSubSystem"]/*' />
    public MITEBEX_IRoleSubSystem RoleSubSystem
    {
      get
      {
        if (_lazyRoleSubSystem == null)
        {
          // If FindService returns null the field stays null, so the lookup is repeated on every
          // later access until a service is found.
          _lazyRoleSubSystem =
            FindService<MITEBEX_RoleSubSystem>();
        }
        return _lazyRoleSubSystem;
      }
    }

    /// <summary>
    /// Cached membership subsystem, filled lazily in the same way as the role subsystem.
    /// </summary>
    private MITEBEX_IMembershipSubSystem _lazyMembershipSubSystem;

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/property[@name="MembershipSubSystem"]/*' />
    public MITEBEX_IMembershipSubSystem MembershipSubSystem
    {
      get
      {
        if (_lazyMembershipSubSystem == null)
        {
          // As with the role subsystem, a null result is not cached and the search runs again on
          // the next access.
          _lazyMembershipSubSystem =
            FindService<MITEBEX_MembershipSubSystem>();
        }
        return _lazyMembershipSubSystem;
      }
    }

    /// <summary>
    /// Cached timer subsystem used only by the Provider getter to schedule the provider's rules.
    /// </summary>
    private MITEBEX_TimerSubSystem _lazyRulesScheduler;

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/property[@name="RulesScheduler"]/*' />
    public MITEBEX_TimerSubSystem RulesScheduler
    {
      get
      {
        if (_lazyRulesScheduler == null)
        {
          // The Provider getter depends on this returning a timer subsystem; a null here leaves
          // the getter with nothing to call ExistsTimer on.
          _lazyRulesScheduler =
            FindService<MITEBEX_TimerSubSystem>();
        }
        return _lazyRulesScheduler;
      }
    }

    /// <summary>
    /// Shared timer name for the rules of every provider; changing it per instance would give each
    /// service its own timer instead of one shared timer.
    /// </summary>
    private const string _rulesSchedulerKey = "providerCacheRules";

    /// <summary>
    /// Grows only through AddDataSource in this class; entries are never removed here and
    /// duplicates are not checked, so adding the same data source twice subscribes its handlers
    /// twice and registers a second factory.
    /// </summary>
    private readonly List<MITEBEX_IDAL> _dataSourcesList = new List<MITEBEX_IDAL>();

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/property[@name="DataSourcesList"]/*' />
    protected List<MITEBEX_IDAL> DataSourcesList
    {
      // Returns the live list, not a copy; adding to it directly skips the event subscriptions and
      // the factory registration that AddDataSource performs.
      get { return _dataSourcesList; }
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/event[@name="Notification"]/*' />
    public event MITEBEX_ObserverNotificationEventHandler Notification;

    /// <summary>
    /// Holds the notification codes by position: index 0 is used for loaded, 1 for saved and 2 for
    /// deleted notifications, so the order set in InitializeDataSourceEventsCodes must match those
    /// indexes.
    /// </summary>
    private readonly MITEBEX_XmlSerializableStringList _dataSourceEventsCodes = new MITEBEX_XmlSerializableStringList();

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="Reset"]/*' />
    public override void Reset()
    {
      // The base reset runs first, then the event codes are rebuilt, so after Reset the list
      // always holds exactly the three codes.
      base.Reset();
      // The loaded, saved and deleted handlers index this list, so Reset must have run before a
      // data source raises those events while Notification has subscribers.
      InitializeDataSourceEventsCodes();
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="InitializeDataSourceEventsCodes"]/*' />
    private void InitializeDataSourceEventsCodes()
    {
      // Clearing first keeps the list at three entries however many times Reset is called.
      _dataSourceEventsCodes.Clear();
      _dataSourceEventsCodes.Add("DataLoaded");
      _dataSourceEventsCodes.Add("DataSaved");
      _dataSourceEventsCodes.Add("DataDeleted");
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetDataSourceEventsCodes"]/*' />
    public string[] GetDataSourceEventsCodes()
    {
      // The array follows the list order, so for a reset service it is DataLoaded, DataSaved,
      // DataDeleted.
      return _dataSourceEventsCodes.ToArray();
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="AddDataSource"]/*' />
    public void AddDataSource(MITEBEX_IDAL appoDS)
    {
      // A null argument is rejected with code 638 before anything is stored, so the list never
      // holds a null entry.
      if (appoDS == null)
      {
        throw new MITEBEX_ArgumentNullException(638L,
                                            "appoDS",
                                            "Can't add a null " + typeof(MITEBEX_IDAL) + " reference to " + this);
      }
      // The data source is recorded before its events are wired and before the factory is created,
      // so it stays in the list even if AllocatesFactory or the provider creation throws
      // afterwards.
      _dataSourcesList.Add(appoDS);
      // Every data source event is routed to one of this class's virtual handlers; only the
      // loaded, saved and deleted handlers do work in this class, the others are hooks for
      // subclasses.
      appoDS.AllKeysArrayGenerated += appoDS_AllKeysArrayGenerated;
      appoDS.AllKeysArrayGenerating += appoDS_AllKeysArrayGenerating;
      appoDS.DataDeleted += appoDS_DataDeleted;
      appoDS.DataDeleting += appoDS_DataDeleting;
      appoDS.DataExistenceChecked += appoDS_DataExistenceChecked;
      appoDS.DataExistenceChecking += appoDS_DataExistenceChecking;
      appoDS.DataLoaded += appoDS_DataLoaded;
      appoDS.DataLoading += appoDS_DataLoading;
      appoDS.DataSaved += appoDS_DataSaved;
      appoDS.DataSaving += appoDS_DataSaving;
      // allocates a custom factory and inserts it in our provider factory list
      MITEBEX_IAbstractFactory factory = AllocatesFactory(appoDS);
      // Touching Provider here creates the provider on the first call, so the first AddDataSource
      // also starts the rules timer; each data source contributes one factory, in the order the
      // sources were added.
      Provider.Factories.Add(factory);
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="AllocatesFactory"]/*' />
    protected abstract MITEBEX_IAbstractFactory AllocatesFactory(MITEBEX_IDAL appoDS);

    #region Implementation of EventHandler<MITEBEX_DataSourceSavingEventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="_DataSourceEventsCodes[0]_Raised"]/*' />
    protected virtual void appoDS_DataSaving(object sender, MITEBEX_DataSourceSavingEventArgs e)
    {
    }

    #endregion
    #region Implementation of EventHandler<MITEBEX_DataSourceSavedEventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_DataSaved"]/*' />
    protected virtual void appoDS_DataSaved(object sender, MITEBEX_DataSourceSavedEventArgs e)
    {
      // Notifications are built only when someone listens, so with no subscribers a save produces
      // no objects and the event code list is not read.
      if (Notification != null)
      {
        // Index 1 is the saved code, DataSaved after Reset.
        MITEBEX_Event ev = new MITEBEX_Event(new MITEBEX_StringCode(_dataSourceEventsCodes[1]));
        // The target carries the code and value reported by the data source, and the notification
        // adds the identity from the event arguments.
        MITEBEX_ObserverNotificationTarget not = new MITEBEX_ObserverNotificationTarget(e.Code, e.Value);
        MITEBEX_ObserverNotification notif = new MITEBEX_ObserverNotification(ev, not, e.Identity);
        // The data source that raised the event is passed on as sender, not this service, so
        // observers can tell which of several data sources produced it.
        Notification(sender, notif);
      }
    }

    #endregion

    #region Implementation of EventHandler<MITEBEX_DataSourceLoadingEventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_DataLoading"]/*' />
    protected virtual void appoDS_DataLoading(object sender, MITEBEX_DataSourceLoadingEventArgs e)
    {
    }

    #endregion

    #region Implementation of EventHandler<MITEBEX_DataSourceLoadedEventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_DataLoaded"]/*' />
    protected virtual void appoDS_DataLoaded(object sender, MITEBEX_DataSourceLoadedEventArgs e)
    {
      // Same pattern as the saved handler, but for data that was loaded.
      if (Notification != null)
      {
        // Index 0 is the loaded code, DataLoaded after Reset.
        MITEBEX_Event ev = new MITEBEX_Event(new MITEBEX_StringCode(_dataSourceEventsCodes[0]));
        MITEBEX_ObserverNotificationTarget not = new MITEBEX_ObserverNotificationTarget(e.Code, e.Value);
        MITEBEX_ObserverNotification notif = new MITEBEX_ObserverNotification(ev, not, e.Identity);
        Notification(sender, notif);
      }
    }

    #endregion

    #region Implementation of EventHandler<MITEBEX_DataSourceExistenceCheckingEventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_DataExistenceChecking"]/*' />
    protected virtual void appoDS_DataExistenceChecking(object sender, MITEBEX_DataSourceExistenceCheckingEventArgs e)
    {
    }

    #endregion
    #region Implementation of EventHandler<MITEBEX_DataSourceExistenceCheckedEventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_DataExistenceChecked"]/*' />
    protected virtual void appoDS_DataExistenceChecked(object sender, MITEBEX_DataSourceExistenceCheckedEventArgs e)
    {
    }

    #endregion
    #region Implementation of EventHandler<MITEBEX_DataSourceDeletingEventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_DataDeleting"]/*' />
    protected virtual void appoDS_DataDeleting(object sender, MITEBEX_DataSourceDeletingEventArgs e)
    {
    }

    #endregion

    #region Implementation of EventHandler<MITEBEX_DataSourceDeletedEventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_DataDeleted"]/*' />
    protected virtual void appoDS_DataDeleted(object sender, MITEBEX_DataSourceDeletedEventArgs e)
    {
      // Same pattern for deletions; nothing is built when Notification has no subscribers.
      if (Notification != null)
      {
        // Index 2 is the deleted code, DataDeleted after Reset.
        MITEBEX_Event ev = new MITEBEX_Event(new MITEBEX_StringCode(_dataSourceEventsCodes[2]));
        MITEBEX_ObserverNotificationTarget not = new MITEBEX_ObserverNotificationTarget(e.Code, e.Value);
        MITEBEX_ObserverNotification notif = new MITEBEX_ObserverNotification(ev, not, e.Identity);
        Notification(sender, notif);
      }
    }

    #endregion
    #region Implementation of EventHandler<EventArgs>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_AllKeysArrayGenerating"]/*' />
    protected virtual void appoDS_AllKeysArrayGenerating(object sender, EventArgs e)
    {
    }

    #endregion
    #region Implementation of EventHandler<MITEBEX_EventArgs<MITEBEX_ICode[]>>

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="appoDS_AllKeysArrayGenerated"]/*' />
    protected virtual void appoDS_AllKeysArrayGenerated(object sender, MITEBEX_EventArgs<MITEBEX_ICode[]> e)
    {
    }

    #endregion

    #region Implementation of MITEBEX_IProvider

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IProvider.xml" path='ProviderService_Implementation_of_MITEBEX_IProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="CreateOrUpdateByXmlDocument_3"]/*' />
    public MITEBEX_IFactoryGeneratedObject CreateOrUpdateByXmlDocument(XmlDocument xmlDocument, string codeXPath, MITEBEX_IIdentityProfile identity, MITEBEX_DataSourceSaveMode saveMode)
    {
      // Creation or update from XML, including how the code is found through codeXPath and how
      // saveMode is applied, is handled entirely by the provider.
      return Provider.CreateOrUpdateByXmlDocument(xmlDocument, codeXPath, identity, saveMode);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IProvider.xml" path='ProviderService_Implementation_of_MITEBEX_IProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="ClearCache"]/*' />
    public int ClearCache()
    {
      // Returns the provider's count as is; calling this on a service whose provider was never
      // used first creates the provider and starts its timer.
      return Provider.ClearCache();
    }

    #endregion

    #region Implementation of MITEBEX_ISimpleProvider

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="Factories"]/*' />
    public IList<MITEBEX_IAbstractFactory> Factories
    {
      // This is the provider's own factory list, the same one AddDataSource appends to, so changes
      // made through it affect the provider directly.
      get { return Provider.Factories; }
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="DefaultNewlyLoadedItemBehaviour"]/*' />
    public MITEBEX_CacheBehaviour DefaultNewlyLoadedItemBehaviour
    {
      get { return Provider.DefaultNewlyLoadedItemBehaviour; }
      // The setter stores the value on the provider, not on this service, so it creates the
      // provider if needed and the value is lost only if the provider is replaced, which this
      // class never does.
      set { Provider.DefaultNewlyLoadedItemBehaviour = value; }
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="DefaultItemEvaluator"]/*' />
    public MITEBEX_IItemHandlerEvaluator DefaultItemEvaluator
    {
      get { return Provider.DefaultItemEvaluator; }
      set { Provider.DefaultItemEvaluator = value; }
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetItem_2(1)"]/*' />
    public MITEBEX_IItemHandler GetItem(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
    {
      // Fills in the provider's current default cache behaviour and item evaluator; for example,
      // after DefaultNewlyLoadedItemBehaviour is set, every GetItem call with only a key and
      // identity uses that behaviour.
      return Provider.GetItem(key, DefaultNewlyLoadedItemBehaviour, DefaultItemEvaluator, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetItem_2(2)"]/*' />
    public MITEBEX_IItemHandler GetItem(MITEBEX_ICode key, MITEBEX_CacheBehaviour cb, MITEBEX_IIdentityProfile identity)
    {
      // This overload passes no evaluator, so the provider's own three-argument GetItem decides
      // how items are evaluated.
      return Provider.GetItem(key, cb, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetItemKey_2(1)"]/*' />
    protected virtual MITEBEX_ICode GetItemKey(object o, MITEBEX_ICode def)
    {
      // A null object is rejected with code 639 even when a default key is given, so def only
      // covers objects of unrecognised type.
      if (o == null)
      {
        throw new MITEBEX_ArgumentNullException(639L,
                                            "o",
                                            "Cannot return the key of a null instance");
      }

      // An item handler is handed to the ItemHandler overload, which reads the key from the
      // object the handler refers to.
      if (o is MITEBEX_ItemHandler)
      {
        return GetItemKey((MITEBEX_ItemHandler)o);
      }
      // Factory-generated objects give their own Code; this check comes after the item handler
      // check, so the order of the checks decides which overload handles an object.
      if (o is MITEBEX_IFactoryGeneratedObject)
      {
        return GetItemKey((MITEBEX_IFactoryGeneratedObject)o);
      }
      // A string is used as the key text itself; for example "A12" becomes a string code holding
      // "A12".
      if (o is string)
      {
        return new MITEBEX_StringCode((string)o);
      }
      // Reached only for a non-null object that is not an item handler, factory-generated object
      // or string; the caller's default key is returned as is.
      if (def != null)
      {
        return def;
      }
      // With no recognised type and no default, the exception names the object's full type so the
      // unsupported type can be identified.
      throw new MITEBEX_ArgumentException(640L,
                                            "Cannot return the key of the unrecognized instance type " + o.GetType().FullName);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetItemKey_2(2)"]/*' />
    protected virtual MITEBEX_ICode GetItemKey(MITEBEX_ItemHandler handler)
    {
      if (handler == null)
      {
        throw new MITEBEX_ArgumentNullException(641L,
                                            "handler",
                                            "Cannot return the key of a null " + typeof(MITEBEX_ItemHandler) + " instance");
      }
      // The handler itself carries no key; the key comes from the object it refers to, so a
      // handler whose reference is null ends in the null check of the next overload with code 642.
      MITEBEX_IFactoryGeneratedObject dyn = handler.DynamicReference;
      return GetItemKey(dyn);
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetItemKey_2(3)"]/*' />
    protected virtual MITEBEX_ICode GetItemKey(MITEBEX_IFactoryGeneratedObject fgo)
    {
      if (fgo == null)
      {
        throw new MITEBEX_ArgumentNullException(642L,
                                            "fgo",
                                            "Cannot return the key of a null " + typeof(MITEBEX_IFactoryGeneratedObject));
      }
      // The key is whatever Code the object currently holds, which may itself be null; nothing
      // here checks it.
      return fgo.Code;
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetItem_2(3)"]/*' />
    public MITEBEX_IItemHandler GetItem(MITEBEX_ICode key, MITEBEX_CacheBehaviour cacheBehaviour, MITEBEX_IItemHandlerEvaluator r, MITEBEX_IIdentityProfile identity)
    {
      // The fully specified overload; the shorter GetItem overloads above supply some of these
      // arguments for the caller.
      return Provider.GetItem(key, cacheBehaviour, r, identity);
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetItemAsync"]/*' />
    public MITEBEX_IItemHandler GetItemAsync(MITEBEX_ICode code, MITEBEX_ProviderGetItemAsyncFeedback feedbackDelegate, MITEBEX_IIdentityProfile identity)
    {
      // The provider decides when feedbackDelegate is called and what handler is returned right
      // away.
      return Provider.GetItemAsync(code, feedbackDelegate, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="IsItemInCache"]/*' />
    public bool IsItemInCache(MITEBEX_ICode key)
    {
      return Provider.IsItemInCache(key);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="IsItemSupportedByCache_1"]/*' />
    public bool IsItemSupportedByCache(MITEBEX_IItemHandler itemHandler)
    {
      // Forwarded unchanged; the provider decides which handlers its cache supports.
      return Provider.IsItemSupportedByCache(itemHandler);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="IsItemSupportedByCache_2"]/*' />
    public bool IsItemSupportedByCache(MITEBEX_IFactoryGeneratedObject obj)
    {
      // The object variant of the same check, also answered entirely by the provider.
      return Provider.IsItemSupportedByCache(obj);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetSupportedTypes"]/*' />
    public Type[] GetSupportedTypes()
    {
      // The supported types come from the provider, so they depend on the factories added through
      // AddDataSource.
      return Provider.GetSupportedTypes();
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetNewItemInstanceFromType_3"]/*' />
    public MITEBEX_IFactoryGeneratedObject
      GetNewItemInstanceFromType(Type itemType, MITEBEX_IIdentityProfile identity)
    {
      // Creation by type goes through the provider, which picks among the factories registered by
      // AddDataSource.
      return Provider.GetNewItemInstanceFromType(itemType, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetNewItemInstanceFromKey"]/*' />
    public MITEBEX_IFactoryGeneratedObject
      GetNewItemInstanceFromKey(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
    {
      // Creation by key also goes through the provider's factories.
      return Provider.GetNewItemInstanceFromKey(key, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="GetNewItemContainer_2(1)"]/*' />
    public MITEBEX_IItemHandler GetNewItemContainer
      (MITEBEX_IFactoryGeneratedObject itemIstance, MITEBEX_CacheBehaviour cacheBehaviour, MITEBEX_IItemHandlerEvaluator r)
    {
      // Wraps an existing item in a container using the given cache behaviour and evaluator,
      // without touching the service defaults.
      return Provider.GetNewItemContainer(itemIstance, cacheBehaviour, r);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="Exists_2(1)"]/*' />
    public bool Exists(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity)
    {
      // The predicate and identity are passed through; any filtering by identity is done by the
      // provider.
      return Provider.Exists(match, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="TrueForAll_2(1)"]/*' />
    public bool TrueForAll(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity)
    {
      // Forwarded unchanged to the provider with the same predicate and identity.
      return Provider.TrueForAll(match, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="Find_2(1)"]/*' />
    public MITEBEX_IItemHandler Find(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity)
    {
      // Returns whatever handler the provider finds; this service adds no filtering of its own.
      return Provider.Find(match, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAll_2(1)"]/*' />
    public MITEBEX_IItemHandler[] FindAll(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity)
    {
      // Returns the provider's array of all handlers matching the predicate.
      return Provider.FindAll(match, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAll_2(2)"]/*' />
    public MITEBEX_IItemHandler[] FindAll(MITEBEX_IIdentityProfile identity)
    {
      // Without a predicate the provider returns all items visible for the identity.
      return Provider.FindAll(identity);
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="Exists_2(2)"]/*' />
    public bool Exists(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
    {
      // Key-based existence check, forwarded unchanged to the provider.
      return Provider.Exists(key, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="PrecacheAllItems"]/*' />
    public List<MITEBEX_IItemHandler>
      PrecacheAllItems(MITEBEX_IIdentityProfile identity)
    {
      // Loads all items into the provider's cache and returns the provider's list of handlers.
      return Provider.PrecacheAllItems(identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="SaveAllCachedItems"]/*' />
    public int SaveAllCachedItems(MITEBEX_IIdentityProfile identity)
    {
      // Returns the provider's count for the save of cached items.
      return Provider.SaveAllCachedItems(identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_ISimpleProvider.xml" path='ProviderService_Implementation_of_MITEBEX_ISimpleProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="LoadAndSaveAllItems"]/*' />
    public int LoadAndSaveAllItems(MITEBEX_IIdentityProfile identity)
    {
      // Returns the provider's count for loading and saving every item.
      return Provider.LoadAndSaveAllItems(identity);
    }

    #endregion

    #region Implementation of MITEBEX_IFindAsDataSetBySearchString

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IFindAsDataSetBySearchString.xml" path='ProviderService_Implementation_of_MITEBEX_IFindAsDataSetBySearchString/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAsUsernameAuthorizedMappingDataSetBySearchString"]/*' />
    public DataSet FindAsUsernameAuthorizedMappingDataSetBySearchString(string searchString, string mappingKey, string username)
    {
      // The identity is built from the user name and the role subsystem's provider, so the first
      // call also looks up the role subsystem.
      return FindAsIdentityAuthorizedMappingDataSetBySearchString(searchString, mappingKey, new MITEBEX_IdentityProfile(username, RoleSubSystem.Provider));
    }

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAsUsernameAuthorizedMappingDataSet"]/*' />
    public DataSet FindAsUsernameAuthorizedMappingDataSet(string mappingKey, string username)
    {
      // Calls the two-argument overload, which uses an empty search string, so this returns the
      // authorized results of an unfiltered search for that user.
      return FindAsIdentityAuthorizedMappingDataSetBySearchString(mappingKey, new MITEBEX_IdentityProfile(username, RoleSubSystem.Provider));
    }

    #endregion

    #region Implementation of MITEBEX_IFindAsDataSet

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IFindAsDataSet.xml" path='ProviderService_Implementation_of_MITEBEX_IFindAsDataSet/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAsIdentityAuthorizedMappingDataSetBySearchString_2(2)"]/*' />
    public DataSet FindAsIdentityAuthorizedMappingDataSetBySearchString(string mappingKey, MITEBEX_IIdentityProfile identity)
    {
      // An empty search string is passed to FindAsArrayBySearchString, so what that search returns
      // depends on how the subclass treats an empty string.
      return FindAsIdentityAuthorizedMappingDataSetBySearchString(string.Empty, mappingKey, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IFindAsDataSet.xml" path='ProviderService_Implementation_of_MITEBEX_IFindAsDataSet/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAsIdentityAuthorizedMappingDataSetBySearchString_3(3)"]/*' />
    public DataSet FindAsIdentityAuthorizedMappingDataSetBySearchString(string searchString, string mappingKey, MITEBEX_IIdentityProfile identity)
    {
      // The search runs first with the identity, and its results are then filtered for that
      // identity under mappingKey, so an item must pass both the subclass search and the
      // authorization filter.
      List<BaseType> authorizedList =
        MITEBEX_SecurityUtils.FilterByIdentityAuhorization(
          FindAsArrayBySearchString(searchString, identity),
          mappingKey,
          identity);
      // A new adapter is created per call to turn the filtered list into a DataSet.
      return new MITEBEX_DataAdapter().GetDataSet(authorizedList);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IFindAsDataSet.xml" path='ProviderService_Implementation_of_MITEBEX_IFindAsDataSet/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAsIdentityAuthorizedMappingArrayBySearchString_3(3)"]/*' />
    public BaseType[] FindAsIdentityAuthorizedMappingArrayBySearchString(string searchString, string mappingKey, MITEBEX_IIdentityProfile identity)
    {
      // Same search and authorization filter as the DataSet variant, but the filtered list is
      // returned as an array of BaseType.
      return
        MITEBEX_SecurityUtils.FilterByIdentityAuhorization(
          FindAsArrayBySearchString(searchString, identity),
          mappingKey,
          identity).ToArray();
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IFindAsDataSet.xml" path='ProviderService_Implementation_of_MITEBEX_IFindAsDataSet/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAsDataSet"]/*' />
    public DataSet FindAsDataSet(MITEBEX_IIdentityProfile identity)
    {
      // Unlike the identity-authorized variants, this path applies no mapping-key filter; only
      // FindAsArrayBySearchString sees the identity.
      return FindAsDataSetBySearchString(string.Empty, identity);
    }

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IFindAsDataSet.xml" path='ProviderService_Implementation_of_MITEBEX_IFindAsDataSet/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAsDataSetBySearchString"]/*' />
    public DataSet FindAsDataSetBySearchString(string searchString, MITEBEX_IIdentityProfile identity)
    {
      // The subclass search result is converted as it is, without any authorization filtering in
      // this class.
      BaseType[] arr = FindAsArrayBySearchString(searchString, identity);
      return new MITEBEX_DataAdapter().GetDataSet(arr);
    }

    #endregion

    #region Implementation of MITEBEX_IFindAsArrayBySearchString<BaseType>

    /// <include file="xmldocs/manual/ProviderService_Implementation_of_MITEBEX_IFindAsArrayBySearchString.xml" path='ProviderService_Implementation_of_MITEBEX_IFindAsArrayBySearchString/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindAsArrayBySearchString"]/*' />
    public abstract BaseType[] FindAsArrayBySearchString(string searchString, MITEBEX_IIdentityProfile identity);

    #endregion

    #region Implementation of MITEBEX_ISearchHandlerProvider

    /// <include file="xmldocs/manual/ISearchHandlerProvider.xml" path='ISearchHandlerProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="FindBySearchHandler"]/*' />
    public MITEBEX_IItemHandler[] FindBySearchHandler(string searchHandlerKey, SortedList<string, object> paramsList, MITEBEX_IIdentityProfile identity)
    {
      // The provider looks up the search handler by key and runs it with the parameter list and
      // identity.
      return Provider.FindBySearchHandler(searchHandlerKey, paramsList, identity);
    }

    /// <include file="xmldocs/manual/ISearchHandlerProvider.xml" path='ISearchHandlerProvider/class[@name="MITEBEX_ProviderService&lt;BaseType&gt;"]/docs/method[@name="CountBySearchHandler"]/*' />
    public int CountBySearchHandler(string searchHandlerKey, SortedList<string, object> paramsList, MITEBEX_IIdentityProfile identity)
    {
      // Same handler lookup as FindBySearchHandler, but the provider returns only a count.
      return Provider.CountBySearchHandler(searchHandlerKey, paramsList, identity);
    }

    #endregion

  }

  /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_RootService"]/docs/*' />
  [ComVisible(true)]
  public class MITEBEX_RootService:MITEBEX_Service
  {
    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_RootService"]/docs/constructor[@name="constructor"]/*' />
    public MITEBEX_RootService()
      :base(null)
    {}

    /// <include file="xmldocs/manual/ProviderService.xml" path='ProviderService/class[@name="MITEBEX_RootService"]/docs/property[@name="Name"]/*' />
    public override string Name
    {
      // The name is a constant, and the constructor passes null to the base service, so this
      // service always sits at the top of the chain.
      get { return "Root Service"; }
    }
  }
}
