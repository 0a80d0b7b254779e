/*
 * Declares the contact service contract. It combines service lifecycle (enable, reset, validity,
 * load, save), XML and data-source serialization, attach and detach of services and codes, parent
 * link, impersonation, provider and factory roles for MITEBEX_IItemHandler, observer notification
 * and data-set search. Its own members are the GetNewItem overloads and two nickname lookups. Each
 * GetNewItem overload builds an item handler from an identity profile together with either a
 * business code number and some optional fields, or a membership user. Each overload also takes a
 * saveIntoRepository flag.
 */
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Resources;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows;
using System.Xml.Serialization;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Xml;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Geo;
using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Observer;
using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Services;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IContactService :
		MITEBEX_IService,
		MITEBEX_IEnable,
		MITEBEX_IResettable,
		MITEBEX_IValid,
		MITEBEX_IHasName_Get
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
		, MITEBEX_ILoad<MITEBEX_ICode>
		,MITEBEX_ILoad
		,MITEBEX_IProvider
		,MITEBEX_ISimpleProvider<MITEBEX_IItemHandler>
		,MITEBEX_IGenericAbstractFactory<MITEBEX_IItemHandler>
		,MITEBEX_IObserverNotificationGenerator
		,MITEBEX_IFindAsDataSetBySearchString
	 ,MITEBEX_IFindAsDataSet
		
	{
		
		/// <summary>
		/// The overloads differ only in how many of firstName, lastName, companyName, nickname and
		/// emailAddress they take, always in that order. Because all of these are strings, swapped
		/// arguments still compile.
		/// </summary>
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,string firstName,string lastName,string companyName,string nickname,string emailAddress,bool saveIntoRepository);
		/// <summary>
		/// The MITEBEX_CacheBehaviour argument is passed on by the overloads that accept it; overloads
		/// without it take no cache choice from the caller.
		/// </summary>
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,string firstName,string lastName,string companyName,string nickname,string emailAddress,bool saveIntoRepository,MITEBEX_CacheBehaviour lib);
		/// <summary>
		/// The shortest form: identity and business code number only, with no name, company,
		/// nickname or email argument.
		/// </summary>
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,bool saveIntoRepository,MITEBEX_CacheBehaviour lib);
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,string firstName,bool saveIntoRepository,MITEBEX_CacheBehaviour lib);
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,string firstName,string lastName,bool saveIntoRepository);
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,string firstName,string lastName,bool saveIntoRepository,MITEBEX_CacheBehaviour lib);
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,string firstName,string lastName,string companyName,bool saveIntoRepository,MITEBEX_CacheBehaviour lib);
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,string firstName,string lastName,string companyName,string nickname,bool saveIntoRepository,MITEBEX_CacheBehaviour lib);
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,string businessCodeNumber,string firstName,string lastName,string companyName,string nickname,bool saveIntoRepository);
		/// <summary>
		/// Looks a nickname up by contactCode like GetContactNickname, but takes a username string
		/// in place of an identity profile. The interface does not fix what comes back on failure
		/// when throwOnError is false.
		/// </summary>
		string GetContactNicknameImpersonateByUsername(string contactCode,bool throwOnError,string username);
		string GetContactNickname(string contactCode,bool throwOnError,MITEBEX_IIdentityProfile identity);

		/// <summary>
		/// The only overload that takes a ready MITEBEX_IContactCode; no other GetNewItem overload
		/// receives a code argument.
		/// </summary>
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,MITEBEX_IContactCode code,string businessCodeNumber,string firstName,string lastName,string companyName,string nickname,string emailAddress,bool saveIntoRepository,MITEBEX_CacheBehaviour lib);
		/// <summary>
		/// Takes an ASP.NET MembershipUser in place of separate name fields, and always requires an
		/// explicit cache behaviour.
		/// </summary>
		MITEBEX_IItemHandler GetNewItem(MITEBEX_IIdentityProfile identity,MembershipUser user,bool saveIntoRepository,MITEBEX_CacheBehaviour lib);
	}
}
