/*
 * Declares a service that holds a connection string and a connection type and hands out
 * MITEBEX_IDatabaseProxy objects for running commands. It shares the service features also listed
 * on the contact service: XML and data-source serialization, save, load, code, attach and detach,
 * parent link and impersonation.
 */
using System;
using System.Security;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Security;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Services;
namespace FenreTix.Classes.DB
{
	[ComVisible(true)]
	public interface MITEBEX_IDBConnectionManager 
		: MITEBEX_IService
	      ,MITEBEX_IXmlSerializableDeserializable
		,MITEBEX_IDataSourceDeserializable
		,MITEBEX_IDataSourceSerializable
		,MITEBEX_IServiceProvider
		,MITEBEX_IHasSerializatioDeserializationDataSource
	    ,MITEBEX_ISave
		,MITEBEX_Initialize<MITEBEX_ICode>
		,MITEBEX_IHasCode<MITEBEX_ICode>
		,MITEBEX_IAttach<MITEBEX_IService>
		,MITEBEX_IDetach<MITEBEX_IService>
		,MITEBEX_IDetach<MITEBEX_ICode>
		,MITEBEX_IImpersonated
		,MITEBEX_IHasParent<MITEBEX_IService>
		,MITEBEX_ILoad<MITEBEX_ICode>
		,MITEBEX_ILoad
	{
		string ConnectionString {get;set;}
		/// <summary>
		/// A Type rather than MITEBEX_ConnectionType, so any connection class can be given.
		/// </summary>
		Type ConnectionType {get;set;}
		/// <summary>
		/// Returns a proxy that has its own ConnectionString and ConnectionType; whether they start
		/// from the manager's values is up to the implementation.
		/// </summary>
		MITEBEX_IDatabaseProxy GetNewProxy();
	}
}
