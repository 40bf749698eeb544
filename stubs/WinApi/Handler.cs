// Stand-in for the Windows API under Mono: the managed side of libwinapi.so (winapi.c). Each exported
// entry point lands here. Rich-edit messages are answered from the RichTextBox that owns the window
// handle, through the RichTextBox API that Mono implements; the profile (INI) calls read and write the
// file for real.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace WinApiStub
{
    public static class Handler
    {
        const int WM_NCACTIVATE = 0x86;
        const int EM_GETLINECOUNT = 0xBA;
        const int EM_LINEINDEX = 0xBB;
        const int EM_LINELENGTH = 0xC1;
        const int EM_POSFROMCHAR = 0x400 + 38;
        const int EM_FORMATRANGE = 0x400 + 0x39;
        const int EM_GETPARAFORMAT = 0x400 + 61;

        public static long SendMessage(long hwnd, long msg, long wparam, long lparam)
        {
            // WM_NCACTIVATE gives 1 here without reaching the window, unlike Windows, which passes
            // it to the window procedure.
            if (msg == WM_NCACTIVATE)
                return 1;
            RichTextBox box = Control.FromHandle(new IntPtr(hwnd)) as RichTextBox;
            // A window that is not a RichTextBox gets nothing and 0 comes back, unlike Windows,
            // which delivers any message to any window.
            if (box == null)
                return 0;
            HardenWraps(box);
            int line;
            switch ((int)msg)
            {
                case EM_GETLINECOUNT:
                    // The line of the last character, and the empty line after a final line break.
                    string text = box.Text;
                    if (text.Length == 0)
                        return 1;
                    return box.GetLineFromCharIndex(text.Length - 1) + (text.EndsWith("\n") ? 2 : 1);
                case EM_LINEINDEX:
                    line = (int)wparam < 0 ? box.GetLineFromCharIndex(box.SelectionStart) : (int)wparam;
                    // Where the box finds no such line this gives the text length, unlike Windows,
                    // where EM_LINEINDEX returns -1 for a line past the last.
                    return LineStart(box, line);
                case EM_LINELENGTH:
                    // A wparam of -1 is read as a character index here, unlike Windows, where it
                    // asks for the unselected characters on the selection's lines.
                    line = box.GetLineFromCharIndex((int)wparam);
                    return LineEnd(box, line) - LineStart(box, line);
                case EM_POSFROMCHAR:
                    Point p = Position(box, (int)lparam);
                    Marshal.WriteInt32(new IntPtr(wparam), p.X);
                    Marshal.WriteInt32(new IntPtr(wparam), 4, p.Y);
                    return 0;
                case EM_GETPARAFORMAT:
                    return ParaFormat(box, new IntPtr(lparam));
                case EM_FORMATRANGE:
                    // wparam is ignored, so the range is always drawn, unlike Windows, where a
                    // wparam of 0 only measures it.
                    return lparam == 0 ? 0 : FormatRange(box, new IntPtr(lparam));
            }
            return 0;
        }

        public static long ShowWindow(long hwnd, long cmd)
        {
            Form form = Control.FromHandle(new IntPtr(hwnd)) as Form;
            // Only SW_RESTORE on a minimized form acts, and 1 always comes back, unlike Windows,
            // which returns whether the window was visible before.
            if (form != null && cmd == 9 && form.WindowState == FormWindowState.Minimized)
                form.WindowState = FormWindowState.Normal;
            return 1;
        }

        private class Wrapping
        {
            public string Text;
            public int Limit;
            public List<int> Breaks = new List<int>();
        }

        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<RichTextBox, Wrapping> wrapped =
            new System.Runtime.CompilerServices.ConditionalWeakTable<RichTextBox, Wrapping>();

        // Mono's RichTextBox fails to read the alignment of a wrapped line of the first paragraph, so
        // the box does not wrap: the lines are broken here instead, where a rich edit control wraps
        // them (after the last space that fits the right margin, else before the first character
        // that does not fit), each with a line break of its own. When the margin or the box's width
        // changes, those breaks are taken out and the text is broken again.
        private static void HardenWraps(RichTextBox box)
        {
            int limit = box.RightMargin > 0 ? box.RightMargin : box.ClientSize.Width;
            Wrapping state = wrapped.GetOrCreateValue(box);
            if (state.Text == box.Text && state.Limit == limit)
                return;
            box.WordWrap = false;
            int start = box.SelectionStart, length = box.SelectionLength;
            if (state.Text == box.Text)
            {
                for (int b = state.Breaks.Count - 1; b >= 0; b--)
                {
                    box.Select(state.Breaks[b], 1);
                    box.SelectedText = string.Empty;
                }
            }
            state.Breaks.Clear();
            string text = box.Text;
            int lineStart = 0, lastSpace = -1;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    lineStart = i + 1;
                    lastSpace = -1;
                    continue;
                }
                // Both positions are read before CharWidth, whose selection scrolls the box sideways.
                int left = box.GetPositionFromCharIndex(lineStart).X;
                int right = (i + 1 < text.Length && text[i + 1] != '\n'
                    ? box.GetPositionFromCharIndex(i + 1).X
                    : box.GetPositionFromCharIndex(i).X + CharWidth(box, i)) - left;
                if (right > limit && i > lineStart)
                {
                    int at = lastSpace >= lineStart ? lastSpace + 1 : i;
                    box.Select(at, 0);
                    box.SelectedText = "\n";
                    state.Breaks.Add(at);
                    text = box.Text;
                    lineStart = at + 1;
                    lastSpace = -1;
                    i = at;
                    continue;
                }
                if (text[i] == ' ')
                    lastSpace = i;
            }
            box.Select(start, length);
            state.Text = box.Text;
            state.Limit = limit;
        }

        private static int LineStart(RichTextBox box, int line)
        {
            int start = box.GetFirstCharIndexFromLine(line);
            return start < 0 ? box.TextLength : start;
        }

        // The index after the line's last character, its line break left out.
        private static int LineEnd(RichTextBox box, int line)
        {
            int next = box.GetFirstCharIndexFromLine(line + 1);
            if (next < 0 || next <= LineStart(box, line))
                next = box.TextLength;
            string text = box.Text;
            while (next > LineStart(box, line) && (text[next - 1] == '\n' || text[next - 1] == '\r'))
                next--;
            return next;
        }

        // A rich edit control reports positions one pixel in from its client edge.
        private static Point Position(RichTextBox box, int index)
        {
            Point origin = box.GetPositionFromCharIndex(0);
            Point p;
            string text = box.Text;
            if (index < text.Length)
                p = box.GetPositionFromCharIndex(index);
            else if (text.Length == 0)
                p = origin;
            else if (text[text.Length - 1] == '\n')
            {
                // The empty line after a final line break: below the last line.
                p = box.GetPositionFromCharIndex(LineStart(box, box.GetLineFromCharIndex(text.Length - 1)));
                p.Y += LineHeight(box, text.Length - 1);
                p.X = origin.X;
            }
            else
            {
                p = box.GetPositionFromCharIndex(text.Length - 1);
                p.X += CharWidth(box, text.Length - 1);
            }
            return new Point(p.X - origin.X + 1, p.Y - origin.Y + 1);
        }

        private static Font CharFont(RichTextBox box, int index, out Color color)
        {
            int start = box.SelectionStart, length = box.SelectionLength;
            box.Select(index, 1);
            Font font = box.SelectionFont ?? box.Font;
            color = box.SelectionColor;
            box.Select(start, length);
            return font;
        }

        private static int CharWidth(RichTextBox box, int index)
        {
            Color color;
            Font font = CharFont(box, index, out color);
            return TextRenderer.MeasureText(box.Text.Substring(index, 1), font, Size.Empty, TextFormatFlags.NoPadding).Width;
        }

        private static int LineHeight(RichTextBox box, int index)
        {
            int line = box.GetLineFromCharIndex(index);
            int height = 0;
            for (int i = LineStart(box, line); i <= Math.Min(LineEnd(box, line), box.TextLength - 1); i++)
            {
                Color color;
                height = Math.Max(height, CharFont(box, i, out color).Height);
            }
            return height > 0 ? height : box.Font.Height;
        }

        // PARAFORMAT2: wAlignment at 24, dySpaceAfter at 160, dyLineSpacing at 164, bLineSpacingRule at 170.
        private static long ParaFormat(RichTextBox box, IntPtr pf)
        {
            short align = 1;
            if (box.SelectionAlignment == HorizontalAlignment.Right) align = 2;
            if (box.SelectionAlignment == HorizontalAlignment.Center) align = 3;
            Marshal.WriteInt16(pf, 24, align);
            Marshal.WriteInt32(pf, 160, 0);
            Marshal.WriteInt32(pf, 164, 0);
            Marshal.WriteByte(pf, 170, 0);
            // 0 is returned and dwMask is neither read nor set, unlike Windows, where
            // EM_GETPARAFORMAT returns dwMask.
            return 0;
        }

        // FORMATRANGE: hdc, hdcTarget, rc and rcPage (twips), chrg. Draws the range run by run in each
        // run's font and colour inside rc and returns the index after the last character drawn.
        private static long FormatRange(RichTextBox box, IntPtr fr)
        {
            IntPtr hdc = Marshal.ReadIntPtr(fr, 0);
            int off = 2 * IntPtr.Size;
            // Twips become pixels at a fixed 15 per pixel, whatever the device context's
            // resolution.
            Rectangle rc = Rectangle.FromLTRB(Marshal.ReadInt32(fr, off) / 15, Marshal.ReadInt32(fr, off + 4) / 15,
                Marshal.ReadInt32(fr, off + 8) / 15, Marshal.ReadInt32(fr, off + 12) / 15);
            int min = Marshal.ReadInt32(fr, off + 32), max = Marshal.ReadInt32(fr, off + 36);
            string text = box.Text;
            if (max < 0 || max > text.Length) max = text.Length;
            if (min >= max) return min;
            int top = Position(box, min).Y;
            using (Graphics g = Graphics.FromHdc(hdc))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                int i = min;
                while (i < max)
                {
                    int line = box.GetLineFromCharIndex(i);
                    int end = Math.Min(LineEnd(box, line), max);
                    int y = rc.Top + Position(box, i).Y - top;
                    int height = LineHeight(box, i);
                    if (y + height > rc.Bottom && i > min)
                        return i;
                    while (i < end)
                    {
                        Color color;
                        Font font = CharFont(box, i, out color);
                        int j = i + 1;
                        Color nextColor;
                        while (j < end && CharFont(box, j, out nextColor).Equals(font) && nextColor == color)
                            j++;
                        Point p = Position(box, i);
                        using (var brush = new SolidBrush(color))
                            g.DrawString(text.Substring(i, j - i), font, brush, rc.Left + p.X - 1,
                                y + height - font.Height, StringFormat.GenericTypographic);
                        i = j;
                    }
                    int next = box.GetFirstCharIndexFromLine(line + 1);
                    i = next > i ? next : max;
                }
            }
            return max;
        }

        public static long GetPrivateProfileString(long section, long key, long def, long ret, long size, long file)
        {
            // A null section or key is not a request for the list of names as in Windows, and a
            // bare file name is looked up in the working directory, not the Windows directory.
            string value = Read(Str(file), Str(section), Str(key)) ?? Str(def) ?? "";
            // The value is written as UTF-8, where Windows' ANSI call uses the system code page.
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            int n = Math.Min(bytes.Length, (int)size - 1);
            Marshal.Copy(bytes, 0, new IntPtr(ret), n);
            Marshal.WriteByte(new IntPtr(ret), n, 0);
            return n;
        }

        public static long WritePrivateProfileString(long section, long key, long val, long file)
        {
            // A null key does not delete the section, unlike Windows, where it removes the section
            // with all its entries.
            string path = Path(Str(file)), sec = Str(section), k = Str(key), v = Str(val);
            var lines = new List<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
            int at = SectionAt(lines, sec);
            if (at < 0)
            {
                lines.Add("[" + sec + "]");
                at = lines.Count - 1;
            }
            int i = at + 1;
            for (; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
            {
                if (string.Equals(KeyOf(lines[i]), k, StringComparison.OrdinalIgnoreCase))
                {
                    if (v == null) lines.RemoveAt(i); else lines[i] = k + "=" + v;
                    File.WriteAllLines(path, lines.ToArray());
                    return 1;
                }
            }
            if (v != null)
                lines.Insert(i, k + "=" + v);
            File.WriteAllLines(path, lines.ToArray());
            return 1;
        }

        private static string Read(string file, string section, string key)
        {
            string path = Path(file);
            if (!File.Exists(path)) return null;
            var lines = new List<string>(File.ReadAllLines(path));
            int at = SectionAt(lines, section);
            if (at < 0) return null;
            for (int i = at + 1; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
                if (string.Equals(KeyOf(lines[i]), key, StringComparison.OrdinalIgnoreCase))
                    return lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
            return null;
        }

        private static int SectionAt(List<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
                if (string.Equals(lines[i].Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        private static string KeyOf(string line)
        {
            int eq = line.IndexOf('=');
            return eq < 0 ? null : line.Substring(0, eq).Trim();
        }

        private static string Path(string file)
        {
            return file.Replace('\\', '/');
        }

        private static string Str(long p)
        {
            return p == 0 ? null : Marshal.PtrToStringAnsi(new IntPtr(p));
        }
    }
}
