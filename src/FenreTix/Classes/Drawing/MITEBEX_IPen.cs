using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Drawing
{
	/// <summary>
	/// Represents a generic pen instance
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IPen : MITEBEX_IXmlSerializableDeserializable, MITEBEX_IResettable
	{
		/// <summary>
		/// Gets the type of the underlying instance of type System.Drawing.Pen
		/// </summary>
		System.Drawing.Pen PenValue
		{
			get;
			set;
		}

		/// <summary>
		/// Method forms of PenValue; SetPenValue returns whether the pen was taken.
		/// </summary>
		System.Drawing.Pen GetPenValue();
		bool SetPenValue(System.Drawing.Pen val);
	}
}
