/*
 * Saves the current user's registry tree under Key and the contents of the shared downloads folder
 * when it is made, and puts both back when it is disposed. The constructor walks the registry tree
 * recursively, recording each key path and each value with its kind. It also copies the downloads
 * folder into a random temporary folder. Dispose deletes the tree, recreates the keys, writes the
 * values back, then empties the downloads folder and copies the saved contents into it. Make it
 * before the code under test changes anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Due.Utils;
using Microsoft.Win32;

namespace Program.Tests
{
    /// <summary>
    /// What the jobs change on the machine: the registry tree HKCU\Software\SELVARIO and the downloads
    /// folder (/usr/share/selvaRio). Saved when made, put back as it was when disposed.
    /// </summary>
    internal sealed class MachineState : IDisposable
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER; every saved path starts with it.
        /// </summary>
        private const string Key = @"Software\SELVARIO";
        private static readonly string Downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "selvaRio");
        /// <summary>
        /// Key paths in the order Save meets them, with each parent before its children, so
        /// recreating them in order never needs a missing parent.
        /// </summary>
        private readonly List<string> _keys = new List<string>();
        /// <summary>
        /// Path, value name, value and kind; the kind is kept so SetValue writes back the same
        /// registry type rather than one inferred from the object.
        /// </summary>
        private readonly List<Tuple<string, string, object, RegistryValueKind>> _values = new List<Tuple<string, string, object, RegistryValueKind>>();
        /// <summary>
        /// Gets its contents only when the downloads folder existed at construction.
        /// </summary>
        private readonly string _downloads = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public MachineState()
        {
            // OpenSubKey gives null when the tree is absent; nothing is saved then, so Dispose
            // leaves no tree at all.
            using (var key = Registry.CurrentUser.OpenSubKey(Key)) if (key != null) Save(key, Key);
            if (Directory.Exists(Downloads)) Due_FileSystemUtils.CopyDirectoryContent(Downloads, _downloads, true);
        }

        private void Save(RegistryKey key, string path)
        {
            _keys.Add(path);
            foreach (var name in key.GetValueNames()) _values.Add(Tuple.Create(path, name, key.GetValue(name), key.GetValueKind(name)));
            // Child paths are joined with a backslash, e.g. Software\SELVARIO plus DUE gives
            // Software\SELVARIO\DUE, which CreateSubKey later accepts as a nested path.
            foreach (var name in key.GetSubKeyNames()) using (var sub = key.OpenSubKey(name)) Save(sub, path + "\\" + name);
        }

        public void Dispose()
        {
            // The false argument keeps this from throwing when the tree was never created.
            Registry.CurrentUser.DeleteSubKeyTree(Key, false);
            // Recreates keys that held no values too, which the value loop alone would not bring
            // back.
            foreach (var path in _keys) Registry.CurrentUser.CreateSubKey(path).Close();
            foreach (var v in _values) using (var key = Registry.CurrentUser.CreateSubKey(v.Item1)) { key.SetValue(v.Item2, v.Item3, v.Item4); key.Flush(); }
            if (!Directory.Exists(Downloads)) return;
            // Files and subfolders are removed one by one, so the folder itself stays in place for
            // the copy below.
            foreach (var file in Directory.GetFiles(Downloads)) File.Delete(file);
            foreach (var dir in Directory.GetDirectories(Downloads)) Directory.Delete(dir, true);
            // When the folder did not exist at construction, nothing was saved and it is left
            // empty.
            if (Directory.Exists(_downloads)) { Due_FileSystemUtils.CopyDirectoryContent(_downloads, Downloads, true); Directory.Delete(_downloads, true); }
        }
    }
}
