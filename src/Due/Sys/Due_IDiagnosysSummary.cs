using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Riepilogo testuale di un insieme di diagnosi
    /// </summary>
    [ComVisible(true)]
    public interface Due_IDiagnosysSummary : Due_IHasDescription, Due_IHasShortDescription
    {
        string FailedShortDescription { get; }
    }
}
