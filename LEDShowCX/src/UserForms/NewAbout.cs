/*
 * Builds a fixed-size About dialog in code. The constructor places two labels and an OK button at
 * set pixel positions. LoadLanguage must run before the dialog is shown, because it fills in every
 * text.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// About dialog: the program's name from the language file and its version from the assembly.
    /// </summary>
    public class NewAbout : Form
    {
        private readonly Label nameLabel = new Label(), versionLabel = new Label();
        private readonly Button okButton = new Button();

        public NewAbout()
        {
            // The form's own font family, at 14 points and bold.
            nameLabel.Font = new Font(Font.FontFamily, 14, FontStyle.Bold);
            nameLabel.SetBounds(20, 20, 360, 30);
            versionLabel.SetBounds(20, 60, 360, 24);
            okButton.SetBounds(300, 100, 80, 28);
            // Clicking the button closes the modal dialog with DialogResult.OK without a handler,
            // and AcceptButton lets Enter do the same.
            okButton.DialogResult = DialogResult.OK;
            Controls.AddRange(new Control[] { nameLabel, versionLabel, okButton });
            AcceptButton = okButton;
            ClientSize = new Size(400, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public void LoadLanguage()
        {
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            // Removes the menu caption's "...", so "About..." becomes "About".
            Text = culture.GetElemName("//Language/MainForm/Menu/Help/About").Replace("...", string.Empty);
            nameLabel.Text = culture.GetElemName("//Language/MainForm/Title");
            // The label text, a space, then the running assembly's version in
            // major.minor.build.revision form.
            versionLabel.Text = culture.GetElemName("//Language/About/Version") + " " + Assembly.GetExecutingAssembly().GetName().Version;
            okButton.Text = culture.GetElemName("//Language/PictForm/OK");
            culture.Close();
        }
    }
}
