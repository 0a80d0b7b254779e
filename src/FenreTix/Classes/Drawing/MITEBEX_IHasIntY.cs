namespace FenreTix.Classes.Drawing
{ /// <summary>
    /// Definisce una classe digenerica in grado di gestire la propriet‡ di Y di una classe di oggetto
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasIntY
    {
        /// <summary>
        /// Y property and paired accessors; SetY returns whether the value was taken.
        /// </summary>
        int Y
        {
            get;
            set;
        }

        int GetY();
        bool SetY(int val);
    }

}
