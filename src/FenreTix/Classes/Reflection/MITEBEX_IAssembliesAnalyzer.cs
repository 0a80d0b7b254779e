/*
 * Declares reflection lookups on an Assembly. One method returns a single Type for ns and nome.
 * Two return Type arrays for nameSpaceIniziaPer, one over the assembly alone and one also over its
 * referenced assemblies.
 */
using System;
using System.Web;
using System.Reflection;

using FenreTix.Classes.IO;
using FenreTix.Classes.Services;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Reflection
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface MITEBEX_IAssembliesAnalyzer: MITEBEX_IService
    {
        Type GetTypeFromAssemblyAndItsReferenced(Assembly assembly, string ns, string nome);
        Type[] GetTypesFromAssembly(Assembly assembly, string nameSpaceIniziaPer);
        Type[] GetTypesFromAssemblyAndItsReferenced(Assembly assembly, string nameSpaceIniziaPer);
    }
}
