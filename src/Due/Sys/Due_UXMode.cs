using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Il livello d'esperienza dell'utente nell'utilizzo dei moduli
    /// </summary>
    [ComVisible(true)]
    public enum Due_UXMode {Normal = 0, Advanced = 1}
}
