using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace FenreTix.Classes.Web
{
    /// <summary>
    /// Wake-on-LAN magic packet: 6 bytes 0xFF followed by the MAC address repeated 16 times, sent as UDP broadcast
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_MagicPacket
    {
        public const int WakeOnLanPort = 9;
        private readonly byte[] _packet = new byte[102];

        public MITEBEX_MagicPacket(string macAddress)
        {
            string hex = macAddress.Replace(":", "").Replace("-", "").Replace(".", "").Trim();
            if (hex.Length != 12)
                throw new ArgumentException("Invalid MAC address: " + macAddress, "macAddress");
            for (int i = 0; i < 6; i++)
                _packet[i] = 0xFF;
            for (int r = 0; r < 16; r++)
                for (int i = 0; i < 6; i++)
                    _packet[6 + r * 6 + i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
        }

        public byte[] Packet { get { return _packet; } }

        /// <summary>
        /// Broadcasts the packet; returns the number of bytes sent
        /// </summary>
        public int WakeUp()
        {
            using (UdpClient client = new UdpClient())
            {
                client.EnableBroadcast = true;
                return client.Send(_packet, _packet.Length, new IPEndPoint(IPAddress.Broadcast, WakeOnLanPort));
            }
        }
    }
}
