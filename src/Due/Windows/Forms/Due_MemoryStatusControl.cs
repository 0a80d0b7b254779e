using System;
using System.Windows.Forms;
using Due.Sys;

namespace Due.Windows.Forms {
  /// <summary>
  /// Mostra la memoria privata del processo, aggiornata ogni secondo
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public class Due_MemoryStatusControl : Due_UserControl {
    private readonly Label _label = new Label();
    private readonly Timer _timer = new Timer();

    public Due_MemoryStatusControl() {
      _label.Dock = DockStyle.Fill;
      _label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      Controls.Add(_label);
      _timer.Interval = 1000;
      _timer.Tick += (s, e) => RefreshStatus();
      _timer.Start();
      RefreshStatus();
    }

    /// <summary>
    /// Legge una nuova traccia di memoria e la mostra in MB
    /// </summary>
    public void RefreshStatus() {
      var trace = new Due_MemoryTrace("Due_MemoryStatusControl");
      _label.Text = string.Format("{0:N1} MB", trace.PrivateMemorySize64 / 1048576.0);
    }

    protected override void Dispose(bool disposing) {
      if (disposing) { _timer.Dispose(); }
      base.Dispose(disposing);
    }
  }
}
