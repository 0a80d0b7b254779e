using System.Collections;
using System.Collections.Generic;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// MITEBEX_IPointsPathCollection.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IPointsPathCollection: MITEBEX_IXmlSerializableDeserializable, IList, MITEBEX_IStrongTypedCollection, MITEBEX_IResettable
    {

        
        /// <summary>
        /// getNewPointsPath.
        /// </summary>
        MITEBEX_IPointsPath getNewPointsPath();
        

    }
}
