/*
 * Pairs an imported item handler with a flag telling whether the import created it as new.
 */
using FenreTix.Classes.DesignPatterns.Provider;

namespace FenreTix.Classes.Membership
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_UserImportResult
    {
        public bool CreatedAsNew { get; set; }
        public MITEBEX_IItemHandler Item { get; set; }
    }
}
