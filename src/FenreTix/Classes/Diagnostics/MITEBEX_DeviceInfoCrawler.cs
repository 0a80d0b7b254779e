/*
 * Reads a hardware identifier from the kernel through KernelIoControl in coredll.dll and returns
 * it as a hex string. GetDeviceID sends the device-ID control code with a buffer whose first four
 * bytes hold the buffer's own length. When the call reports the buffer too small, it grows the
 * buffer and retries. It then reads four offset/size integers from the buffer header and
 * hex-encodes two byte ranges joined by a dash; nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace FenreTix.Classes.Diagnostics
{
    [ComVisible(true)]
    public class MITEBEX_DeviceInfoCrawler
    {
        private const int ERROR_NOT_SUPPORTED = 50;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        private static int METHOD_BUFFERED = 0;
        private static int FILE_ANY_ACCESS = 0;
        private static int FILE_DEVICE_HAL = 0x00000101;
        /// <summary>
        /// The code packs the device type into bits 16 and up, the access into bits 14-15, function
        /// 21 shifted left by two (21 &lt;&lt; 2 = 84), and the method into the low bits.
        /// </summary>
        private static int IOCTL_HAL_GET_DEVICEID =
            //CTL_CODE(FILE_DEVICE_HAL, 21, METHOD_BUFFERED, FILE_ANY_ACCESS)
            (FILE_DEVICE_HAL << 16) |
            (FILE_ANY_ACCESS << 14) |
            84 /* 0x54 */ |
            (METHOD_BUFFERED);

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool KernelIoControl(
          int dwIoControlCode, IntPtr lpInBuf, int nInBufSize,
          byte[] lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

        public static string GetDeviceID()
        {
            byte[] outbuffer = new byte[20];
            bool bIsDone = false;
            int outsize = outbuffer.Length;
            int ret = 0;

            // The first int tells the call how big the buffer is, so it is written again after
            // every resize.
            BitConverter.GetBytes(outsize).CopyTo(outbuffer, 0);
            while (!bIsDone)
            {
                if (KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, outbuffer, outsize, ref ret))
                {
                    bIsDone = true;
                }
                else
                {
                    int error = Marshal.GetLastWin32Error();
                    switch (error)
                    {
                        case ERROR_NOT_SUPPORTED:
                            throw new NotSupportedException(
                              "IOCTL_HAL_GET_DEVICEID is not supported on this device",
                              new Win32Exception(error));
                        case ERROR_INSUFFICIENT_BUFFER:
                            // On this error the call leaves the needed size in the first int, so
                            // the buffer is reallocated to that size and the loop tries again.
                            outsize = BitConverter.ToInt32(outbuffer, 0);
                            outbuffer = new byte[outsize];
                            BitConverter.GetBytes(outsize).CopyTo(outbuffer, 0);
                            break;
                        default:
                            throw new Win32Exception(error, "Unexpected error");
                    }
                }
            } // while(!bIsDone)

            // After a successful call, bytes 4, 8, 12 and 16 hold the offset and length of the
            // device ID, then the offset and length of the platform ID.
            int nDevIDOffset = BitConverter.ToInt32(outbuffer, 4);
            int nDevIDSize = BitConverter.ToInt32(outbuffer, 8);
            int nPlatIDOffset = BitConverter.ToInt32(outbuffer, 12);
            int nPlatIDSize = BitConverter.ToInt32(outbuffer, 16);

            // Read Device ID
            StringBuilder str = new StringBuilder();

            for (int i = nDevIDOffset; i < nDevIDOffset + nDevIDSize; i++)
                str.Append(String.Format("{0:X2}", outbuffer[i]));
            str.Append("-");

            // Example: device ID bytes 0A FF and platform ID byte 01 give "0AFF-01".
            for (int i = nPlatIDOffset; i < nPlatIDOffset + nPlatIDSize; i++)
                str.Append(String.Format("{0:X2}", outbuffer[i]));

            return str.ToString();
        }
    }
}
