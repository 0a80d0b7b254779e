/*
 * Declares an object that can render itself as a CSV string.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IConvertibleToCsv
	{
		string ToCsv();
    }
}
