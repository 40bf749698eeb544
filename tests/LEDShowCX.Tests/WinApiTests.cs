/*
 * Tests RtfPaging and RtfStrokePag, which turn RTF into page bitmaps of a given width and height,
 * and the SystemAPI profile-string calls. TwoLines and the Lit pixel counter defined here are also
 * used by the other test classes. The pager tests check page counts, page sizes, where coloured
 * pixels fall, the return codes of GetOnePage, and that a first page stays usable after Dispose.
 * The last test writes and reads a temporary INI file.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using RichTextEdit;
using Xunit;

namespace LEDShowCX.Tests
{
    public class WinApiTests
    {
        /// <summary>
        /// Red (colour table entry 1) Arial at \fs40, which is 20 pt, with HELLO and WORLD as two
        /// paragraphs; at 160x32 each line takes one page.
        /// </summary>
        internal const string TwoLines = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}{\colortbl;\red255\green0\blue0;}\f0\fs40\cf1 HELLO\par WORLD}";

        /// <summary>
        /// Counts the pixels of b inside r that pass test, with r clipped to the bitmap. For
        /// example, r = (150, 0, 40, 32) on a 160-wide bitmap scans only x 150-159, and a rectangle
        /// wholly outside the bitmap gives 0.
        /// </summary>
        internal static int Lit(Bitmap b, Rectangle r, Func<Color, bool> test)
        {
            int n = 0;
            for (int x = Math.Max(0, r.Left); x < Math.Min(b.Width, r.Right); x++)
                for (int y = Math.Max(0, r.Top); y < Math.Min(b.Height, r.Bottom); y++)
                    if (test(b.GetPixel(x, y))) n++;
            return n;
        }

        [Fact]
        public void PagersDrawTheTextInItsColourAndNothingElsewhere()
        {
            var pager = new RtfPaging();
            pager.LoadRtfPar(TwoLines, 160, 32, 0x80000000);
            Assert.Equal(2, pager.PageNum);
            Assert.False(pager.ElemEmpty);
            Bitmap first = pager.GetFirstPage();
            Assert.Equal(new Size(160, 32), first.Size);
            int red = Lit(first, new Rectangle(0, 0, 160, 32), c => c.R > 128 && c.G < 80 && c.B < 80);
            Assert.True(red > 20, "red pixels: " + red);
            // The text is narrower than the page: its right part stays dark.
            Assert.Equal(0, Lit(first, new Rectangle(120, 0, 40, 32), c => c.R > 40 || c.G > 40 || c.B > 40));

            Bitmap all = null; ArrayList points = null; string[] lines = null;
            pager.GetAllPage(ref all, ref points, ref lines);
            // GetAllPage stacks both 32-row pages into a 160x64 bitmap, with WORLD's red in rows
            // 32-63.
            Assert.Equal(new Size(160, 64), all.Size);
            Assert.True(Lit(all, new Rectangle(0, 32, 160, 32), c => c.R > 128 && c.G < 80) > 20);

            var stroke = new RtfStrokePag();
            // RtfStrokePag outlines the glyphs with StrokPen, so a 3-pixel lime pen must produce
            // green pixels.
            stroke.StrokPen = new Pen(Color.Lime, 3);
            stroke.LoadRtfPar(TwoLines, 160, 32, 0x80000000);
            Bitmap outlined = stroke.GetFirstPage();
            Assert.True(Lit(outlined, new Rectangle(0, 0, 160, 32), c => c.G > 128 && c.R < 80) > 20);

            pager.LoadRtfPar(@"{\rtf1 }", 160, 32, 0x80000000);
            Assert.True(pager.ElemEmpty);
        }

        [Fact]
        public void PagersGiveRectanglesForAnEmptyLineRefuseAPagePastTheLastAndHandOverTheFirstPage()
        {
            const string gap = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs40 HELLO\par\par WORLD}";
            var pager = new RtfPaging();
            // One centred line a page, with rectangles: page 1 is the empty line.
            pager.LoadRtfPar(gap, 160, 32, 0x90000000);
            Assert.Equal(3, pager.PageNum);
            Bitmap page = null; ArrayList rects = null; string[] lines = null;
            // GetOnePage returns 0 for a page it can give, even while rects and lines are still
            // null; index 3, one past pages 0-2, returns 1.
            Assert.Equal(0, pager.GetOnePage(0, ref page, ref rects, ref lines));
            rects = new ArrayList(); lines = new string[0];
            Assert.Equal(0, pager.GetOnePage(1, ref page, ref rects, ref lines));
            // rects[0] holds the rectangles of page 1's only line, which has no characters.
            Assert.Empty((Rectangle[])rects[0]);
            Assert.Equal(1, pager.GetOnePage(3, ref page, ref rects, ref lines));

            var stroke = new RtfStrokePag();
            // Paged lines with rectangles.
            stroke.LoadRtfPar(gap, 160, 96, 0x10000000);
            Assert.Equal(1, stroke.PageNum);
            Assert.Equal(0, stroke.GetOnePage(0, ref page, ref rects, ref lines));
            Assert.Equal(new[] { 5, 0, 5 }, rects.Cast<Rectangle[]>().Select(r => r.Length));
            Assert.Equal(1, stroke.GetOnePage(1, ref page, ref rects, ref lines));
            // The first page stays the caller's after the pagers are done with.
            Bitmap first = stroke.GetFirstPage(), plain = pager.GetFirstPage();
            stroke.Dispose();
            pager.Dispose();
            Assert.Equal(160, first.Width);
            Assert.Equal(160, plain.Width);
        }

        [Fact]
        public void ProfileStringsRoundTripThroughTheIniFile()
        {
            string ini = Path.Combine(Path.GetTempPath(), "ledshow-" + Guid.NewGuid() + ".ini");
            SystemAPI.WritePrivateProfileString("Application", "App_Language", "es-ES", ini);
            SystemAPI.WritePrivateProfileString("Project", "Project_FileName", "/tmp/p.ufpj", ini);
            // The second write to App_Language replaces es-ES, so the read returns tr-TR; a key
            // that was never written returns the given default.
            SystemAPI.WritePrivateProfileString("Application", "App_Language", "tr-TR", ini);
            var sb = new StringBuilder(255);
            SystemAPI.GetPrivateProfileString("Application", "App_Language", "en-US", sb, sb.Capacity, ini);
            Assert.Equal("tr-TR", sb.ToString());
            SystemAPI.GetPrivateProfileString("Project", "Missing", "default", sb, sb.Capacity, ini);
            Assert.Equal("default", sb.ToString());
            File.Delete(ini);
        }
    }
}
