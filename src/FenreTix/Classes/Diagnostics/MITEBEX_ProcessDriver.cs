namespace FenreTix.Classes.Diagnostics
{
    using System;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Runtime.InteropServices;
    using FenreTix.Classes.GenericInterfaces;
    using FenreTix.Classes.Reflection;
    using FenreTix.Classes.Utils;
    using FenreTix.Classes.Xml;
    using log4net;

    /// <summary>
    /// Wraps one ProcessStartInfo and at most one started Process. Start replaces the process
    /// reference each time, so the properties always describe the most recently started process.
    /// </summary>
    [ComVisible(true)]
    public sealed class MITEBEX_ProcessDriver : MITEBEX_XmlSerializableDeserializable, MITEBEX_IResettable, MITEBEX_IHasName, MITEBEX_IHasName<string>, MITEBEX_IHasName_Get<string>, MITEBEX_IHasDescription, MITEBEX_IHasDescription<string>
    {
        #region Low-level properties

        private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_ProcessDriver));

        private const string nameTagName = "name";
        private const string descriptionTagName = "description";

        private const string argumentsTagName = "arguments";
        private const string createNoWindowTagName = "createNoWindow";
        private const string domainTagName = "domain";
        private const string errorDialogTagName = "errorDialog";
        private const string fileNameTagName = "fileName";
        private const string loadUserProfileTagName = "loadUserProfile";
        private const string redirectStandardErrorTagName = "redirectStandardError";
        private const string redirectStandardInputTagName = "redirectStandardInput";
        private const string redirectStandardOutputTagName = "redirectStandardOutput";
        private const string standardErrorEncodingTagName = "standardErrorEncoding";
        private const string standardOutputEncodingTagName = "standardOutputEncoding";
        private const string userNameTagName = "userName";
        private const string passwordTagName = "password";
        private const string useShellExecuteTagName = "useShellExecute";
        private const string verbTagName = "verb";
        private const string windowStyleTagName = "windowStyle";
        private const string workingDirectoryTagName = "workingDirectory";

        /// <summary>
        /// Shared message for every live-process property used before Start, or after Reset has
        /// dropped the process. Each property throws it with its own number, 831 to 885, so the
        /// exact member can be found from the error.
        /// </summary>
        private const string noCurrentProcessCreatedExceptionMessage = "Cannot invoke this property without a valid running process !";
        #endregion

        #region Members
        private string _name = string.Empty;
        private string _description = string.Empty;
        private ProcessStartInfo _pSInfo;
        private Process _currentProcess;
        #endregion

        /// <summary>
        /// Selects which ProcessStartInfo fields CopyProcessProperties transfers. Each member is a
        /// distinct power of two so that members can be combined with bitwise OR.
        /// </summary>
        [Flags]
        public enum ProcessCopyTemplate
        {
            Arguments = 0x0001,
            CreateNoWindow = 0x0002,
            Domain = 0x0004,
            ErrorDialog = 0x0008,
            FileName = 0x0010,
            LoadUserProfile = 0x0020,
            RedirectStandardError = 0x0040,
            RedirectStandardInput = 0x0080,
            RedirectStandardOutput = 0x0100,
            StandardErrorEncoding = 0x0200,
            StandardOutputEncoding = 0x0400,
            UserName = 0x0800,
            Password = 0x1000,
            UseShellExecute = 0x2000,
            Verb = 0x4000,
            WindowStyle = 0x8000,
            /// <summary>
            /// This is the seventeenth bit. Adding a new member needs the next power of two,
            /// 0x20000, plus a matching branch in CopyProcessProperties and an entry in
            /// ProcessCopyTemplate_Full.
            /// </summary>
            WorkingDirectory = 0x10000
        }

        /// <summary>
        /// Decides whether Setup shares the caller's ProcessStartInfo or copies its fields into a
        /// private one.
        /// </summary>
        public enum SetupBehaviour
        {
            ReplaceInnerReference = 0x00,
            CopyAllPropertiesToInnerReference = 0x01
        }

        /// <summary>
        /// Combines all seventeen bits, 0x1FFFF in total (0x10000 + 0xFFFF). This is the template
        /// the copy-based Setup uses.
        /// </summary>
        public static readonly ProcessCopyTemplate ProcessCopyTemplate_Full = ProcessCopyTemplate.Arguments |
                                                                              ProcessCopyTemplate.CreateNoWindow |
                                                                              ProcessCopyTemplate.Domain |
                                                                              ProcessCopyTemplate.ErrorDialog |
                                                                              ProcessCopyTemplate.FileName |
                                                                              ProcessCopyTemplate.LoadUserProfile |
                                                                              ProcessCopyTemplate.RedirectStandardError |
                                                                              ProcessCopyTemplate.RedirectStandardInput |
                                                                              ProcessCopyTemplate.RedirectStandardOutput |
                                                                              ProcessCopyTemplate.StandardErrorEncoding |
                                                                              ProcessCopyTemplate.StandardOutputEncoding |
                                                                              ProcessCopyTemplate.UserName |
                                                                              ProcessCopyTemplate.Password |
                                                                              ProcessCopyTemplate.UseShellExecute |
                                                                              ProcessCopyTemplate.Verb |
                                                                              ProcessCopyTemplate.WindowStyle |
                                                                              ProcessCopyTemplate.WorkingDirectory;

        /// <summary>
        /// Arguments, Domain and FileName give 0x0001 + 0x0004 + 0x0010 = 0x0015. It is not used
        /// anywhere in this class.
        /// </summary>
        public static readonly ProcessCopyTemplate ProcessCopyTemplate_Basic = ProcessCopyTemplate.Arguments |
                                                                              ProcessCopyTemplate.Domain |
                                                                              ProcessCopyTemplate.FileName;

        /// <summary>
        /// The constructor goes through Reset, so a new driver already holds a non-null
        /// ProcessStartInfo. The file-name Setup overloads and the XML loader rely on that.
        /// </summary>
        public MITEBEX_ProcessDriver()
        {
            Reset();
        }

        
        /// <summary>
        /// Builds the driver from an existing ProcessStartInfo. It always resets first, so earlier
        /// name, description, settings and process reference are lost even when p is null.
        /// </summary>
        public void Setup(string n, string d, ProcessStartInfo p, SetupBehaviour b, bool throwExceptionOnNullReference)
        {
            Reset();

            // With a null p and throwExceptionOnNullReference false, the method returns silently.
            // The driver is then left in its reset state, with an empty name and description and
            // default settings.
            if (p == null)
            {
                if(throwExceptionOnNullReference)
                    throw new MITEBEX_ArgumentNullException(827, "p", "Cannot use a null ProcessStartInfo reference !. This exception was thrown because it was explicitly requested by the throwExceptionOnNullReference method argument");
                else
                    return;
            }

            // Name and description are stored only after the null check. A rejected call therefore
            // leaves them empty rather than half-set.
            Name = n;
            SetDescription(d);

            // A SetupBehaviour value outside the two named cases matches neither branch, so the
            // reset default settings are kept.
            switch(b)
            {
                // The caller's object itself becomes the inner settings. Any later change the
                // caller makes to p shows up in the next Start, and changes made through this
                // driver show up in p.
                case SetupBehaviour.ReplaceInnerReference:
                    _pSInfo = p;
                    break;
                // Copies every field listed in ProcessCopyTemplate_Full into the fresh instance
                // made by Reset. Later changes to p no longer affect the driver.
                case SetupBehaviour.CopyAllPropertiesToInnerReference:
                    CopyProcessProperties(p, ProcessCopyTemplate_Full);
                    break;
            }
        }

        /// <summary>
        /// Shortest setup, which sets only the file to launch. Every other start setting keeps the
        /// ProcessStartInfo default left by Reset.
        /// </summary>
        public void Setup(string n, string d, string fN)
        {
            Reset();

            // Reset has already run at this point, so a rejected empty or null file name still
            // clears the driver's previous state.
            if (string.IsNullOrEmpty(fN))
                throw new MITEBEX_ArgumentException(828, "Can't use an empty file name !", "fN");

            Name = n;
            SetDescription(d);
            _pSInfo.FileName = fN;
        }


        /// <summary>
        /// Same as the file-name setup, plus the command-line arguments.
        /// </summary>
        public void Setup(string n, string d, string fN, string args)
        {
            Reset();

            if (string.IsNullOrEmpty(fN))
                throw new MITEBEX_ArgumentException(829, "Can't use an empty file name !", "fN");

            Name = n;
            SetDescription(d);
            _pSInfo.FileName = fN;
            // Arguments go through SafeCastToString, as the name and description do, instead of
            // being assigned directly.
            _pSInfo.Arguments = MITEBEX_Utils.SafeCastToString(args);
        }

        /// <summary>
        /// Same as the arguments setup, plus whether the operating system shell launches the file.
        /// </summary>
        public void Setup(string n, string d, string fN, string args, bool use)
        {
            Reset();

            if (string.IsNullOrEmpty(fN))
                throw new MITEBEX_ArgumentException(830, "Can't use an empty file name !", "fN");

            Name = n;
            SetDescription(d);
            _pSInfo.FileName = fN;
            _pSInfo.Arguments = MITEBEX_Utils.SafeCastToString(args);
            // With the shell in use, redirecting standard streams and setting a user name are
            // rejected by Process.Start. Those settings are left at their defaults by this
            // overload.
            _pSInfo.UseShellExecute = use;
        }

        #region Process properties invokers

        /// <summary>
        /// Gets the base priority of the associated process.
        /// </summary>
        /// <returns>
        /// The base priority of the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object. </exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessBasePriority")]
        public int BasePriority
        {
            // This and every property below first check that a process has been started through
            // Start. Otherwise they throw the numbered exception before touching Process, so the
            // Process's own exceptions appear only once a process exists.
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(831, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.BasePriority;
            }
        }

        /// <summary>
        /// Gets or sets whether the <see cref="E:System.Diagnostics.Process.Exited"/> event should be raised when the process terminates.
        /// </summary>
        /// <returns>
        /// true if the Exited event should be raised; otherwise, false. The default is false.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        [MonitoringDescription("ProcessEnableRaisingEvents")]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool EnableRaisingEvents
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(832, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.EnableRaisingEvents;
            }
            // Setting this to true is what makes the Exited handler attached in Start actually
            // fire, and with it the driver's own Exited event.
            set
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(833, noCurrentProcessCreatedExceptionMessage);

                _currentProcess.EnableRaisingEvents = value;
            }
        }

        /// <summary>
        /// Gets the value that the associated process specified when it terminated.
        /// </summary>
        /// <returns>
        /// The code that the associated process specified when it terminated.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessExitCode"), Browsable(false)]
        public int ExitCode
        {
            // Available only after the process has exited. Before that, Process throws, not this
            // driver.
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(834, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.ExitCode;
            }
        }

        /// <summary>
        /// Gets the time that the associated process exited.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.DateTime"/> that indicates when the associated process was terminated.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The process has not exited, therefore the ExitTime is not available.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the ExitTime property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessExitTime")]
        public DateTime ExitTime
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(835, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.ExitTime;
            }
        }

        /// <summary>
        /// Gets the native handle of the associated process.
        /// </summary>
        /// <returns>
        /// The handle that the operating system has assigned to the process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        [Browsable(false), MonitoringDescription("ProcessHandle"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IntPtr Handle
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(836, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.Handle;
            }
        }

        /// <summary>
        /// Gets the number of native handles that this process has opened.
        /// </summary>
        /// <returns>
        /// The number of operating system handles that this process has opened.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessHandleCount")]
        public int HandleCount
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(837, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.HandleCount;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the associated process has been terminated.
        /// </summary>
        /// <returns>
        /// true if the operating system process referenced by the <see cref="T:System.Diagnostics.Process"/> component has terminated; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The process has not been started, or has exited, therefore the <see cref="P:System.Diagnostics.Process.HasExited"/> property cannot be determined.</exception><exception cref="T:System.Security.SecurityException">Access to the process is denied. </exception><exception cref="T:System.ComponentModel.Win32Exception">An error occurred while trying to determine whether the process has exited. This may be caused by attempting to get information for a 16-bit process when the operating system is Windows NT or later. </exception><exception cref="T:System.NotSupportedException">You are trying to access the <see cref="P:System.Diagnostics.Process.HasExited"/> property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [Browsable(false), MonitoringDescription("ProcessTerminated"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasExited
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(838, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.HasExited;
            }
        }

        /// <summary>
        /// Gets the unique identifier for the associated process.
        /// </summary>
        /// <returns>
        /// The system-generated unique identifier of the process that is referenced by this <see cref="T:System.Diagnostics.Process"/> instance.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException"><see cref="P:System.Diagnostics.Process.Id"/> is not available, because no process is associated with this <see cref="T:System.Diagnostics.Process"/> instance.</exception>
        [MonitoringDescription("ProcessId"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Id
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(839, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.Id;
            }
        }

        /// <summary>
        /// Gets the name of the computer on which the associated process is running.
        /// </summary>
        /// <returns>
        /// The name of the computer that the associated process is running on.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessMachineName")]
        public string MachineName
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(840, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.MachineName;
            }
        }

        /// <summary>
        /// Gets the main module for the associated process.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.Diagnostics.ProcessModule"/> that was used to start the process.
        /// </returns>
        /// <exception cref="T:Microsoft.Win32.Win32Exception">Cannot get the ProcessModule. Could only occur on Win98. </exception><exception cref="T:System.InvalidOperationException">The process.MainModule is null.  This can occur when you are trying to get information about a system process.</exception><exception cref="T:System.NotSupportedException">You are trying to access the MainModule property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessMainModule"), Browsable(false)]
        public ProcessModule MainModule
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(841, noCurrentProcessCreatedExceptionMessage);
                
                return _currentProcess.MainModule;
            }
        }

        /// <summary>
        /// Gets the window handle of the main window of the associated process.
        /// </summary>
        /// <returns>
        /// The system-generated window handle of the main window of the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The associated process is not running, therefore <see cref="P:System.Diagnostics.Process.MainWindowHandle"/> is not available.- or -System.Diagnostics.Process.MainWindowHandle is not defined because the process does not use a graphical interface.</exception><exception cref="T:System.NotSupportedException">You are trying to access the <see cref="P:System.Diagnostics.Process.MainWindowHandle"/> property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [MonitoringDescription("ProcessMainWindowHandle"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IntPtr MainWindowHandle
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(842, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.MainWindowHandle;
            }
        }

        /// <summary>
        /// Gets the caption of the main window of the process.
        /// </summary>
        /// <returns>
        /// The main window's caption text, or an empty string ("") if the process does not have a main window.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The process's main window has not yet been created. </exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessMainWindowTitle")]
        public string MainWindowTitle
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(843, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.MainWindowTitle;
            }
        }

        /// <summary>
        /// Gets or sets the maximum allowable working set size, in bytes, for the associated process.
        /// </summary>
        /// <returns>
        /// The maximum working set size that is allowed in memory for the process, in bytes.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException"><see cref="P:System.Diagnostics.Process.MaxWorkingSet"/> is not available.-or- The value that is specified for a set operation is less than the minimum working set size. The minimum and maximum working set sizes limit the amount of memory that can be reserved by the process.</exception><exception cref="T:System.NotSupportedException">You are trying to access the <see cref="P:System.Diagnostics.Process.MaxWorkingSet"/> property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [MonitoringDescription("ProcessMaxWorkingSet"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IntPtr MaxWorkingSet
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(844, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.MaxWorkingSet;
            }
            // The operating system rejects a maximum working set below the current minimum. The
            // InvalidOperationException from Process passes through unwrapped.
            set
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(845, noCurrentProcessCreatedExceptionMessage);

                _currentProcess.MaxWorkingSet = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum allowable working set size, in bytes, for the associated process.
        /// </summary>
        /// <returns>
        /// The minimum working set size that is required in memory for the process, in bytes.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException"><see cref="P:System.Diagnostics.Process.MinWorkingSet"/> is not available.-or- The value that is specified for a set operation was less than the minimum working set size or was greater than the maximum working set size. The minimum and maximum working set sizes limit the amount of memory that can be reserved by the process.</exception><exception cref="T:System.NotSupportedException">You are trying to access the <see cref="P:System.Diagnostics.Process.MinWorkingSet"/> property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [MonitoringDescription("ProcessMinWorkingSet"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IntPtr MinWorkingSet
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(846, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.MinWorkingSet;
            }
            // The value must lie between the current minimum and maximum working set sizes. The
            // Process exception passes through unchanged.
            set
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(847, noCurrentProcessCreatedExceptionMessage);

                _currentProcess.MinWorkingSet = value;
            }
        }

        /// <summary>
        /// Gets the modules that have been loaded by the associated process.
        /// </summary>
        /// <returns>
        /// An array of type <see cref="T:System.Diagnostics.ProcessModule"/> that represents the modules that have been loaded by the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with the <see cref="T:System.Diagnostics.Process"/> object.</exception><exception cref="T:System.NotSupportedException">You are trying to access the Modules property for a process that is running on a remote computer. This property is available only for processes running on the local computer.</exception>
        [MonitoringDescription("ProcessModules"), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ProcessModuleCollection Modules
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(848, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.Modules;
            }
        }

        /// <summary>
        /// Obsolete.Gets the amount of nonpaged system memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of nonpaged system memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception><exception cref="T:System.NotSupportedException">You are trying to access the NonpagedSystemMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet><IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/><IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        ///   <Add Access="Read"/>
        /// </IPermission>
        /// </PermissionSet>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessNonpagedSystemMemorySize"), Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.NonpagedSystemMemorySize64 instead.  http://go.microsoft.com/fwlink/?linkid=14202")]
        public int NonpagedSystemMemorySize
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(849, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.NonpagedSystemMemorySize;
            } 
        }

        /// <summary>
        /// Gets the amount of nonpaged system memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of nonpaged system memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception><exception cref="T:System.NotSupportedException">You are trying to access the NonpagedSystemMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet><IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/><IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        ///   <Add Access="Read"/>
        /// </IPermission>
        /// </PermissionSet>
        [MonitoringDescription("ProcessNonpagedSystemMemorySize"), ComVisible(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long NonpagedSystemMemorySize64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(850, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.NonpagedSystemMemorySize64;
            }
        }

        /// <summary>
        /// Obsolete.Gets the amount of paged memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of paged memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PagedMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.PagedMemorySize64 instead.  http://go.microsoft.com/fwlink/?linkid=14202"), MonitoringDescription("ProcessPagedMemorySize"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PagedMemorySize
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(851, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PagedMemorySize;
            }
        }

        /// <summary>
        /// Gets the amount of paged memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of paged memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PagedMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [ComVisible(false), MonitoringDescription("ProcessPagedMemorySize"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long PagedMemorySize64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(852, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PagedMemorySize64;
            }
        }

        /// <summary>
        /// Obsolete.Gets the amount of pageable system memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of pageable system memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PagedSystemMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [MonitoringDescription("ProcessPagedSystemMemorySize"), Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.PagedSystemMemorySize64 instead.  http://go.microsoft.com/fwlink/?linkid=14202"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PagedSystemMemorySize
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(853, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PagedSystemMemorySize;
            }
        }

        /// <summary>
        /// Gets the amount of pageable system memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of pageable system memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PagedSystemMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [ComVisible(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessPagedSystemMemorySize")]
        public long PagedSystemMemorySize64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(854, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PagedSystemMemorySize64;
            }
        }

        /// <summary>
        /// Obsolete.Gets the maximum amount of memory in the virtual memory paging file, in bytes, used by the associated process.
        /// </summary>
        /// <returns>
        /// The maximum amount of memory, in bytes, allocated in the virtual memory paging file for the associated process since it was started.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PeakPagedMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [MonitoringDescription("ProcessPeakPagedMemorySize"), Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.PeakPagedMemorySize64 instead.  http://go.microsoft.com/fwlink/?linkid=14202"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PeakPagedMemorySize
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(855, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PeakPagedMemorySize;
            }
        }

        /// <summary>
        /// Gets the maximum amount of memory in the virtual memory paging file, in bytes, used by the associated process.
        /// </summary>
        /// <returns>
        /// The maximum amount of memory, in bytes, allocated in the virtual memory paging file for the associated process since it was started.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PeakPagedMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [ComVisible(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessPeakPagedMemorySize")]
        public long PeakPagedMemorySize64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(856, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PeakPagedMemorySize64;
            }
        }

        /// <summary>
        /// Obsolete.Gets the maximum amount of virtual memory, in bytes, used by the associated process.
        /// </summary>
        /// <returns>
        /// The maximum amount of virtual memory, in bytes, allocated for the associated process since it was started.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PeakVirtualMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.PeakVirtualMemorySize64 instead.  http://go.microsoft.com/fwlink/?linkid=14202"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessPeakVirtualMemorySize")]
        public int PeakVirtualMemorySize
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(857, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PeakVirtualMemorySize;
            }
        }

        /// <summary>
        /// Gets the maximum amount of virtual memory, in bytes, used by the associated process.
        /// </summary>
        /// <returns>
        /// The maximum amount of virtual memory, in bytes, allocated for the associated process since it was started.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PeakVirtualMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [MonitoringDescription("ProcessPeakVirtualMemorySize"), ComVisible(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public long PeakVirtualMemorySize64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(858, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PeakVirtualMemorySize64;
            }
        }

        /// <summary>
        /// Obsolete.Gets the maximum amount of physical memory, in bytes, used by the associated process.
        /// </summary>
        /// <returns>
        /// The maximum amount of physical memory, in bytes, allocated for the associated process since it was started.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PeakWorkingSet property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.PeakWorkingSet64 instead.  http://go.microsoft.com/fwlink/?linkid=14202"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessPeakWorkingSet")]
        public int PeakWorkingSet
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(859, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PeakWorkingSet;
            }
        }

        /// <summary>
        /// Gets the maximum amount of physical memory, in bytes, used by the associated process.
        /// </summary>
        /// <returns>
        /// The maximum amount of physical memory, in bytes, allocated for the associated process since it was started.
        /// </returns>
        ///       
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PeakWorkingSet64 property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComVisible(false), MonitoringDescription("ProcessPeakWorkingSet")]
        public long PeakWorkingSet64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(860, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PeakWorkingSet64;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the associated process priority should temporarily be boosted by the operating system when the main window has the focus.
        /// </summary>
        /// <returns>
        /// true if the priority of the associated process should temporarily be boosted by the operating system when the main window has focus; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException"><see cref="P:System.Diagnostics.Process.PriorityBoostEnabled"/> is not available.-or- No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception><exception cref="T:System.ComponentModel.Win32Exception"><see cref="P:System.Diagnostics.Process.PriorityBoostEnabled"/> was not set with a call to <see cref="P:System.Diagnostics.Process.PriorityBoostEnabled"/>.</exception><exception cref="T:System.NotSupportedException">You are trying to access the <see cref="P:System.Diagnostics.Process.PriorityBoostEnabled"/> property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [MonitoringDescription("ProcessPriorityBoostEnabled"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PriorityBoostEnabled
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(861, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PriorityBoostEnabled;
            }
            set
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(862, noCurrentProcessCreatedExceptionMessage);

                _currentProcess.PriorityBoostEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the overall priority category for the associated process.
        /// </summary>
        /// <returns>
        /// An enumeration value that indicates the priority class for the associated process.
        /// </returns>
        /// <exception cref="T:System.ComponentModel.Win32Exception">The process identifier that is referenced by the <see cref="T:System.Diagnostics.Process"/> instance was not found or started.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the <see cref="P:System.Diagnostics.Process.PriorityClass"/> property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessPriorityClass")]
        public ProcessPriorityClass PriorityClass
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(863, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PriorityClass;
            }
            set
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(864, noCurrentProcessCreatedExceptionMessage);

                _currentProcess.PriorityClass = value;
            }
        }

        /// <summary>
        /// Obsolete.Gets the amount of private memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The number of bytes allocated by the associated process that cannot be shared with other processes.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.PlatformNotSupportedException">The operating system platform is Windows 98 or Windows 98 Second Edition, which do not support this property.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.PrivateMemorySize64 instead.  http://go.microsoft.com/fwlink/?linkid=14202"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessPrivateMemorySize")]
        public int PrivateMemorySize
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(865, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PrivateMemorySize;
            }
        }

        /// <summary>
        /// Gets the amount of private memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The number of bytes allocated by the associated process that cannot be shared with other processes.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComVisible(false), MonitoringDescription("ProcessPrivateMemorySize")]
        public long PrivateMemorySize64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(866, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PrivateMemorySize64;
            }
        }

        /// <summary>
        /// Gets the privileged processor time for this process.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.TimeSpan"/> that indicates the amount of time that the process has spent running code inside the operating system core.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the PrivilegedProcessorTime property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessPrivilegedProcessorTime")]
        public TimeSpan PrivilegedProcessorTime
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(867, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.PrivilegedProcessorTime;
            }
        }

        /// <summary>
        /// Gets the name of the process.
        /// </summary>
        /// <returns>
        /// The name that the system uses to identify the process to the user.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The process does not have an identifier, or no process is associated with the <see cref="T:System.Diagnostics.Process"/> object.-or- The associated process has exited.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessProcessName")]
        public string ProcessName
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(868, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.ProcessName;
            }
        }

        /// <summary>
        /// Gets or sets the processors on which the threads in this process can be scheduled to run.
        /// </summary>
        /// <returns>
        /// A bit mask representing the processors that the threads in the associated process can run on.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">The value that was set for the processor affinity was invalid. This might be the result of trying to set a value of zero, or of trying to set a processor that the associated process cannot access.</exception><exception cref="T:System.NotSupportedException">You are trying to access the <see cref="P:System.Diagnostics.Process.ProcessorAffinity"/> property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.-or-The <see cref="P:System.Diagnostics.Process.ProcessorAffinity"/> property was not set to a valid value.The caller does not have Write access.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessProcessorAffinity")]
        public IntPtr ProcessorAffinity
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(869, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.ProcessorAffinity;
            }
            // Zero, or a mask naming processors the process cannot use, is rejected by Process
            // itself.
            set
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(870, noCurrentProcessCreatedExceptionMessage);

                _currentProcess.ProcessorAffinity = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user interface of the process is responding.
        /// </summary>
        /// <returns>
        /// true if the user interface of the associated process is responding; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException"><see cref="P:System.Diagnostics.Process.Responding"/> is not available.There is no process associated with this <see cref="T:System.Diagnostics.Process"/> object.-or- The operating system platform is Windows 95 or Windows 98, which do not support this property.</exception>
        /// <PermissionSet>
        /// <IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// <IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1">
        /// <Add Access="Read"/>
        /// </IPermission>
        /// </PermissionSet>
        [MonitoringDescription("ProcessResponding"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Responding
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(871, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.Responding;
            }
        }

        /// <summary>
        /// Gets the Terminal Services session identifier for the associated process.
        /// </summary>
        /// <returns>
        /// The Terminal Services session identifier for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No session is associated with the process.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessSessionId")]
        public int SessionId
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(872, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.SessionId;
            }
        }

        /// <summary>
        /// Gets a stream used to read the error output of the application.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.IO.StreamReader"/> that can be used to read the standard error stream of the application.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">StandardError has not been redirected. -or- The associated process has not been started.</exception>
        /// <PermissionSet><IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/><IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        ///   <Add Access="Read"/>
        /// </IPermission>
        /// </PermissionSet>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessStandardError")]
        public StreamReader StandardError
        {
            // Only usable when RedirectStandardError was true at Start. The redirect setting is
            // read from the start settings at launch, so changing it afterwards has no effect on
            // this process.
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(873, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.StandardError;
            }
        }

        /// <summary>
        /// Gets a stream used to write the input of the application.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.IO.StreamWriter"/> that can be used to write the standard input stream of the application.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">StandardInput has not been redirected. </exception>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessStandardInput")]
        public StreamWriter StandardInput
        {
            // Only usable when RedirectStandardInput was true at Start.
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(874, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.StandardInput;
            }
        }

        /// <summary>
        /// Gets a stream used to read the textual output of the application.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.IO.StreamReader"/> that can be used to read the standard output stream of the application.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">StandardOutput has not been redirected or the process hasn't started yet.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessStandardOutput"), Browsable(false)]
        public StreamReader StandardOutput
        {
            // Only usable when RedirectStandardOutput was true at Start. If output and error are
            // both redirected, reading one to the end while the other fills up can block the child
            // process.
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(875, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.StandardOutput;
            }
        }

        /// <summary>
        /// Gets the time that the associated process was started.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.DateTime"/> that indicates when the process started. If the process does not have a <see cref="P:System.Diagnostics.Process.Id"/>, this value is null.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the StartTime property of a process that is running on a remote computer. This property is available only for processes running on the local computer.</exception>
        /// <exception cref="T:System.InvalidOperationException">The process has exited, so the StartTime property is not available. -or- The process has not exited, so the ExitTime property is not available.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessStartTime")]
        public DateTime StartTime
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(876, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.StartTime;
            }
        }

        /// <summary>
        /// Gets or sets the object used to marshal the event handler calls that are issued as a result of a process exit event.
        /// </summary>
        /// <returns>
        /// The <see cref="T:System.ComponentModel.ISynchronizeInvoke"/> used to marshal event handler calls that are issued as a result of an <see cref="E:System.Diagnostics.Process.Exited"/> event on the process.
        /// </returns>
        [MonitoringDescription("ProcessSynchronizingObject"), DefaultValue(""), Browsable(false)]
        public ISynchronizeInvoke SynchronizingObject
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(877, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.SynchronizingObject;
            }
            // When set, exit notifications are marshalled through this object, for example a
            // Windows Forms control, so handlers of the driver's Exited event run on its thread.
            set
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(878, noCurrentProcessCreatedExceptionMessage);

                _currentProcess.SynchronizingObject = value;
            }
        }

        /// <summary>
        /// Gets the set of threads that are running in the associated process.
        /// </summary>
        /// <returns>
        /// An array of type <see cref="T:System.Diagnostics.ProcessThread"/> that represents the operating system threads currently running in the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), MonitoringDescription("ProcessThreads")]
        public ProcessThreadCollection Threads
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(879, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.Threads;
            }
        }

        /// <summary>
        /// Gets the processor time for this process.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.TimeSpan"/> that indicates the amount of time that the associated process has spent utilizing the CPU. This value is the sum of the <see cref="P:System.Diagnostics.Process.UserProcessorTime"/> and the <see cref="P:System.Diagnostics.Process.PrivilegedProcessorTime"/>.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the TotalProcessorTime property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [MonitoringDescription("ProcessTotalProcessorTime"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeSpan TotalProcessorTime
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(880, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.TotalProcessorTime;
            }
        }

        /// <summary>
        /// Gets the user processor time for this process.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.TimeSpan"/> that indicates the amount of time that the associated process has spent running code inside the application portion of the process (not the operating system core).
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the UserProcessorTime property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessUserProcessorTime")]
        public TimeSpan UserProcessorTime
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(881, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.UserProcessorTime;
            }
        }

        /// <summary>
        /// Obsolete.Gets the amount of the virtual memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of virtual memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the VirtualMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.VirtualMemorySize64 instead.  http://go.microsoft.com/fwlink/?linkid=14202"), MonitoringDescription("ProcessVirtualMemorySize"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VirtualMemorySize
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(882, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.VirtualMemorySize;
            }
        }

        /// <summary>
        /// Gets the amount of virtual memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of virtual memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the VirtualMemorySize property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        /// <PermissionSet>
        /// 	<IPermission class="System.Security.Permissions.FileIOPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Read="$PathDiscovery"/>
        /// 	<IPermission class="System.Diagnostics.PerformanceCounterPermission, System, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Machine=".">
        /// 		<Add Access="Read"/>
        /// 	</IPermission>
        /// </PermissionSet>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComVisible(false), MonitoringDescription("ProcessVirtualMemorySize")]
        public long VirtualMemorySize64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(883, noCurrentProcessCreatedExceptionMessage);
                
                return _currentProcess.VirtualMemorySize64;
            }
        }

        /// <summary>
        /// Obsolete.Gets the amount of physical memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of physical memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the WorkingSet property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [Obsolete("This property has been deprecated.  Please use System.Diagnostics.Process.WorkingSet64 instead.  http://go.microsoft.com/fwlink/?linkid=14202"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), MonitoringDescription("ProcessWorkingSet")]
        public int WorkingSet
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(884, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.WorkingSet;
            }
        }

        /// <summary>
        /// Gets the amount of physical memory, in bytes, allocated for the associated process.
        /// </summary>
        /// <returns>
        /// The amount of physical memory, in bytes, allocated for the associated process.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">No process is associated with this <see cref="T:System.Diagnostics.Process"/> object.</exception>
        /// <exception cref="T:System.NotSupportedException">You are trying to access the WorkingSet property for a process that is running on a remote computer. This property is available only for processes that are running on the local computer.</exception>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComVisible(false), MonitoringDescription("ProcessWorkingSet")]
        public long WorkingSet64
        {
            get
            {
                if (_currentProcess == null)
                    throw new MITEBEX_Exception(885, noCurrentProcessCreatedExceptionMessage);

                return _currentProcess.WorkingSet64;
            }
        }

        #endregion

        #region Process properties methods

        /// <summary>
        /// Raised once the started process ends, and only if EnableRaisingEvents was set to true
        /// after Start. The sender is this driver.
        /// </summary>
        [MonitoringDescription("ProcessExited"), Category("Behavior")]
        public event EventHandler Exited;

        #region Process methods

        /// <summary>
        /// Launches with the current start settings and keeps the resulting Process as the target
        /// of every live-process property.
        /// </summary>
        public Process Start()
        {
            try
            {
                // Process.Start can return null when the shell hands the file to an already
                // running program. In that case no handler is attached and null is returned.
                _currentProcess = Process.Start(_pSInfo);
                // The handler is attached after the process has been launched. The Exited event is
                // raised only once EnableRaisingEvents has been set to true through the property
                // on this driver.
                if (_currentProcess != null)
                    _currentProcess.Exited += new EventHandler(_currentProcess_Exited);
                return _currentProcess;
            }
            catch (Exception ex)
            {
                // Every launch failure, including bad settings, is logged and rethrown as a
                // general Exception that keeps the cause as its inner exception. Callers cannot
                // catch the original type directly.
                Exception exc = new Exception("An error occourred while launching the process with the current parameters. Look at the inner exception for more details", ex);
                _log.Error("Start", exc);
                throw exc;
            }
        }

        /// <summary>
        /// Asks the process to close its main window and returns what Process.CloseMainWindow
        /// reports. Before a Start, the missing process makes this throw the wrapped exception.
        /// </summary>
        public bool CloseMainWindow()
        {
            try
            {
                return _currentProcess.CloseMainWindow();
            }
            catch (Exception ex)
            {
                Exception exc = new Exception("An error occourred while closing the main window. Look at the inner exception for more details", ex);
                _log.Error("CloseMainWindow", exc);
                throw exc;
            }
        }

        /// <summary>
        /// Ends the process at once through Process.Kill. Before a Start, or on any failure from
        /// Kill, this throws the wrapped exception after logging it.
        /// </summary>
        public void Kill()
        {
            try
            {
                _currentProcess.Kill();
            }
            catch (Exception ex)
            {
                Exception exc = new Exception("An error occourred while killing the process. Look at the inner exception for more details", ex);
                _log.Error("Kill", exc);
                throw exc;
            }
        }
        
        #endregion
        #endregion

        /// <summary>
        /// Private read-only view of the inner settings. It is not used anywhere in this class.
        /// </summary>
        private ProcessStartInfo PSInfo
        {
            get
            { return _pSInfo; }
        }

        /// <summary>
        /// Private read-only view of the last started process. It is not used anywhere in this
        /// class.
        /// </summary>
        private Process CurrenProcess
        {
            get
            { return _currentProcess; }
        }

        /// <summary>
        /// Raises the driver's own Exited event with the driver, not the Process, as the sender,
        /// and passes the original arguments on.
        /// </summary>
        private void _currentProcess_Exited(object sender, EventArgs e)
        {
            //Propagate the event
            if (Exited != null)
                Exited(this, e);
        }

        /// <summary>
        /// Copies each field whose flag is set in template from p into the current inner settings.
        /// Fields whose flag is clear keep their existing values.
        /// </summary>
        private void CopyProcessProperties(ProcessStartInfo p, ProcessCopyTemplate template)
        {
            // A null source is always rejected here, whatever template is given.
            if(p == null)
            {
                throw new MITEBEX_ArgumentNullException(886, "p", "Cannot copy properties from a null ProcessStartInfo reference !");
            }

            // Each block below tests one flag on its own, so the order of the blocks does not
            // matter. Every ProcessCopyTemplate member needs a block, or that field is silently
            // skipped.
            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.Arguments, template))
            {
                _pSInfo.Arguments = p.Arguments;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.CreateNoWindow, template))
            {
                _pSInfo.CreateNoWindow = p.CreateNoWindow;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.Domain, template))
            {
                _pSInfo.Domain = p.Domain;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.ErrorDialog, template))
            {
                _pSInfo.ErrorDialog = p.ErrorDialog;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.FileName, template))
            {
                _pSInfo.FileName = p.FileName;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.LoadUserProfile, template))
            {
                _pSInfo.LoadUserProfile = p.LoadUserProfile;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.RedirectStandardError, template))
            {
                _pSInfo.RedirectStandardError = p.RedirectStandardError;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.RedirectStandardInput, template))
            {
                _pSInfo.RedirectStandardInput = p.RedirectStandardInput;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.RedirectStandardOutput, template))
            {
                _pSInfo.RedirectStandardOutput = p.RedirectStandardOutput;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.StandardErrorEncoding, template))
            {
                _pSInfo.StandardErrorEncoding = p.StandardErrorEncoding;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.StandardOutputEncoding, template))
            {
                _pSInfo.StandardOutputEncoding = p.StandardOutputEncoding;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.UserName, template))
            {
                _pSInfo.UserName = p.UserName;
            }

            // The SecureString is assigned as a reference. Both start settings then share the same
            // password object.
            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.Password, template))
            {
                _pSInfo.Password = p.Password;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.UseShellExecute, template))
            {
                _pSInfo.UseShellExecute = p.UseShellExecute;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.Verb, template))
            {
                _pSInfo.Verb = p.Verb;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.WindowStyle, template))
            {
                _pSInfo.WindowStyle = p.WindowStyle;
            }

            if (MITEBEX_EnumFlagsSetHelper.IsAInB(ProcessCopyTemplate.WorkingDirectory, template))
            {
                _pSInfo.WorkingDirectory = p.WorkingDirectory;
            }
        }


        #region IXmlSerializable Members
        /// <summary>
        /// Writes the start settings into parentNode after the base class has written its part.
        /// Each value is passed together with its tag name constant, and those tags must match the
        /// ones read back in FromXmlNode.
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);

            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _name, nameTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _description, descriptionTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _pSInfo.Arguments, argumentsTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.CreateNoWindow, createNoWindowTagName,
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _pSInfo.Domain, domainTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.ErrorDialog, errorDialogTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _pSInfo.FileName, fileNameTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.LoadUserProfile, loadUserProfileTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.RedirectStandardError, 
                                redirectStandardErrorTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.RedirectStandardInput, 
                                redirectStandardInputTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.RedirectStandardOutput, 
                                redirectStandardOutputTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            // Encodings are written by name (empty when unset) so the reader can rebuild them.
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _pSInfo.StandardErrorEncoding == null ? null : _pSInfo.StandardErrorEncoding.WebName, 
                                standardErrorEncodingTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _pSInfo.StandardOutputEncoding == null ? null : _pSInfo.StandardOutputEncoding.WebName,
                                standardOutputEncodingTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _pSInfo.UserName, userNameTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            // The password is handed to the serialization processor as the SecureString itself,
            // like the other non-string values.
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.Password, passwordTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.UseShellExecute, useShellExecuteTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _pSInfo.Verb, verbTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode(parentNode, _pSInfo.WindowStyle, windowStyleTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _pSInfo.WorkingDirectory, workingDirectoryTagName, 
                                                                MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Loads name, description and start settings from child tags of nodo. There is no Reset
        /// first, so any current value is passed along with its tag to the deserializer.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo)
        {
            // A null node clears the driver before throwing. The caller is then left with a blank
            // driver, not with stale settings.
            if (nodo == null)
            {
                Reset();
                throw new MITEBEX_ArgumentNullException(887, "nodo", "Unable to deserialize because the given xml node is null");
            }

            // This cast assumes the base class's SerializationProcessor also implements the
            // deserializer interface. If it does not, an InvalidCastException is thrown before
            // anything is read.
            MITEBEX_IXmlDeserializer deserializer = (MITEBEX_IXmlDeserializer)SerializationProcessor;

            // Name and description are read straight into the fields, bypassing SafeCastToString,
            // unlike the Name setter and SetDescription.
            _name = deserializer.FromParentXmlNode<string>(nodo, _name, nameTagName);
            _description = deserializer.FromParentXmlNode<string>(nodo, _description, descriptionTagName);

            _pSInfo.Arguments = deserializer.FromParentXmlNode<string>(nodo, _pSInfo.Arguments, 
                                                                                                    argumentsTagName);
            _pSInfo.CreateNoWindow = deserializer.FromParentXmlNode<bool>(nodo, _pSInfo.CreateNoWindow, 
                                                                                                    createNoWindowTagName);
            _pSInfo.Domain = deserializer.FromParentXmlNode<string>(nodo, _pSInfo.Domain, 
                                                                                                    domainTagName);
            _pSInfo.ErrorDialog = deserializer.FromParentXmlNode<bool>(nodo, _pSInfo.ErrorDialog, 
                                                                                                    errorDialogTagName);
            _pSInfo.FileName = deserializer.FromParentXmlNode<string>(nodo, _pSInfo.FileName, 
                                                                                                    fileNameTagName);
            _pSInfo.LoadUserProfile = deserializer.FromParentXmlNode<bool>(nodo, _pSInfo.LoadUserProfile, 
                                                                                                    loadUserProfileTagName);
            _pSInfo.RedirectStandardError = deserializer.FromParentXmlNode<bool>(nodo, _pSInfo.RedirectStandardError, 
                                                                                                    redirectStandardErrorTagName);
            _pSInfo.RedirectStandardInput = deserializer.FromParentXmlNode<bool>(nodo, _pSInfo.RedirectStandardInput, 
                                                                                                    redirectStandardInputTagName);
            _pSInfo.RedirectStandardOutput = deserializer.FromParentXmlNode<bool>(nodo, _pSInfo.RedirectStandardOutput, 
                                                                                                    redirectStandardOutputTagName);
            // Encodings come back from their names; an empty name leaves the encoding unset.
            string errorEncoding = deserializer.FromParentXmlNode_String(nodo, standardErrorEncodingTagName, string.Empty);
            _pSInfo.StandardErrorEncoding = errorEncoding.Length > 0 ? Encoding.GetEncoding(errorEncoding) : null;
            string outputEncoding = deserializer.FromParentXmlNode_String(nodo, standardOutputEncodingTagName, string.Empty);
            _pSInfo.StandardOutputEncoding = outputEncoding.Length > 0 ? Encoding.GetEncoding(outputEncoding) : null;
            _pSInfo.UserName = deserializer.FromParentXmlNode<string>(nodo, _pSInfo.UserName, 
                                                                                                    userNameTagName);
            // An unset password is not written, so there is nothing to read back.
            if (nodo[passwordTagName] != null)
                _pSInfo.Password = deserializer.FromParentXmlNode<System.Security.SecureString>(nodo, _pSInfo.Password, 
                                                                                                    passwordTagName);
            _pSInfo.UseShellExecute = deserializer.FromParentXmlNode<bool>(nodo, _pSInfo.UseShellExecute, 
                                                                                                    useShellExecuteTagName);
            _pSInfo.Verb = deserializer.FromParentXmlNode<string>(nodo, _pSInfo.Verb, 
                                                                                                    verbTagName);
            _pSInfo.WindowStyle = deserializer.FromParentXmlNode<ProcessWindowStyle>(nodo, _pSInfo.WindowStyle, 
                                                                                                    windowStyleTagName);
            _pSInfo.WorkingDirectory = deserializer.FromParentXmlNode<string>(nodo, _pSInfo.WorkingDirectory,
                                                                                                    workingDirectoryTagName);
        }
        #endregion

        #region IResettable Members
        /// <summary>
        /// Puts the driver back to a blank state: empty name and description, fresh default start
        /// settings and no current process. Only the reference to a running process is dropped;
        /// nothing here closes or kills it, so it keeps running outside the driver.
        /// </summary>
        public void Reset()
        {
            try
            {
                _name = string.Empty;
                _description = string.Empty;

                // A fresh instance is needed because ReplaceInnerReference setups may have put a
                // caller-owned object here. Writing into the old one would change the caller's
                // settings.
                _pSInfo = new ProcessStartInfo();
                // After this every live-process property throws its numbered exception until Start
                // is called again.
                _currentProcess = null;
            }
            catch (Exception ex)
            {
                // Any failure during reset is wrapped so callers see one reset-specific exception
                // type, with the cause as the inner exception.
                throw new MITEBEX_ResetException(1152, "Error while resetting the process driver", ex);
            }
        }
        #endregion

        #region Properties methods

        [Category("General"), Browsable(true), DisplayName("Description"), Description("The verbose description of the process driver"), ParenthesizePropertyName(true)]
        public string Description
        {
            get
            {
                return GetDescription();
            }
            set
            {
                SetDescription(value);
            }
        }
        /// <summary>
        /// Returns the stored description. After Reset or SetDescription this is the value
        /// SafeCastToString produced.
        /// </summary>
        public string GetDescription()
        {
            return this._description;
        }
        /// <summary>
        /// The description is always passed through SafeCastToString. Setup, the Description
        /// property and this method therefore store the same form of value.
        /// </summary>
        public void SetDescription(string n)
        {
            this._description = MITEBEX_Utils.SafeCastToString(n);
        }

        [Category("General"), Browsable(true), DisplayName("Name"), Description("The friendly name associated to the process driver"), ParenthesizePropertyName(true)]
        public string Name
        {
            get
            {
                return this._name;
            }
            // The name is passed through SafeCastToString in the same way as the description.
            set
            {
                this._name = MITEBEX_Utils.SafeCastToString(value);
            }
        }

        #endregion
    }
}
