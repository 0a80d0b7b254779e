using System;
using System.Runtime.InteropServices;

namespace Due.Utils
{
	/// <summary>
	/// Result of comparing an old value with a new one, formatted as a readable report. Exposed to
	/// COM.
	/// </summary>
	[ComVisible(true)]
	public class Due_SimilarityComparision
	{
		/// <summary>
		/// Comparision result flag
		/// </summary>
		public bool Result
		{
			get;
			set;
		}

		/// <summary>
		/// Comparision success range. If null, no tolerance behavior is assumed
		/// </summary>
		public Object Epsilon
		{
			get;
			set;
		}

		/// <summary>
		/// Entity being tested
		/// </summary>
		public string Target
		{
			get;
			set;
		}

		/// <summary>
		/// Old value
		/// </summary>
		public Object OldValue
		{
			get;
			set;
		}

		/// <summary>
		/// New value
		/// </summary>
		public Object NewValue
		{
			get;
			set;
		}

		/// <summary>
		/// Additional details
		/// </summary>
		public string Message
		{
			get;
			set;
		}

		#region Object

		//---------------------------------------------------------------------
		public override string ToString()
		{
			// Example for a failure: "Comparision failed on Size.", then lines with the old and
			// new value, then tolerance and motivation when set. Without a target, the sentence
			// has no trailing period.
			string s = "Comparision";

			//== Result flag ==
			if (Result)
			{
				s += " succeeded";
			}
			else
			{
				s += " failed";
			}
			
			//== Details: target ==
			if (Due_StringUtils.HasContent(Target))
				s += " on " + Target + ".";

			//== Details: failure ==
			if (!Result)
			{
				// Null values concatenate as empty text, so a missing old or new value prints as
				// "Old value = ".
				s += "\r\n - Old value = " + OldValue;
				s += "\r\n - New value = " + NewValue;
				
				// Tolerance is shown only when Epsilon is set. A null Epsilon means the comparison
				// had no tolerance.
				if (Epsilon != null)
					s += "\r\n - Tolerance = " + Epsilon;

				if (Due_StringUtils.HasContent(Message))
					s += "\r\n - Motivation: " + Message;
			}//result == false
			//== Details: success ==
			else
			{
				// On success, only the message is added, on the same line. Values and tolerance
				// are left out.
				if (Due_StringUtils.HasContent(Message))
					s += " Details: " + Message;
			}//result == true

			return s;
		}//func ToString
		#endregion

	}//class Due_SimilarityComparision

}//ns Due.Utils
