using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.SystemServices
{
	/// <summary>
	/// This class represents the container of manager instances available
	/// for subsequent creations, stored in a sorted dictionary.
	/// </summary>
	[ComVisible(true)]
	public static class MITEBEX_ServicesPool
	{
		#region readonly fields

		/// <summary>
		/// The dictionary has no locking, so concurrent adds and reads are not coordinated.
		/// </summary>
		static readonly SortedDictionary<String, MITEBEX_Service> _managers = new SortedDictionary<string, MITEBEX_Service>();
		#endregion

		/// <summary>
		/// This method takes a manager instance and push it into the pool.
		/// </summary>
		public static void AddManager(String managerKey, MITEBEX_Service managerInstance)
		{
			if (!MITEBEX_Utils.HasReadableContent(managerKey))
				throw new System.ArgumentException("Cannot add a manager instance given an invalid key", "managerKey");
			if(managerInstance == null)
				throw new System.ArgumentNullException("managerInstance", "Cannot add a null manager instance");
			// Adding the same instance again under its key is allowed and changes nothing; only a
			// different instance under an existing key throws.
			if (_managers.ContainsKey(managerKey))
			{
				MITEBEX_Service m = _managers[managerKey];
				if (!Object.ReferenceEquals(m, managerInstance))
					throw new ArgumentException(String.Format(
							"Cannot add the  manager '{0}' with the key '{1}', since the manager '{2}' has already been mapped with the same key", managerInstance,
							managerKey, m), "managerKey");
			}
			_managers[managerKey] = managerInstance;
		}

		/// <summary>
		/// This method returns the manager requested.
		/// </summary>
		public static T GetManager<T>(String managerKey) where T : MITEBEX_Service
		{
			if (!MITEBEX_Utils.HasReadableContent(managerKey))
				throw new System.ArgumentException("Cannot get a manager instance given an invalid key", "managerKey");
			// A service of another type under this key makes the cast throw InvalidCastException.
			return (T) GetManager(managerKey);
		}

		/// <summary>
		/// This method returns the manager requested.
		/// </summary>
		public static MITEBEX_Service GetManager(String managerKey)
		{
			if (!MITEBEX_Utils.HasReadableContent(managerKey))
				throw new System.ArgumentException("Cannot get a manager instance given an invalid key", "managerKey");
			// An unknown key throws KeyNotFoundException from the dictionary rather than returning
			// null.
			return _managers[managerKey];
		}
	}
}
