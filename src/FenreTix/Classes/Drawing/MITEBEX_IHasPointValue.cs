namespace FenreTix.Classes.Drawing
{
	/// <summary>
	/// Define a generic typed structure to point to 2d system of coordinates
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasPointValue
    {

		/// <summary>
		/// Point property and paired accessors; SetPointValue returns whether the value was taken.
		/// </summary>
		System.Drawing.Point Value
		{
			get;
			set;
		}
        bool SetPointValue(System.Drawing.Point val);
		System.Drawing.Point GetPointValue();
    }
}
