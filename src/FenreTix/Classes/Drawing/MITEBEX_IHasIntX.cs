namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// Definisce una classe digenerica in grado di gestire la propriet‡ di X di una classe di oggetto
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasIntX
    {
        /// <summary>
        /// X property and paired accessors; SetX returns whether the value was taken.
        /// </summary>
        int X
        {
            get;
            set;
        }

        int GetX();
        bool SetX(int val);
    }
}
