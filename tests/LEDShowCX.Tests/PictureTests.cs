/*
 * Checks the picture side of the program against images built in memory. AviFile must read back
 * the frames AviWriter wrote. The main window's private InitPict must place a picture for each
 * ImageLayout value and draw a turned picture without changing the stored bitmap. AnimationForm
 * must copy a GIF's frames and delays into its element. Each test first fetches MainFormHost.Form.
 * Private handlers and fields are reached by reflection, so renaming them breaks these tests at
 * run time, not at build time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using LEDShowCX.UserForms;
using LEDShowCX.UserClass;
using PelvoMex;
using Xunit;

namespace LEDShowCX.Tests
{
    public class PictureTests
    {
        [Fact]
        public void AviFileReadsTheFrameCountAndPixelsOfAnAvi()
        {
            // Three 6x5 black frames, each with one pixel at (i, 1) in its own colour, so one
            // pixel tells the frames apart: frame 1 has lime at (1, 1) and black at (0, 1).
            var frames = new Bitmap[3];
            Color[] colors = { Color.Red, Color.Lime, Color.Blue };
            for (int i = 0; i < 3; i++)
            {
                frames[i] = new Bitmap(6, 5);
                using (Graphics g = Graphics.FromImage(frames[i])) g.Clear(Color.Black);
                frames[i].SetPixel(i, 1, colors[i]);
            }
            string path = Path.Combine(Path.GetTempPath(), "ledshow-test.avi");
            // Written with a rate argument of 10; AviFile then reads the frames back by index,
            // counting from 0.
            AviWriter.Write(path, frames, 10);
            using (var avi = new AviFile(path))
            {
                Assert.Equal(3, avi.GetMaxFrameCount());
                Bitmap second = avi.GetFrame(1);
                Assert.Equal(new Size(6, 5), second.Size);
                Assert.Equal(Color.Lime.ToArgb(), second.GetPixel(1, 1).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), second.GetPixel(0, 1).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), avi.GetFrame(2).GetPixel(2, 1).ToArgb());
            }
            File.Delete(path);
        }

        [Fact]
        public void PictureLayoutsPlaceTheImageWhereTheMainWindowDrawsIt()
        {
            MainForm form = MainFormHost.Form;
            // EntityType 4 makes Data a BaseEntity.Picture, which the cast below needs; the
            // element is 40x20 and the source picture will be 10x10.
            var elem = new BaseEntity { EntityType = 4, Name = "Picture-1" };
            elem.Width = 40;
            elem.Height = 20;
            var picture = (BaseEntity.Picture)elem.Data;
            // An element without a picture shows its name on the placeholder.
            Bitmap empty = (Bitmap)MainFormHost.Call("InitPict", elem);
            // (39, 19) is the last pixel of the 40x20 placeholder, so it must show the dark-green
            // background colour.
            Assert.Equal(Color.FromArgb(0, 100, 0).ToArgb(), empty.GetPixel(39, 19).ToArgb());

            var source = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(source)) g.Clear(Color.Red);
            picture.Data = source;
            picture.Width = 10;
            picture.Height = 10;
            // draw sets ImageLayout on the shared picture and returns what InitPict gives for that
            // layout, from 0 to 4.
            Func<int, Bitmap> draw = layout => { picture.ImageLayout = layout; return (Bitmap)MainFormHost.Call("InitPict", elem); };
            Bitmap topLeft = draw(0), tiled = draw(1), centred = draw(2), stretched = draw(3), fitted = draw(4);
            int red = Color.Red.ToArgb(), black = Color.Black.ToArgb();
            // For a 10x10 red picture on 40x20: layout 0 covers x 0-9, so (15, 5) is black; layout
            // 1 repeats the picture out to (35, 15); layout 2 puts it at x 15-24, y 5-14, so (5,
            // 5) is black and (20, 10) is red; layout 3 fills the area up to (34, 16); layout 4
            // scales it to 20x20 at x 10-29, so (2, 10) stays black.
            Assert.Equal(red, topLeft.GetPixel(5, 5).ToArgb());
            Assert.Equal(black, topLeft.GetPixel(15, 5).ToArgb());
            Assert.Equal(red, tiled.GetPixel(35, 15).ToArgb());
            Assert.Equal(black, centred.GetPixel(5, 5).ToArgb());
            Assert.Equal(red, centred.GetPixel(20, 10).ToArgb());
            Assert.Equal(red, stretched.GetPixel(34, 16).ToArgb());
            Assert.Equal(black, fitted.GetPixel(2, 10).ToArgb());
            Assert.Equal(red, fitted.GetPixel(20, 10).ToArgb());

            // A turned picture looks the same each time it is drawn, and drawing or previewing it leaves the stored one as it was.
            var wide = new Bitmap(10, 4);
            using (Graphics g = Graphics.FromImage(wide)) g.Clear(Color.Red);
            picture.Data = wide;
            // With RotateAngle 1 the 10x4 picture is drawn taller than 4 rows. (2, 8) lies below
            // the unturned image, yet it must be red on both draws.
            picture.RotateAngle = 1;
            Bitmap once = draw(0), twice = draw(0);
            Assert.Equal(red, once.GetPixel(2, 8).ToArgb());
            Assert.Equal(red, twice.GetPixel(2, 8).ToArgb());
            var program = new BaseProgram();
            program.AddData(elem);
            ConstPara.SubProgram = program;   // the program the preview window shows
            // BuildData runs the preview path over the same element; afterwards the stored picture
            // must still be 10x4.
            new PreviewClass(program, 40, 20).BuildData();
            Assert.Equal(new Size(10, 4), picture.Data.Size);
            // EntityType 12 gives an Animation. Its one frame is a copy of the wide picture with
            // the same turn, and InitVideo must also leave that frame at 10x4.
            var video = new BaseEntity { EntityType = 12, Name = "Video-1", Width = 40, Height = 20 };
            var animation = (BaseEntity.Animation)video.Data;
            animation.Allnum = 1;
            animation.Data.Add(new Bitmap(wide));
            animation.Width = 10;
            animation.Height = 4;
            animation.RotateAngle = 1;
            MainFormHost.Call("InitVideo", video);
            Assert.Equal(new Size(10, 4), animation.Data[0].Size);
        }

        [Fact]
        public void TheAnimationDialogStoresEachGifFrameDelayAndFrameZero()
        {
            MainForm form = MainFormHost.Form;
            var elem = new BaseEntity { EntityType = 5, Name = "Animation-1" };
            elem.Width = 8;
            elem.Height = 4;
            elem.StopTime.AddRange(new ushort[] { 5, 5, 5, 5 });   // the delays of an animation it had before
            // The dialog works on ConstPara.SubEntity, so the element is set there before the
            // dialog is built; OK later writes its delays and frames back to it.
            ConstPara.SubEntity = elem;
            var dialog = new AnimationForm();
            dialog.LoadLanguage();
            dialog.ReDrawForm();
            dialog.Show();
            // field and press reach the dialog's private fields and click handlers. press passes a
            // null sender and EventArgs.Empty, matching an event handler's signature.
            Func<string, object> field = name => typeof(AnimationForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
            Action<string> press = name => typeof(AnimationForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
            // Frames red, lime and blue of 8x4 with delays of 20, 50 and 80.
            System.Windows.Forms.Timer answer = MainFormHost.AnswerFileDialog(Path.Combine(MainFormHost.StartPath, "delays.gif"));
            press("toolStripButton1_Click");
            answer.Stop();
            // Preview plays until a later frame has been drawn, then Stop and OK.
            press("toolStripButton2_Click");
            // DoEvents pumps messages so the dialog's playback timer can run, until counttime
            // reaches 400 or 5 s pass; _CartPlayFrame must then have moved past frame 0.
            var played = System.Diagnostics.Stopwatch.StartNew();
            while ((int)field("counttime") < 400 && played.ElapsedMilliseconds < 5000)
                System.Windows.Forms.Application.DoEvents();
            Assert.NotEqual(0, (int)field("_CartPlayFrame"));
            press("toolStripButton3_Click");
            // The file loaded again, from another folder, plays from its first frame.
            string moved = Path.Combine(Path.GetTempPath(), "ledshow-moved.gif");
            File.Copy(Path.Combine(MainFormHost.StartPath, "delays.gif"), moved, true);
            answer = MainFormHost.AnswerFileDialog(moved);
            press("toolStripButton1_Click");
            answer.Stop();
            // Loading again resets _CartPlayFrame to 0, even though the earlier play had moved it
            // on.
            Assert.Equal(0, (int)field("_CartPlayFrame"));
            press("toolStripButton4_Click");
            // OK replaces the four earlier delays of 5 with the file's three, and it stores three
            // frames. Frame 0 becomes SourBitmap[0], which is red at its centre pixel (4, 2).
            Assert.Equal(new ushort[] { 20, 50, 80 }, elem.StopTime.ToArray());
            Assert.Equal(3, ((BaseEntity.Animation)elem.Data).Allnum);
            Assert.Equal(Color.Red.ToArgb(), elem.SourBitmap[0].GetPixel(4, 2).ToArgb());

            // The dialog opened again on it once its file is gone plays the stored frame; a file that does not load leaves nothing to lay out or play.
            File.Delete(moved);
            dialog = new AnimationForm();
            dialog.LoadLanguage();
            dialog.ReDrawForm();
            dialog.Show();
            // The source file is deleted, so playing for 300 ms runs only from the stored frames;
            // the only requirement is that nothing throws.
            press("toolStripButton2_Click");
            played.Restart();
            while (played.ElapsedMilliseconds < 300)
                System.Windows.Forms.Application.DoEvents();
            press("toolStripButton3_Click");
            string broken = Path.Combine(Path.GetTempPath(), "ledshow-broken.gif");
            // A text file with a .gif name. After it fails to load, both the layout group and the
            // play button must be disabled.
            File.WriteAllText(broken, "not a picture");
            answer = MainFormHost.AnswerFileDialog(broken);
            press("toolStripButton1_Click");
            answer.Stop();
            Assert.False(((System.Windows.Forms.Control)field("groupBox1")).Enabled);
            Assert.False(((System.Windows.Forms.ToolStripButton)field("toolStripButton2")).Enabled);
            dialog.Close();
            File.Delete(broken);
        }
    }
}
