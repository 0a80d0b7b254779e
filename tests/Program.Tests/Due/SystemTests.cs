/*
 * Tests Due system helpers against real temp folders and processes. It covers product discovery
 * from an install folder, naming and installing demos, file search, copy and emptying, shortcuts,
 * finding and killing processes, the wait form, and running code on an STA thread. Each fact
 * builds its own randomly named folder under the temp path through NewDir, so facts share no
 * files. The class runs in the process-wide collection, and the demo fact registers a software
 * info manager in Due_ManagersPool, removing it again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Due.ApplicationInfo;
using Due.DemoManagement;
using Due.Sys;
using Due.Utils;
using Due.Windows.Forms;
using Xunit;

namespace Program.Tests.Due
{
    /// <summary>Installed product, demos, files, shortcuts, processes, wait form.</summary>
    [Collection("Due process-wide state")]
    public class SystemTests
    {
        private static DirectoryInfo NewDir()
        {
            // GetRandomFileName gives a new name on each call, so every folder starts empty.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }

        [Fact]
        public void InstalledProductIsDiscovered()
        {
            var install = NewDir();
            // Any file with version info will do; the xUnit assembly is copied in as due.exe so
            // its version can be read back.
            var source = typeof(Xunit.Assert).Assembly.Location;
            File.Copy(source, Path.Combine(install.FullName, "due.exe"));
            // The path ends with a separator, yet ProductExecutableFolderPath is expected without
            // it.
            var info = new AutoDiscoveringSoftwareInfoManager("R", install.FullName + Path.DirectorySeparatorChar);
            Assert.True(info.IsInstalled);
            Assert.Equal(install.FullName, info.ProductExecutableFolderPath);
            Assert.Equal(-1, info.ApplicationId); // no licence database: unlicensed
            var v = FileVersionInfo.GetVersionInfo(source);
            // The expected string is major.minor.build.private, taken from the source file's
            // version info.
            Assert.Equal(string.Format("{0}.{1}.{2}.{3}", v.FileMajorPart, v.FileMinorPart, v.FileBuildPart, v.FilePrivatePart), info.GetProductVersion());

            // A folder without due.exe is not an installation.
            Assert.False(new AutoDiscoveringSoftwareInfoManager("R", NewDir().FullName).IsInstalled);
            Assert.Equal("Due", new Due_SpecificSoftwareInfoManager(1, "selvario", "DUE", "Due").PublicName);
        }

        [Fact] // the demo list itself is served in WebServices/WebServiceClientsTests
        public void DemoIsNamedFromItsPackageAndFoundInstalled()
        {
            var demo = new Demo(new DemoInstallationPackage(1, "Demo_Bar.zip", 10));
            // Trace: package Demo_Bar.zip loses its extension and its underscore becomes a space,
            // giving Demo Bar.
            Assert.Equal("Demo Bar", demo.Name);
            Assert.Equal(1, demo.ProductId);
            // A package path with no file name is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => new DemoInstallationPackage(1, "/nope"));

            var install = NewDir();
            File.WriteAllText(Path.Combine(install.FullName, "due.exe"), "");
            // The manager goes into the process-wide pool with Overwrite; demo.IsInstalled is
            // expected to consult it, and the finally removes it so later facts do not see this
            // folder.
            var info = Due_ManagersPool.AddManager(new AutoDiscoveringSoftwareInfoManager("R", install.FullName), Due_ManagersPoolBehaviourOnInsert.Overwrite);
            try
            {
                Assert.False(demo.IsInstalled());
                // The demo counts as installed once a Demo_Bar folder, named after its package,
                // exists in the install folder.
                Directory.CreateDirectory(Path.Combine(install.FullName, "Demo_Bar"));
                Assert.True(demo.IsInstalled());
            }
            finally { Due_ManagersPool.RemoveManager(info); }
        }

        [Fact]
        public void FilesAreSearchedCopiedAndEmptied()
        {
            var a = NewDir();
            var b = NewDir();
            File.WriteAllText(Path.Combine(b.FullName, "x.txt"), "x");
            File.WriteAllText(Path.Combine(b.FullName, "skip.log"), "l");
            Directory.CreateDirectory(Path.Combine(b.FullName, "sub"));
            File.WriteAllText(Path.Combine(b.FullName, "sub", "y.txt"), "y");
            // Folders are searched in the order given; a is empty, so x.txt is found in b, and a
            // name in neither gives null.
            Assert.Equal(Path.Combine(b.FullName, "x.txt"), Due_FileSystemUtils.SearchFile("x.txt", a.FullName, b.FullName));
            Assert.Null(Due_FileSystemUtils.SearchFile("z.txt", a.FullName, b.FullName));

            // Copies recursively and skips extensions in the list, so sub/y.txt arrives but
            // skip.log does not.
            Due_FileSystemUtils.CopyDirectoryContent(b.FullName, a.FullName, new List<string> { ".log" });
            Assert.Equal("y", File.ReadAllText(Path.Combine(a.FullName, "sub", "y.txt")));
            Assert.False(File.Exists(Path.Combine(a.FullName, "skip.log")));
            Assert.Equal(new byte[] { (byte)'x' }, Due_FileSystemUtils.ReadFully(Path.Combine(a.FullName, "x.txt")));

            // A .svn folder is added so the emptying can be checked to leave it in place while
            // everything else goes.
            Directory.CreateDirectory(Path.Combine(a.FullName, ".svn"));
            Due_FileSystemUtils.EmptyFolder(a);
            Assert.Equal(new[] { ".svn" }, a.GetFileSystemInfos().Select(f => f.Name));
            // SafeDeleteFile returns true once the file is gone.
            Assert.True(Due_FileSystemUtils.SafeDeleteFile(Path.Combine(b.FullName, "x.txt")));
            Assert.False(File.Exists(Path.Combine(b.FullName, "x.txt")));
        }

        [Fact] // through the Shell32/WSH interop stand-in
        public void ShortcutIsCreatedAndRetargeted()
        {
            var dir = NewDir();
            // The shortcut is named T plus the .lnk extension and points at the old path.
            Due_FileSystemUtils.CreateApplicationShortcut("T", dir.FullName, "/opt/old/app.exe");
            Assert.True(Due_FileSystemUtils.ExistShortcut("T.lnk", dir.FullName));
            // The match list is in upper case, yet the lower-case target is still replaced; false
            // is passed as it stands.
            Due_FileSystemUtils.ChangeTargetToAllShortcutTargeting(dir.FullName, false, new List<string> { "/OPT/OLD/APP.EXE" }, "/opt/new/app.exe");
            // The target is read back through the WSH interface directly to confirm the write.
            Assert.Equal("/opt/new/app.exe", ((IWshRuntimeLibrary.IWshShortcut)new IWshRuntimeLibrary.WshShellClass().CreateShortcut(Path.Combine(dir.FullName, "T.lnk"))).TargetPath);
            Due_FileSystemUtils.DeleteShortcut("T.lnk", dir.FullName);
            Assert.False(Due_FileSystemUtils.ExistShortcut("T.lnk", dir.FullName));
        }

        [Fact]
        public void ProcessesAreFoundAndKilled()
        {
            var self = Process.GetCurrentProcess();
            Assert.True(Due_ProcessUtils.IsRunning(self.ProcessName));

            // A random suffix gives a process name that nothing else uses, so the checks below see
            // only the child.
            var name = "duez" + new Random().Next(100000, 999999);
            var exe = Path.Combine(NewDir().FullName, name);
            // The child is a copy of sleep under that name, made executable and run for 60
            // seconds.
            File.Copy("/bin/sleep", exe);
            Process.Start(new ProcessStartInfo("chmod", "+x \"" + exe + "\"") { UseShellExecute = false }).WaitForExit();
            var child = Process.Start(new ProcessStartInfo(exe, "60") { UseShellExecute = false });
            try
            {
                // Polls up to 50 times at 100 ms, about 5 s, until the child shows up by name.
                for (int i = 0; i < 50 && !Due_ProcessUtils.IsRunning(name); i++) Thread.Sleep(100);
                Assert.True(Due_ProcessUtils.IsRunning(name));
                // Passing the child's own id excludes it; with no other process of that name, the
                // answer is false.
                Assert.False(Due_ProcessUtils.IsRunning(name, child.Id));
                // The returned ids are the processes killed; only the child should match.
                Assert.Equal(new[] { child.Id }, Due_ProcessUtils.KillProcessesByName(true, name));
                Assert.True(child.WaitForExit(5000));
            }
            finally { if (!child.HasExited) child.Kill(); }
        }

        [Fact]
        public void WaitFormShowsAndClosesAndCodeRunsAsSta()
        {
            // The form is expected to appear asynchronously, so the loop polls OpenForms up to 100
            // times at 100 ms intervals.
            Due_WaitForm.ShowSplashScreen();
            Form form = null;
            for (int i = 0; i < 100 && form == null; i++)
            {
                Thread.Sleep(100);
                form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is Due_WaitForm);
            }
            Assert.NotNull(form);
            Assert.Equal("Elaborazione in corso, attendere prego...", form.Text);
            Due_WaitForm.CloseForm();
            // After CloseForm the form is either disposed or hidden.
            Assert.True(form.IsDisposed || !form.Visible);

            var done = new AutoResetEvent(false);
            var apartment = ApartmentState.Unknown;
            // The action is expected to run on an STA thread and set done afterwards; the wait
            // below bounds this to 5 s.
            Due_ThreadExecutor.RunCodeAsSTA(done, () => apartment = Thread.CurrentThread.GetApartmentState());
            Assert.True(done.WaitOne(5000));
            Assert.Equal(ApartmentState.STA, apartment);
        }
    }
}
