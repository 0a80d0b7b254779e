using System;
using System.Runtime.InteropServices;
using System.Xml;

using log4net;

using FenreTix.Classes.MetaData;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Geo
{
  [ComVisible(true)]
  public class MITEBEX_GeoLocation : MITEBEX_XmlSerializableDeserializable, MITEBEX_IGeoLocation
  {
    #region Fields
    /// <summary>
    /// This is an instance field, so every location creates its own logger reference.
    /// </summary>
    ILog _log = LogManager.GetLogger(typeof(MITEBEX_GeoLocation));
    private double _latitude;
    private const string _latitudeTagName = "latitude";
    private const string _latitudeDMSTagName = "latitudeDMS";
    private double _longitude;
    private const string _longitudeTagName = "longitude";
    private const string _longitudeDMSTagName = "longitudeDMS";
    #endregion
    #region ctor
    public MITEBEX_GeoLocation() : base() { }   
    #endregion

    #region MITEBEX_IGeoLocation Members
    /// <summary>
    /// Gets or sets the latitude
    /// </summary>
    public double Latitude
    {
      get{return this._latitude;}
        set
        {
          // Values exactly at -90 or 90 are accepted; NaN passes this check because every
          // comparison with NaN is false.
          if (value < -90 || value > 90)
            throw new MITEBEX_ArgumentOuOfRangeException(0x524L, "value", value,
              "Latitude must be in the range [-90,90]");
          this._latitude = value;
        }
    }
    /// <summary>
    /// Gets or sets the longitude
    /// </summary>
    public double Longitude
    {
      get { return this._longitude; }
        set
        {
          // Values exactly at -180 and 180 are both accepted, so the same meridian can be stored
          // in two ways.
          if (value < -180 || value > 180)
            throw new MITEBEX_ArgumentOuOfRangeException(0x524L, "value", value,
              "Longitude must be in the range [-180,180]");
          _longitude = value;
        }
    }
    /// <summary>
    /// Gets the latitude as a String value
    /// </summary>
    public string LatitudeStr
    {
      get { return MITEBEX_Utils.SafeCastToString(this.Latitude); }
    }
    /// <summary>
    /// Gets the longitude as a String value
    /// </summary>
    public string LongitudeStr
    {
      get { return MITEBEX_Utils.SafeCastToString(this.Longitude); }
    }
    /// <summary>
    /// Gets the latitude in a DMS sexagesimal representation
    /// </summary>
    public string LatitudeDMS
    {
        get { return MITEBEX_GeoUtils.DDtoDMS(_latitude, MITEBEX_CoordinateType.Latitude); } 
    }
    /// <summary>
    /// Gets the longitude in a DMS sexagesimal representation
    /// </summary>
    public string LongitudeDMS
    {
      get { return MITEBEX_GeoUtils.DDtoDMS(this._longitude, MITEBEX_CoordinateType.Longitude); }
    }
    /// <summary>
    /// Gets a boolean value indicating if this MITEBEX_GeoLocation object
    /// represents the north pole
    /// </summary>
    public bool IsNorthPole
    {
      get
      {
        // Exact equality, so the pole is reported only for a latitude of exactly 90, not for
        // 89.9999999.
        return this._latitude == 90;
      }
    }
    /// <summary>
    /// Gets a boolean value indicating if this MITEBEX_GeoLocation object
    /// represents the south pole
    /// </summary>
    public bool IsSouthPole
    {
      get
      {
        return this._latitude == -90;
      }
    }
    /// <summary>
    /// Gets a boolean value indicating if this MITEBEX_GeoLocation object
    /// represents the origin of latitude and longitude
    /// </summary>
    public bool IsZeroZero
    {
      get
      {
        // Both parts must be exactly zero.
        if (_latitude == 0)
          return _longitude == 0;
        return false;
      }
    }    
    #endregion
    #region MITEBEX_XmlSerializableDeserializable Members
    #region Serialization

    public override void SerializeIntoXmlNode(XmlNode parentNode)
    {
      base.SerializeIntoXmlNode(parentNode);
      // The DMS strings are written only for display; FromXmlNode never reads them back.
      this.SerializationProcessor.SerializeIntoXmlNode_Double(parentNode,
        this._latitude, MITEBEX_GeoLocation._latitudeTagName,
        MITEBEX_TypeSerializationMode.DontSerialize);
      this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
        this.LatitudeDMS, MITEBEX_GeoLocation._latitudeDMSTagName,
        MITEBEX_TypeSerializationMode.DontSerialize);
      this.SerializationProcessor.SerializeIntoXmlNode_Double(parentNode,
        this._longitude, MITEBEX_GeoLocation._longitudeTagName,
        MITEBEX_TypeSerializationMode.DontSerialize);
      this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
        this.LongitudeDMS, MITEBEX_GeoLocation._longitudeDMSTagName,
        MITEBEX_TypeSerializationMode.DontSerialize);
    }

    #endregion
    #region Deserialization

    public override void FromXmlNode(XmlNode nodo)
    {
      try
      {
        // Going through the property setter means an out-of-range stored value throws, gets
        // logged, and becomes 0.
        this.Latitude = this.SerializationProcessor.FromParentXmlNode_Double(nodo,
          MITEBEX_GeoLocation._latitudeTagName, 0);
      }
      catch (Exception e)
      {
        this._log.Error("Error deserializing latitude", e);
        this.Latitude = 0;
      }
      // Latitude and longitude are recovered separately, so a bad longitude does not discard a
      // good latitude.
      try
      {
        this.Longitude = this.SerializationProcessor.FromParentXmlNode_Double(nodo,
          MITEBEX_GeoLocation._longitudeTagName, 0);        
      }
      catch (Exception e)
      {
        this._log.Error("Error deserializing longitute", e);
        this.Longitude = 0;
      }
    }

    #endregion
    #endregion
  }
}
