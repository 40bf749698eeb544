/*
 * Checks the language XML files and the effect-library import. One test gathers every language key
 * literal from the two source trees and every leaf element of the English file, then requires each
 * language file to hold them all. The other builds a one-effect library in a temp file, answers
 * the Open dialog with it, and checks the effect file and list lines the import writes, restoring
 * the list files afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using LEDShowCX.UserClass;
using Xunit;

namespace LEDShowCX.Tests
{
    public class LanguageTests
    {
        /// <summary>
        /// Language file prefixes; the import test writes its five effect names in this same order.
        /// </summary>
        private static readonly string[] Prefixes = { "zhCN", "zhTW", "enUS", "esES", "trTR" };

        /// <summary>
        /// Five levels up from the test output folder, where the LEDShowCX and RichTextEdit source
        /// folders are looked for.
        /// </summary>
        private static string Root
        {
            get { return Path.GetFullPath(Path.Combine(MainFormHost.StartPath, "..", "..", "..", "..", "..")); }
        }

        [Fact]
        public void EveryKeyTheCodeReadsIsInEveryLanguageFile()
        {
            var keys = new SortedSet<string>();
            // Takes whole literals such as "//Language/A/B"; the lookahead skips a literal
            // followed by +, which is only the start of a key built at run time.
            foreach (string dir in new[] { "LEDShowCX/src", "RichTextEdit/src" })
                foreach (string file in Directory.GetFiles(Path.Combine(Root, dir), "*.cs", SearchOption.AllDirectories))
                    foreach (Match m in Regex.Matches(File.ReadAllText(file), "\"(/+Language/+[A-Za-z0-9/]+)\"(?!\\s*\\+)"))
                        keys.Add(m.Groups[1].Value);
            // Guards against a path or pattern that silently finds nothing, which would let every
            // later check pass.
            Assert.True(keys.Count > 300);
            XmlDocument english = Load("enUS");
            List<string> leaves = english.SelectNodes("//*[not(*)]").Cast<XmlNode>().Select(XPathOf).ToList();
            foreach (string prefix in Prefixes)
            {
                XmlDocument doc = Load(prefix);
                foreach (string key in keys)
                    Assert.True(doc.SelectSingleNode(key) != null, prefix + " lacks " + key);
                foreach (string leaf in leaves)
                    Assert.True(doc.SelectSingleNode(leaf) != null, prefix + " lacks " + leaf);
            }
        }

        private static XmlDocument Load(string prefix)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(MainFormHost.StartPath, "Language", prefix + "_Application.xml"));
            return doc;
        }

        /// <summary>
        /// Walks up through element parents only, so reaching the document node ends the loop; the
        /// extra leading slash turns "/Language/X" into "//Language/X", the form the code's keys
        /// use. Positions are not recorded, so same-named siblings share one path.
        /// </summary>
        private static string XPathOf(XmlNode node)
        {
            string path = "";
            for (; node != null && node.NodeType == XmlNodeType.Element; node = node.ParentNode)
                path = "/" + node.Name + path;
            return "/" + path;
        }

        /// <summary>
        /// A fixed 128-byte, zero-padded name field in the system's default code page.
        /// </summary>
        private static byte[] Name(string name)
        {
            var b = new byte[128];
            Encoding.Default.GetBytes(name).CopyTo(b, 0);
            return b;
        }

        [Fact]
        public void ImportingAnEffectLibraryWritesItsEffectFileAndListEntries()
        {
            MainForm form = MainFormHost.Form;
            string effects = Path.Combine(MainFormHost.StartPath, "Effect");
            var saved = Directory.GetFiles(effects, "*list.txt").ToDictionary(f => f, File.ReadAllBytes);

            // One effect: a .hwtj of two 16x8 frames.
            var strip = new Bitmap(16, 16);
            var png = new MemoryStream();
            strip.Save(png, ImageFormat.Png);
            var hwtj = new MemoryStream();
            var w = new BinaryWriter(hwtj);
            // Name field, width 16, height 8, two frames, two further 100 values, then the PNG's
            // offset: 128 + 5 × 2 = 138 bytes come before this int, and its own 4 bytes give 142.
            w.Write(new byte[128]); w.Write((short)16); w.Write((short)8); w.Write((short)2); w.Write((short)100); w.Write((short)100);
            w.Write(138 + 4); w.Write(png.ToArray());
            byte[] block = hwtj.ToArray();
            var lib = new MemoryStream();
            w = new BinaryWriter(lib);
            // Library header, then one record per language, an int 0 and a 128-byte name, in the
            // order of Prefixes, followed by the effect block.
            w.Write((short)1); w.Write((short)0); w.Write(new byte[128]); w.Write(block.Length);
            foreach (string name in new[] { "星空", "星空", "Stars", "Estrellas", "stars" })
            {
                w.Write(0);
                w.Write(Name(name));
            }
            w.Write(block);
            string file = Path.Combine(Path.GetTempPath(), "ledshow-test.uflib");
            File.WriteAllBytes(file, lib.ToArray());

            // The English list has one entry more, so its new key differs; the file takes the Simplified Chinese key.
            File.AppendAllText(Path.Combine(effects, "enUSlist.txt"), "E_10_10,Other\r\n", Encoding.Unicode);
            Timer timer = MainFormHost.AnswerFileDialog(file);
            try
            {
                MainFormHost.Call("SetupEffmni_Click", null, EventArgs.Empty);
                string written = Path.Combine(effects, "E_10_10_16_8.hwtj");
                Assert.Equal(block, File.ReadAllBytes(written));
                File.Delete(written);
                Assert.EndsWith("E_11_11,Stars", File.ReadAllLines(Path.Combine(effects, "enUSlist.txt"), Encoding.Unicode).Last());
                Assert.EndsWith("E_10_10,星空", File.ReadAllLines(Path.Combine(effects, "zhCNlist.txt"), Encoding.Unicode).Last());
            }
            finally
            {
                // Stopping the timer keeps it from answering a later test's dialog; the saved list
                // files are then written back.
                timer.Stop();
                foreach (var f in saved)
                    File.WriteAllBytes(f.Key, f.Value);
            }
        }
    }
}
