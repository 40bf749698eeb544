/*
 * Each test builds one attribute panel over a fresh screen, program and entity in ConstPara, sets
 * its controls by their language-key names and checks the model value the panel wrote. The screen
 * test reads its change back through ScreenHeader, and the timer test renders the countdown bitmap
 * and compares it pixel by pixel with text drawn the same way. The last test checks that
 * ViewControl clears its selection border from its display bitmap.
 */
using System;
using System.Windows.Forms;
using LEDShowCX.UserClass;
using LEDShowCX.UserControls;
using PelvoMex;
using Xunit;

namespace LEDShowCX.Tests
{
    /// <summary>
    /// Each panel changes the attribute on the model object that rendering and the download data read.
    /// </summary>
    public class PanelTests
    {
        /// <summary>
        /// The last name the panel raised through uRefreshEvent.
        /// </summary>
        private string reported;

        private T Panel<T>(ushort entityType) where T : AttrPanel, new()
        {
            MainForm form = MainFormHost.Form;   // loads the language and list files
            // Fresh objects per test, so values left by another test cannot satisfy an assertion;
            // EntityType decides which Data type the entity holds.
            ConstPara.SubScreen = ModelTests.NewScreen(128, 32);
            ConstPara.SubProgram = new BaseProgram { Name = "P" };
            ConstPara.SubEntity = new BaseEntity { Name = "E", EntityType = entityType };
            T panel = new T();
            panel.uRefreshEvent += name => reported = name;
            // Loads the model into the controls before any of them is set.
            panel.ControlRefresh();
            return panel;
        }

        private static void Set(Control panel, string key, object value)
        {
            // Controls are named by their language key; Find searches nested containers and the
            // first match is used, so a missing key throws IndexOutOfRangeException.
            Control c = panel.Controls.Find("//Language/" + key, true)[0];
            // Values are cast straight to the control's type, so a test must pass a bool, int or
            // DateTime to match; only NumericUpDown converts.
            if (c is NumericUpDown) ((NumericUpDown)c).Value = Convert.ToDecimal(value);
            else if (c is CheckBox) ((CheckBox)c).Checked = (bool)value;
            else if (c is ComboBox) ((ComboBox)c).SelectedIndex = (int)value;
            else if (c is DateTimePicker) ((DateTimePicker)c).Value = (DateTime)value;
            else c.Text = (string)value;
        }

        [Fact]
        public void ScreenPanelSetsTheSizeTheHeaderSends()
        {
            var panel = Panel<ScreenControl>(1);
            Set(panel, "ScreenPanel/Width", 96);
            Set(panel, "ScreenPanel/Name", "Front");
            byte[] header = new BaseGenerate.ScreenHeader(ConstPara.SubScreen).GetHeaderData();
            // Width 96 arrives in header bytes 8 and 9.
            Assert.Equal(96, header[8] | header[9] << 8);
            Assert.Equal("Front", reported);
        }

        [Fact]
        public void ProgramPanelSetsRepeatsAndWeekdays()
        {
            var panel = Panel<ProgControl>(1);
            Set(panel, "ProgPanel/PlayNum", 3);
            // WeekOn is cleared and reloaded into the check boxes, so checking Week3 alone yields
            // 4, bit 2.
            ConstPara.SubProgram.WeekOn = 0;
            panel.ControlRefresh();
            Set(panel, "Disarray/Week/Week3", true);
            Assert.Equal(3, ConstPara.SubProgram.PlayNum);
            Assert.Equal(4, ConstPara.SubProgram.WeekOn);
        }

        [Fact]
        public void TextPanelSetsPositionEffectAndOutline()
        {
            var panel = Panel<TextControl>(1);
            Set(panel, "ElemPanel/X", 12);
            Set(panel, "ElemPanel/Effect", 1);
            Set(panel, "ElemPanel/Speed", 7);
            Set(panel, "TextPanel/IsBorder", false);
            Assert.Equal(12, ConstPara.SubEntity.X);
            // Choosing item 1 copies that list entry's value and index onto the entity.
            Assert.Equal(ConstPara.EffectList[1].s_value, ConstPara.SubEntity.Eff.s_value);
            Assert.Equal(7, ConstPara.SubEntity.Eff.s_speed);
            Assert.Equal(ConstPara.EffectList[1].s_index, ConstPara.SubEntity.SelEffIndex);
            Assert.False(((BaseEntity.Text)ConstPara.SubEntity.Data).IsBorder);
        }

        [Fact]
        public void PicturePanelSetsLayoutAndRotation()
        {
            var panel = Panel<PictControl>(4);
            Set(panel, "PictPanel/Layout", 3);
            Set(panel, "PictPanel/Rotate", 2);
            Assert.Equal(3, ((BaseEntity.Picture)ConstPara.SubEntity.Data).ImageLayout);
            Assert.Equal(2, ((BaseEntity.Picture)ConstPara.SubEntity.Data).RotateAngle);
        }

        [Fact]
        public void VideoPanelSetsTheFrameDelayOfAVideo()
        {
            var panel = Panel<VideoControl>(12);
            Set(panel, "VideoPanel/PlaySpeed", 40);
            Assert.Equal(40, ((BaseEntity.Animation)ConstPara.SubEntity.Data).PlaySpeed);
        }

        [Fact]
        public void DigitalPanelSetsTheTimeFormat()
        {
            var panel = Panel<DigitalControl>(7);
            Set(panel, "DigitalPanel/TimeFormat", "HH:mm");
            Set(panel, "DigitalPanel/DateShow", false);
            var d = (BaseEntity.Diaitall)ConstPara.SubEntity.Data;
            Assert.Equal("HH:mm", d.Timeformat);
            Assert.False(d.Dateshow);
        }

        [Fact]
        public void ClockPanelSetsTheHands()
        {
            var panel = Panel<ClockControl>(8);
            Set(panel, "ClockPanel/HpinSize", 3);
            Set(panel, "ClockPanel/MType", 2);
            Assert.Equal(3, ((BaseEntity.Clock)ConstPara.SubEntity.Data).HpinSize);
            Assert.Equal(2, ((BaseEntity.Clock)ConstPara.SubEntity.Data).MType);
        }

        [Fact]
        public void TimerPanelSetsTheTargetTimeAndUnits()
        {
            var panel = Panel<TimerControl>(9);
            var target = new DateTime(2030, 5, 6, 7, 8, 9);
            Set(panel, "TimerPanel/DestTime", target);
            Set(panel, "TimerPanel/Label3", false);
            Assert.Equal(target, ((BaseEntity.Timer)ConstPara.SubEntity.Data).DestTime);
            Assert.False(((BaseEntity.Timer)ConstPara.SubEntity.Data).DayShow);

            // With days hidden, the hours beside the minutes are whole hours: 25 h 40 min shows 2540.
            var timer = (BaseEntity.Timer)ConstPara.SubEntity.Data;
            timer.SecondShow = false;
            timer.UnitTime = false;
            timer.Align = 0;
            // Thirty seconds past 25 h 40 min, so some time can pass before the bitmap is drawn.
            timer.DestTime = DateTime.Now.AddSeconds(25 * 3600 + 40 * 60 + 30);
            var shown = timer.GetTimerBitmap(64, 8);
            // Drawn with the timer's own font and colour, one-bit hinting and the typographic
            // format at 0, 0, the settings the pixel-by-pixel comparison depends on.
            var expected = new System.Drawing.Bitmap(64, 8);
            using (var g = System.Drawing.Graphics.FromImage(expected))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                g.DrawString("2540", timer.TextFont, new System.Drawing.SolidBrush(timer.TimeColor), 0, 0, System.Drawing.StringFormat.GenericTypographic);
            }
            for (int x = 0; x < 64; x++)
                for (int y = 0; y < 8; y++)
                    Assert.Equal(expected.GetPixel(x, y), shown.GetPixel(x, y));
        }

        [Fact]
        public void TheDisplayTakesTheSelectionBorderAwayAgain()
        {
            var view = new ViewControl { Width = 200, Height = 100 };
            // Creates the handle so the drawing calls can run on a control that is never shown.
            view.CreateControl();
            view.uChangeSize(64, 32);
            view.uZoomNum = 1;
            view.uDrawSelBorder(new System.Drawing.Rectangle(0, 0, 10, 10));
            view.uClearSelBorder();
            // The private display bitmap is read by reflection; pixel 0, 0 is a corner of the
            // border drawn at 0, 0 at zoom 1 and must no longer be yellow.
            var shown = (System.Drawing.Bitmap)typeof(ViewControl).GetField("_showAllbmp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view);
            Assert.NotEqual(System.Drawing.Color.Yellow.ToArgb(), shown.GetPixel(0, 0).ToArgb());
        }
    }
}
