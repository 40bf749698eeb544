using System;
using System.Drawing;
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
            text.RTF = WinApiTests.TwoLines.Replace(@"\par ", " ");
            text.IsBorder = false;
            EffeXmlStruct scroll = ConstPara.EffectList.Find(e => e.s_value == 2);
            scroll.s_speed = 2;
            elem.Eff = scroll;
            program.AddData(elem);
            ConstPara.SubProgram = program;

            var preview = new PreviewClass111(program, 128, 64);
            preview.BuildData();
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
        }
    }
}
