/*
 * Keeps the resource files of a MITEBEX_FolderDAL item as plain files inside that item's folder,
 * which it gets from the DAL's GetFolderFullPathForItemKey. Each code is a MITEBEX_FSResource that
 * wraps the FileInfo and the file name. Listing, lookup, saving and deleting all work in that
 * folder. Names for new or deleted files go through GetResourceFilePath, which throws when a name
 * resolves outside the folder. The application location descriptor is fetched from the parent
 * service on first use, when codes are listed or created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Web;


namespace FenreTix.Classes.DataSource
{
    
	/// <summary>
	/// <para lang="en">Folder based <see cref="MITEBEX_IResourceManager"/> implementation.</para>
	/// <para lang="cs">Implementace pro <see cref="MITEBEX_IResourceManager"/> založená na složkách</para>
	/// </summary>
	/// <seealso cref="MITEBEX_FolderDAL"/>
	/// <seealso cref="MITEBEX_FSResource"/>
    [ComVisible(true)]
    public class MITEBEX_FolderResourcesDAL : MITEBEX_IResourceManager, MITEBEX_IHasParent<MITEBEX_IService>
    {
        /// <summary>
        /// The folder DAL that decides which folder belongs to each item.
        /// </summary>
        private readonly MITEBEX_FolderDAL _dal;
        private readonly MITEBEX_IService _environmentHook;
        private MITEBEX_ApplicationLocationDescriptor _lazyApplicationLocationDescriptor;

        /// <summary>
        /// Both arguments are required; a null one throws, with code 2011 or 2012, before any field
        /// is set.
        /// </summary>
        public MITEBEX_FolderResourcesDAL(MITEBEX_FolderDAL dal, MITEBEX_IService environmentHook)
        {
            if (dal == null)
            {
                throw new MITEBEX_ArgumentNullException(2011, "dal", "Cannot serve a null DAL");
            }
            if (environmentHook == null)
            {
                throw new MITEBEX_ArgumentNullException(2012, "environmentHook",
                                                    "Cannot initialize using a null environment hook");
            }
            _dal = dal;
            _environmentHook = environmentHook;
        }

        public MITEBEX_IService Parent
        {
            get { return _environmentHook; }
        }

        private MITEBEX_ApplicationLocationDescriptor ApplicationLocationDescriptor
        {
            get
            {
                if (_lazyApplicationLocationDescriptor == null)
                {
                    // Parent must also be an MITEBEX_IServiceProvider, otherwise this cast throws
                    // on first use.
                    _lazyApplicationLocationDescriptor = ((MITEBEX_IServiceProvider) Parent).FindService<MITEBEX_ApplicationLocationDescriptor>();
                }
                return _lazyApplicationLocationDescriptor;
            }
        }

        /// <summary>
        /// Lists every file directly in the item's folder, whatever its name; a missing folder
        /// gives an empty array rather than an exception.
        /// </summary>
        public MITEBEX_ICode[] GetAllResourcesCodes(MITEBEX_ICode itemCode)
        {
            var retVal = new List<MITEBEX_ICode>();

            var folder = new DirectoryInfo(_dal.GetFolderFullPathForItemKey(itemCode));
            if(folder.Exists == false)
            {
                return retVal.ToArray();
            }
            foreach (FileInfo fi in folder.GetFiles())
            {
                new Uri(MITEBEX_UtilsWeb.ResolveVirtualFileNameAgainstPhysicalFileName(fi,
                                                                                   ApplicationLocationDescriptor.
                                                                                       ApplicationFolder,
                                                                                   ApplicationLocationDescriptor.
                                                                                       ApplicationUrlString));
                // Each code wraps the file and is built with its bare file name.
                MITEBEX_ICode ic = new MITEBEX_FSResource(fi, fi.Name);
                retVal.Add(ic);
            }
            return retVal.ToArray();
        }


        public MITEBEX_ICode FindResourceByCode(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, bool generateNewResourceCodeIfNotFound)
        {
            // A null code, or one without readable content, counts as not found even when a new
            // code was requested.
            if (resourceCode == null || MITEBEX_Utils.HasReadableContent(resourceCode.Value) == false)
            {
                return null;
            }
            MITEBEX_ICode[] allResourcesCode = GetAllResourcesCodes(itemCode);
            String val = resourceCode.Value;
            foreach (MITEBEX_ICode ic in allResourcesCode)
            {
                // A match is taken on the code value, such as logo.png, or, for an
                // MITEBEX_FSResource, on its full file path, so callers may pass either form. The
                // list is re-read from disk on each call.
                if (ic.Value == val)
                {
                    return ic;
                }
                if (ic is MITEBEX_FSResource)
                {
                    var fsResource = (MITEBEX_FSResource) ic;
                    if (fsResource.FilePath != null &&
                        fsResource.FilePath.FullName == val)
                    {
                        return ic;
                    }
                }
            }
            // The new code points at the path the name would take; no file is created here.
            if (generateNewResourceCodeIfNotFound)
            {
                return GetNewResourceCode(itemCode, resourceCode);
            }
            return null;
        }

    	private MITEBEX_ICode GetNewResourceCode(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode)
        {
            String name = resourceCode.Value;
            // GetResourceFilePath throws if the name resolves outside the item folder.
            FileInfo fi =
                new FileInfo(GetResourceFilePath(itemCode, name));
            new Uri(MITEBEX_UtilsWeb.ResolveVirtualFileNameAgainstPhysicalFileName(fi,
                                                                               ApplicationLocationDescriptor.
                                                                                   ApplicationFolder,
                                                                               ApplicationLocationDescriptor.
                                                                                   ApplicationUrlString));
            return new MITEBEX_FSResource(fi, name);
        }

        public MITEBEX_ICode[] SaveResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode,
                                               MemoryStream resourceContent)
        {
            // The code is built the same way as for an unmatched lookup, so saving under an
            // existing name overwrites that file.
            var ficode = GetNewResourceCode(itemCode, resourceCode) as MITEBEX_FSResource;
            var ms = resourceContent;
            // MemoryStream.ToArray copies the whole buffer regardless of Position.
            var content = ms.ToArray();
            File.WriteAllBytes(ficode.FilePath.FullName, content);
            return new MITEBEX_ICode[] { ficode };
        }


        public void DeleteResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode)
        {
            // A null code or a file that does not exist leaves nothing to delete.
            if (resourceCode == null)
            {
                return;
            }
            String name = resourceCode.Value;
            var fi =
                new FileInfo(GetResourceFilePath(itemCode, name));
            if (fi.Exists)
            {
                fi.Delete();
            }
        }

        /// <summary>
        /// Joins the name to the item folder and checks that the normalized result stays inside it.
        /// For folder C:\repo\a, logo.png passes, while ..\b\x.png resolves to C:\repo\b\x.png and
        /// throws, as does a rooted name outside the folder, which Path.Combine returns unchanged.
        /// </summary>
        private String GetResourceFilePath(MITEBEX_ICode itemCode, String name)
        {
            String folder = _dal.GetFolderFullPathForItemKey(itemCode);
            String path = Path.Combine(folder, name);
            String folderFull = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
            if (!folderFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folderFull += Path.DirectorySeparatorChar;
            }
            String full = Path.GetFullPath(String.IsNullOrEmpty(path) ? "." : path);
            if (!full.StartsWith(folderFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new MITEBEX_ArgumentException(1238,
                    "The resource '" + name + "' does not denote a file inside '" + folder + "'",
                    "resourceCode");
            }
            // The combined path is returned as built, not in its normalized form.
            return path;
        }
    }
}
