/*
 * Shows a wait form on its own STA background thread with its own message loop, and closes it from
 * any thread. ShowSplashScreen blocks until the form's handle exists or creation failed. CloseForm
 * marshals the close onto the form thread and clears the shared static instance, so a later show
 * builds a new form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using log4net;

namespace FenreTix.Classes.Windows {
	/// <summary> Wait splash form </summary>
	[ComVisible(true)]
	public class MITEBEX_WaitForm : Form {
		private delegate void CloseDelegate();
		private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_WaitForm));

		private DateTime _startTime = DateTime.Now;

		private static MITEBEX_WaitForm _splashForm;
		/// <summary>
		/// Reset before each thread start so WaitOne waits for the new form rather than for an
		/// earlier signal.
		/// </summary>
		private static readonly ManualResetEvent _formReady = new ManualResetEvent(false);

		private System.Windows.Forms.Timer timer1;
		private IContainer components;
		private ProgressBar progressBar1;
		private Label label1;
		private Label startTimeLBL;
		private Label label2;
		private Label elapsedTimeLBL;
		private PictureBox pictureBox1;

		public MITEBEX_WaitForm() {
			InitializeComponent();
			startTimeLBL.Text = _startTime.ToString();
		}
		/// <summary>
		/// Returning true keeps the form from taking focus from the active window.
		/// </summary>
		protected override bool ShowWithoutActivation {
			get {
				return true;
			}
		}
		public static void ShowSplashScreen() {
			try {
				_log.Info("ShowSplashScreen");

				if (_splashForm == null) {
					Thread formThread = new Thread(ShowForm);
					formThread.IsBackground = true;
					// Windows Forms needs an STA thread, and IsBackground keeps this thread from
					// holding the process open.
					formThread.SetApartmentState(ApartmentState.STA);
					_formReady.Reset();
					formThread.Start();
					_formReady.WaitOne();
				}

			} catch (Exception ex) {
				if (_log != null) {
					_log.Error("ShowSplashScreen", ex);
				}
			}
		}
		private static void ShowForm() {
			try {
				_log.Info("ShowForm");

				_splashForm = new MITEBEX_WaitForm();
				// Signalling on HandleCreated guarantees that a CloseForm issued after
				// ShowSplashScreen returns can use Invoke, which needs a handle.
				_splashForm.HandleCreated += (sender, e) => _formReady.Set();
				System.Windows.Forms.Application.Run(_splashForm);

			} catch (Exception ex) {
				// Setting the event here lets ShowSplashScreen return even when form creation
				// fails.
				_formReady.Set();
				if (_log != null) {
					_log.Error("ShowForm", ex);
				}
			}
		}

		public static void CloseForm() {
			try {
				_log.Info("CloseForm");

				CloseDelegate closeMethod = new CloseDelegate(CloseFormInternal);
				// Invoke runs the close on the form's own thread. If ShowForm failed to create
				// the form, the call throws and the failure is only logged.
				_splashForm.Invoke(closeMethod);
				_splashForm = null;

			} catch (Exception ex) {
				if (_log != null) {
					_log.Error("CloseForm", ex);
				}
			}
		}
		private static void CloseFormInternal() {
			try {
				_log.Info("CloseFormInternal");

				// Closing the main form ends Application.Run, which lets the form thread finish.
				if (_splashForm != null)
					_splashForm.Close();

			} catch (Exception ex) {
				if (_log != null) {
					_log.Error("CloseFormInternal", ex);
				}
			}
		}

		/// <summary>
		/// Fires every 300 ms. The value wraps, so with Maximum 100, a value of 100 becomes 101,
		/// which is over the limit and resets to Minimum.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e) {
			try {
				int val = progressBar1.Value + 1;
				if (val > progressBar1.Maximum) {
					val = progressBar1.Minimum;
				}
				progressBar1.Value = val;

				elapsedTimeLBL.Text = (DateTime.Now - _startTime).ToString();
			} catch (Exception ex) {
				if (_log != null) {
					_log.Error("timer1_Tick", ex);
				}
			}
		}

		private void InitializeComponent() {
			this.components = new Container();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.progressBar1 = new ProgressBar();
			this.label1 = new Label();
			this.startTimeLBL = new Label();
			this.label2 = new Label();
			this.elapsedTimeLBL = new Label();
			this.pictureBox1 = new PictureBox();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 300;
			this.timer1.Tick += new EventHandler(this.timer1_Tick);
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.progressBar1.Location = new Point(0, 66);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new Size(494, 37);
			this.progressBar1.Style = ProgressBarStyle.Marquee;
			this.progressBar1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(0, 110);
			this.label1.Name = "label1";
			this.label1.Size = new Size(68, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Inizio attività:";
			// 
			// startTimeLBL
			// 
			this.startTimeLBL.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.startTimeLBL.AutoSize = true;
			this.startTimeLBL.Location = new Point(70, 110);
			this.startTimeLBL.Name = "startTimeLBL";
			this.startTimeLBL.Size = new Size(110, 13);
			this.startTimeLBL.TabIndex = 2;
			this.startTimeLBL.Text = "00/00/0000 00:00:00";
			// 
			// label2
			// 
			this.label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(289, 110);
			this.label2.Name = "label2";
			this.label2.Size = new Size(89, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Tempo trascorso:";
			// 
			// elapsedTimeLBL
			// 
			this.elapsedTimeLBL.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.elapsedTimeLBL.AutoSize = true;
			this.elapsedTimeLBL.Location = new Point(384, 110);
			this.elapsedTimeLBL.Name = "elapsedTimeLBL";
			this.elapsedTimeLBL.Size = new Size(110, 13);
			this.elapsedTimeLBL.TabIndex = 4;
			this.elapsedTimeLBL.Text = "00/00/0000 00:00:00";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = FenreTix_Platform.Properties.Resources.header;
			this.pictureBox1.Location = new Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(493, 63);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// MITEBEX_WaitForm
			// 
			this.ClientSize = new Size(494, 128);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.elapsedTimeLBL);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.startTimeLBL);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MITEBEX_WaitForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Attendere prego...";
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
