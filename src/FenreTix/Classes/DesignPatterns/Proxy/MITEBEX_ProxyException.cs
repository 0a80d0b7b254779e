using System;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.DesignPatterns.Proxy {
	/// <summary>
	/// Classe représentant une exception liée à un moyen de connexion
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_ProxyException : Exception {
		/// <summary>
		/// Initialise une nouvelle instance de type
		/// </summary>
		public MITEBEX_ProxyException() : base() {
		}

		/// <summary>
		/// Intialise une nouvelle instance avec un message d'erreur specifique
		/// </summary>
		/// <param name="message">Message d'erreur</param>
		public MITEBEX_ProxyException(string message) : base(message) {
		}

		/// <summary>
		/// Initialise une nouvelle instance avec un message d'erreur specifique et une exception interne
		/// </summary>
		/// <param name="message">Le message d'erreur</param>
		/// <param name="inner">L'exception a englober</param>
		public MITEBEX_ProxyException(string message, Exception inner) : base(message, inner) {
		}
	}
}
