using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Windows {
	/// <summary> Helper for Windows Registry </summary>
	[ComVisible(true)]
	public class MITEBEX_RegistryHelper {
		/// <summary> Local machine or current user </summary>
		public enum MITEBEX_LocalCurrent {
			/// <summary>
			/// The switches below reach their default branch, and throw, only for values cast from
			/// an integer outside these two members.
			/// </summary>
			LocalMachine,
			CurrentUser
		}

		/// <summary> Run and RunOnce modes </summary>
		public enum MITEBEX_StartupMode {
			/// <summary>
			/// ToString() gives the member name, which becomes the subkey name verbatim, so
			/// renaming a member changes the registry path that is read and written.
			/// </summary>
			Run,
			RunOnce,
			RunOnceEx
		}

		/// <summary> Windows Current Version path </summary>
		public static string windowsCurrentVersionPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion";
		/// <summary>
		/// This path is relative to the hive root. AddAssemblyEntry appends the assembly simple
		/// name, so an assembly named "Setup" lands under "SOFTWARE\Setup".
		/// </summary>
		public static string softwarePath = "SOFTWARE";

		/// <summary> Adding an assembly entry </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		/// <param name="entryName">The entry name as string</param>
		/// <param name="entryValue">The entry value as string</param>
		static public void AddAssemblyEntry(MITEBEX_LocalCurrent localCurrent, Assembly a, string entryName, string entryValue) {
			// Path.Combine joins with a backslash. The simple name leaves out version and culture,
			// so every version of the assembly shares one key.
			string keySubPath = Path.Combine(softwarePath, a.GetName().Name);
			switch (localCurrent) {
				case MITEBEX_LocalCurrent.LocalMachine:
					AddLocalMachineEntry(keySubPath, entryName, entryValue);
					break;
				case MITEBEX_LocalCurrent.CurrentUser:
					AddCurrentUserEntry(keySubPath, entryName, entryValue);
					break;
				// Each switch passes a different number (615 to 618), so the number shows which
				// method rejected the root.
				default: throw new MITEBEX_ArgumentException(615, "Unsupported root:" + localCurrent.ToString());
			}
		}

		/// <summary> Adding a registry entry </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="keySubPath">The key subpath as string</param>
		/// <param name="entryName">The entry name as string</param>
		/// <param name="entryValue">The entry value as string</param>
		static public void AddEntry(MITEBEX_LocalCurrent localCurrent, string keySubPath, string entryName, string entryValue) {
			switch (localCurrent) {
				case MITEBEX_LocalCurrent.LocalMachine:
					AddLocalMachineEntry(keySubPath, entryName, entryValue);
					break;
				case MITEBEX_LocalCurrent.CurrentUser:
					AddCurrentUserEntry(keySubPath, entryName, entryValue);
					break;
				default: throw new MITEBEX_ArgumentException(616, "Unsupported root:" + localCurrent.ToString());
			}
		}

		/// <summary> Adding an entry in current user </summary>
		/// <param name="keySubPath">The Key subpath</param>
		/// <param name="entryName">The entry name </param>
		/// <param name="entryValue">The entry value</param>
		static public void AddCurrentUserEntry(String keySubPath, String entryName, String entryValue) {
			// OpenSubKey returns null when the key is absent. CreateSubKey then creates it, with
			// any missing parent keys, and returns it open for writing.
			RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(keySubPath, true);
			if (currentUserKey == null) {
				currentUserKey = Registry.CurrentUser.CreateSubKey(keySubPath);
			}
			// A string argument is stored as REG_SZ and replaces any existing value of the same
			// name, so repeating the call leaves the same result. A null entryName writes the
			// key's default value.
			currentUserKey.SetValue(entryName, entryValue);
			currentUserKey.Close();
		}

		/// <summary> Adding an entry in local machine </summary>
		/// <param name="keySubPath">The Key subpath</param>
		/// <param name="entryName">The entry name </param>
		/// <param name="entryValue">The entry value</param>
		static public void AddLocalMachineEntry(String keySubPath, String entryName, String entryValue) {
			// Writing under HKEY_LOCAL_MACHINE generally needs administrative rights. When access
			// is denied, the open or create throws instead of returning null.
			RegistryKey localMachineKey = Registry.LocalMachine.OpenSubKey(keySubPath, true);
			if (localMachineKey == null) {
				localMachineKey = Registry.LocalMachine.CreateSubKey(keySubPath);
			}
			localMachineKey.SetValue(entryName, entryValue);
			localMachineKey.Close();
		}

		/// <summary> Adding an entry in the Run subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		/// <param name="entryValue">The entry value as string</param>
		static public void AddStartupEntry_Run(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			// The path becomes "SOFTWARE\Microsoft\Windows\CurrentVersion\Run" under the chosen
			// hive, and Windows starts every value in this key at each logon.
			AddEntry(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.Run.ToString()), EntryName, entryValue);
		}

		/// <summary> Adding an entry in the RunOnce subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		/// <param name="entryValue">The entry value as string</param>
		static public void AddStartupEntry_RunOnce(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			// Under "...\RunOnce", Windows deletes each value before running it, so the command
			// starts only at the next logon.
			AddEntry(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.RunOnce.ToString()), EntryName, entryValue);
		}

		/// <summary> Adding an entry in the RunOnceEx subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		/// <param name="entryValue">The entry value as string</param>
		static public void AddStartupEntry_RunOnceEx(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			// RunOnceEx runs only the values of its numbered section subkeys, so the value goes
			// into section "0001".
			AddEntry(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.RunOnceEx.ToString(), "0001"), EntryName, entryValue);
		}

		/// <summary> Adding an entry in the Run subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void AddStartupEntry_Run(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			// The value name is the assembly simple name and the data is its file path. There is
			// one entry per simple name per hive, and a second assembly with the same simple name
			// overwrites it.
			AddStartupEntry_Run(localCurrent, a.GetName().Name, a.Location);
		}

		/// <summary> Adding an entry in the RunOnce subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void AddStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			AddStartupEntry_RunOnce(localCurrent, a.GetName().Name, a.Location);
		}

		/// <summary> Adding an entry in the RunOnceEx subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void AddStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			AddStartupEntry_RunOnceEx(localCurrent, a.GetName().Name, a.Location);
		}

		/// <summary> Adding a machine startup entry in the Run subkey </summary>
		/// <param name="a">The assembly</param>
		static public void AddLocalMachineStartupEntry_Run(Assembly a) {
			AddStartupEntry_Run(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Adding a machine startup entry in the RunOnce subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void AddLocalMachineStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			AddStartupEntry_RunOnce(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Adding a machine startup entry in the RunOnceEx subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void AddLocalMachineStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			AddStartupEntry_RunOnceEx(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Adding a current user startup entry in the Run subkey </summary>
		/// <param name="a">The assembly</param>
		static public void AddCurrentUserStartupEntry_Run(Assembly a) {
			AddStartupEntry_Run(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}

		/// <summary> Adding a current user startup entry in the RunOnce subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void AddCurrentUserStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			AddStartupEntry_RunOnce(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}

		/// <summary> Adding a current user startup entry in the RunOnceEx subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void AddCurrentUserStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			AddStartupEntry_RunOnceEx(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}

		/// <summary> Removing a registry entry </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="keySubPath">The key subpath as string</param>
		/// <param name="entryName">The entry name as string</param>
		static public void RemoveEntry(MITEBEX_LocalCurrent localCurrent, string keySubPath, string entryName) {
			switch (localCurrent) {
				case MITEBEX_LocalCurrent.LocalMachine:
					RemoveLocalMachineEntry(keySubPath, entryName);
					break;
				case MITEBEX_LocalCurrent.CurrentUser:
					RemoveCurrentUserEntry(keySubPath, entryName);
					break;
				default: throw new MITEBEX_ArgumentException(617, "Unsupported root:" + localCurrent.ToString());
			}
		}

		/// <summary> Removing a registry entry in current user </summary>
		/// <param name="keySubPath">The Key subpath</param>
		/// <param name="entryName">The entry name </param>
		static public void RemoveCurrentUserEntry(String keySubPath, String entryName) {
			// A missing key counts as nothing to remove, so the method returns silently.
			RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(keySubPath, true);
			if (currentUserKey == null) {
				return;
			}
			// DeleteValue(name) throws ArgumentException when the value does not exist, so a
			// missing value, unlike a missing key, reaches the caller as an exception.
			currentUserKey.DeleteValue(entryName);
			currentUserKey.Close();
		}

		/// <summary> Removing a registry entry in local machine </summary>
		/// <param name="keySubPath">The Key subpath</param>
		/// <param name="entryName">The entry name </param>
		static public void RemoveLocalMachineEntry(String keySubPath, String entryName) {
			RegistryKey localMachineKey = Registry.LocalMachine.OpenSubKey(keySubPath, true);
			if (localMachineKey == null) {
				return;
			}
			localMachineKey.DeleteValue(entryName);
			localMachineKey.Close();
		}

		/// <summary> Removing an entry in the Run subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		/// <param name="entryValue">The entry value as string</param>
		static public void RemoveStartupEntry_Run(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			RemoveEntry(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.Run.ToString()), EntryName);
		}

		/// <summary> Removing an entry in the RunOnce subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		/// <param name="entryValue">The entry value as string</param>
		static public void RemoveStartupEntry_RunOnce(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			RemoveEntry(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.RunOnce.ToString()), EntryName);
		}

		/// <summary> Removing an entry in the RunOnceEx subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		/// <param name="entryValue">The entry value as string</param>
		static public void RemoveStartupEntry_RunOnceEx(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			RemoveEntry(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.RunOnceEx.ToString()), EntryName);
		}
		/// <summary> Removing an entry in the Run subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void RemoveStartupEntry_Run(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			// Removes by the assembly simple name, which is the same value name that
			// AddStartupEntry_Run(localCurrent, a) wrote.
			RemoveStartupEntry_Run(localCurrent, a.GetName().Name, a.Location);
		}

		/// <summary> Removing an entry in the RunOnce subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void RemoveStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			RemoveStartupEntry_RunOnce(localCurrent, a.GetName().Name, a.Location);
		}

		/// <summary> Removing an entry in the RunOnceEx subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void RemoveStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			RemoveStartupEntry_RunOnceEx(localCurrent, a.GetName().Name, a.Location);
		}

		/// <summary> Removing a startup entry in the Run subkey at the entire machine level </summary>
		/// <param name="a">The assembly</param>
		static public void RemoveLocalMachineStartupEntry_Run(Assembly a) {
			RemoveStartupEntry_Run(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Removing a startup entry in the RunOnce subkey at the entire machine level </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void RemoveLocalMachineStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			RemoveStartupEntry_RunOnce(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Removing a startup entry in the RunOnceEx subkey at the entire machine level </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void RemoveLocalMachineStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			RemoveStartupEntry_RunOnceEx(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Removing a startup entry in the Run subkey at the user level </summary> 
		/// <param name="a">The assembly</param>
		static public void RemoveCurrentUserStartupEntry_Run(Assembly a) {
			RemoveStartupEntry_Run(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}

		/// <summary> Removing a startup entry in the RunOnce subkey at the user level </summary> 
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void RemoveCurrentUserStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			RemoveStartupEntry_RunOnce(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}

		/// <summary> Removing a startup entry in the RunOnceEx subkey at the user level </summary> 
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public void RemoveCurrentUserStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			RemoveStartupEntry_RunOnceEx(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}

		/// <summary> Getting an entry value </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="keySubPath">The key subpath as string</param>
		/// <param name="entryName">The entry name as string</param>
		static public object GetEntryValue(MITEBEX_LocalCurrent localCurrent, string keySubPath, string entryName) {
			// Returns null both when the key and when the value is missing, so a null result
			// cannot tell the two cases apart.
			switch (localCurrent) {
				case MITEBEX_LocalCurrent.LocalMachine:
					return GetLocalMachineEntryValue(keySubPath, entryName);
				case MITEBEX_LocalCurrent.CurrentUser:
					return GetCurrentUserEntryValue(keySubPath, entryName);
				default: throw new MITEBEX_ArgumentException(618, "Unsupported root:" + localCurrent.ToString());
			}
		}

		/// <summary> Getting an entry value in current user </summary>
		/// <param name="keySubPath">The Key subpath</param>
		/// <param name="entryName">The entry name </param>
		static public object GetCurrentUserEntryValue(String keySubPath, String entryName) {
			RegistryKey currentUserKey = Registry.CurrentUser.OpenSubKey(keySubPath, true);
			if (currentUserKey == null) {
				return null;
			}
			// GetValue returns a string for REG_SZ, an int for REG_DWORD, a string[] for
			// REG_MULTI_SZ and a byte[] for REG_BINARY. Expandable strings come back with
			// environment variables already expanded.
			object entryValue = currentUserKey.GetValue(entryName);
			return entryValue;
		}


		/// <summary> Getting an entry value in local machine </summary>
		/// <param name="keySubPath">The Key subpath</param>
		/// <param name="entryName">The entry name </param>
		static public object GetLocalMachineEntryValue(String keySubPath, String entryName) {
			RegistryKey localMachineKey = Registry.LocalMachine.OpenSubKey(keySubPath, false);
			if (localMachineKey == null) {
				return null;
			}
			// Follows the same return rules as GetCurrentUserEntryValue.
			object entryValue = localMachineKey.GetValue(entryName);
			return entryValue;
		}

		/// <summary> Getting an entry in the Run subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		static public object GetStartupEntry_Run(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			// Returns the command line stored under EntryName, or null when the key or the value
			// is absent.
			return GetEntryValue(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.Run.ToString()), EntryName);
		}

		/// <summary> Getting an entry in the RunOnce subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		static public object GetStartupEntry_RunOnce(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			return GetEntryValue(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.RunOnce.ToString()), EntryName);
		}

		/// <summary> Getting an entry in the RunOnceEx subkey </summary>
		/// <param name="LocalCurrent">Local Machine or Current User</param>
		/// <param name="EntryName">The entry name as string</param>
		static public object GetStartupEntry_RunOnceEx(MITEBEX_LocalCurrent LocalCurrent, String EntryName, String entryValue) {
			return GetEntryValue(LocalCurrent, Path.Combine(windowsCurrentVersionPath, MITEBEX_StartupMode.RunOnceEx.ToString()), EntryName);
		}

		/// <summary> Getting an entry in the Run subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public object GetStartupEntry_Run(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			// The stored path can differ from a.Location if the entry was written from another
			// install location.
			return GetStartupEntry_Run(localCurrent, a.GetName().Name, a.Location);
		}

		/// <summary> Getting an entry in the RunOnce subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public object GetStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			return GetStartupEntry_RunOnce(localCurrent, a.GetName().Name, a.Location);
		}

		/// <summary> Getting an entry in the RunOnceEx subkey </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public object GetStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			return GetStartupEntry_RunOnceEx(localCurrent, a.GetName().Name, a.Location);
		}


		/// <summary> Getting an entry in the Run subkey at the entire machine level </summary>
		/// <param name="a">The assembly</param>
		static public object GetLocalMachineStartupEntry_Run(Assembly a) {
			return GetStartupEntry_Run(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Getting an entry in the RunOnce subkey at the entire machine level </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public object GetLocalMachineStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			return GetStartupEntry_RunOnce(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Getting an entry in the RunOnceEx subkey at the entire machine level </summary>
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public object GetLocalMachineStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			return GetStartupEntry_RunOnceEx(MITEBEX_LocalCurrent.LocalMachine, a.GetName().Name, a.Location);
		}

		/// <summary> Getting an entry in the Run subkey at the user level </summary> 
		/// <param name="a">The assembly</param>
		static public object GetCurrentUserStartupEntry_Run(Assembly a) {
			return GetStartupEntry_Run(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}

		/// <summary> Getting an entry in the RunOnce subkey at the user level </summary> 
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public object GetCurrentUserStartupEntry_RunOnce(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			return GetStartupEntry_RunOnce(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}

		/// <summary> Getting an entry in the RunOnceEx subkey at the user level </summary> 
		/// <param name="localCurrent">Local Machine or Current User</param>
		/// <param name="a">The assembly</param>
		static public object GetCurrentUserStartupEntry_RunOnceEx(MITEBEX_LocalCurrent localCurrent, Assembly a) {
			return GetStartupEntry_RunOnceEx(MITEBEX_LocalCurrent.CurrentUser, a.GetName().Name, a.Location);
		}
	}
}
