using System;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;
using static PelvoMex.LEDCommunication;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Sets the brightness: the level (1-5, one entry of the unit board's light table; 0 follows the
    /// whole table) is stored in the screen, which the screen header sends with the programs, and sent
    /// to the card now in the 0x38 frame.
    /// </summary>
    public class BrightForm : CardForm
    {
        private readonly Label levelLabel = new Label();
        private readonly TrackBar levelBar = new TrackBar();

        public BrightForm()
        {
            levelLabel.AutoSize = true;
            levelBar.Minimum = 0;
            levelBar.Maximum = 5;
            levelBar.Width = 300;
            levelBar.Value = Math.Min(ConstPara.SubScreen.Light, levelBar.Maximum);
            options.Controls.AddRange(new Control[] { levelLabel, levelBar });
        }

        public void LoadLanguage()
        {
            LoadLanguage("//Language/BrightFrom/Title");
            levelLabel.Text = Words("//Language/ScreenPanel/Light");
        }

        protected override void Run()
        {
            ConstPara.SubScreen.Light = (ushort)levelBar.Value;
            if (!FindCard())
            {
                return;
            }
            MainForm.psendbright = false;
            Finish(Send(GenerateData.pGetBrightFrame(new byte[] { (byte)levelBar.Value }), () => MainForm.psendbright));
        }
    }
}
