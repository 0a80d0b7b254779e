/*
 * AND, OR and NOT take the values 0, 1 and 2 by declaration order.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Text
{
    [ComVisible(true)]
    public enum MITEBEX_MatchOperator
    {
        AND, 
        OR, 
        NOT
    }

}
