/*
 * Declares how a service lists the services attached to it and finds one by generic type, Type,
 * MITEBEX_ICode, code string or predicate. It also declares enums for attach state and for the
 * kind of subsystem identifier.
 */
using System;
using FenreTix.Classes.Xml;
using FenreTix.Classes.DataSource;
using System.Runtime.InteropServices;
using FenreTix.Classes.Codes;

namespace FenreTix.Classes.Services
{
    [ComVisible(true)]
    public interface MITEBEX_IServiceProvider
    {

        #region Public Methods

        MITEBEX_IService[] GetAttachedServices();
        
        T FindService<T>() where T : MITEBEX_IService; 
        
        MITEBEX_IService FindService(Type t); 
        
        MITEBEX_IService FindService(MITEBEX_ICode c); 
        
        MITEBEX_IService FindService(string c);
        
        MITEBEX_IService FindService(Predicate<MITEBEX_IService> match);
        
        #endregion


    }

    [ComVisible(true)]
    public enum MITEBEX_ServiceAttachState
    {
        Unknow = -1, 
        No = 0,
        /// <summary>
        /// Yes takes the value 1, following No. Because Unknow is -1,
        /// default(MITEBEX_ServiceAttachState) is No, not Unknow.
        /// </summary>
        Yes
    }

    [ComVisible(true)]
    public enum MITEBEX_ServiceSubSystemIdentifierType
    {
        ClassAssemblyQualifiedName,
        AssignableClassAssemblyQualifiedName,
        CodeValue
    }


}
