#pragma warning disable 1591

namespace Due_DemoManagement.WebService.Proxy.DemoManagementWS {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetAvailableDemosCompletedEventHandler(object sender, GetAvailableDemosCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetDownloadUrlForCompletedEventHandler(object sender, GetDownloadUrlForCompletedEventArgs e);
}

#pragma warning restore 1591
