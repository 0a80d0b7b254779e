/*
 * Extends the assemblies analyzer with cached assemblies. CacheAssembly accepts an Assembly or a
 * name, and GetTypeFromCachedAssemblies takes a full type name and propagaACorrelati. An
 * AssemblyCached event is paired with OnAssemblyCached.
 */
using System;
using System.Web;
using System.Reflection;

namespace FenreTix.Classes.Reflection
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface MITEBEX_IDynamicAssembliesCache: MITEBEX_IAssembliesAnalyzer
    {
		#region events:
		event MITEBEX_DynamicAssembliesCacheEventHandler AssemblyCached;
		void OnAssemblyCached(MITEBEX_DynamicAssembliesCacheEventArgs e);
		#endregion
        Assembly CacheAssembly(Assembly appoAss);
        Assembly CacheAssembly(string nome);
        Type GetTypeFromCachedAssemblies(string fullName, bool propagaACorrelati);
	}
}
