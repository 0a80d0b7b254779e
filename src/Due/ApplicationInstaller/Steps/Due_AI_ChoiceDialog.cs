using System.Windows.Forms;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Finestra di scelta dei passi: il controllo dato sopra i pulsanti di conferma e di annullamento,
    /// mostrata con Program.ApplicationContext.ShowDialog.
    /// </summary>
    public static class Due_AI_ChoiceDialog
    {
        /// <returns>true se l'utente conferma la scelta (OK, o Sì come risposta data al contesto)</returns>
        public static bool Show(string title, Control choice, string confirmText)
        {
            using (var form = new Form())
            using (var okButton = new Button())
            using (var cancelButton = new Button())
            {
                form.Text = title;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new System.Drawing.Size(400, choice.Height + 60);

                choice.SetBounds(10, 10, 380, choice.Height);
                okButton.Text = confirmText;
                okButton.DialogResult = DialogResult.OK;
                okButton.SetBounds(230, choice.Height + 22, 75, 28);
                cancelButton.Text = "Annulla";
                cancelButton.DialogResult = DialogResult.Cancel;
                cancelButton.SetBounds(315, choice.Height + 22, 75, 28);

                form.Controls.AddRange(new Control[] { choice, okButton, cancelButton });
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;

                DialogResult result = Program.ApplicationContext.ShowDialog(form);
                // il controllo resta al chiamante, che ne legge la scelta
                form.Controls.Remove(choice);
                return result == DialogResult.OK || result == DialogResult.Yes;
            }
        }
    }
}
