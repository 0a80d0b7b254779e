// Stand-in for the Windows setups that the install steps start: the product update setup
// (/S /SILENTCODE=253 /PRODUCT=X [/COMPANY=C]), the SQL Server setup (/ACTION=Install|Update),
// the prerequisites (no arguments) and the full product setup (/SOFTWARE=X /VERSIONE=V).
// It does their visible work and nothing else:
//  - install folder: /D=PATH (the NSIS convention) or /INSTALLDIR=PATH, else the registry value
//    HKCU\Software\SELVARIO\DUE\NSIS\Install_Directory (Mono keeps HKCU under ~/.mono/registry);
//    the full setup, when neither names one, uses $SETUP_STUB_INSTALL_DIR or ~/SELVARIO/<SOFTWARE>
//    and writes Install_Directory, as the real setup does. /COMPANY=C installs into <folder>/C.
//  - copies its payload, the folder "<name>.payload" (else "payload") beside the exe, where
//    <name> is the exe's file name up to its first dot, into the install folder (overwriting);
//  - appends one line with its arguments to $SETUP_STUB_LOG, else to setup-stand-in.log beside
//    the install folder (beside the exe when there is no install folder); exits 0.
using System;
using System.IO;
using Microsoft.Win32;

namespace SetupStandIn
{
    internal static class Program
    {
        private const string NsisKey = @"HKEY_CURRENT_USER\Software\SELVARIO\DUE\NSIS";

        private static int Main(string[] args)
        {
            string exe = Path.GetFullPath(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string exeDir = Path.GetDirectoryName(exe);
            string installDir = Arg(args, "D") ?? Arg(args, "INSTALLDIR") ?? Registry.GetValue(NsisKey, "Install_Directory", null) as string;
            string software = Arg(args, "SOFTWARE");
            if (string.IsNullOrEmpty(installDir) && software != null)
            {
                installDir = Environment.GetEnvironmentVariable("SETUP_STUB_INSTALL_DIR");
                if (string.IsNullOrEmpty(installDir))
                    installDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SELVARIO", software);
            }
            if (software != null && !string.IsNullOrEmpty(installDir))
                Registry.SetValue(NsisKey, "Install_Directory", installDir);

            string target = installDir;
            string company = Arg(args, "COMPANY");
            if (!string.IsNullOrEmpty(target) && !string.IsNullOrEmpty(company))
                target = Path.Combine(target, company);

            string name = Path.GetFileName(exe);
            string payload = Path.Combine(exeDir, name.Split('.')[0] + ".payload");
            if (!Directory.Exists(payload))
                payload = Path.Combine(exeDir, "payload");
            int copied = 0;
            if (!string.IsNullOrEmpty(target) && Directory.Exists(payload))
                copied = Copy(payload, target);

            string log = Environment.GetEnvironmentVariable("SETUP_STUB_LOG");
            if (string.IsNullOrEmpty(log))
                log = Path.Combine(string.IsNullOrEmpty(installDir) ? exeDir
                        : (Path.GetDirectoryName(Path.GetFullPath(installDir).TrimEnd('/', '\\')) ?? exeDir), "setup-stand-in.log");
            string line = string.Format("{0:s} {1} args=[{2}] target={3} copied={4}",
                DateTime.Now, name, string.Join(" ", args), target ?? "(none)", copied);
            File.AppendAllText(log, line + Environment.NewLine);
            Console.WriteLine(line);
            return 0;
        }

        // Value of /KEY=VALUE (case-insensitive key); /D= takes the rest of the line, as in NSIS.
        private static string Arg(string[] args, string key)
        {
            string prefix = "/" + key + "=";
            for (int i = 0; i < args.Length; i++)
                if (args[i].StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return key == "D" ? string.Join(" ", args, i, args.Length - i).Substring(prefix.Length)
                                      : args[i].Substring(prefix.Length);
            return null;
        }

        private static int Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            int n = 0;
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
                n++;
            }
            foreach (string dir in Directory.GetDirectories(from))
                n += Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            return n;
        }
    }
}
