/*
 * Declares a two-value enum that tells longitude and latitude coordinates apart.
 */
namespace FenreTix.Classes.Geo
{
    /// <summary>
    /// MITEBEX_CoordinateType.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum MITEBEX_CoordinateType
    {
        Longitude,
        Latitude
    }
}
