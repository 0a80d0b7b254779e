using System;
using FenreTix.Classes.MetaData;

namespace FenreTix.Classes.DesignPatterns.Adapter
{
    /// <summary>
    /// An Attribute to be used on <see cref="IDataInterface"/> properties to obtain the advanced 
    /// reflection mapping system.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class MITEBEX_DataInterfaceField : Attribute
    {
       /// <summary>
       /// These two fields are set only by the constructor, so the attribute's direction and key
       /// type never change after it is applied.
       /// </summary>
       private MITEBEX_Direction _direction;

       private MITEBEX_KeyType _keyType;

        public MITEBEX_Direction Direction
        {
            get { return _direction; }
        }

        public MITEBEX_KeyType ObjectType
        {
            get { return _keyType; }
        }

        public MITEBEX_DataInterfaceField(MITEBEX_Direction dir, MITEBEX_KeyType kt)
        {
           _direction = dir;
           _keyType = kt;
        }
    }
}
