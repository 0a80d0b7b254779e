// A stand-in for the COM interop Shell32 (Shell.Application): folders are real directories, and a
// link is a .lnk file in the format that IWshRuntimeLibrary.WshShortcut writes and reads.
using System.Collections;
using System.IO;
using System.Linq;
using IWshRuntimeLibrary;

namespace Shell32
{
    public class Shell
    {
        public Folder NameSpace(object vDir)
        {
            // Only a path string works here; Shell.NameSpace also takes special-folder numbers,
            // which give null in this stub.
            string path = vDir as string;
            return Directory.Exists(path) ? new Folder(path) : null;
        }
    }

    public class Folder
    {
        public Folder(string path) { Self = path; }
        public string Self { get; private set; }
        public FolderItems Items() { return new FolderItems(this); }
        public override string ToString() { return System.IO.Path.GetFileName(Self); }
    }

    public class FolderItems : IEnumerable
    {
        private readonly Folder _folder;
        public FolderItems(Folder folder) { _folder = folder; }
        public IEnumerator GetEnumerator()
        {
            return Directory.GetFileSystemEntries(_folder.Self).Select(p => new FolderItem(_folder, p)).GetEnumerator();
        }
    }

    public class FolderItem
    {
        public FolderItem(Folder parent, string path) { Parent = parent; Path = path; }
        public object Parent { get; private set; }
        public string Path { get; private set; }
        public bool IsLink { get { return System.IO.File.Exists(Path) && Path.EndsWith(".lnk", System.StringComparison.OrdinalIgnoreCase); } }
        public string Name { get { return IsLink ? System.IO.Path.GetFileNameWithoutExtension(Path) : System.IO.Path.GetFileName(Path); } }
        public object GetLink { get { return IsLink ? new ShellLinkObject(Path) : null; } }
    }

    public class ShellLinkObject
    {
        private readonly WshShortcut _shortcut;
        public ShellLinkObject(string linkPath) { _shortcut = new WshShortcut(linkPath); }
        public string Path { get { return _shortcut.TargetPath; } set { _shortcut.TargetPath = value; } }
        public void Save() { _shortcut.Save(); }
    }
}
