using System.Runtime.InteropServices;

namespace Due.Security
{
    /// <summary>
    /// Descrive un utente del sistema
    /// </summary>
    [ComVisible(true)]
    public interface Due_IUser
    {
        /// <summary>
        /// Codice identificativo dell'utente
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Username per identificare l'utente
        /// </summary>
        string Username { get; set; }
    }
}
