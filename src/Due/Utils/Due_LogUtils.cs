/*
 * Writes plain-text records of startup, shutdown, errors and missing resources into files beside
 * the executing assembly, and adjusts and reads log4net output. Every text record goes through
 * WriteOnFile, which creates the target file on first use and appends afterwards. The Safe
 * variants wrap the same work and print any failure to the console instead of throwing.
 * SetLogThreshold pushes one level into every log4net repository and its current loggers, and
 * GetLogContent reads back the file of the first file appender found.
 */
using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using log4net.Core;
using System.Runtime.InteropServices;


namespace Due.Utils
{
    [ComVisible(true)]
	public static class Due_LogUtils
	{
        /// <summary>
        /// Both location helpers resolve the directory of the executing assembly, so these text
        /// logs always sit beside the binary and need that directory to be writable.
        /// </summary>
        public static FileInfo GetLastErrorLogLocation() 
        {
			var exeDir = Due_ReflectionUtils.GetExecutingAssemblyLocation().Directory;
			return new FileInfo( Path.Combine(exeDir.FullName, "LastError.txt") );
		}
        
        public static FileInfo GetLastStartupLogLocation() 
        {
			var exeDir = Due_ReflectionUtils.GetExecutingAssemblyLocation().Directory;
			return new FileInfo( Path.Combine(exeDir.FullName, "StartupShutdown.txt") );
		}
		
		public static void LogShutdown() 
		{
			var fi = GetLastStartupLogLocation();
			DateTime now = DateTime.Now;
			// The tick count adds sub-second precision that the default DateTime text does not
			// show, so close entries can still be ordered.
			string msg = String.Format("Shutdown: {0} (Ticks={1})", now, now.Ticks);
			WriteOnFile(fi, msg);
		}
        
		/// <summary>
		/// The exception is formatted through its ToString, which includes type, message and stack
		/// trace; a failure while writing is printed to the console rather than thrown, so this can
		/// be called from inside other error handlers.
		/// </summary>
		public static void LogErrorSafe(Exception exc0)
		{
			try
			{
				var fi = GetLastErrorLogLocation();
				DateTime now = DateTime.Now;
				string msg = String.Format("Error on {0} (Ticks={1}): {2}", now, now.Ticks, exc0);
				WriteOnFile(fi, msg);
			}
			catch (Exception exc1)
			{
				Console.WriteLine(exc1);
			}
		}
		
		
		/// <summary>
		/// Creates the file when it is missing and appends otherwise; each call opens and disposes
		/// its own writer, so the message is written when the call returns and the file is not held
		/// open between calls.
		/// </summary>
		private static void WriteOnFile(FileInfo fi, string msg)
		{
			if (!fi.Exists)
			{
				using (StreamWriter sw = fi.CreateText())
				{
					sw.WriteLine(msg);
				}
			}
			else
			{
				using (StreamWriter sw = fi.AppendText())
				{
					sw.WriteLine(msg);
				}
			}
		}		
		
		
		
		/// <summary>
		/// Same record as LogShutdown, but any exception is printed to the console and swallowed.
		/// </summary>
		public static void LogShutdownSafe() 
		{
			try
			{
				LogShutdown();
			}
			catch (Exception exc0)
			{
				Console.WriteLine(exc0);
			}
		}
		
		public static void LogStartup() 
		{
			var fi = GetLastStartupLogLocation();
			DateTime now = DateTime.Now;
			string msg = String.Format("Startup: {0} (Ticks={1})", now, now.Ticks);
			WriteOnFile(fi, msg);
		}
		
		public static void LogStartupSafe() 
		{
			try
			{
				LogStartup();
			}
			catch (Exception exc0)
			{
				Console.WriteLine(exc0);
			}
		}
		
		/// <summary>
		/// Maps the enum to log4net level names; any other value returns without changing any
		/// threshold.
		/// </summary>
		public static void SetLogThreshold(Due_LogLevels level)
		{
			switch (level)
			{
				case Due_LogLevels.Debug:		{ SetLogThreshold("DEBUG");		} break;
				case Due_LogLevels.Info:		{ SetLogThreshold("INFO");		} break;
				case Due_LogLevels.Warning:		{ SetLogThreshold("WARN");		} break;
				case Due_LogLevels.Error:		{ SetLogThreshold("ERROR");		} break;
				default:														return;
			}
		}

		public static ILoggerRepository GetCurrentRollingLogFileAppender()
		{
			var allAppender = LogManager.GetAllRepositories();
			return allAppender[0];
		}
		
		/// <summary>
		/// The name, such as "WARN", is looked up in each repository's LevelMap and each repository
		/// is cast to a log4net Hierarchy. The repository threshold filters events as a whole,
		/// while the explicit level is set only on loggers that exist now. The root logger of the
		/// default repository is set last, so loggers created later, which inherit from root, get
		/// the same level.
		/// </summary>
		public static void SetLogThreshold(string level)
		{
			ILoggerRepository[] repositories = LogManager.GetAllRepositories();
			for (int i = 0; i < repositories.Length; ++i)
			{
				ILoggerRepository repository = repositories[i];
				repository.Threshold = repository.LevelMap[level];

				Hierarchy hier = (Hierarchy)repository;
				ILogger[] loggers = hier.GetCurrentLoggers();
				
				for (int j = 0; j < loggers.Length; ++j)
				{
					((Logger)loggers[j]).Level = hier.LevelMap[level];
				}
			}
			
			Hierarchy root = (Hierarchy)LogManager.GetRepository();
			
			root.Root.Level = root.LevelMap[level];
		}
		
		
        public static void LogMissingResource(string key, string cultureName)
        {
			// Example: culture "it-IT" writes to MissingResources.it-IT.txt; key Save gives the
			// line <data name="Save" xml:space="preserve"><value>Save</value></data>, with the key
			// used as both name and value.
			string exeFolder = Due_ReflectionUtils.GetExecutingAssemblyLocation().Directory.FullName;
			string fileName = "MissingResources." + cultureName + ".txt";
			FileInfo fi = new FileInfo( Path.Combine(exeFolder, fileName) );
			
			string msg = String.Format( "<data name=\"" + key + "\" xml:space=\"preserve\"><value>" + key + "</value></data>", key ); 
			WriteOnFile(fi, msg);           
        }		
		
		
		/// <summary>
		/// Reads the file written by the first log4net file appender of the repositories, sharing it
		/// with the appender that keeps it open.
		/// </summary>
		/// <returns>The content of the log file, or an empty string when no file appender exists.</returns>
		public static string GetLogContent()
		{
			ILoggerRepository[] repositories = LogManager.GetAllRepositories();
			foreach (var repository in repositories)
			{
				foreach (IAppender appender in repository.GetAppenders())
				{
					FileAppender fileAppender = appender as FileAppender;
					if (fileAppender != null)
					{
						// Returns at the first FileAppender met, in repository order and then
						// appender order; later appenders are never read.
						using (var sr = new StreamReader(new FileStream(fileAppender.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
						{
							return sr.ReadToEnd();
						}
					}
				}
			}
			
			return string.Empty;
		}
	}
}
