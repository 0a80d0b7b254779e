using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.DesignPatterns.Proxy
{
	/// <summary>
	/// Represents a very basic proxy interface
	/// that supplies a connection status and technologies
	/// that can allow to intanciate and use an underlying
	/// connection object for client communication to a server.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IProxy : MITEBEX_IValid, MITEBEX_IEnable
	{
		/// <summary>
		/// Checks if the internal instance of IProxy  Interface has its own
		/// concrete implementation
		/// </summary>
		bool UsesConcreteInstance
		{
			// Both connection states are exposed so that callers need not negate one.
			get;
		}
		/// <summary>
		/// Checks if the proxy interface is correctly in connection mode to a service or an external implementation
		/// </summary>
		bool IsConnected
		{
			get;
		}
		/// <summary>
		/// Checks if the proxy interface is correctly in disconnected mode to a service or an external implementation
		/// </summary>
		bool IsNotConnected
		{
			get;
		}
	}
}
