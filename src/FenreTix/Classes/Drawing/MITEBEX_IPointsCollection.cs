/*
 * Point collection contract that combines the non-generic IList with XML serialization, strong
 * typing and reset; getNewPoint hands out MITEBEX_IPoint2D items.
 */
using System.Collections.Generic;

using FenreTix.Classes.Drawing;
using System.Collections;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Drawing
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IPointsCollection : Xml.MITEBEX_IXmlSerializableDeserializable, IList, MITEBEX_IStrongTypedCollection, MITEBEX_IResettable
	{
		//Creates a new Point2D not already initialized
		MITEBEX_IPoint2D getNewPoint();
	}
}
