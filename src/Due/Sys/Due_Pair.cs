/*
 * Holds two values of types T and U in settable properties; the parameterless constructor leaves
 * both at their defaults.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public class Due_Pair<T, U>
    {
        public Due_Pair() { }

        public Due_Pair(T first, U second)
        {
            this.First = first;
            this.Second = second;
        }

        public T First { get; set; }
        public U Second { get; set; }
    }
}
