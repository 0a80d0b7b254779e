/*
 * The contract for storing, finding, listing and deleting the resource files of an item. Each file
 * is addressed by an item code plus a resource code.
 */
using System.Runtime.InteropServices;
using System.IO;
using FenreTix.Classes.Codes;

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// Stores the resources (files) of the items
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IResourceManager
    {
        void DeleteResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode);
        MITEBEX_ICode FindResourceByCode(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, bool generateNewResourceCodeIfNotFound);
        MITEBEX_ICode[] GetAllResourcesCodes(MITEBEX_ICode itemCode);
        /// <summary>
        /// The content arrives as a MemoryStream, and an array of codes is returned.
        /// </summary>
        MITEBEX_ICode[] SaveResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, MemoryStream resourceContent);
    }
}
