/*
 * Finds processes by name to kill them or check whether they run, and reports the current
 * process's maximum working set in bytes or megabytes. Kill operations log their intent and return
 * the ids they tried.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Due.Utils;
using log4net;


namespace Due.Utils
{
    [ComVisible(true)]
	public static class Due_ProcessUtils
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(Due_ProcessUtils));
		
		
		/// <summary>
		/// The name match includes the current process and every other instance with the same name,
		/// so the call may end this process before it returns.
		/// </summary>
		public static int[] KillSelfByName(bool throwOnError)
		{
			_log.Info("Killing self process...");
			Process selfP = Process.GetCurrentProcess();
			if (selfP == null)
				return null;
			return KillProcessesByName(throwOnError, selfP.ProcessName);
		}

		public static int[] KillProcessesByName(bool throwOnError, string processName)
		{
			_log.Info("Killing process " + processName);
			List<int> pids = new List<int>();
			
				Process[] allP = Process.GetProcessesByName(processName);
				foreach (Process p in allP)
				{
					int id = p.Id;
					try
					{
						p.Kill();
					}
					catch (Exception exc)
					{
						if (throwOnError)
							throw exc;
					}
					// The id is added even when Kill failed and throwOnError is false, so the
					// result lists attempted processes, not confirmed kills.
					pids.Add(id);
				}
			
			return pids.ToArray();
		}

		public static bool IsRunning(string processName)
		{
			if (processName == null)
				throw new ArgumentNullException("processName");
			if (!Due_StringUtils.HasContent(processName))
				throw new ArgumentException("processName can not be empty string.");

			Process[] allP = Process.GetProcessesByName(processName);
			return allP.Length > 0;
		}

		public static bool IsRunning(string processName, int excludePid)
		{
			if (processName == null)
				throw new ArgumentNullException("processName");
			if (!Due_StringUtils.HasContent(processName))
				throw new ArgumentException("processName can not be empty string.");

			Process[] allP = Process.GetProcessesByName(processName);

			bool isRunning = false;
			// The loop stops at the first process whose id differs from excludePid; example: ids
			// 100 and 200 excluding 100 give true, and only 100 gives false.
			for (int i = 0; i < allP.Length && !isRunning; ++i)
			{
				isRunning = (allP[i].Id != excludePid);
			}
			return isRunning;
		}

		public static long GetMaxWorkingSet()
		{
			// MaxWorkingSet is a native-sized value cast to long; the MB variants convert it with
			// binary megabytes.
			return (long)Process.GetCurrentProcess().MaxWorkingSet;
		}

		public static long GetMaxWorkingSetMB()
		{
			return Due_MathUtils.FromBytesToMegaBytesLong(GetMaxWorkingSet());
		}

		public static string GetMaxWorkingSetMBStr()
		{
			return Due_MathUtils.FromBytesToMegaBytesStr(GetMaxWorkingSet());
		}
	}
}
