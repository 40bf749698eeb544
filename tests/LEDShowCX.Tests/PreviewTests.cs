/*
 * Runs PreviewClass over programs built in code and reads pixels from the bitmaps it gives for
 * chosen times. The tests check where a scrolled text, a multi-line text, an imported background
 * and a table are drawn. The background file is written into ConstPara.AppBackDIR in the binary
 * layout the preview reads, and it is removed in a finally block. The second test calls
 * EffectClass and PreviewEffectClass directly, to check the row-by-row effects and a short picture
 * shown as one page.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LEDShowCX.UserClass;
using PelvoMex;
using Xunit;

namespace LEDShowCX.Tests
{
    public class PreviewTests
    {
        [Fact]
        public void APreviewedTextOnAScrollEffectChangesOverTimeInItsRectangle()
        {
            MainForm form = MainFormHost.Form;   // sets the program's folders
            var program = new BaseProgram();
            var elem = new BaseEntity { EntityType = 1, Name = "Text-1" };
            elem.X = 16;
            elem.Y = 8;
            elem.Width = 64;
            elem.Height = 32;
            var text = (BaseEntity.Text)elem.Data;
            // Replacing \par with a space turns TwoLines into a single line, HELLO WORLD, for the
            // scroll.
            text.RTF = WinApiTests.TwoLines.Replace(@"\par ", " ");
            text.IsBorder = false;
            // Takes the effect whose s_value is 2 from ConstPara.EffectList and sets its speed to
            // 2 before giving it to the element.
            EffeXmlStruct scroll = ConstPara.EffectList.Find(e => e.s_value == 2);
            scroll.s_speed = 2;
            elem.Eff = scroll;
            program.AddData(elem);
            ConstPara.SubProgram = program;

            var preview = new PreviewClass(program, 128, 64);
            preview.BuildData();
            // Times are in milliseconds, as the background check below confirms. Between 200 and
            // 900 the scroll must change more than 20 pixels inside the element's 64x32 rectangle
            // at (16, 8).
            Bitmap early = preview.GetFrameBitmap(200), later = preview.GetFrameBitmap(900);
            Assert.Equal(new Size(128, 64), early.Size);
            var inside = new Rectangle(16, 8, 64, 32);
            Func<Bitmap, Rectangle, int> lit = (b, r) => WinApiTests.Lit(b, r, c => c.R > 100);
            Assert.True(lit(later, inside) > 0);
            int differing = 0;
            for (int x = inside.Left; x < inside.Right; x++)
                for (int y = inside.Top; y < inside.Bottom; y++)
                    if (early.GetPixel(x, y) != later.GetPixel(x, y)) differing++;
            Assert.True(differing > 20, "pixels that differ: " + differing);
            // Nothing is drawn outside the element.
            Assert.Equal(0, lit(later, new Rectangle(90, 0, 38, 64)));

            // A multi-line element previews with the editor's pages: a line that fits the width stays one row.
            var lines = new BaseEntity { EntityType = 2, Name = "Text-2" };
            lines.Width = 64;
            lines.Height = 16;
            string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\colortbl;\red255\green0\blue0;}\f0\fs16\cf1 ";
            ((BaseEntity.Text)lines.Data).RTF = rtf + @"First line\par Secondlineismuchlongerthanthat}";
            ((BaseEntity.Text)lines.Data).IsBorder = false;
            lines.Eff = scroll;
            // An empty text on an imported background of three frames (blue, green, white) of 1, 2 and 3 s.
            var back = new BaseEntity { EntityType = 1, Name = "Text-3" };
            back.Y = 32;
            back.Width = 16;
            back.Height = 8;
            back.AdditionEff = BaseEntity.ADDITIONEFF.TRANSPARENT;
            // The s_name E_10_99 makes the preview look for the background file named after it and
            // the element's 16x8 size, which is written below.
            back.Back = new EffeXmlStruct { s_name = "E_10_99" };
            // A 16x24 strip holding three stacked 16x8 frames: blue at y 0, lime at y 8 and white
            // at y 16.
            var strip = new Bitmap(16, 24);
            using (Graphics g = Graphics.FromImage(strip))
            {
                g.Clear(Color.Blue);
                g.FillRectangle(Brushes.Lime, 0, 8, 16, 8);
                g.FillRectangle(Brushes.White, 0, 16, 16, 8);
            }
            var png = new MemoryStream();
            strip.Save(png, ImageFormat.Png);
            var hwtj = new MemoryStream();
            var w = new BinaryWriter(hwtj);
            // Layout: 128 zero bytes, then width 16, height 8 and frame count 3, then one 16-bit
            // duration per frame, then the 32-bit offset of the PNG. That offset is 128 + 3*2 +
            // 3*2 + 4 = 144, where the PNG bytes begin.
            w.Write(new byte[128]); w.Write((short)16); w.Write((short)8); w.Write((short)3);
            w.Write((short)1000); w.Write((short)2000); w.Write((short)3000);
            w.Write(144); w.Write(png.ToArray());
            string file = Path.Combine(ConstPara.AppBackDIR, "E_10_99_16_8.hwtj");
            File.WriteAllBytes(file, hwtj.ToArray());
            program.AddData(lines);
            program.AddData(back);
            // A table holds no text yet: it previews as an empty text's black frame.
            program.AddData(new BaseEntity { EntityType = 3, Name = "Table-1", X = 96, Y = 48, Width = 32, Height = 16 });
            try
            {
                // BuildData runs again so the preview picks up the three new elements.
                preview.BuildData();
                // (8, 36) lies inside the background element at (0, 32), size 16x8. Frames last 1,
                // 2 and 3 s, so 500 falls in frame 0, 1500 in frame 1 and 3500 in frame 2; 6500
                // wraps past the 6000 ms cycle to 500 in frame 0 again.
                Func<int, Color> shown = t => preview.GetFrameBitmap(t).GetPixel(8, 36);
                Assert.Equal(Color.Blue.ToArgb(), shown(500).ToArgb());
                Assert.Equal(Color.Lime.ToArgb(), shown(1500).ToArgb());
                Assert.Equal(Color.White.ToArgb(), shown(3500).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), shown(6500).ToArgb());
                // Every pixel in the table's rectangle must be pure black.
                Assert.Equal(0, WinApiTests.Lit(preview.GetFrameBitmap(500), new Rectangle(96, 48, 32, 16), c => c.ToArgb() != Color.Black.ToArgb()));
            }
            finally
            {
                File.Delete(file);
            }
            // RtfPaging with the element's width, height and ConstPara.EditText004 gives the page
            // count the preview uses. The long line alone is counted first; adding the short first
            // line must add exactly one page.
            var editor = new RichTextEdit.RtfPaging();
            editor.LoadRtfPar(rtf + "Secondlineismuchlongerthanthat}", 64, 16, ConstPara.EditText004);
            int longLine = editor.PageNum;
            editor.LoadRtfPar(((BaseEntity.Text)lines.Data).RTF, 64, 16, ConstPara.EditText004);
            Assert.Equal(longLine + 1, editor.PageNum);
            // SourBitmap[0] stacks all the pages: it is 64 wide with 16 rows per page.
            Assert.Equal(new Size(64, 16 * editor.PageNum), lines.SourBitmap[0].Size);
        }

        [Fact]
        public void EffectsCoverThePageRowByRowAndAShortPictureIsOnePage()
        {
            int white = Color.White.ToArgb();
            var page = new Bitmap(8, 16);
            using (Graphics g = Graphics.FromImage(page)) g.Clear(Color.White);
            // Each EffFunction takes the page with its width and height and returns the list of
            // frames.
            var effects = new EffectClass();
            // 0x07 ends with every row shown, the top one too.
            var frames = effects.EffFunction0x07(page, 8, 16);
            Assert.Equal(white, frames[frames.Count - 1].GetPixel(0, 0).ToArgb());
            // 0x12's first pass shows the first row of each block of eight.
            Assert.Equal(white, effects.EffFunction0x12(page, 8, 16)[8].GetPixel(0, 8).ToArgb());
            // 0x0C and 0x0D take one frame per row, also on a page wider than it is tall.
            var wide = new Bitmap(32, 8);
            Assert.Equal(8, effects.EffFunction0x0C(wide, 32, 8).Count);
            Assert.Equal(8, effects.EffFunction0x0D(wide, 32, 8).Count);
            // The page effect shows a picture shorter than the screen as one page.
            var shortPicture = new Bitmap(8, 4);
            using (Graphics g = Graphics.FromImage(shortPicture)) g.Clear(Color.White);
            Assert.Equal(white, new PreviewEffectClass().EffFunction0x01(shortPicture, new Size(8, 16), 1, 1, 0).GetPixel(0, 0).ToArgb());
        }
    }
}
