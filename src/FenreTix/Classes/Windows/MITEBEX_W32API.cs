/*
 * Declares the Win32 named-pipe constants and kernel32 P/Invoke signatures used to talk over named
 * pipes. In the usual Win32 sequence, a server calls CreateNamedPipe and then ConnectNamedPipe,
 * exchanges data with ReadFile and WriteFile, and calls FlushFileBuffers before
 * DisconnectNamedPipe and CloseHandle. A client calls WaitNamedPipe, opens the pipe with
 * CreateFile, and may switch its read mode with SetNamedPipeHandleState. Every call here is
 * synchronous and shares only the handles it returns.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenreTix.Classes.Windows {
	/// <summary> Win32 named pipe API </summary>
	[ComVisible(true)]
	public class MITEBEX_W32API {

		#region Named Pipe

		#region Dichiarazioni delle costanti
		/// <summary>
		/// These access flags go into dwOpenMode of CreateNamedPipe, and DUPLEX is INBOUND |
		/// OUTBOUND (0x1 | 0x2 = 0x3).
		/// </summary>
		public const UInt32 PIPE_ACCESS_OUTBOUND = 0x00000002;
		public const UInt32 PIPE_ACCESS_DUPLEX = 0x00000003;
		public const UInt32 PIPE_ACCESS_INBOUND = 0x00000001;
		/// <summary>
		/// These flags are OR-ed into dwPipeMode. For example, PIPE_TYPE_MESSAGE |
		/// PIPE_READMODE_MESSAGE | PIPE_WAIT gives 0x4 | 0x2 | 0x0 = 0x6, and each zero flag is the
		/// default whenever its partner is not set.
		/// </summary>
		public const UInt32 PIPE_WAIT = 0x00000000;
		public const UInt32 PIPE_NOWAIT = 0x00000001;
		public const UInt32 PIPE_READMODE_BYTE = 0x00000000;
		public const UInt32 PIPE_READMODE_MESSAGE = 0x00000002;
		public const UInt32 PIPE_TYPE_BYTE = 0x00000000;
		public const UInt32 PIPE_TYPE_MESSAGE = 0x00000004;
		public const UInt32 PIPE_CLIENT_END = 0x00000000;
		public const UInt32 PIPE_SERVER_END = 0x00000001;
		public const UInt32 PIPE_UNLIMITED_INSTANCES = 255;
		/// <summary>
		/// WaitNamedPipe takes an int timeout, so NMPWAIT_WAIT_FOREVER must be cast unchecked (to
		/// -1) before it is passed.
		/// </summary>
		public const UInt32 NMPWAIT_WAIT_FOREVER = 0xffffffff;
		public const UInt32 NMPWAIT_NOWAIT = 0x00000001;
		public const UInt32 NMPWAIT_USE_DEFAULT_WAIT = 0x00000000;
		/// <summary>
		/// Access bits for CreateFile's dwDesiredAccess: GENERIC_READ | GENERIC_WRITE = 0xC0000000
		/// opens a duplex client end.
		/// </summary>
		public const UInt32 GENERIC_READ = (0x80000000);
		public const UInt32 GENERIC_WRITE = (0x40000000);
		public const UInt32 GENERIC_EXECUTE = (0x20000000);
		public const UInt32 GENERIC_ALL = (0x10000000);
		/// <summary>
		/// A pipe client must pass OPEN_EXISTING, because CreateFile cannot create a pipe.
		/// </summary>
		public const UInt32 CREATE_NEW = 1;
		public const UInt32 CREATE_ALWAYS = 2;
		public const UInt32 OPEN_EXISTING = 3;
		public const UInt32 OPEN_ALWAYS = 4;
		public const UInt32 TRUNCATE_EXISTING = 5;
		public const int INVALID_HANDLE_VALUE = -1;

		public const UInt64 ERROR_SUCCESS = 0;
		public const UInt64 ERROR_CANNOT_CONNECT_TO_PIPE = 2;
		public const UInt64 ERROR_PIPE_BUSY = 231;
		public const UInt64 ERROR_NO_DATA = 232;
		public const UInt64 ERROR_PIPE_NOT_CONNECTED = 233;
		public const UInt64 ERROR_MORE_DATA = 234;
		/// <summary>
		/// ConnectNamedPipe reports ERROR_PIPE_CONNECTED when a client connected before the call,
		/// and that counts as a connection.
		/// </summary>
		public const UInt64 ERROR_PIPE_CONNECTED = 535;
		public const UInt64 ERROR_PIPE_LISTENING = 536;
		#endregion

		#region Struttura Overlapped
		/// <summary>
		/// Pack = 1 with sequential layout places the fields back to back in declared order. Being
		/// a class, it is marshaled by reference, so null can be passed for a synchronous connect.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class Overlapped {
			public UInt32 Internal;
			public UInt32 InternalHigh;
			public UInt32 Offset;
			public UInt32 OffsetHigh;
			public UInt32 hEvent;
		}
		#endregion
		#region Dichiarazioni delle funzioni

		/// <summary>
		/// The returned handle is compared against new IntPtr(INVALID_HANDLE_VALUE) to detect
		/// failure, and IntPtr.Zero as the descriptor gives default security.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern IntPtr CreateNamedPipe(string lpName, UInt32 dwOpenMode, UInt32 dwPipeMode, UInt32 nMaxInstances, UInt32 nOutBufferSize, UInt32 nInBufferSize, UInt32 nDefaultTimeOut, IntPtr pipeSecurityDescriptor);

		[DllImport("kernel32.dll")]
		public static extern bool ConnectNamedPipe(IntPtr hHandle, Overlapped lpOverlapped);

		[DllImport("kernel32.dll")]
		public static extern bool CloseHandle(IntPtr hHandle);

		[DllImport("kernel32.dll")]
		public static extern IntPtr CreateFile(string lpFileName, UInt32 dwDesiredAccess, UInt32 dwShareMode, UInt32 attr, UInt32 dwCreationDisposition, UInt32 dwFlagsAndAttributes, UInt32 hTemplateFile);

		/// <summary>
		/// Passing 0 as lpOverlapped makes the read synchronous, and the byte count comes back
		/// through the ref argument.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern bool ReadFile(IntPtr hHandle, byte[] pBuffer, UInt32 nNumberOfBytesToRead, ref UInt32 nNumberOfBytesRead, UInt32 lpOverlapped);

		[DllImport("kernel32.dll")]
		public static extern bool WriteFile(IntPtr hHandle, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int nNumberOfBytesWritten, UInt32 lpOverlapped);

		[DllImport("kernel32.dll")]
		public static extern bool FlushFileBuffers(IntPtr hHandle);

		[DllImport("kernel32.dll")]
		public static extern bool DisconnectNamedPipe(IntPtr hHandle);

		[DllImport("kernel32.dll")]
		public static extern bool WaitNamedPipe(string name, int timeout);

		/// <summary>
		/// Mode is passed by reference, for example PIPE_READMODE_MESSAGE, and IntPtr.Zero for cc
		/// and cd leaves collection settings unchanged.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern bool SetNamedPipeHandleState(IntPtr hHandle, ref UInt32 mode, IntPtr cc, IntPtr cd);
		#endregion
		#endregion
	}
}
