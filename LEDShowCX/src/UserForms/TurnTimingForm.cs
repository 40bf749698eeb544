using System;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;
using static PelvoMex.LEDCommunication;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Timed on and off: the on and off times and the weekdays are stored in the screen (Switchoff,
    /// TimeON, TimeOFF, Timeweek), which the screen header sends with the programs, and sent now in
    /// the 0x39 frame laid out as the header writes them: on time and off time as BCD hour and minute
    /// (FF FF where timed on/off is off), then the weekday bits, low byte first.
    /// </summary>
    public class TurnTimingForm : CardForm
    {
        private readonly CheckBox enableBox = new CheckBox();
        private readonly DateTimePicker onPicker = new DateTimePicker(), offPicker = new DateTimePicker();
        private readonly Label onLabel = new Label(), offLabel = new Label();
        private readonly CheckBox[] days = new CheckBox[7];

        public TurnTimingForm()
        {
            BaseScreen screen = ConstPara.SubScreen;
            enableBox.AutoSize = onLabel.AutoSize = offLabel.AutoSize = true;
            enableBox.Checked = screen.Switchoff;
            foreach (DateTimePicker picker in new[] { onPicker, offPicker })
            {
                picker.Format = DateTimePickerFormat.Custom;
                picker.CustomFormat = "HH:mm";
                picker.ShowUpDown = true;
                picker.Width = 80;
            }
            onPicker.Value = screen.TimeON;
            offPicker.Value = screen.TimeOFF;
            options.Controls.AddRange(new Control[] { enableBox, onLabel, onPicker, offLabel, offPicker });
            options.SetFlowBreak(offPicker, true);
            for (int i = 0; i < days.Length; i++)
            {
                days[i] = new CheckBox();
                days[i].AutoSize = true;
                days[i].Checked = (screen.Timeweek & (1 << i)) != 0;
                options.Controls.Add(days[i]);
            }
        }

        public void LoadLanguage()
        {
            LoadLanguage("//Language/TrunTimgingForm/Title");
            enableBox.Text = Words("//Language/ScreenPanel/Switchoff");
            onLabel.Text = Words("//Language/ScreenPanel/TimeOn");
            offLabel.Text = Words("//Language/ScreenPanel/TimeOff");
            for (int i = 0; i < days.Length; i++)
            {
                days[i].Text = Words("//Language/Disarray/Week/Week" + (i + 1));
            }
        }

        /// <summary>
        /// The 0x39 frame for the screen's timed on/off settings.
        /// </summary>
        public static byte[] SwitchFrame(BaseScreen screen)
        {
            byte[] p = { 0xFF, 0xFF, 0xFF, 0xFF, (byte)screen.Timeweek, (byte)(screen.Timeweek >> 8) };
            if (screen.Switchoff)
            {
                p[0] = Bcd(screen.TimeON.Hour);
                p[1] = Bcd(screen.TimeON.Minute);
                p[2] = Bcd(screen.TimeOFF.Hour);
                p[3] = Bcd(screen.TimeOFF.Minute);
            }
            return GenerateData.pGetSwitchFrame(p);
        }

        protected override void Run()
        {
            BaseScreen screen = ConstPara.SubScreen;
            screen.Switchoff = enableBox.Checked;
            screen.TimeON = onPicker.Value;
            screen.TimeOFF = offPicker.Value;
            int week = screen.Timeweek & ~0x7F;
            for (int i = 0; i < days.Length; i++)
            {
                week |= days[i].Checked ? 1 << i : 0;
            }
            screen.Timeweek = (ushort)week;
            if (!FindCard())
            {
                return;
            }
            MainForm.psendturnon = false;
            Finish(Send(SwitchFrame(screen), () => MainForm.psendturnon));
        }
    }
}
