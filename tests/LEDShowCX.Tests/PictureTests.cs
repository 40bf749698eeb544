using System;
using System.Drawing;
using System.IO;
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
            var frames = new Bitmap[3];
            Color[] colors = { Color.Red, Color.Lime, Color.Blue };
            for (int i = 0; i < 3; i++)
            {
                frames[i] = new Bitmap(6, 5);
                using (Graphics g = Graphics.FromImage(frames[i])) g.Clear(Color.Black);
                frames[i].SetPixel(i, 1, colors[i]);
            }
            string path = Path.Combine(Path.GetTempPath(), "ledshow-test.avi");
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
            var elem = new BaseEntity { EntityType = 4, Name = "Picture-1" };
            elem.Width = 40;
            elem.Height = 20;
            var picture = (BaseEntity.Picture)elem.Data;
            // An element without a picture shows its name on the placeholder.
            Bitmap empty = (Bitmap)MainFormHost.Call("InitPict", elem);
            Assert.Equal(Color.FromArgb(0, 100, 0).ToArgb(), empty.GetPixel(39, 19).ToArgb());

            var source = new Bitmap(10, 10);
            using (Graphics g = Graphics.FromImage(source)) g.Clear(Color.Red);
            picture.Data = source;
            picture.Width = 10;
            picture.Height = 10;
            Func<int, Bitmap> draw = layout => { picture.ImageLayout = layout; return (Bitmap)MainFormHost.Call("InitPict", elem); };
            Bitmap topLeft = draw(0), tiled = draw(1), centred = draw(2), stretched = draw(3), fitted = draw(4);
            int red = Color.Red.ToArgb(), black = Color.Black.ToArgb();
            Assert.Equal(red, topLeft.GetPixel(5, 5).ToArgb());
            Assert.Equal(black, topLeft.GetPixel(15, 5).ToArgb());
            Assert.Equal(red, tiled.GetPixel(35, 15).ToArgb());
            Assert.Equal(black, centred.GetPixel(5, 5).ToArgb());
            Assert.Equal(red, centred.GetPixel(20, 10).ToArgb());
            Assert.Equal(red, stretched.GetPixel(34, 16).ToArgb());
            Assert.Equal(black, fitted.GetPixel(2, 10).ToArgb());
            Assert.Equal(red, fitted.GetPixel(20, 10).ToArgb());
        }
    }
}
