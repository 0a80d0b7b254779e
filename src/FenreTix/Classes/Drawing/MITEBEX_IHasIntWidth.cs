namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// Definisce una classe digenerica in grado di gestire la propriet‡ di Width di una classe di oggetto
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasIntWidth
    {
        /// <summary>
        /// Width property and paired accessors; setWidth returns whether the value was taken.
        /// </summary>
        int Width
        {
            get;
            set;
        }

        int getWidth();
        bool setWidth(int val);
    }
}
