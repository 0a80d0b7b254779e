using Due.Events;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Implementa un manager per la gestione della modalità di visualizzazione e interazione
    /// richiesta dall'utente.
    /// </summary>
    [ComVisible(true)]
    public sealed class Due_UXManager : Due_BaseManager
    {
        private Due_UXMode _userExperienceMode;

        /// <summary>
        /// Occurs when it is user experience mode changed
        /// </summary>
        public event Due_ValueEvent<Due_UXMode> UXModeChanged;

        /// <summary>
        /// Expose o Set the current experience mode
        /// </summary>
        public Due_UXMode UserExperienceMode
        {
            get { return _userExperienceMode; }
            set {   
                // Listeners are notified only on a real change. Call NotifyCurrenUXMode directly
                // to resend the mode.
                if (value != _userExperienceMode)
                {
                    _userExperienceMode = value;
                    NotifyCurrenUXMode();
                }
            }
        }

        /// <summary>
        /// /Notify to listeners the current UX mode set
        /// </summary>
        public void NotifyCurrenUXMode()
        {
            if (UXModeChanged != null)
                UXModeChanged(this, new Due_ValueEventArgs<Due_UXMode>(UserExperienceMode));
        }
    }
}
