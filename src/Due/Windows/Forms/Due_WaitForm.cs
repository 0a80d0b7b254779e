using System;
using System.Threading;
using System.Windows.Forms;
using log4net;

namespace Due.Windows.Forms
{
  /// <summary>
  /// Form di attesa che appare durante le operazioni lunghe
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public partial class Due_WaitForm : Form
  {
    //Qui conservo il thread che mostra lo splash screen
    private static Due_WaitForm _splashForm = null;

    //Segnalato quando la finestra dello splash ha il suo handle
    private static readonly ManualResetEvent _formReady = new ManualResetEvent(false);

    //Log
    private static readonly ILog _log = LogManager.GetLogger(typeof(Due_WaitForm));

    //Ctor
    public Due_WaitForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Evita che possa prendere il focus e rubarlo all'utente
    /// </summary>
    protected override bool ShowWithoutActivation {
      get { return true; }
    }

    /// <summary>
    /// Mostra lo splash screen, il start nel caso fosse null
    /// </summary>
    public static void ShowSplashScreen() {
      _log.Info("ShowSplashScreen");
      if (_splashForm != null) {
        return;
      }
      // The form runs its own message loop on a background STA thread, so it keeps animating while
      // the calling thread is busy, and it does not keep the process alive.
      var splashThread = new Thread(ShowForm);
      splashThread.IsBackground = true;
      splashThread.SetApartmentState(ApartmentState.STA);
      _formReady.Reset();
      splashThread.Start();
      _formReady.WaitOne();
    }

    /// <summary>
    /// Mostra effettivamente la form
    /// </summary>
    private static void ShowForm() {
      _log.Info("ShowForm");
      // _splashForm is set on the new thread; ShowSplashScreen waits until its window handle exists,
      // so CloseForm called afterwards finds it ready.
      _splashForm = new Due_WaitForm();
      _splashForm.HandleCreated += (sender, e) => _formReady.Set();
      Application.Run(_splashForm);
    }

    /// <summary>
    /// Delegato formale usato per poter fare invoke()
    /// </summary>
    private delegate void CloseDelegate();

    /// <summary>
    /// Chiude lo splash
    /// </summary>
    public static void CloseForm() {
      _log.Info("CloseForm");

      // Creo un delegato con il mio metodo di chiusura
      var closeMethodDelegate = new CloseDelegate(CloseFormInternal);

      // Eseguo l'invoke del mio delegato, la chiusura avverrà nel giusto thread 
      if (_splashForm!=null)
      {
        // Invoke runs the close on the form's own thread and blocks until it has finished.
        _splashForm.Invoke(closeMethodDelegate);
        _splashForm = null;
      }
    }

    /// <summary>
    /// Chiude effettivamente lo splash screen
    /// </summary>
    private static void CloseFormInternal() {
      _log.Info("CloseFormInternal");
      if (_splashForm != null)
      {
        _splashForm.Close();
      }
    }

    private void timer1_Tick(object sender, EventArgs e) {
      // Steps through Minimum..Maximum and wraps around, for example 100 becomes 0 with the
      // default range.
      var nextValue = progressBar1.Value + 1;
      if (nextValue > progressBar1.Maximum) {
        nextValue = progressBar1.Minimum;
      }
      progressBar1.Value = nextValue;
    }
  }
}
