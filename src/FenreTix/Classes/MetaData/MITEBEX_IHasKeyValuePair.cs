using System.Runtime.InteropServices;

namespace FenreTix.Classes.MetaData
{
    /// <summary>
    /// Object that carries a key/value pair
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasKeyValuePair<K, V> { }
}
