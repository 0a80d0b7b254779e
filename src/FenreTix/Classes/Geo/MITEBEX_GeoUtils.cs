using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Geo
{
  [ComVisible(true)]
  public class MITEBEX_GeoUtils
  {
    /// <summary>
    /// Converts a Decimal value into its DMS representation
    /// </summary>
    /// <param name="coordinate">A decimal value to be converted</param>
    /// <param name="type">Determines if 'coordinate' is longitude or latitude</param>
    public static string DDtoDMS(double coordinate, MITEBEX_CoordinateType type)
    {
      char PadChar;
      char.TryParse("0", out PadChar);
      // The sign is saved first, because the later steps work on the absolute value and the sign
      // becomes the hemisphere letter.
      bool negativeFlag = (coordinate < 0);
      coordinate = System.Math.Abs(coordinate);
      // Example: 40.7128 gives 40 degrees; 0.7128 times 60 is 42.768, so 42 minutes; 0.768 times
      // 60 is 46.08, which rounds to 46 seconds, giving 40°42'46"N.
      double cWholeLng = System.Math.Floor(coordinate);                                    //gets whole lat
      coordinate = coordinate - cWholeLng;                              //sets whold out
      coordinate = coordinate * 60;                                               //sets degs left to min
      double cMinLng = System.Math.Floor(coordinate);                                      //gets min left
      coordinate = coordinate - cMinLng;                                //sets min out
      coordinate = coordinate * 60;                                               //sets secs left to decimal
      // Seconds are rounded, not floored, so a value just under a whole minute can show 60", e.g.
      // 10.99999 gives 10°59'60".
      double cSeconds = System.Math.Round(coordinate);                                        //gets secs out
      //----
      string longitude = cWholeLng.ToString();                                  //converts whole number to string
      // The padding makes 5 minutes show as 05; degrees are not padded.
      string minutes = cMinLng.ToString().PadLeft(2, PadChar);                                  //converts minutes to string and ensures right zeros are added so the length puts it at #_#
      string seconds = cSeconds.ToString().PadLeft(2, PadChar);                                 //converts seconds to string, same as above
      //----
      string DMSResult = String.Format("{0}°{1}'{2}\"", longitude, minutes, seconds);
      // Any other coordinate type gets no hemisphere letter, and an input of 0 gets N or E.
      switch (type)
      {
        case MITEBEX_CoordinateType.Longitude: //longitude
          DMSResult = DMSResult + (negativeFlag ? "W" : "E");
          break;
        case MITEBEX_CoordinateType.Latitude: //latitude 
          DMSResult = DMSResult + (negativeFlag ? "S" : "N");
          break;
      }
      return DMSResult;
    }
  }
}
