/*
 * Handler signature for the AssemblyCached event of the dynamic assemblies cache.
 */
namespace FenreTix.Classes.Reflection
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public delegate void MITEBEX_DynamicAssembliesCacheEventHandler(object sender, MITEBEX_DynamicAssembliesCacheEventArgs e);
}
