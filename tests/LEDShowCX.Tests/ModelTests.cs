/*
 * Tests the model and frame builders without the window: a project saved and reopened, refusal of
 * files holding other content, the byte layout of command frames, and the screen header. NewScreen
 * supplies the screen the other test classes also build on.
 */
using System;
using System.IO;
using PelvoMex;
using Xunit;
using static PelvoMex.LEDCommunication;

namespace LEDShowCX.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// A 32 × 16 single-colour unit and an eight-character card version, the length
        /// ScreenHeader needs.
        /// </summary>
        internal static BaseScreen NewScreen(uint width, uint height)
        {
            var scr = new BaseScreen();
            scr.Name = "Screen-1";
            scr.Width = width;
            scr.Height = height;
            scr.GetCardStruct = new CardXmlStruct { s_index = 0, s_name = "card", s_version = "V1.00.01" };
            scr.GetUnitStruct = new UnitXmlStruct
            {
                s_index = 0, s_name = "unit", s_width = 32, s_height = 16, s_confhei = 16, s_rate = 100,
                s_light = new ushort[] { 10, 30, 50, 80, 100 }, s_color = UnitColor.Single,
                s_scanmode = UnitScnMode.S16_1, s_iocolor = 1,
            };
            return scr;
        }

        [Fact]
        public void SavedProjectOpensWithItsScreensProgramsAndElements()
        {
            var proj = new LEDProject();
            var sd = new LEDProject.ScreenData();
            sd.Scr = NewScreen(64, 32);
            var prog = new BaseProgram { Name = "Program-1" };
            var elem = new BaseEntity { Name = "Text-1", EntityType = 1 };
            ((BaseEntity.Text)elem.Data).RTF = @"{\rtf1 hello}";
            prog.AddData(elem);
            sd.AddProg(prog);
            proj.AddScreen(sd);
            string file = Path.GetTempFileName();
            proj.SaveFile(file);

            var opened = new LEDProject();
            opened.OpenFile(file);
            Assert.Equal(1, opened.ScrNum);
            var scr = opened.GetScreen(0);
            Assert.Equal("Screen-1", scr.Scr.Name);
            Assert.Equal(64u, scr.Scr.Width);
            Assert.Equal("Program-1", scr.GetProg(0).Name);
            BaseEntity e = scr.GetProg(0).GetElem(0);
            Assert.Equal("Text-1", e.Name);
            Assert.Equal(@"{\rtf1 hello}", ((BaseEntity.Text)e.Data).RTF);

            // A file that holds another type is refused before that type is built, and is closed
            // again, as is a list file that does not read.
            using (var stream = File.Create(file))
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new NotAProject());
            Assert.ThrowsAny<Exception>(() => new LEDProject().OpenFile(file));
            // Built is set only by OnDeserialization, so false means no NotAProject was rebuilt.
            Assert.False(NotAProject.Built);
            File.WriteAllText(file, "<NotAList />");
            Assert.ThrowsAny<Exception>(() => XmlOperation.XmlReadList(file, typeof(CardXmlStruct[])));
            // Writing and deleting the file would fail if either refused read had left it open.
            File.WriteAllText(file, string.Empty);
            File.Delete(file);
        }

        [Serializable]
        public class NotAProject : System.Runtime.Serialization.IDeserializationCallback
        {
            /// <summary>
            /// Static, since the refused instance never reaches the test.
            /// </summary>
            public static bool Built;

            public void OnDeserialization(object sender)
            {
                Built = true;
            }
        }

        [Fact]
        public void CardFramesCarryLengthCommandAndParameters()
        {
            // Frames are the total length as two little-endian bytes, the command, then the
            // parameters: 300 + 3 = 303 = 0x012F gives 0x2F, 0x01.
            byte[] f = GenerateData.pGetScreenFrame(new byte[300]);
            Assert.Equal(new byte[] { 0x2F, 0x01, 0x43 }, new[] { f[0], f[1], f[2] });
            Assert.Equal(303, f.Length);

            f = GenerateData.pGetProgramFrame(new byte[] { 2, 0, 0, 0 }, new byte[] { 1, 0, 0, 0 }, new byte[] { 0xAA, 0xBB });
            // 4 + 4 + 2 parameter bytes plus the 3 leading bytes give length 13.
            Assert.Equal(new byte[] { 13, 0, 0x44, 2, 0, 0, 0, 1, 0, 0, 0, 0xAA, 0xBB }, f);

            f = GenerateData.pGetUpgradeFrame(new byte[] { 1, 2, 3, 4, 5, 6 });
            Assert.Equal(new byte[] { 9, 0, 0x3B, 1, 2, 3, 4, 5, 6 }, f);

            byte[] mac = { 1, 2, 3, 4, 5, 6 };
            byte[] ip = { 0, 192, 168, 1, 9, 255, 255, 255, 0, 192, 168, 1, 1 };
            // 6 MAC bytes and 13 IP bytes plus 3 give 22; the MAC fills indexes 3 to 8, so index
            // 10 is the IP's second byte, 192.
            f = GenerateData.pGetIPSetFrame(mac, ip);
            Assert.Equal(22, f.Length);
            Assert.Equal(0x53, f[2]);
            Assert.Equal(192, f[10]);
            // An IP of all zeros gives no frame.
            Assert.Null(GenerateData.pGetIPSetFrame(mac, new byte[13]));
        }

        [Fact]
        public void ScreenHeaderEncodesScreenUnitAndCard()
        {
            BaseScreen scr = NewScreen(128, 32);
            scr.Switchoff = true;
            scr.TimeON = new DateTime(2026, 1, 1, 13, 45, 0);
            scr.TimeOFF = new DateTime(2026, 1, 1, 7, 5, 0);
            var header = new BaseGenerate.ScreenHeader(scr);
            byte[] b = header.GetHeaderData();
            // Header layout: eight version characters, width and height as little-endian words at
            // 8 and 10, scan mode at 17.
            Assert.Equal("V1.00.01", System.Text.Encoding.ASCII.GetString(b, 0, 8));
            Assert.Equal(128, b[8] | b[9] << 8);
            Assert.Equal(32, b[10] | b[11] << 8);
            Assert.Equal((byte)UnitScnMode.S16_1, b[17]);
            // Switch times are hour and minute as two decimal digits each: 13:45 reads 0x1345.
            Assert.Equal(0x1345, b[30] | b[31] << 8);
            Assert.Equal(0x0705, b[32] | b[33] << 8);
            // 38 + 30 bytes, then 64 four-byte entries; Progaddr is 68, the size of the first two
            // parts.
            Assert.Equal(38 + 30 + 64 * 4, b.Length);
            Assert.Equal(68, header.Progaddr);

            // A double-colour unit doubles the height on the wire.
            var unit = scr.GetUnitStruct;
            unit.s_color = UnitColor.Double;
            scr.GetUnitStruct = unit;
            b = new BaseGenerate.ScreenHeader(scr).GetHeaderData();
            Assert.Equal(64, b[10] | b[11] << 8);

            // A card version shorter than eight characters is refused.
            scr.GetCardStruct = new CardXmlStruct { s_version = "V1" };
            // Throws requires exactly Exception, not a subtype.
            Assert.Throws<Exception>(() => new BaseGenerate.ScreenHeader(scr));
        }
    }
}
