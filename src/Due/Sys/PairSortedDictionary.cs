using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Exposes a specialized derived of SortedDictionary designated to expose a specialized signature of dictionary usage that represents a couple of 
    /// well known elements of kind TValue
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    [ComVisible(true)]
    public class Due_PairSortedDictionary<TKey, TValue> : SortedDictionary<TKey, Due_Pair<TValue, TValue>>
    {

    }

    /// <summary>
    /// Exposes a specialized derived of SortedDictionary designated to expose a specialized signature of dictionary usage that represents a couple of 
    /// well known elements of kind TValue, and uses a string key to store values of type TValue
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    [ComVisible(true)]
    public class Due_PairSortedDictionaryKeyString<TValue> : Due_PairSortedDictionary<string, TValue> { }
}
