using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Definisce le caratteristiche di un viewer di errori
    /// </summary>
    [ComVisible(true)]
    public interface Due_IErrorViewer
    {
        /// <summary>
        /// Nullable result: null when the viewer returns no choice.
        /// </summary>
        bool? ShowError(string title, string message, string extendedMessage, System.Exception exc);
        bool? ShowError(string message, string extendedMessage, System.Exception exc);
        /// <summary>
        /// Overload that reads all error details from a descriptor.
        /// </summary>
        bool? ShowError(Due_ErrorDescriptor descriptor);
    }
}
