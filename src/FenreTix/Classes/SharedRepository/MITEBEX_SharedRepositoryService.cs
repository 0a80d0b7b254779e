using System;
using System.Collections.Generic;

using System.Runtime.InteropServices;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.SharedRepository
{
	/// <summary>
	/// This class manages a repository of objects that will be shared via a user defined key
	/// among MITEBEX_Plugins
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_SharedRepositoryService : MITEBEX_Service
	{
		#region private storage fields

		/// <summary>
		/// Every access below locks on this dictionary, so all reads and writes go through the same
		/// lock.
		/// </summary>
		Dictionary<String, Object> _objectsList = new Dictionary<string, object>();

		#endregion

		#region MITEBEX_IService Members

		/// <summary>
		/// The default constructor.
		/// </summary>
		public MITEBEX_SharedRepositoryService(MITEBEX_IService o)
			: base(o)
		{
		}

		/// <summary>
		/// This method returns the keys associated with all the stored objects
		/// </summary>
		public string[] GetKeys()
		{
			// Keys are copied under the lock, so the returned array is a snapshot that later Push
			// or Pop calls do not change.
			string[] keys = null;
			lock (_objectsList)
			{
				keys = new String[_objectsList.Count];
				int i = 0;
				foreach (KeyValuePair<string, object> pair in _objectsList)
				{
					keys[i] = pair.Key;
					i++;
				}
			}
			return keys;
		}

		/// <summary>
		/// This method is used to add an Object for sharing in subsystem. 
		/// It is the responsibility of the caller to keep track of the key used
		/// to register the object until he wants it to stay inside sub system.
		/// </summary>
		public void Push(string key, object o)
		{
			if(!MITEBEX_Utils.HasReadableContent(key))
				throw new MITEBEX_ArgumentException(660, "The given key is not valid ");
			if(o == null)
				throw new MITEBEX_ArgumentException(661, "Cannot store a null Object reference");

			lock (_objectsList)
			{
				// Dictionary.Add throws ArgumentException if the key is already stored, so a key
				// must be popped before it can be pushed again.
				_objectsList.Add(key, o);
			}
		}

		/// <summary>
		/// This method is used to read an Object stored inside registry and
		/// remove it at the same time. 
		/// It is the responsibility of the caller to keep track of
		/// the key used to register the object until he wants it to stay inside sub system.
		/// </summary>
		public object Pop(string key)
		{
			if (!MITEBEX_Utils.HasReadableContent(key))
				throw new MITEBEX_ArgumentException(662, "The given key is not valid ");

			object o = null;
			lock (_objectsList)
			{
				// The check and the removal happen under one lock, so two callers cannot both pop
				// the same object.
				if (!_objectsList.ContainsKey(key))
					throw new MITEBEX_ArgumentException(663, string.Format(
							"The given key '{0}' doesn't exists in the repository", key));
				o = _objectsList[key];
				_objectsList.Remove(key);
			}
			return o;
		}

		/// <summary>
		/// Returns the current name of the MITEBEX_Service implementing class
		/// </summary>
		public override String Name
		{
			// Count is read without the lock, so the number is only indicative while other threads
			// push or pop.
			get { return String.Format("Shared Repository SubSystem: {0} objects stored", this._objectsList.Count); }
		}

		#endregion
	}
}
