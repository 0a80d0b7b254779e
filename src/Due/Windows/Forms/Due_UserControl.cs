using System.Collections.Specialized;
using System.Windows.Forms;
using log4net;

namespace Due.Windows.Forms {
  /// <summary>
  /// Base per UserControl
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public class Due_UserControl : UserControl {
    private static readonly ILog _log = LogManager.GetLogger(typeof(Due_UserControl));

    /// <summary>
    /// Restituisce le settings attuali usate da tutti i managers
    /// </summary>
    protected NameValueCollection CurrentSettingsForManagers {
      get {
        // This reads the shared static collection, so every control sees and changes the same
        // instance.
        return Due_SettingsHandler.CurrentSettingsForManagers;
      }
    }
  }
}
