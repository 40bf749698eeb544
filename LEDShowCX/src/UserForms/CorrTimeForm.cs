using System;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;
using static PelvoMex.LEDCommunication;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Sets the card's clock to this computer's time, or to a time the user sets, in the 0x37 frame:
    /// year (two digits), month, day, hour, minute and second as BCD, as the screen header writes
    /// times, then the weekday (1 Monday to 7 Sunday).
    /// </summary>
    public class CorrTimeForm : CardForm
    {
        private readonly CheckBox nowBox = new CheckBox();
        private readonly DateTimePicker timePicker = new DateTimePicker();

        public CorrTimeForm()
        {
            nowBox.AutoSize = true;
            nowBox.Checked = true;
            nowBox.CheckedChanged += delegate { timePicker.Enabled = !nowBox.Checked; };
            timePicker.Format = DateTimePickerFormat.Custom;
            timePicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            timePicker.Width = 180;
            timePicker.Enabled = false;
            options.Controls.AddRange(new Control[] { nowBox, timePicker });
        }

        public void LoadLanguage()
        {
            LoadLanguage("//Language/CorrTimeForm/Title");
            nowBox.Text = Words("//Language/CorrTimeForm/Now");
        }

        /// <summary>
        /// The 0x37 frame for a time.
        /// </summary>
        public static byte[] TimeFrame(DateTime t)
        {
            int weekday = t.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)t.DayOfWeek;
            return GenerateData.pGetTimingFrame(new byte[] { Bcd(t.Year % 100), Bcd(t.Month), Bcd(t.Day), Bcd(t.Hour), Bcd(t.Minute), Bcd(t.Second), (byte)weekday });
        }

        protected override void Run()
        {
            if (!FindCard())
            {
                return;
            }
            MainForm.psendtiming = false;
            Finish(Send(TimeFrame(nowBox.Checked ? DateTime.Now : timePicker.Value), () => MainForm.psendtiming));
        }
    }
}
