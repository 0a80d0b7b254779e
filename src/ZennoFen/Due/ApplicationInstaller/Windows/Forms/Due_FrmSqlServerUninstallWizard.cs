/*
 * Shows seven resource images in a fixed order as pages of a wizard with Back and Next buttons.
 * ShowPage is the only place that changes the current index, image and button states. Next on the
 * last page sets DialogResult.OK, which ends a ShowDialog call on this form.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Due.ApplicationInstaller.Windows.Forms
{
    /// <summary>
    /// Procedura guidata in sette pagine per la disinstallazione di SQL Server.
    /// </summary>
    public class Due_FrmSqlServerUninstallWizard : Form
    {
        /// <summary>
        /// The page count comes from this array's length, so adding an image adds a page without
        /// other changes.
        /// </summary>
        private readonly Image[] _pages =
        {
            ZennoFen.Resources.SqlServerUninstallWizardStep01, ZennoFen.Resources.SqlServerUninstallWizardStep02,
            ZennoFen.Resources.SqlServerUninstallWizardStep03, ZennoFen.Resources.SqlServerUninstallWizardStep04,
            ZennoFen.Resources.SqlServerUninstallWizardStep05, ZennoFen.Resources.SqlServerUninstallWizardStep06,
            ZennoFen.Resources.SqlServerUninstallWizardStep07
        };
        private readonly PictureBox _picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly Button _back = new Button { Text = "< Indietro" };
        private readonly Button _next = new Button { Text = "Avanti >" };

        private int _page;

        public Due_FrmSqlServerUninstallWizard()
        {
            Text = "Disinstallazione di SQL Server";
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterScreen;
            // The panel flows right to left, so _next, added first, sits rightmost with _back on
            // its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_next);
            buttons.Controls.Add(_back);
            Controls.Add(_picture);
            Controls.Add(buttons);
            // ShowPage disables Back on page 0, so this handler never asks for index -1.
            _back.Click += (s, e) => ShowPage(_page - 1);
            _next.Click += (s, e) =>
            {
                if (_page == _pages.Length - 1)
                    DialogResult = DialogResult.OK;
                else
                    ShowPage(_page + 1);
            };
            // Sets the first image and the initial button states before the form is shown.
            ShowPage(0);
        }

        private void ShowPage(int index)
        {
            _page = index;
            _picture.Image = _pages[index];
            _back.Enabled = index > 0;
            // The "Fine" label appears exactly when the Next handler takes the OK branch.
            _next.Text = index == _pages.Length - 1 ? "Fine" : "Avanti >";
        }
    }
}
