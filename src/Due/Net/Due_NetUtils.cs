using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Due.Utils;
using log4net;
using System.Runtime.InteropServices;

namespace Due.Net
{
    /// <summary>
    ///  Provides static methods for operating networking functions
    /// </summary>
    [ComVisible(true)]
    public static class Due_NetUtils
    {
        /// <summary>
        /// Delimits a group of message using a well known pattern as a string
        /// </summary>
        public const String UDP_MESSAGES_SPLITTER = "$%$";

        /// <summary>
        /// Specifies a valud port for sending UDP data.
        /// </summary>
        public const int DEFAULT_UDP_PORT = 6342;

        /// <summary>
        /// Specifies a valid default ipaddress for broadcast addresses
        /// </summary>
        public const String DEFAULT_BROADCAST_IP = "255.255.255.255";

        /// <summary>
        /// Specify a valid value for an empty ip adress
        /// </summary>
        public const String NO_IP = "0.0.0.0";

        /// <summary>
        /// Defines a well known string constant for "localhost"
        /// </summary>
        public const String LOCALHOST = "localhost";

        /// <summary>
        /// Defines a well known string constant for loopback address
        /// </summary>
        public const String LOOPBACK_ADDRESS = "127.0.0.1";

        /// <summary>
        /// Send message over network using udp protocol and System.Net.Sockets.Socket
        /// </summary>
        /// <param name="destination">Destination IP address</param>
        /// <param name="message">the message being sent, maximum size of message can be sent is 8kb.</param>
        /// <returns> return true and false if exception throws.</returns>
        public static bool SendMessage(String destination, Int32 port, String message, Boolean dontFragment, Boolean enableBroadCast, Boolean multicastLoopback)
        {
            // TimeSpan.Zero means one attempt, and any failure is rethrown.
            return SendMessage(IPAddress.Parse(destination), port, message, dontFragment, enableBroadCast, multicastLoopback, TimeSpan.Zero);
        }

        /// <summary>
        /// Send message over network using udp protocol and System.Net.Sockets.Socket
        /// </summary>
        /// <param name="destination">Destination IP address</param>
        /// <param name="message">the message being sent, maximum size of message can be sent is 8kb.</param>
        /// <returns> return true and false if exception throws.</returns>
        public static bool SendMessage(String destination, Int32 port, String message, Boolean dontFragment, Boolean enableBroadCast, Boolean multicastLoopback, TimeSpan maxRetriesTime)
        {
            return SendMessage(IPAddress.Parse(destination), port, message, dontFragment, enableBroadCast, multicastLoopback, maxRetriesTime);
        }

        /// <summary>
        /// Send message over network using udp protocol and System.Net.Sockets.Socket
        /// </summary>
        /// <param name="destination">Destination IP address</param>
        /// <param name="message">the message being sent, maximum size of message can be sent is 8kb.</param>
        /// <returns> return true and false if exception throws.</returns>
        public static bool SendMessage(IPAddress destination, Int32 port, String message, Boolean dontFragment, Boolean enableBroadCast, Boolean multicastLoopback, TimeSpan maxRetriesTime)
        {
            return SendMessage(new IPEndPoint(destination, port), message, dontFragment, enableBroadCast, multicastLoopback, maxRetriesTime);
        }

        /// <summary>
        /// Send message over network using udp protocol and System.Net.Sockets.Socket
        /// </summary>
        /// <param name="endPoint">Destination IP address</param>
        /// <param name="message">the message being sent, maximum size of message can be sent is 8kb.</param>
        /// <returns> return true and false if exception throws.</returns>
        public static bool SendMessage(IPEndPoint endPoint, String message, Boolean dontFragment, Boolean enableBroadCast, Boolean multicastLoopback, TimeSpan maxRetriesTime)
        {
            // ASCII encoding turns characters outside 0-127 into '?'. A null message throws
            // ArgumentNullException.
            Byte[] receivedMessage = System.Text.Encoding.ASCII.GetBytes(message);
            return SendMessage(endPoint, receivedMessage, dontFragment, enableBroadCast, multicastLoopback, maxRetriesTime);
        }

        /// <summary>
        /// Send message over network using udp protocol and System.Net.Sockets.Socket
        /// </summary>
        /// <param name="endPoint">Destination IP address</param>
        /// <param name="message">the message being sent, maximum size of message can be sent is 8kb.</param>
        /// <returns> return true and false if exception throws.</returns>
        public static bool SendMessage(IPEndPoint endPoint, Byte[] message, Boolean dontFragment, Boolean enableBroadCast, Boolean multicastLoopback, TimeSpan maxRetriesTime)
        {
            // A positive maxRetriesTime retries until that time has passed, and false is returned
            // if every attempt failed. For example, 2 seconds means attempts are repeated for
            // about 2 seconds with no pause between them. The loop always runs at least once.
            var endTime = DateTime.Now + maxRetriesTime;
            var throwsException = maxRetriesTime == TimeSpan.Zero;
            do
            {
                //BeginSend (not effective here described in msdn because synch), Send, SendTo
                try
                {
                    // IPv4 only, so an IPv6 endpoint fails on SendTo.
                    var sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    sock.DontFragment = dontFragment;
                    // EnableBroadcast must be true to send to 255.255.255.255.
                    sock.EnableBroadcast = enableBroadCast;
                    sock.MulticastLoopback = multicastLoopback;
                    sock.SendTo(message, endPoint);
                    sock.Close();
                    _log.Info("SendMessage - OK");
                    return true;
                }
                catch (Exception exc)
                {
                    if (exc is System.Net.Sockets.SocketException)
                    {
                        var socketException = exc as System.Net.Sockets.SocketException;
                        _log.Error(string.Format(
                            "SendMessage: ErrorCode={0}; NativeErrorCode={1}; SocketErrorCode={2}",
                            socketException.ErrorCode, socketException.NativeErrorCode, socketException.SocketErrorCode), exc);
                    }
                    else
                    {
                        _log.Error("SendMessage", exc);
                    }
                    if (throwsException)
                    {
                        _log.Info("SendMessage - throwing exception");
                        // "throw exc" resets the stack trace to this line.
                        throw exc;
                    }
                    else
                    {
                        _log.Warn("SendMessage - ignoring exception");
                    }
                }
            }
            while (DateTime.Now <= endTime);

            _log.Error("SendMessage - timeout");
            return false;
        }

        /// <summary>
        /// Gets the first ip address found in array return by GetLocalIpAddresses method
        /// </summary>
        /// <returns></returns>
        public static IPAddress GetFirstLocalIpAddress()
        {
            var ipAddresses = GetLocalIpAddresses();
            // Returns null when the host has no IPv4 address.
            if ((ipAddresses == null) || (ipAddresses.Length == 0)) return null;
            foreach (var currentIpAddress in ipAddresses)
            {
                // GetLocalIpAddresses already keeps only IPv4, so this returns the first entry.
                if (currentIpAddress.AddressFamily == AddressFamily.InterNetwork)
                    return currentIpAddress;
            }
            return null;
        }

        /// <summary>
        /// Gets the localhost host ip addresses as array of them
        /// </summary>
        /// <returns></returns>
        public static IPAddress[] GetLocalIpAddresses()
        {
            // Resolves the local host name through DNS, which can throw SocketException.
            var hostEntry = Dns.GetHostEntry(Dns.GetHostName());
            var ipList = new List<IPAddress>();

            foreach (var possibleIp in hostEntry.AddressList)
            {
                if (possibleIp.AddressFamily == AddressFamily.InterNetwork) ipList.Add(possibleIp);
            }
            return ipList.ToArray();
        }

        /// <summary>
        /// Gets a value indicating if specified pcIdentifier is the current computer
        /// compares localhost or local ips for eventual match.
        /// </summary>
        /// <param name="pcIdentifier">A valid pc hostname and not null</param>
        /// <returns>A valid boolean indicating if specified hostname is the local computer</returns>
        public static Boolean IsCurrentPc(this String pcIdentifier)
        {
            // Null and empty values are rejected with different exception types.
            if (pcIdentifier == null)
            {
                throw new ArgumentNullException("pcIdentifier");
            }

            if (!pcIdentifier.HasContent())
            {
                throw new ArgumentException("pcIdentifier can not be empty string.");
            }

            if (Environment.MachineName.Equals(pcIdentifier, StringComparison.InvariantCultureIgnoreCase) ||
                LOOPBACK_ADDRESS.Equals(pcIdentifier, StringComparison.InvariantCultureIgnoreCase) ||
                LOCALHOST.Equals(pcIdentifier, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            else
            {
                // Otherwise compares against the text of each local IPv4 address. IPv6 literals
                // never match.
                return Array.Exists(GetLocalIpAddresses(), ipAddress => ipAddress.ToString().Equals(pcIdentifier, StringComparison.InvariantCultureIgnoreCase));
            }
        }

        private static ILog _log = LogManager.GetLogger(typeof(Due_NetUtils));
    }
}
