/*
 * Declares the full contract of a contact record as a COM-visible interface. Name, web, telephone,
 * business, code, XML and data-source serialization, initialize, save, delete and
 * identity-authorization contracts all come from its base interfaces. Its own members add further
 * groups of data: visibility flags, map and messaging identifiers, home and other addresses, up to
 * four study entries, birth details, bank account and pricing fields. Nothing in the interface
 * links one member to another, so any rule between them, such as a visibility flag and its group,
 * belongs to the implementer.
 */
using System;
using System.Security;
using System.Web;
using System.Resources;
using System.Collections.Generic;
using System.Xml.Serialization;
using FenreTix.Classes.Security;
using FenreTix.Classes.Xml;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Geo;
using FenreTix.Classes.Chronos;
using FenreTix.Classes.Services;
using FenreTix.Classes.Codes;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Reflection;
using System.Runtime.InteropServices;
namespace FenreTix.Classes.Business
{
	/// <summary>
	/// MITEBEX_IHasTelephoneInfo is also reached through MITEBEX_IHasBasicBusinessInfo, so listing
	/// it again adds no members. Both a plain and a generic MITEBEX_IHasCode are listed, so an
	/// implementer satisfies both code contracts at once.
	/// </summary>
	[ComVisible(true)]
	public interface MITEBEX_IContact :
		MITEBEX_IHasFirstName,
		MITEBEX_IHasShortDescription,
		MITEBEX_IHasShortDescription_Get,
		MITEBEX_IHasMiddleName,
		MITEBEX_IHasLastName,
		MITEBEX_IHasFileAs,
		MITEBEX_IHasWebInfo,
		MITEBEX_IHasNickname,
		MITEBEX_IHasFriendlyDescription,
		MITEBEX_IHasBasicBusinessInfo,
		MITEBEX_IHasTelephoneInfo,
		MITEBEX_IEnable,
		MITEBEX_IHasExtendedProperties,
		MITEBEX_IFactoryGeneratedObject,
		MITEBEX_IXmlSerializableDeserializable,
		MITEBEX_IXmlSerializable,
		MITEBEX_IHasXmlNodeTagName,
		MITEBEX_IXmlDeserializable,
		MITEBEX_IHasExtendedMetadata,
		MITEBEX_IHasCode,
		MITEBEX_IHasCode<MITEBEX_ICode>,
        MITEBEX_IHasCodeString,
		MITEBEX_IDataSourceSerializable,
		MITEBEX_IDataSourceDeserializable,
		MITEBEX_IDataSourceDeletable,
		MITEBEX_Initialize<MITEBEX_ICode>,
		MITEBEX_ISave,
		MITEBEX_IDelete,
		MITEBEX_IdentityAuthorizationDrivenObject
		
	{
		
		/// <summary>
		/// The setter lets callers replace the whole list, and a List&lt;string&gt; can also be
		/// changed in place. The type does not rule out null.
		/// </summary>
		List<string> Bookmarks{get;set;}
		
		/// <summary>
		/// Each Is...InfoPublic flag only stores a boolean; the interface gives it no effect on the
		/// fields that share its name.
		/// </summary>
		bool IsInternal{get;set;}
		bool IsMiscInfoPublic{get;set;}
		bool IsAnagraphicInfoPublic{get;set;}
		bool IsBusinessInfoPublic{get;set;}
		bool IsContactsInfoPublic{get;set;}
		/// <summary>
		/// A plain int: no range or ordering of ranks is fixed here.
		/// </summary>
		int BusinessOfficerRank{get;set;}
		string InternalTechnicReferralEmail{get;set;}
		string GoogleMapsUID{get;set;}
		string GoogleMapsMapUrl{get;set;}
		string GoogleMapsMapDetailsUrl{get;set;}
		
		
		
		bool IsHomeInfoPublic{get;set;}
		string Home2TelephoneNumber{get;set;}
		string HomeAddressCity{get;set;}
		string HomeAddressCountry{get;set;}
		string HomeAddressPostalCode{get;set;}
		string HomeAddressState{get;set;}
		string HomeAddressStreet{get;set;}
		string HomeFaxNumber{get;set;}
		string HomeTelephoneNumber{get;set;}

		/// <summary>
		/// Read-only: callers cannot set these descriptions, so an implementer must produce them.
		/// </summary>
		string ShortPersonDescription { get; }
		string FullPersonDescription { get; }

        bool IsOtherAddressInfoPublic { get; set; }
		string OtherNotes {get;set;}
		string OtherTitle {get;set;}
		string OtherFirstName {get;set;}
		string OtherMiddleName {get;set;}
		string OtherLastName {get;set;}
		string OtherAddressCity {get;set;}
		string OtherAddressCountry {get;set;}
		string OtherAddressPostalCode {get;set;}
		string OtherAddressState {get;set;}
		string OtherAddressStreet {get;set;}
		
		/// <summary>
		/// A reference type, so an implementer may leave it null when no location is known.
		/// </summary>
		MITEBEX_IGeoLocation GeoLocation{get;set;}
		//CodeFiscale
		string FiscalCode{get;set;}
		string Body{get;set;}
		string Categories {get;set;}
		/// <summary>
		/// Returns a list form of the Categories string; the interface does not fix how that string
		/// is split.
		/// </summary>
		List<string> GetCategoriesList();
		string PagerNumber{get;set;}
		string Suffix{get;set;}
		string Title{get;set;}
		string ICQNumber{get;set;}
		string SkypeNameOrNumber{get;set;}
		string MSN{get;set;}
		string GravatarEmailAddress{get;set;}
		string GoogleAnalyticsUID{get;set;}
		string Spouse{get;set;}
		string Children{get;set;}
		string LiveMessengerEncodedUID{get;set;}
		string LinkedInUID{get;set;}
	
		bool IsCompany{get;set;}
		bool NewsLetterAuthorization{get;set;}
		bool IsPublic{get;set;}
		

		
		
		/// <summary>
		/// Four numbered study slots, each holding a year, school, mark and title. StudyOtherInfo
		/// takes anything beyond them. An int year cannot be null, so an empty slot needs an agreed
		/// int value.
		/// </summary>
		bool IsStudiesInfoPublic{get;set;}
		int StudyYear1{get;set;}
		string StudySchool1{get;set;}
		string StudyMark1{get;set;}
		string StudyTitle1{get;set;}
		int StudyYear2{get;set;}
		string StudySchool2{get;set;}
		string StudyMark2{get;set;}
		string StudyTitle2{get;set;}
		int StudyYear3{get;set;}
		string StudySchool3{get;set;}
		string StudyMark3{get;set;}
		string StudyTitle3{get;set;}
		int StudyYear4{get;set;}
		string StudySchool4{get;set;}
		string StudyMark4{get;set;}
		string StudyTitle4{get;set;}
		string StudyOtherInfo{get;set;}
		
		//Birth Info
	    bool IsBirthInfoPublic{get;set;}
		
		string BirthAddressCountry{get;set;}
		string BirthAddressCity{get;set;}
		string BirthAddressState{get;set;}
		string BirthAddressStreet{get;set;}
		string BirthAddressPostalCode{get;set;}

		/// <summary>
		/// DateTime is a value type, so an unknown birth date cannot be null and an implementer
		/// must pick a value to mean unset.
		/// </summary>
		DateTime BirthDate{get;set;}

		string BankAccount{get;set;}
		
		string PricesListCode{get;set;}
		/// <summary>
		/// The discount is a double, with DiscountType as a free string beside it; the interface
		/// fixes neither a unit nor the allowed types.
		/// </summary>
		double Discount{get;set;}
		string DiscountType{get;set;}
	}
}
