using System;
using System.IO;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Exports the current screen's download data to a folder (a USB disk's root) for the card to read:
    /// the screen header as screen.bin and the program data as program.bin, the same bytes a send
    /// carries.
    /// </summary>
    public class ExportForm : CardForm
    {
        public const string HeaderFile = "screen.bin", ProgramFile = "program.bin";

        public void LoadLanguage()
        {
            LoadLanguage("//Language/ExportForm/Title");
            button1.Text = Words("//Language/ClearProForm/Btn1");
            label1.Text = Words("//Language/ExportForm/Choose");
        }

        protected override void Run()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Export(dialog.SelectedPath);
                }
            }
        }

        public bool Export(string folder)
        {
            byte[] header, program;
            if (!ProgressForm.BuildDownloadData(out header, out program))
            {
                return false;
            }
            try
            {
                File.WriteAllBytes(Path.Combine(folder, HeaderFile), header);
                File.WriteAllBytes(Path.Combine(folder, ProgramFile), program);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                progressBar1.Value = 0;
                label1.Text = Words("//Language/ExportForm/Failed") + " " + folder;
                return false;
            }
            progressBar1.Value = 100;
            label1.Text = Words("//Language/Disarray/MessageTip/Tip14") + " " + folder;
            return true;
        }
    }
}
