using System;
using System.Web.Services;
using System.Runtime.InteropServices;
using System.Configuration.Assemblies;
using System.Xml.Serialization;
using System.Xml.Schema;

using log4net;

namespace FenreTix.Classes.Reflection
{
	/// <summary>
	/// This class can handle enum types handled as flags (using the attribute FlagsAttribute) and
	/// represent them as sets supporting all typical set operationsc
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_EnumFlagsSetHelper
	{
		/// <summary>
		/// This method Ors the enum values togheter
		/// </summary>
		public static object Or (object A, object B)
		{
			if ((A == null) || (B == null)) { throw new ArgumentNullException (); }
			if (A.GetType() != B.GetType()) { throw new System.Exception ("Different set types"); }
			// The result is a boxed int, not the enum type, so callers must cast it back.
			return ((int) A | (int) B);
		}

		/// <summary>
		/// This method Ors the enum values togheter
		/// </summary>
		public static object Union (object A, object B)
		{
			if ((A == null) || (B == null)) { throw new ArgumentNullException (); }
			if (A.GetType() != B.GetType()) { throw new System.Exception ("Different set types"); }
			return ((int) A | (int) B);
		}

		/// <summary>
		/// This method compute the and operation between sets
		/// </summary>
		public static object And (object A, object B)
		{
			if ((A == null) || (B == null)) { throw new ArgumentNullException (); }
			if (A.GetType() != B.GetType()) { throw new System.Exception ("Different set types"); }
			return ((int) A & (int) B);
		}

		/// <summary>
		/// This method computes the and operation between sets
		/// </summary>
		public static object Intersection (object A, object B)
		{
			if ((A == null) || (B == null)) { throw new ArgumentNullException (); }
			if (A.GetType() != B.GetType()) { throw new System.Exception ("Different set types"); }
			return ((int) A & (int) B);
		}

		/// <summary>
		/// This method computes the symmetrical difference between sets
		/// </summary>
		public static object Xor (object A, object B)
		{
			if ((A == null) || (B == null)) { throw new ArgumentNullException (); }
			if (A.GetType() != B.GetType()) { throw new System.Exception ("Different set types"); }
			return ((int) A ^ (int) B);
		}

		/// <summary>
		/// This methods computes the difference between sets ...
		/// </summary>
		public static object Diff (object A, object B)
		{
			if ((A == null) || (B == null)) { throw new ArgumentNullException (); }
			if (A.GetType() != B.GetType()) { throw new System.Exception ("Different set types"); }
			// (A | B) ^ B clears from A every bit of B, e.g. 0b0111 and 0b0010 give 0b0101.
			return (((int) A | (int) B) ^ (int) B);
		}

		/// <summary>
		/// This methods check if values contained into A set are into B too
		/// </summary>
		public static bool IsAInB (object A, object B)
		{
			if ((A == null) || (B == null)) { throw new ArgumentNullException (); }
			if (A.GetType() != B.GetType()) { throw new System.Exception ("Different set types"); }
			// An empty A (0) is contained in every B.
			return ((int) A & (int) B) == (int) A;
		}
	}
}
