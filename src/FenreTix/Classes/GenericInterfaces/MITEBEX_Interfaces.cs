using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using FenreTix.Classes.Events;
using FenreTix.Classes.Security;
using System.Xml;

namespace FenreTix.Classes.GenericInterfaces
{

    /// <summary>
    /// MITEBEX_IActiveTreeNode.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IActiveTreeNode: MITEBEX_ITreeNode
    {

        
        /// <summary>
        /// addLastChildNode
        /// </summary>
        MITEBEX_ITreeNode addLastChildNode();

        
        /// <summary>
        /// addFirstChildNode
        /// </summary>
        MITEBEX_ITreeNode addFirstChildNode();

        
        /// <summary>
        /// addPreviousSiblingNode
        /// </summary>
        MITEBEX_ITreeNode addPreviousSiblingNode();

        
        /// <summary>
        /// addNextSiblingNode
        /// </summary>
        MITEBEX_ITreeNode addNextSiblingNode();

        
        /// <summary>
        /// addChildNodeAfter
        /// </summary>
        MITEBEX_ITreeNode addChildNodeAfter(MITEBEX_ITreeNode n);

        
        /// <summary>
        /// addChildNodeBefore
        /// </summary>
        MITEBEX_ITreeNode addChildNodeBefore(MITEBEX_ITreeNode n);

        /// <summary>
        /// InsertChildNodeAt
        /// </summary>
        MITEBEX_ITreeNode InsertChildNodeAt(int i);

        
        /// <summary>
        /// pruneFromParentNode
        /// </summary>
        bool pruneFromParentNode();

        
        /// <summary>
        /// MoveUp
        /// </summary>
        bool MoveUp();

        
        /// <summary>
        /// MoveUpChildNode
        /// </summary>
        bool MoveUpChildNode(MITEBEX_ITreeNode n);

        
        /// <summary>
        /// MoveDown
        /// </summary>
        bool MoveDown();

        
        /// <summary>
        /// MoveDownChildNode
        /// </summary>
        bool MoveDownChildNode(MITEBEX_ITreeNode n);
    }
    
    /// <summary>
    /// MITEBEX_IAttach.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IAttach<T>
    {
        /// <summary>
        /// Attach.
        /// </summary>
        void Attach(T item);

    }

    /// <summary>
    /// MITEBEX_IDebuggable.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IDebuggable
    {
        /// <summary>
        /// DebugMode.
        /// </summary>
        bool DebugMode { get; set; }
        
        /// <summary>
        /// getDebugModeState.
        /// </summary>
        bool getDebugModeState();

        
        /// <summary>
        /// setDebugModeState.
        /// </summary>
        bool setDebugModeState(bool s);

    }

    /// <summary>
    /// MITEBEX_IDelete
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IDelete
    {
        /// <summary>
        /// Deletes this object on behalf of the given identity profile, so the implementer can
        /// apply that profile's rights before removing anything.
        /// </summary>
        void Delete(MITEBEX_IIdentityProfile identity);
    }

    /// <summary>
    /// MITEBEX_IDesignMode.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IDesignMode
    {
        /// <summary>
        /// DesignMode.
        /// </summary>
        bool DesignMode { get; set; }
        
    }
    
    /// <summary>
    /// MITEBEX_IDetach.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IDetach<T>
    {
        /// <summary>
        /// Detach.
        /// </summary>
        void Detach(T item);

    }

    /// <summary>
    /// MITEBEX_IEnable.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IEnable
    {
        /// <summary>
        /// Enabled.
        /// </summary>
        bool Enabled { get; set; }
        
    }

    /// <summary>
    /// MITEBEX_IEnsureIntegrity
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IEnsureIntegrity<T>
    {
        /// <summary>
        /// Checks or restores consistency with respect to the supplied key; the key's type is fixed
        /// by the implementing type through T.
        /// </summary>
        void EnsureIntegrity(T key);
    }

    /// <summary>
    /// MITEBEX_IEnsureSelfIntegrity
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IEnsureSelfIntegrity
    {
        /// <summary>
        /// Parameterless form of the integrity check, for objects that verify their own state
        /// without any external key.
        /// </summary>
        void EnsureIntegrity();
    }
    
    /// <summary>
    /// MITEBEX_IExecuteXmlScript
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IExecuteXmlScript
    {
        /// <summary>
        /// Runs the script held in the given XML node as the given identity and records what
        /// happens in the supplied events list, so the caller can inspect the log after the call
        /// returns.
        /// </summary>
        void ExecuteXmlScript(MITEBEX_IIdentityProfile identity, XmlNode scriptNode, MITEBEX_IEventsList executionLog);
    }

    /// <summary>
    /// MITEBEX_IFindAsArrayBySearchString
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IFindAsArrayBySearchString<T>
    {
        /// <summary>
        /// Returns the matches for the search string as a strongly typed array, filtered by what
        /// the given identity may see.
        /// </summary>
        T[] FindAsArrayBySearchString(string searchString, MITEBEX_IIdentityProfile identity);
    }

    /// <summary>
    /// MITEBEX_IFindAsDataSet
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IFindAsDataSet
    {
        /// <summary>
        /// Returns results as an ADO.NET DataSet, scoped by the given identity profile.
        /// </summary>
        DataSet FindAsDataSet(MITEBEX_IIdentityProfile identity);
    }

    /// <summary>
    /// MITEBEX_IFindAsDataSetBySearchString
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IFindAsDataSetBySearchString : MITEBEX_IFindAsDataSet
    {
        /// <summary>
        /// Narrows the base DataSet search with a free-text search string; implementers also have
        /// to provide the unfiltered FindAsDataSet inherited from the base interface.
        /// </summary>
        DataSet FindAsDataSetBySearchString(string searchString, MITEBEX_IIdentityProfile identity);
    }

    /// <summary>
    /// MITEBEX_IFindAsDataSetByUsername
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IFindAsDataSetByUsername
    {
        /// <summary>
        /// Lookup keyed by a plain user name rather than an identity profile; this is a separate
        /// interface from MITEBEX_IFindAsDataSet, so the two same-named methods never clash.
        /// </summary>
        DataSet FindAsDataSet(string username);
    }

    /// <summary>
    /// MITEBEX_IFind
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IFind<ReturnType, FilterType>
    {
        /// <summary>
        /// Generic lookup where both the filter and the result type are chosen by the implementer,
        /// for example a Guid filter returning a single record.
        /// </summary>
        ReturnType Find(FilterType p);
    }
    
    /// <summary>
    /// MITEBEX_IFromInstance.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IFromInstance<T>
    {
        /// <summary>
        /// FromInstance.
        /// </summary>
        void FromInstance(T obj);

    }
    
    /// <summary>
    /// MITEBEX_IGroupHandler.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IGroupHandler
    {
        /// <summary>
        /// GetGroupMembers.
        /// </summary>
        List<MITEBEX_IGroupable> GetGroupMembers(MITEBEX_IGroupable item);
        
        /// <summary>
        /// GetGroupRoot.
        /// </summary>
        MITEBEX_IGroupable GetGroupRoot(MITEBEX_IGroupable item);
        
        /// <summary>
        /// GetRoot.
        /// </summary>
        MITEBEX_IGroupable GetRoot(IEnumerable<MITEBEX_IGroupable> list, MITEBEX_IGroupable node);
        
        /// <summary>
        /// GetGroupMembers.
        /// </summary>
        List<MITEBEX_IGroupable> GetGroupMembers(IEnumerable<MITEBEX_IGroupable> list, MITEBEX_IGroupable parent);

    }

    /// <summary>
    /// MITEBEX_IGroupable.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IGroupable
    {
        /// <summary>
        /// ID.
        /// </summary>
        Guid ID { get; }
        
        /// <summary>
        /// ParentID.
        /// </summary>
        Guid ParentID { get; set; }
        
        /// <summary>
        /// IsGroup.
        /// </summary>
        bool IsGroup { get; set; }

    }
    
    /// <summary>
    /// MITEBEX_IHasApplicationFolderPath
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasApplicationFolderPath
    {
        /// <summary>
        /// Read-only folder path of the application, exposed so that components can resolve files
        /// relative to it.
        /// </summary>
        string ApplicationFolderPath { get; }
    }

    /// <summary>
    /// MITEBEX_IHasCategories_Get.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasCategories_Get<T>
    {
        /// <summary>
        /// Read-only view of the categories. The attribute marks the member as an output data field
        /// for the adapter layer.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.Output, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        T Categories { get; }
    }

    /// <summary>
    /// MITEBEX_IHasCategories.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasCategories<T>: MITEBEX_IHasCategories_Get<T>
    {
        /// <summary>
        /// Redeclares Categories with "new" so that it gains a setter and becomes an input-output
        /// field; code holding the read-only base interface still only sees the getter.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        new T Categories { get; set; }
    }

    /// <summary>
    /// MITEBEX_IHasDescription_Get.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasDescription_Get<T>
    {
        /// <summary>
        /// Getter-only description, yet the attribute marks it InputOutput, unlike the other _Get
        /// interfaces that use Output.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        T Description { get; }
    }

    /// <summary>
    /// MITEBEX_IHasDescription.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasDescription<T>
    {
        /// <summary>
        /// Readable and writable description. This interface does not derive from
        /// MITEBEX_IHasDescription_Get, so implementing one of them does not imply the other.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        T Description { get; set; }
    }
    
    /// <summary>
    /// MITEBEX_IHasDuration
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasDuration<T>
    {
        /// <summary>
        /// Returns the total duration in the unit type T that the implementer chooses.
        /// </summary>
        T GetTotalDuration();
    }

    /// <summary>
    /// MITEBEX_IHasFriendlyDescription.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasFriendlyDescription
    {
        /// <summary>
        /// Read-only friendly description, marked InputOutput for the adapter layer even though it
        /// has no setter.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        string FriendlyDescription { get; }
    }

    
    /// <summary>
    /// MITEBEX_IHasFriendlyName.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasFriendlyName<T>
    {
        /// <summary>
        /// Read-only friendly name of the type T the implementer chooses, tagged as an InputOutput
        /// data field.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        T FriendlyName { get; }
    }

    /// <summary>
    /// MITEBEX_IHasHint
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasHint
    {
        /// <summary>
        /// Short hint text that the implementer can get and set freely.
        /// </summary>
        string Hint { get; set; }
    }

    /// <summary>
    /// MITEBEX_IHasID.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasID<T>
    {
        /// <summary>
        /// Read-write identifier of any type; this is a different member from the Guid ID declared
        /// in MITEBEX_IGroupable.
        /// </summary>
        T ID {get;set;}

    }

    /// <summary>
    /// MITEBEX_IHasIconPath.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasIconPath
    {
        /// <summary>
        /// Path of the icon linked to the object, stored as a plain string.
        /// </summary>
        string IconPath { get; set; }
    }

    /// <summary>
    /// MITEBEX_IHasKey.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasKey<K>
    {
        /// <summary>
        /// The only member here tagged as PrimaryKey, which marks it as the identifying field for
        /// the adapter layer. It is read-only.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.Output, FenreTix.Classes.MetaData.MITEBEX_KeyType.PrimaryKey)]
        K Key { get; }
    }

    /// <summary>
    /// MITEBEX_IHasName_Get.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasName_Get<T>
    {
        /// <summary>
        /// Read-only name, marked as an Output data field.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.Output, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        T Name { get; }
    }

    /// <summary>
    /// MITEBEX_IHasName.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasName<T> : MITEBEX_IHasName_Get<T>
    {
        /// <summary>
        /// Hides the base getter with "new" to add a setter, which turns the field from Output into
        /// InputOutput.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        new T Name { get; set; }
    }

    /// <summary>
    /// MITEBEX_IHasNotes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasNotes
    {
        
        /// <summary>
        /// Gets/Sets the notes.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        string Notes { get; set; }

        /// <summary>
        /// Gets the notes.
        /// </summary>
        string getNotes();

        /// <summary>
        /// Sets the notes.
        /// </summary>
        bool setNotes(string n);

    }

    /// <summary>
    /// MITEBEX_IHasOwner.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasOwner<T>
    {
        /// <summary>
        /// Read-only owner reference, marked as an Output data field so the adapter never writes it
        /// back.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.Output, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        T Owner { get; }
    }
    
    /// <summary>
    /// MITEBEX_IHasPercentageGetSet
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasPercentageGetSet<V> : MITEBEX_IHasPercentage<V>
    {
        /// <summary>
        /// Adds a setter to the inherited read-only Percentage through "new".
        /// </summary>
        new V Percentage { get; set; }
    }
    
    /// <summary>
    /// MITEBEX_IHasPercentage
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasPercentage<V>
    {
         /// <summary>
         /// Read-only percentage of the value type V chosen by the implementer.
         /// </summary>
         V Percentage { get; }
    }
    
    /// <summary>
    /// MITEBEX_IHasShortDescription.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasShortDescription: MITEBEX_IHasShortDescription_Get
    {
        /// <summary>
        /// Writable short description. It hides the read-only base member, so an implementer may
        /// end up providing two members with the same name.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        new string ShortDescription { get; set; }
    }

    /// <summary>
    /// MITEBEX_IHasShortDescription_Get.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasShortDescription_Get
    {
        /// <summary>
        /// Read-only short description, marked as an Output data field.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.Output, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        string ShortDescription { get; }
    }

    /// <summary>
    /// MITEBEX_IHasShortName_Get.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasShortName_Get<T>
    {
        /// <summary>
        /// Getter-only short name, but tagged InputOutput, unlike the Name and ShortDescription
        /// _Get interfaces.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        T ShortName { get; }
    }

    /// <summary>
    /// MITEBEX_IHasShortName.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasShortName<T>: MITEBEX_IHasShortName_Get<T>
    {
        /// <summary>
        /// Writable short name, hiding the getter-only base member through "new".
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        new T ShortName { get; set; }
    }

    /// <summary>
    /// MITEBEX_IHasUrl.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasUrl
    {
        /// <summary>
        /// Read-write URL, kept as a plain string with no type enforced at this level.
        /// </summary>
        [FenreTix.Classes.DesignPatterns.Adapter.MITEBEX_DataInterfaceField(FenreTix.Classes.MetaData.MITEBEX_Direction.InputOutput, FenreTix.Classes.MetaData.MITEBEX_KeyType.DataField)]
        string Url { get; set; }

    }
    
    /// <summary>
    /// MITEBEX_IHasUserID
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasUserID
    {
        /// <summary>
        /// Read-write user identifier, kept as a string rather than a Guid.
        /// </summary>
        string UserID {get;set;}
    }

    /// <summary>
    /// MITEBEX_IHasValueGetSet.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasValueGetSet<V> : MITEBEX_IHasValue<V>
    {
        /// <summary>
        /// Value.
        /// </summary>
        new V Value { get; set; }
    }

    /// <summary>
    /// MITEBEX_IHasValue.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IHasValue<V>
    {
        /// <summary>
        /// Value.
        /// </summary>
        V Value { get; }
    }

    /// <summary>
    /// MITEBEX_IIsMatch
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IIsMatch<V>
    {
        /// <summary>
        /// Returns whether the given value matches this object under the implementer's own rule.
        /// </summary>
        bool IsMatch(V val);
    }
    
    /// <summary>
    /// MITEBEX_IIsPlaying.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IIsPlaying
    {
        /// <summary>
        /// IsPlaying.
        /// </summary>
        bool IsPlaying { get; set; }

    }
    
    /// <summary>
    /// MITEBEX_IIsWorking.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IIsWorking
    {
        /// <summary>
        /// IsWorking.
        /// </summary>
        [Browsable(true), Description("Is the object performing an action ?"), Category("Object Behaviour")]
        bool IsWorking { get; }

        /// <summary>
        /// getWorkingState.
        /// </summary>
        bool GetWorkingState();

    }
    
    /// <summary>
    /// MITEBEX_IResettable.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IResettable
    {
        /// <summary>
        /// Reset.
        /// </summary>
        void Reset();
        
    }

    /// <summary>
    /// MITEBEX_ISafeExecutionMode.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ISafeExecutionMode
    {
        /// <summary>
        /// SafeExecutionModeState.
        /// </summary>
        bool SafeExecutionModeState { get; set; }
        
        /// <summary>
        /// GetSafeExecutionModeState.
        /// </summary>
        bool GetSafeExecutionModeState();

        /// <summary>
        /// SetSafeExecutionModeState.
        /// </summary>
        bool SetSafeExecutionModeState(bool sem);

    }

    /// <summary>
    /// MITEBEX_ISelectable.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ISelectable
    {
        /// <summary>
        /// IsSelected.
        /// </summary>
        bool IsSelected { get; set; }
    }

    /// <summary>
    /// MITEBEX_ISelectionHandler.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ISelectionHandler
    {
        /// <summary>
        /// AddToSelection.
        /// </summary>
        void AddToSelection(MITEBEX_ISelectable item);
        
        /// <summary>
        /// RemoveFromSelection.
        /// </summary>
        void RemoveFromSelection(MITEBEX_ISelectable item);
        
        /// <summary>
        /// ClearSelection.
        /// </summary>
        void ClearSelection();

        /// <summary>
        /// SelectAll.
        /// </summary>
        void SelectAll();
        
        /// <summary>
        /// SelectItem.
        /// </summary>
        void SelectItem(MITEBEX_ISelectable item);

    }
    
    /// <summary>
    /// MITEBEX_ISetup
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ISetup
    {
        /// <summary>
        /// One-time setup step with no arguments and no result, so failures can only be reported
        /// through exceptions.
        /// </summary>
        void Setup();
    }

    /// <summary>
    /// MITEBEX_ISilentMode.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ISilentMode
    {
        /// <summary>
        /// SilentMode.
        /// </summary>
        bool SilentMode {get;set;}
    }

    /// <summary>
    /// MITEBEX_ISpooler.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ISpooler
    {
        
        /// <summary>
        /// StartSpooler.
        /// </summary>
        void StartSpooler();
        
        /// <summary>
        /// StopSpooler.
        /// </summary>
        void StopSpooler();
        
    }
    
    /// <summary>
    /// MITEBEX_IStrongTypedCollection.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IStrongTypedCollection
    {
        /// <summary>
        /// Base type that every item in the collection is expected to share; collections built on
        /// IList use it to state their strong typing.
        /// </summary>
        Type ObjectsBaseType { get; }
        /// <summary>
        /// Method form of ObjectsBaseType, kept alongside the property, as with the other get/set
        /// pairs in these interfaces.
        /// </summary>
        Type getObjectsBaseType();
    }

    /// <summary>
    /// MITEBEX_ISynchronizeTo.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ISynchronizeTo<T>
    {

        
        /// <summary>
        /// SynchronizeTo.
        /// </summary>
        void SynchronizeTo(T obj);

    }
    
    /// <summary>
    /// MITEBEX_ITreeNode
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_ITreeNode
    {

        
        /// <summary>
        /// Parent of this node. It is writable here and also through setParentNode, so both paths
        /// have to stay consistent.
        /// </summary>
        MITEBEX_ITreeNode ParentNode
        {
            // Returns the node this one is attached to.
            get;
            // Re-parents the node; implementers decide whether the child collections of the old
            // and new parents are updated.
            set;
        }
        
        /// <summary>
        /// True if this node is the root of a tree, otherwise // False if this node is anchored on another node (a root,
        ///  parent or a child node/leaf)
        /// </summary>
        bool IsRoot
        {
            // Property form of getIsRoot.
            get;
        }
        
        /// <summary>
        /// True when the node carries no children; this is the property form of getIsLeaf.
        /// </summary>
        bool IsLeaf
        {
            // Property form of getIsLeaf.
            get;
        }
        
        /// <summary>
        /// Collection of this node's direct children, which is also returned by
        /// getChildNodesCollection.
        /// </summary>
        MITEBEX_ITreeNodeChildNodesCollection ChildNodes
        {
            // Read-only reference; the children are changed through the collection itself, not by
            // replacing it.
            get;
        }

        /// <summary>
        /// Type that a parent node of this node is expected to have.
        /// </summary>
        Type ParentNodeBaseType
        {
            // Property form of getParentNodeBaseType.
            get;
        }

        /// <summary>
        /// getParentNode
        /// </summary>
        MITEBEX_ITreeNode getParentNode();

        
        /// <summary>
        /// getParentNodeBaseType
        /// </summary>
        Type getParentNodeBaseType();

        
        /// <summary>
        /// setParentNode
        /// </summary>
        bool setParentNode(MITEBEX_ITreeNode v);
        
        /// <summary>
        /// getIsRoot
        /// </summary>
        bool getIsRoot();
        
        /// <summary>
        /// getIsLeaf
        /// </summary>
        bool getIsLeaf();
        
        /// <summary>
        /// getChildNodesCollection
        /// </summary>
        MITEBEX_ITreeNodeChildNodesCollection getChildNodesCollection();

    }

    /// <summary>
    /// MITEBEX_IValid.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IValid
    {
        /// <summary>
        /// IsValid.
        /// </summary>
        bool IsValid { get; }
    }

    /// <summary>
    /// MITEBEX_Initialize
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_Initialize<T>
    {
        /// <summary>
        /// Initializes the object from the given value, acting as the given identity.
        /// </summary>
        void Initialize(T value, MITEBEX_IIdentityProfile identity);
    }
}
