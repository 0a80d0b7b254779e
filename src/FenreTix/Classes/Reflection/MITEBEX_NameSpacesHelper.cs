using System;
using System.Web.Services;
using System.Runtime.InteropServices;
using System.Configuration.Assemblies;
using System.Xml.Serialization;
using System.Xml.Schema;

using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Reflection
{
	[ComVisible(true)]
	public class MITEBEX_NameSpacesHelper
	{
		/// <summary>
		/// Questo metodo estrapola il namespace da un fully name di una classe
		/// </summary>
		public static string getNameSpaceDaFullName (string fullName)
		{
			if (string.IsNullOrEmpty(fullName) == true) { return string.Empty; }
			
			string result = string.Empty;
			if (fullName.IndexOf(".") >= 0)
			{
				// Everything before the last dot, so for a nested type written "A.B+C" this gives
				// "A".
				result = fullName.Substring(0, fullName.LastIndexOf("."));
			}
			
			return result;
		}
		
		/// <summary>
		/// Questo metodo estrapola il nome di una classe da un fullname
		/// </summary>
		public static string getNomeLocaleClasseDaFullName (string fullName)
		{
			if (string.IsNullOrEmpty(fullName) == true) { return string.Empty; }
			
			string result = fullName;
			if (fullName.IndexOf(".") >= 0)
			{
				// The part after the last dot; a name ending with a dot gives an empty string.
				string [] parti = fullName.Split(new char[] {'.'});
				result = parti[parti.Length - 1];
			}
			
			return result;
		}
	}
}
