namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// Interfaccia generica che definisce la ProprietÓ di caratteristica Height 
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasIntHeight
    {
        /// <summary>
        /// Height property and paired accessors; setHeight returns whether the value was taken.
        /// </summary>
        int Height
        {
            get;
            set;
        }

        int getHeight();
        bool setHeight(int val);
    }
}
