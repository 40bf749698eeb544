/*
 * Plays the current program in a window sized to the screen. Play, run on Shown, sizes the window,
 * builds a PreviewClass and starts a 40 ms timer whose ticks call ShowFrame. ShowFrame wraps the
 * stopwatch's elapsed time by LongTime and swaps the new frame into the picture box, disposing the
 * previous one.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Plays the selected program at the screen's size: PreviewClass builds its frames, and a
    /// timer draws the frame for the running time (in milliseconds), from the start to LongTime and
    /// round again.
    /// </summary>
    public class PreviewForm : Form
    {
        private readonly PictureBox pictureBox1 = new PictureBox();
        private readonly Timer timer1 = new Timer();
        private readonly Stopwatch clock = new Stopwatch();
        private PreviewClass preview;

        public PreviewForm()
        {
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.BackColor = Color.Black;
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            Controls.Add(pictureBox1);
            timer1.Interval = 40;
            timer1.Tick += delegate { ShowFrame(); };
            Shown += delegate { Play(); };
            // Stops the ticks so ShowFrame doesn't run on a closing form.
            FormClosing += delegate { timer1.Stop(); };
            MinimizeBox = false;
            ShowInTaskbar = false;
        }

        public void LoadLanguage()
        {
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            Text = culture.GetElemName("//Language/PreviewForm/Title");
            culture.Close();
        }

        private void Play()
        {
            int width = (int)ConstPara.SubScreen.Width, height = (int)ConstPara.SubScreen.Height;
            // Scale 1-4 based on 800 pixels across. A 128-wide screen gives 6, capped to 4; a
            // 320-wide one gives 2; widths over 800 give 0, raised to 1.
            int zoom = Math.Max(1, Math.Min(4, 800 / Math.Max(1, width)));
            ClientSize = new Size(width * zoom, height * zoom);
            // Without a program, preview stays null, and each tick shows a blank screen-sized
            // bitmap.
            if (ConstPara.SubProgram != null)
            {
                preview = new PreviewClass(ConstPara.SubProgram, width, height);
                preview.BuildData();
            }
            clock.Restart();
            ShowFrame();
            timer1.Start();
        }

        private void ShowFrame()
        {
            long time = clock.ElapsedMilliseconds;
            // Wrapping is skipped when LongTime is 0, because % by zero throws. With LongTime
            // 5000, an elapsed 12300 shows time 2300.
            if (preview != null && preview.LongTime > 0)
            {
                time %= preview.LongTime;
            }
            Bitmap frame = preview == null
                ? new Bitmap((int)ConstPara.SubScreen.Width, (int)ConstPara.SubScreen.Height)
                : preview.GetFrameBitmap((int)time);
            Image old = pictureBox1.Image;
            pictureBox1.Image = frame;
            if (old != null)
            {
                old.Dispose();
            }
        }
    }
}
