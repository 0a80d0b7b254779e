// A stand-in for the COM interop IWshRuntimeLibrary (Windows Script Host): a shortcut is a small
// text file of Key=Value lines that this library writes and reads back.
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string Arguments { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShortcut : IWshShortcut
    {
        public WshShortcut(string fullName)
        {
            FullName = fullName;
            // A missing file leaves all properties null here; Windows Script Host gives empty
            // strings for a new shortcut.
            if (!File.Exists(fullName)) { return; }
            var v = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(fullName))
            {
                int i = line.IndexOf('=');
                if (i > 0) { v[line.Substring(0, i)] = line.Substring(i + 1); }
            }
            string s;
            TargetPath = v.TryGetValue("TargetPath", out s) ? s : "";
            Arguments = v.TryGetValue("Arguments", out s) ? s : "";
            Description = v.TryGetValue("Description", out s) ? s : "";
            IconLocation = v.TryGetValue("IconLocation", out s) ? s : "";
        }
        public string FullName { get; private set; }
        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public string Description { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            File.WriteAllLines(FullName, new[] { "TargetPath=" + TargetPath, "Arguments=" + Arguments,
                "Description=" + Description, "IconLocation=" + IconLocation });
        }
    }

    public class WshShellClass
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }
}
