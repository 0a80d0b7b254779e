using System;
using System.Collections.Generic;
using System.Threading;

using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Codes;


namespace FenreTix.Classes.Scheduling
{
	/// <summary>
	/// Timer subsystem
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_TimerSubSystem : Services.MITEBEX_Service
	{
		/// <summary>
		/// Log object
		/// </summary>
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_TimerSubSystem));

		/// <summary>
		/// Internal dictionary of timers
		/// </summary>
		private readonly Dictionary<String, Timer> _timers = new Dictionary<String, Timer>();

		/// <summary>
		/// Internal List of callbacks
		/// </summary>
		private readonly List<MITEBEX_CallbackItem> _callbacks = new List<MITEBEX_CallbackItem>();

		/// <summary>
		/// Constructor
		/// </summary>
        public MITEBEX_TimerSubSystem(MITEBEX_IService o)
            : base(o)
		{
		}

		/// <summary>
		/// Inherited from Server
		/// </summary>
		public override string Name
		{
			get { return "Timers subsystem"; }
		}


		/// <summary>
		/// Private method to add a callback
		/// </summary>
		private void AddCallback(String key, TimerCallback callback, Boolean skipTimerCheck)
		{
			//--- Check params
			if (String.IsNullOrEmpty(key))
			{
				throw new MITEBEX_ArgumentException(733, "Cannot attach a callback using an empty or null key", "key");
			}

			// The public AddTimer skips this check because it adds the callback before the timer
			// exists.
			if (!skipTimerCheck && !this._timers.ContainsKey(key))
			{
				throw new MITEBEX_ArgumentException(734, "Cannot attach a callback to the given key '" + key + "' because a related timer doesn't exists", "key");
			}


			//--- Attach callback
			if (_log.IsDebugEnabled) { _log.Debug("Adding callback '" + key + "' to " + callback); }
			lock (this)
			{
				this._callbacks.Add(new MITEBEX_CallbackItem(callback, key));
			}
		}

		/// <summary>
		/// TimerCallback entry point
		/// </summary>
		private void OnTimer(Object stateInfo)
		{
			// Ticks from all timers are serialized on this instance, so a slow callback delays
			// every other timer.
			lock (this)
			{
				String key = MITEBEX_Utils.SafeCastToString(stateInfo);
				if (_log.IsDebugEnabled) { _log.Debug("OnTimer for key '" + key); }

				foreach (MITEBEX_CallbackItem callback in this._callbacks)
				{
					// All callbacks registered under the tick's key run, in order of registration.
					if (callback.CodeString == key)
					{
						try
						{
							if (_log.IsDebugEnabled) { _log.Debug("OnTimer will execute callback '" + callback + "' for key '" + key + "'"); }
							// The subsystem is passed as state, not the timer key.
							callback.Callback(this);
							if (_log.IsDebugEnabled) { _log.Debug("OnTimer has execute callback '" + callback + "' for key '" + key + "'"); }
						}
						catch (Exception ex)
						{
							// A failing callback is logged and the remaining callbacks still run.
							_log.Error("OnTimer", ex);
						}
					}
				}
			}
		}


		/// <summary>
		/// Gets a boolean value indicating if the given timer exists
		/// </summary>
		/// <param name="key">The timer code string to check</param>
		/// <returns>A boolean value indicating if the given timer exists</returns>
		public Boolean ExistsTimer(String key)
		{
			return this._timers.ContainsKey(key);
		}

		/// <summary>
		/// Adds a new timer and a new callback
		/// </summary>
		/// <param name="key">The timer code string</param>
		/// <param name="dueTime">The timer due time</param>
		/// <param name="periodTime">The timer period time</param>
		/// <param name="callback">The timer callback</param>
		public void AddTimer(String key, TimeSpan dueTime, TimeSpan periodTime, TimerCallback callback)
		{
			// The callback is stored before the timer is created, so even the first tick can find
			// it.
			AddCallback(key, callback, true);
			AddTimer(key, dueTime, periodTime);
		}

		/// <summary>
		/// Adds a new timer, without a callback, useful to suspend a thread using a empty-callback wait timer
		/// </summary>
		/// <param name="key">The timer code string</param>
		/// <param name="dueTime">The timer due time</param>
		/// <param name="periodTime">The timer period time</param>
		public void AddTimer(String key, TimeSpan dueTime, TimeSpan periodTime)
		{
			//--- Check params
			if (String.IsNullOrEmpty(key))
			{ 
				throw new MITEBEX_ArgumentException(735, "Cannot generate a new timer using an empty or null key", "key"); 
			}

			//--- Add the new timer
			if (_log.IsDebugEnabled) { _log.Debug("Adding timer '" + key + "' with due time=" + dueTime + " and period time=" + periodTime); }
			// Spans are truncated to whole milliseconds, for example 1.5 s becomes 1500. A
			// negative period such as Timeout.InfiniteTimeSpan gives -1, so the timer fires only
			// once.
			Timer t = new Timer(OnTimer, key, (int)dueTime.TotalMilliseconds, (int)periodTime.TotalMilliseconds);
			// A duplicate key throws here after the Timer has started, and any callback added just
			// before stays registered.
			this._timers.Add(key, t);
		}

		/// <summary>
		/// Add a callback to an existing timer, refered by is code string
		/// </summary>
		/// <param name="key">The callback code string. The corresponding timer must exists.</param>
		/// <param name="callback">The callback object</param>
		public void AddCallback(String key, TimerCallback callback)
		{
			// The timer for this key must already exist.
			AddCallback(key, callback, false);
		}

		#region Private inner classes
        /// <summary>
        /// This class wraps a TimerCallback instance and an associated code string
        /// </summary>
        private class MITEBEX_CallbackItem : MITEBEX_IHasCodeString
        {
            #region Private properties
            private readonly TimerCallback _callback;
            #endregion

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="cb">The timer callback to wraps</param>
			/// <param name="key">The associated code string</param>
            public MITEBEX_CallbackItem(TimerCallback cb, String key)
            { 
                this._callback = cb;
				this.CodeString = key;
			}

            #region Implementations
            public System.String CodeString {get;set;}

			public TimerCallback Callback
			{ 
				get { return this._callback; } 
			}
			#endregion
		}
		#endregion
	}
}
