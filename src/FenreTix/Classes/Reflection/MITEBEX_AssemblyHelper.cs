using System;
using System.Web.Services;
using System.Runtime.InteropServices;
using System.Configuration.Assemblies;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Reflection;
using System.IO;

using log4net;

using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Reflection
{
	[ComVisible(true)]
	public sealed class MITEBEX_AssemblyHelper
	{
		[DllImport("coredll.dll", SetLastError=true)]
		static extern int GetModuleFileName(IntPtr hModule, byte[] lpFilename, int nSize);
		
		private MITEBEX_AssemblyHelper()
		{
		}
		
		#region Public API
		
		/// <summary>
		/// Ritorna la cartella in cui e` presente l'entry assembly
		/// </summary>
		public static string GetEntryAssemblyFolderName(bool raisesExceptions, bool assumesCommonBinLocation)
		{
			// Nothing here sets the value in the catch, so when the location lookup throws with
			// assumesCommonBinLocation true, the fallback below takes over.
			string assLocation = string.Empty;
			try
			{
				assLocation = GetEntryAssemblyLocation(false);
			}
			catch (Exception ex)
			{
				if (assumesCommonBinLocation == false)
				{
					if (raisesExceptions == true)
					{
						throw new MITEBEX_Exception (736, "Unable to obtain the entry assembly folder name cause:\n" +
						                         "1- The entry assembly location search failed\n" +
						                         "2- assumesCommonBinLocation=false, so no recovery procedures can be adopted", ex);
					}
					else { return string.Empty; }
				}
			}

			// se siamo qui, bisogna capire in quali casi si e` verificato un problema
			
			// caso 1 : errore di rilevazione della posizione dell'entry assembly
			// nel caso assumesCommonBinLocation sia true e` necessario provare con lo
			// stesso algoritmo che si utilizza nell'interfaccia dei plugin
			if (string.IsNullOrEmpty(assLocation) == true)
			{
				if (assumesCommonBinLocation == true)
				{
					// fa in modo che se l'entry assembly non e` impostato, la prima assembly
					// esecutrice diventi la nostra
					assLocation = typeof(MITEBEX_AssemblyHelper).Assembly.GetModules()[0].FullyQualifiedName;
				}
				else
				{
					return string.Empty;
				}
			}

			// caso 2 : nessun caso documentato precedentemente
			try
			{
				// For a path with no directory part, DirectoryName can be null.
				return new FileInfo(assLocation).DirectoryName;
			}
			catch (Exception ex)
			{
				if (raisesExceptions == true)
				{
					throw new MITEBEX_Exception (737, "Unexpected error while trying to obtain the entry assembly folder for the file " + assLocation, ex);
				}
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Tenta di ottenere il percorso dell'Entry Assembly
		/// </summary>
		public static string GetEntryAssemblyLocation(bool raisesExceptions)
		{
			try
			{
				Assembly ass;
				
				// la sequenza non e` casuale
				ass = (Assembly) MITEBEX_Utils.GetFirstNotNullReference(
					Assembly.GetEntryAssembly(), Assembly.GetCallingAssembly(), Assembly.GetExecutingAssembly());
				
				if (ass != null)
				{
					// CodeBase is a file URI; LocalPath turns it into a file-system path.
					Uri uri = new Uri(ass.CodeBase);

					if (string.IsNullOrEmpty(uri.LocalPath) == false)
					{
						// ho trovato la cartella in cui si trova l'assembly chiamante
						
						return uri.LocalPath;
					}
					else
					{
						// se per qualche motivo CodeBase non esistesse e non esistesse nemmemo l'entry 
						// assembly per qualche ragione ... la cartella corrente di esecuzione e` per lo != 
						// meno sulla baseDir
						return System.Environment.CurrentDirectory;
					}
				}

				// ultimo caso in cui tutto e` fallito ... si usa la current directory
				return System.Environment.CurrentDirectory;
			}
			catch (Exception ex)
			{
				if (raisesExceptions == true)
				{
					throw new MITEBEX_Exception (738, "Failed while trying to obtains the entry assembly location !", ex);
				}
				else
				{
					return string.Empty;
				}
			}
		}
		
		/// <summary>
		/// Metodo per ottenere l'entry assembly dell'applicazione
		/// </summary>
		public static Assembly GetEntryAssembly(bool raisesExceptions)
		{
			// Loads the entry assembly again from its path via LoadFrom, which may give a
			// different instance than the one already running.
			try
			{
				string assLocation = GetEntryAssemblyLocation(raisesExceptions);
				if (string.IsNullOrEmpty(assLocation) == true) { return null; }
				return Assembly.LoadFrom(assLocation);
			}
			catch (Exception ex)
			{
				if (raisesExceptions == true)
				{
					throw new MITEBEX_Exception (739, "Failed while trying to obtains the entry assembly !", ex);
				}
				else
				{
					return null;
				}
			}
		}
		
		public static string GetAssemblyFolderName (Assembly a)
		{
			if (a == null) { return string.Empty; }
			// CodeBase is a URI here; LocalPath turns it into a local path before it is handed to the
			// Path methods.
			return Path.GetFullPath(Path.GetDirectoryName(new Uri(a.GetName().CodeBase).LocalPath));
		}

		public static string GetAssemblyFolderName (AssemblyName n)
		{
			if (n == null) { return string.Empty; }
			return Path.GetFullPath(Path.GetDirectoryName(new Uri(n.CodeBase).LocalPath));
		}
		
		#endregion
	}
}
