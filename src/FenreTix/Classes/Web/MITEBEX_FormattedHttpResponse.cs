using System;
using System.Runtime.InteropServices;
using System.Web;

namespace FenreTix.Classes.Web {
	/// <summary> Formatted http responde extension class </summary>
	/// <remarks>
	/// Enrich the standard http response with formatted writing capabilities
	/// </remarks>
	/// <seealso cref="System.Web.HttpResponse"/>
	[ComVisible(true)]
	public class MITEBEX_FormattedHttpResponse {
		/// <summary>
		/// Sets the indentation for the overloads without a tab count. It starts at 0 and changes
		/// only through TabCount.
		/// </summary>
		private int _tabCount;
		/// <summary>
		/// This is null after the parameterless constructor, so every Write, WriteLine or Flush
		/// throws NullReferenceException until Response is set.
		/// </summary>
		HttpResponse _response;

		#region Constructors

		/// <summary> Initializes a new instance of the <see cref="MITEBEX_FormattedHttpResponse"/> class.  </summary>
		/// <remarks>
		/// initializes the full MITEBEX_FormattedHttpResponse
		/// </remarks>
		public MITEBEX_FormattedHttpResponse() {
		}

		/// <summary> Initializes a new instance of the <see cref="MITEBEX_FormattedHttpResponse"/> class.  </summary>
		/// <remarks>
		/// initializes the intercepted HttpResponse
		/// </remarks>
		/// <param name="response"> intercepted http response </param>
		public MITEBEX_FormattedHttpResponse(HttpResponse response) { _response = response; }
		#endregion

		#region Methods
		/// <summary> Returns a tabulation </summary>
		/// <param name="count"> tab count </param>
		/// <returns> the tabulation string </returns>
		private string Tabber(int count) {
			// Builds count tab characters, e.g. 3 gives "\t\t\t". A count of 0 writes no
			// indentation, and a negative count throws OverflowException when the array is
			// allocated.
			string[] tabs = new string[count];
			for (int i = 0; i < count; i++) {
				tabs[i] = "\t";
			}
			return String.Concat(tabs);
		}
		/// <summary> Returns a Tabulation accordingly with the tabcount </summary>
		/// <returns> the tabulation string </returns>
		private string Tabber() {
			// Works the same as Tabber(int), using the current TabCount.
			string[] tabs = new string[_tabCount];
			for (int i = 0; i < _tabCount; i++) {
				tabs[i] = "\t";
			}
			return String.Concat(tabs);
		}

		/// <summary> Writes a formatted text </summary>
		/// <param name="tabCount"> tab number to write</param>
		/// <param name="text"> text to write </param>
		public void Write(int tabCount, string text) {
			_response.Write(Tabber(tabCount));
			_response.Write(text);
		}
		/// <summary> Writes a formatted text </summary>
		/// <param name="text">text to write </param>
		public void Write(string text) {
			_response.Write(Tabber());
			_response.Write(text);
		}
		/// <summary> Writes a formatted text, with a termination string </summary>
		/// <param name="tabCount"> tab number to write</param>
		/// <param name="text"> text to write </param>
		public void WriteLine(int tabCount, string text) {
			// Environment.NewLine, "\r\n" on Windows, is written after the text.
			_response.Write(Tabber(tabCount));
			_response.Write(text);
			_response.Write(Environment.NewLine);
		}
		/// <summary> Writes a formatted text, with a termination string </summary>
		/// <param name="text"> text to write </param>
		public void WriteLine(string text) {
			_response.Write(Tabber());
			_response.Write(text);
			_response.Write(Environment.NewLine);
		}
		/// <summary> Flushes the response </summary>
		public void Flush() {
			// Sends the buffered output to the client now, after which headers can no longer be
			// changed.
			_response.Flush();
		}
		#endregion


		/// <summary> Gets or set TabCount </summary>
		/// <value>The number of tabs to put before a writing</value>
		public int TabCount { set { _tabCount = value; } get { return _tabCount; } }

		/// <summary> Gets or sets the Response </summary>
		/// <value> The http response </value>
		public HttpResponse Response { get { return _response; } set { _response = value; } }
	}
}
