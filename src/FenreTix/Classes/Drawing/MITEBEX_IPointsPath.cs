/*
 * Point collection that also carries a pen, reachable through PathPen or getPen and setPen.
 */
namespace FenreTix.Classes.Drawing
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IPointsPath : MITEBEX_IPointsCollection
	{
		MITEBEX_IPen PathPen
		{
			get;
			set;
		}
		MITEBEX_IPen getPen();
		bool setPen(MITEBEX_IPen p);
	}
}
