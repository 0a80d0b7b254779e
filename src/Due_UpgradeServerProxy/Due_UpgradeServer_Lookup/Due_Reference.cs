#pragma warning disable 1591

namespace Due_UpgradeServerProxy.Due_UpgradeServer_Lookup {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Web.Services.Description;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="Due_LookupServiceSoap", Namespace="http://tempuri.org/")]
    public partial class Due_LookupService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/IsWorking", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public bool IsWorking() {
            object[] results = this.Invoke("IsWorking", new object[0]);
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/SearchUpgrade", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Due_SoftwareDownloadableVersionInfo SearchUpgrade(Due_SoftwareInstanceInfo info) {
            object[] results = this.Invoke("SearchUpgrade", new object[] { info });
            return ((Due_SoftwareDownloadableVersionInfo)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/FixingSqlCommandKnowledge", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void FixingSqlCommandKnowledge(Due_SoftwareInstanceInfo info) {
            this.Invoke("FixingSqlCommandKnowledge", new object[] { info });
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/GetPrerequisitesDownloadInfoFor", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Due_SoftwarePrerequisites GetPrerequisitesDownloadInfoFor(int productId, Due_SoftwareInstanceInfo info) {
            object[] results = this.Invoke("GetPrerequisitesDownloadInfoFor", new object[] { productId, info });
            return ((Due_SoftwarePrerequisites)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/GetSqlServerDownloadInfoFor", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Due_SoftwarePrerequisites GetSqlServerDownloadInfoFor(int productId, Due_SoftwareInstanceInfo info) {
            object[] results = this.Invoke("GetSqlServerDownloadInfoFor", new object[] { productId, info });
            return ((Due_SoftwarePrerequisites)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/GetFullSetupDownloadInfoFor", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Due_SoftwarePrerequisites GetFullSetupDownloadInfoFor(int productId, string reseller, Due_SoftwareInstanceInfo info) {
            object[] results = this.Invoke("GetFullSetupDownloadInfoFor", new object[] { productId, reseller, info });
            return ((Due_SoftwarePrerequisites)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/NotifyUpgradeCompletion", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void NotifyUpgradeCompletion(Due_SoftwareInstanceInfo info) {
            this.Invoke("NotifyUpgradeCompletion", new object[] { info });
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/NotifyInstallerDownloadCompletion", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void NotifyInstallerDownloadCompletion(Due_SoftwareInstanceInfo info, Version productVersion) {
            this.Invoke("NotifyInstallerDownloadCompletion", new object[] { info, productVersion });
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://tempuri.org/GetVersion", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int GetVersion() {
            object[] results = this.Invoke("GetVersion", new object[0]);
            return ((int)(results[0]));
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Due_SoftwareInstanceInfo {
        public string ActivationsCount { get; set; }
        public string AddressCity { get; set; }
        public string AddressProvince { get; set; }
        public string AddressStreet { get; set; }
        public string AddressZip { get; set; }
        public string ClientMachineName { get; set; }
        public string CompanyBusinessCode { get; set; }
        public string CompanyContactEmail { get; set; }
        public string CompanyContactPhone { get; set; }
        public string CompanyName { get; set; }
        public string DemoDays { get; set; }
        public string Description { get; set; }
        public string LicenseActivationDate { get; set; }
        public string LicenseKey { get; set; }
        public string MaintenanceExpiryDate { get; set; }
        public string Name { get; set; }
        public string ResellerCompanyName { get; set; }
        public string ResellerInfo { get; set; }
        public string TerminalLicensesCount { get; set; }
        public string TimeBombExpiryDate { get; set; }
        public string VersionString { get; set; }
        public int VersionMajor { get; set; }
        public int VersionMinor { get; set; }
        public int VersionBuild { get; set; }
        public int VersionRevision { get; set; }
        public Due_PlatformInfo PlatformInfo { get; set; }
        public Due_SqlServerInfo SqlServerInfo { get; set; }
        public UpgradeCommand FixUpgradeCommand { get; set; }
        public bool IsStartFixSqlCommand { get; set; }
        public bool IsStopFixSqlCommand { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Due_PlatformInfo {
        public string OSNativeLanguageCode { get; set; }
        public string OSLanguageCode { get; set; }
        public string CPUArchitecture { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Due_SqlServerInfo {
        public bool IsInstalled { get; set; }
        public string Version { get; set; }
        public string Edition { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class UpgradeCommand {
        public int CommandId { get; set; }
        public string SqlScript { get; set; }
        public string SqlScriptName { get; set; }
        public string DatabaseName { get; set; }
        public string ServerName { get; set; }
        public string DbType { get; set; }
        public string FilePathAndName { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Due_SoftwareDownloadableVersionInfo {
        public string DownloadUri { get; set; }
        public UpgradeCommand[] SqlCommands { get; set; }
        [XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> InstallationDate { get; set; }
        public string ModuliLicenzaKey { get; set; }
        public string DatiLicenzaKey { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Due_SoftwarePrerequisites {
        public string DownloadUri { get; set; }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Version {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }
        public short MajorRevision { get; set; }
        public short MinorRevision { get; set; }
    }
}

#pragma warning restore 1591
