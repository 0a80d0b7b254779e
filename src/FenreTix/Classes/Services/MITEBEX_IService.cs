using System.Collections.Generic; 
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Security; 
using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;
using FenreTix.Classes.Codes;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Services
{
    /// <summary>
    /// An MITEBEX_IService is an entity providing a functionality.
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IService :
        MITEBEX_IEnable,
        MITEBEX_IResettable,
        MITEBEX_IValid,
        MITEBEX_IHasName_Get,
        MITEBEX_IHasName_Get<string>, 
        MITEBEX_IXmlSerializableDeserializable,
        MITEBEX_ISafeExecutionMode,
        MITEBEX_IDebuggable,
        MITEBEX_IDesignMode, 
        MITEBEX_IDataSourceDeserializable,
        MITEBEX_IDataSourceSerializable,
        MITEBEX_IServiceProvider,
        MITEBEX_IHasSerializatioDeserializationDataSource, 
        MITEBEX_ISave,
        MITEBEX_Initialize<MITEBEX_ICode>, 
        MITEBEX_IHasCode<MITEBEX_ICode>, 
        MITEBEX_IAttach<MITEBEX_IService>, 
        MITEBEX_IDetach<MITEBEX_IService>, 
        MITEBEX_IDetach<MITEBEX_ICode>, 
        MITEBEX_IImpersonated, 
        MITEBEX_IHasParent<MITEBEX_IService>, 
        MITEBEX_ILoad<MITEBEX_ICode>, 
        MITEBEX_ILoad
    {

        #region Properties
        
        /// <summary>
        /// Gets a value indicating if the parent service is not being executed with administrative rights.
        /// </summary>
        bool ParentServiceIsAnonymous { get; }

        /// <summary>
        /// Reference to the service that created this instance.
        /// </summary>
        MITEBEX_IHasCode<MITEBEX_ICode> Creator { get; set; } 

        /// <summary>
        /// Gets a value indicating if the <see cref="Creator"/> is not being executed with administrative rights.
        /// </summary>
        bool CreatorIsAnonymous { get; }

        #endregion

        #region Generic "this" Methods
        
        /// <summary>
        /// Saves this service and the services below it, and returns the services that were saved.
        /// </summary>
        List<MITEBEX_IService> SaveDataCascade(MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity);

        #endregion

    }

}
