/*
 * Checks the text path in two places. EditRText, with its private RichTextBox edited by
 * reflection, must keep ElemRtf, ElemEmpty and the FirstBmpChanged page count in step, and the RTF
 * it returns must page back to red text. MainForm's private InitSTextBitmap must render a saved
 * text at its size, or a placeholder when the text is empty.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EidtTextLibrary;
using LEDShowCX.UserClass;
using PelvoMex;
using Xunit;

namespace LEDShowCX.Tests
{
    public class TextTests
    {
        [Fact]
        public void EditingThroughEditRTextSetsTheRtfAndRaisesFirstBmpChanged()
        {
            var editor = new EditRText();
            editor.ElemType = 0x80000003u;
            int pages = -1;
            // FirstBmpChanged passes the page count; the handler keeps the latest value, so each
            // assert reads the count after the change just before it.
            editor.FirstBmpChanged += n => pages = n;
            editor.LoadRtfText(WinApiTests.TwoLines, 160, 32);
            Assert.Equal(2, pages);
            Assert.False(editor.ElemEmpty);
            Assert.Contains("HELLO", editor.ElemRtf);

            // Editing richTextBox1 directly must update the editor: clearing it gives 0 pages and
            // ElemEmpty, and appending one word gives 1 page.
            var box = (RichTextBox)typeof(EditRText).GetField("richTextBox1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
            box.Clear();
            Assert.Equal(0, pages);
            Assert.True(editor.ElemEmpty);
            box.AppendText("NEW");
            Assert.Equal(1, pages);
            Assert.Contains("NEW", editor.ElemRtf);
            // The RTF the editor gives back reads back as one line in the colour it was typed in.
            var pager = new RichTextEdit.RtfPaging();
            pager.LoadRtfPar(editor.ElemRtf, 160, 32, 0x80000003u);
            Assert.Equal(1, pager.PageNum);
            Assert.True(WinApiTests.Lit(pager.GetFirstPage(), new Rectangle(0, 0, 160, 32), c => c.R > 128 && c.G < 80) > 5);
        }

        [Fact]
        public void MainFormRendersASavedTextElementAtItsSize()
        {
            MainForm form = MainFormHost.Form;
            var elem = new BaseEntity { EntityType = 1, Name = "Text-9" };
            elem.Width = 160;
            elem.Height = 32;
            var text = (BaseEntity.Text)elem.Data;
            text.RTF = WinApiTests.TwoLines;
            text.IsBorder = false;
            var bmp = (Bitmap)MainFormHost.Call("InitSTextBitmap", elem);
            Assert.Equal(new Size(160, 32), bmp.Size);
            // More than 20 strongly red pixels means the RTF's colour 1 was drawn, not just an
            // outline or background.
            Assert.True(WinApiTests.Lit(bmp, new Rectangle(0, 0, 160, 32), c => c.R > 128 && c.G < 80) > 20);

            // An empty element shows its name on the dark-green placeholder.
            text.RTF = string.Empty;
            bmp = (Bitmap)MainFormHost.Call("InitSTextBitmap", elem);
            // (150, 30), near the bottom-right corner of the 160x32 bitmap, must show the
            // placeholder's dark green.
            Assert.Equal(Color.FromArgb(0, 100, 0).ToArgb(), bmp.GetPixel(150, 30).ToArgb());
        }
    }
}
