/*
 * Lays out rich text in a fixed-size drawing area and paints it into black bitmaps, either as
 * screens or as one long strip. LoadRtfPar loads the RTF into a hidden RichTextBox and measures
 * each line's width, height and spacing through Win32 rich-edit messages. It then splits the lines
 * into screens and paints all of them into one composite bitmap, through EM_FORMATRANGE or glyph
 * by glyph when characters are spread across the width. GetFirstPage, GetOnePage and GetAllPage
 * cut that composite up and can also return per-character rectangles and line strings. They read
 * what the last LoadRtfPar left behind, so it must run first, with Scattered and VertOff already
 * set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

namespace RichTextEdit
{
    /// <summary>
    /// Every LoadRtfPar call overwrites the measurement arrays, PageTPot, ScreenNu and the
    /// composite bitmap, so the Get methods always describe the most recently loaded text. The mode
    /// bits of the draw type passed to that load also decide which branch each Get method takes.
    /// </summary>
    public class RtfPaging
    {
        /// <summary>
        /// Window-message ids for SendMessage: the rich-edit ones are offsets from WM_USER, while
        /// EM_GETLINECOUNT, EM_LINEINDEX and EM_LINELENGTH are the plain edit-control values.
        /// </summary>
        const int WM_USER = 0x0400;
        const int EM_DISPLAYBAND = (WM_USER + 0x33);
        const int EM_FORMATRANGE = (WM_USER + 0x39);
        const int EM_SETTARGETDEVICE = (WM_USER + 0x48);
        const int EM_GETTEXTRANGE = (WM_USER + 0x4B);
        const int EM_GETLINECOUNT = 186;
        const int EM_LINEINDEX = 187;
        const int EM_LINELENGTH = 193;
        const int EM_POSFROMCHAR = (WM_USER + 38);
        const int EM_GETPARAFORMAT = (WM_USER + 61);
        /// <summary>
        /// Mask bits the constructor ORs into pf.dwMask, asking EM_GETPARAFORMAT to fill the
        /// space-after and line-spacing members; only dyLineSpacing and bLineSpacingRule are read
        /// afterwards.
        /// </summary>
        public const int PFM_SPACEAFTER = 0x00000080;
        public const int PFM_LINESPACING = 0x00000100;

        /// <summary>
        /// The overloads differ only in marshalling. Two pass plain integers or an unmanaged
        /// pointer, which is used for the FORMATRANGE block. The others pass a structure by
        /// reference, such as POINT as wParam for EM_POSFROMCHAR and PARAFORMAT2 as lParam for
        /// EM_GETPARAFORMAT.
        /// </summary>
        [DllImport("USER32.dll")]
        static extern int SendMessage(IntPtr hWnd,
                       int wMsg, int wParam, int lParam);
        [DllImport("USER32.dll")]
        static extern int SendMessage(IntPtr hWnd,
                       int wMsg, int wParam, IntPtr lParam);

        [DllImport("USER32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd,
                       int wMsg, IntPtr wParam, ref TEXTRANGE TR);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg,
            ref POINT wParam, int lParam);

        [DllImport("user32", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(
            IntPtr hWnd, int msg, int wParam, ref PARAFORMAT2 lParam);

        [DllImport("User32.dll")]
        static extern IntPtr GetDC(IntPtr Hwnd);

        /// <summary>
        /// Output buffer shared by every EM_POSFROMCHAR call; each call overwrites it, so x or y is
        /// copied out before the next call.
        /// </summary>
        private POINT TParam = new POINT();
        /// <summary>
        /// fr, rcDrawTo and rcPage are reused by each EM_FORMATRANGE render; every render sets all
        /// the members it needs before fr is copied into unmanaged memory.
        /// </summary>
        private FORMATRANGE fr = new FORMATRANGE();
        private RECT rcDrawTo = new RECT();
        private RECT rcPage = new RECT();
        /// <summary>
        /// Prepared once in the constructor with its size and mask, then refilled by each
        /// EM_GETPARAFORMAT call.
        /// </summary>
        private PARAFORMAT2 pf = new PARAFORMAT2();
        /// <summary>
        /// Line count from EM_GETLINECOUNT after the last load; LoadRtfPar sizes LineStr, PageNu
        /// and all per-line arrays to it.
        /// </summary>
        private int LineNu;
        /// <summary>
        /// Plain text of each measured line, or of the whole text in the single-unit mode; the Get
        /// methods copy entries into their st argument.
        /// </summary>
        private string[] LineStr;
        /// <summary>
        /// These length-10 arrays only serve until the first load replaces them. Heights are kept
        /// 15 times larger than pixels, so dividing by 15 gives pixels and dividing by 30 gives
        /// half the pixel amount. After a load, LineTH is the height a line occupies and LineJH the
        /// extra gap after it. LineSH is positive by the amount the spacing rule cut off, negative
        /// by the gap, or 0.
        /// </summary>
        private int[] LineTH = new int[10];	//Line Text Height
        private int[] LineJH = new int[10];	//Line Join Height
        private int[] LineSH = new int[10];	//Line Start Height
        private int[] PageNu = new int[10];	//Page Line Number
        /// <summary>
        /// In pixels: the x position just past the line's last character, as EM_POSFROMCHAR reports
        /// it, less one.
        /// </summary>
        private int[] LineTW = new int[10];	//Line Text Width
        /// <summary>
        /// SelectionAlignment cast to int, so 1 marks a right-aligned line and 2 a centered one;
        /// other values leave the x offset at 0 in the Get methods.
        /// </summary>
        private int[] LineAL = new int[10];	//Line Align
        /// <summary>
        /// Number of screens the last load produced; it is 1 in the single-unit and strip modes.
        /// </summary>
        private int ScreenNu;

        /// <summary>
        /// TempRicha holds the whole loaded document and is the control EM_FORMATRANGE renders
        /// from. TempRichb receives one line, or the whole text, at a time, so positions measured
        /// in it are relative to that piece alone.
        /// </summary>
        private RichTextBox TempRicha = new RichTextBox();
        private RichTextBox TempRichb = new RichTextBox();
        /// <summary>
        /// AllPageBit is the composite of every screen, stacked vertically in the paged modes.
        /// PageBuff is a one-screen scratch bitmap, disposed and recreated before each use.
        /// </summary>
        private Bitmap AllPageBit = null;
        private Bitmap PageBuff = null;
        /// <summary>
        /// One Point[] per measured line, holding each character's position inside TempRichb. It is
        /// filled only when U_Scattered is true or bit 0x10000000 of the draw type is set, and the
        /// glyph and rectangle loops index it by line.
        /// </summary>
        private ArrayList PageTPot = new ArrayList();	//Page Text Points

        /// <summary>
        /// Screen size in pixels and the draw-type flags from the last LoadRtfPar; the Get methods
        /// read these and do not take them again.
        /// </summary>
        private int U_drawWidth = 0;
        private int U_drawHeight = 0;
        private uint U_drawType = 0;
        private bool U_ElemEmpty = false;
        /// <summary>
        /// Extra vertical offset in pixels, added to each computed top position; in EM_FORMATRANGE
        /// rectangles it is multiplied by 15 first.
        /// </summary>
        private int U_VertOff = 0;
        /// <summary>
        /// When true, LoadRtfPar draws characters one by one and spreads those of lines narrower
        /// than the screen evenly across U_drawWidth. In the single-unit mode this applies only
        /// when the whole text is narrower than the screen.
        /// </summary>
        private bool U_Scattered = false;

        /// <summary>
        /// True when the last loaded RTF produced no text characters; the layout still runs in that
        /// case.
        /// </summary>
        public bool ElemEmpty
        {
            get
            {
                return U_ElemEmpty;
            }
        }

        /// <summary>
        /// Number of screens from the last load, which GetOnePage uses as the exclusive upper bound
        /// for its page number.
        /// </summary>
        public int PageNum
        {
            get
            {
                return ScreenNu;
            }
        }

        /// <summary>
        /// Returns the PageNu array itself, not a copy. A later load installs a new array, so it
        /// must be read again, and writes by the caller change the array that GetOnePage and
        /// GetAllPage use.
        /// </summary>
        public int[] ScrPagNum
        {
            get
            {
                return PageNu;
            }
        }

        /// <summary>
        /// Write-only. It is read by LoadRtfPar and by the Get methods, so changing it between a
        /// load and a Get call makes the rectangles follow a layout other than the one drawn.
        /// </summary>
        public bool Scattered
        {
            set
            {
                U_Scattered = value;
            }
        }

        /// <summary>
        /// Pixel offset added to every computed top edge. The bitmap picks it up only on the next
        /// LoadRtfPar, while the Get methods read its current value for their rectangles.
        /// </summary>
        public int VertOff
        {
            set
            {
                U_VertOff = value;
            }
            get
            {
                return U_VertOff;
            }
        }

        /// <summary>
        /// Seeds both hidden controls with an empty RTF document, creates their handles, then
        /// prepares pf for EM_GETPARAFORMAT.
        /// </summary>
        public RtfPaging()
        {
            TempRicha.Rtf = "{\\rtf1\\rtlch}";
            TempRichb.Rtf = "{\\rtf1\\rtlch}";
            // The handles are created here, before any colour is set: Mono's RichTextBox drops the
            // formatting of its text when its handle is created after a colour change.
            TempRicha.CreateControl();
            TempRichb.CreateControl();

            // EM_GETPARAFORMAT uses cbSize to tell which structure version it is given, so it must
            // equal the marshalled size of PARAFORMAT2.
            pf.cbSize = Marshal.SizeOf(pf);
            pf.dwMask |= PFM_SPACEAFTER | PFM_LINESPACING;

            U_Scattered = false;
        }

        /// <summary>
        /// Receives EM_POSFROMCHAR results: the client coordinates, in pixels, of a character's
        /// top-left corner.
        /// </summary>
        private struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Character span for FORMATRANGE; a cpMax of -1 runs to the end of the text.
        /// </summary>
        private struct CHARRANGE
        {
            public int cpMin;
            public int cpMax;
        }

        /// <summary>
        /// Copied to unmanaged memory with Marshal.StructureToPtr, so field order and types must
        /// match the native FORMATRANGE.
        /// </summary>
        private struct FORMATRANGE
        {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public RECT rc;
            public RECT rcPage;
            public CHARRANGE chrg;
        }

        /// <summary>
        /// Field order and sizes must match the native PARAFORMAT2. rgxTabs is marshalled as 32
        /// inline ints, so Marshal.SizeOf yields the full structure size used for cbSize.
        /// </summary>
        private struct PARAFORMAT2
        {
            public int cbSize;
            public uint dwMask;
            public short wNumbering;
            public short wReserved;
            public int dxStartIndent;
            public int dxRightIndent;
            public int dxOffset;
            public short wAlignment;
            public short cTabCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public int[] rgxTabs;
            public int dySpaceBefore;
            public int dySpaceAfter;
            public int dyLineSpacing;
            public short sStyle;
            public byte bLineSpacingRule;
            public byte bOutlineLevel;
            public short wShadingWeight;
            public short wShadingStyle;
            public short wNumberingStart;
            public short wNumberingStyle;
            public short wNumberingTab;
            public short wBorderSpace;
            public short wBorderWidth;
            public short wBorders;
        }

        /// <summary>
        /// Rectangle for FORMATRANGE; the code fills it with pixel values multiplied by 15.
        /// </summary>
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Character range plus text buffer for the SendMessage overload that takes TEXTRANGE by
        /// reference.
        /// </summary>
        private struct TEXTRANGE
        {
            public CHARRANGE chrg;
            public string lpstrText;
        }

        /// <summary>
        /// Loads rtf, measures its lines for a dw by dh pixel screen and paints the composite
        /// bitmap according to typ. With both 0x80000000 and 0x20000000 set, the whole text is one
        /// unit on one screen. With 0x20000000 alone, all lines form one tall strip. Otherwise
        /// lines are split into screens: one line each when 0x80000000 is set, packed by height
        /// when it is not. Returns 0 on every path.
        /// </summary>
        public int LoadRtfPar(string rtf, int dw, int dh, uint typ)
        {
            int i, j, n, m, y, ln_index, ln_len;
            Point[] Pot;
            Graphics biG, allG;
            StringFormat sFormat;
            float x, mx, ix;
            //
            U_drawWidth = dw;
            // Saved for the Get methods, which lay out rectangles and crop screens with the same
            // size and flags.
            U_drawHeight = dh;
            U_drawType = typ;
            //
            TempRicha.Clear();
            // Both controls are reset to an empty RTF document and given width U_drawWidth + 50
            // and twice the screen height. RightMargin then makes them wrap text at U_drawWidth
            // pixels.
            TempRicha.Rtf = "{\\rtf1\\rtlch}";
            TempRicha.Size = new System.Drawing.Size(U_drawWidth + 50, U_drawHeight * 2);
            TempRicha.RightMargin = U_drawWidth;
            TempRicha.BackColor = System.Drawing.Color.Black;
            TempRichb.Clear();
            TempRichb.Rtf = "{\\rtf1\\rtlch}";
            TempRichb.Size = new System.Drawing.Size(U_drawWidth + 50, U_drawHeight * 2);
            TempRichb.RightMargin = U_drawWidth;
            TempRichb.BackColor = System.Drawing.Color.Black;
            // The caller's RTF goes in only after the size and margin are set, so the line count
            // read below already reflects wrapping at U_drawWidth.
            TempRicha.Rtf = rtf;
            //
            if (TempRicha.TextLength == 0)
            {
                // ElemEmpty only records whether the text is empty; layout continues either way.
                U_ElemEmpty = true;
            }
            else
            {
                U_ElemEmpty = false;
            }
            // Counts display lines after wrapping, not paragraphs, so LineNu grows when text wraps
            // at the margin.
            LineNu = SendMessage(TempRicha.Handle, EM_GETLINECOUNT, 0, 0);
            //
            if ((U_drawType & 0xA0000000) == 0xA0000000)
            {
                // Single-unit mode: the controls are widened to U_drawWidth * (LineNu + 1), the
                // margin is reset to 0 and the lines are recounted. Example: 3 wrapped lines on a
                // 200 px screen give an 800 px wide control.
                TempRicha.Size = new System.Drawing.Size(U_drawWidth * (LineNu + 1), U_drawHeight * 2);
                TempRicha.RightMargin = 0;
                TempRichb.Size = new System.Drawing.Size(U_drawWidth * (LineNu + 1), U_drawHeight * 2);
                TempRichb.RightMargin = 0;
                LineNu = SendMessage(TempRicha.Handle, EM_GETLINECOUNT, 0, 0);
            }

            // All per-line arrays are reallocated to the fresh line count, dropping the previous
            // load's values; the single-unit mode fills only slot 0.
            LineTH = new int[LineNu];
            LineJH = new int[LineNu];
            LineSH = new int[LineNu];
            PageNu = new int[LineNu];
            LineTW = new int[LineNu];
            LineAL = new int[LineNu];
            LineStr = new string[LineNu];
            // PageTPot is cleared because lines are appended to it in order and its index must
            // match the line index.
            PageTPot.Clear();

            TempRicha.SelectionStart = 0;
            //全显
            if ((U_drawType & 0xA0000000) == 0xA0000000)
            {
                // Single-unit mode: ScreenNu is 1, and the whole text is copied into TempRichb
                // through SelectedRtf and measured as if it were one line stored in slot 0.
                ScreenNu = 1;

                TempRicha.SelectAll();
                TempRichb.Clear();
                TempRichb.Rtf = "{\\rtf1\\rtlch}";
                TempRichb.Rtf = TempRicha.SelectedRtf;

                // n is the copy's length, the character index just past its text, used for the
                // width measurement below.
                n = TempRichb.TextLength;
                LineStr[0] = TempRichb.Text;
                LineAL[0] = (int)(TempRicha.SelectionAlignment);

                // Per-character positions are recorded only when glyphs are drawn one by one or
                // bit 0x10000000 asks for rectangles; PageTPot then has exactly one entry.
                if (U_Scattered || (U_drawType & 0x10000000) != 0)
                {
                    Pot = new Point[n];
                    for (i = 0; i < n; i++)
                    {
                        SendMessage(TempRichb.Handle, EM_POSFROMCHAR, ref TParam, i);
                        // Both coordinates are stored one less than reported, the same offset
                        // applied to the width and height measurements below.
                        Pot[i] = new Point(TParam.x - 1, TParam.y - 1);
                    }
                    PageTPot.Add(Pot);
                }
                else
                {
                    Pot = new Point[1];
                }
                // The appended newline makes index n + 1 the start of a following line.
                // EM_POSFROMCHAR at n then gives the x where the text ends, and at n + 1 its y
                // gives the text's height.
                TempRichb.AppendText("\n");
                TempRichb.SelectionStart = 0;
                SendMessage(TempRichb.Handle, EM_POSFROMCHAR, ref TParam, n);
                m = TParam.x - 1;
                SendMessage(TempRichb.Handle, EM_POSFROMCHAR, ref TParam, n + 1);
                // Height is stored multiplied by 15; if the following line starts at y = 21 the
                // value is (21 - 1) * 15 = 300.
                LineTH[0] = (TParam.y - 1) * 15;
                //
                SendMessage(TempRicha.Handle, EM_GETPARAFORMAT, 0, ref pf);
                // The spacing rule sets the line pitch LineJH. Rule 3 takes dyLineSpacing but
                // never less than the text height, rule 4 takes dyLineSpacing as is, and rule 5
                // scales the text height by dyLineSpacing / 20. Any other rule keeps the text
                // height. Example with LineTH 300: rule 5 with dyLineSpacing 30 gives 30 * 300 /
                // 20 = 450.
                if (pf.bLineSpacingRule == 3)
                {
                    LineJH[0] = pf.dyLineSpacing;
                    LineJH[0] = Math.Max(LineJH[0], LineTH[0]);
                }
                else
                {
                    if (pf.bLineSpacingRule == 4)
                    {
                        LineJH[0] = pf.dyLineSpacing;
                    }
                    else
                    {
                        if (pf.bLineSpacingRule == 5)
                        {
                            LineJH[0] = pf.dyLineSpacing * LineTH[0] / 20;
                        }
                        else
                        {
                            LineJH[0] = LineTH[0];
                        }
                    }
                }
                //
                if (LineJH[0] > LineTH[0])
                {
                    // When the pitch exceeds the text height, LineJH keeps only the extra gap and
                    // LineSH holds it negated. Example: TH 300 and pitch 450 give JH 150, SH -150,
                    // with TH unchanged.
                    LineJH[0] -= LineTH[0];
                    LineSH[0] = -(LineJH[0]);
                }
                else
                {
                    // Otherwise the line is shortened to the pitch, LineSH holds how much was cut
                    // and no gap remains. Example: TH 300 and pitch 240 give SH 60, TH 240, JH 0.
                    LineSH[0] = LineTH[0] - LineJH[0];
                    LineTH[0] = LineJH[0];
                    LineJH[0] = 0;
                }
                // n becomes the free vertical space on the screen in 15-per-pixel units, with a
                // positive cut amount added back. Half of it becomes the top offset below, which
                // centers the text vertically.
                if (LineSH[0] > 0)
                {
                    n = LineSH[0] + U_drawHeight * 15 - LineTH[0];
                }
                else
                {
                    n = U_drawHeight * 15 - LineTH[0];
                }
                //
                if (U_Scattered && m < U_drawWidth)
                {
                    // Dividing by 30 turns the free space into half its pixel amount: on a 100 px
                    // screen with TH 300, (1500 - 300) / 30 = 40 px from the top.
                    n /= 30;
                    // ix is the unused width shared out per character, and x starts at half a
                    // share, so spare room is split evenly around the glyphs. Example: 200 px
                    // screen, text 120 px wide, 4 characters: ix is 20 and the offsets are 10, 30,
                    // 50 and 70. With one character ix is not divided and x stays 0.
                    ix = U_drawWidth - m;
                    x = 0;
                    if (TempRicha.TextLength > 1)
                    {
                        ix /= TempRicha.TextLength;
                        x += ix / 2;
                    }
                    // U_VertOff is added in pixels here, after the halving.
                    n += U_VertOff;
                    // The previous composite is disposed before it is replaced; bitmaps returned
                    // by the Get methods are separate copies drawn from it.
                    if (AllPageBit != null)
                    {
                        AllPageBit.Dispose();
                    }
                    AllPageBit = new Bitmap(U_drawWidth, U_drawHeight);
                    biG = Graphics.FromImage(AllPageBit);
                    biG.Clear(Color.Black);
                    //
                    biG.SmoothingMode = SmoothingMode.AntiAlias;
                    biG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    // GenericTypographic drops the padding DrawString normally adds, so glyphs
                    // land at the measured x positions.
                    sFormat = StringFormat.GenericTypographic;
                    //
                    for (i = 0; i < TempRicha.TextLength; i++)
                    {
                        // Each character is selected in TempRicha to get its own font and colour,
                        // and Pot[i] supplies its x. y centers the glyph in the line: (LineTH -
                        // glyph height * 15) / 30 is half the height difference in pixels.
                        TempRicha.Select(i, 1);
                        y = (LineTH[0] - TextRenderer.MeasureText(TempRicha.SelectedText, TempRicha.SelectionFont).Height * 15) / 30;
                        biG.DrawString(TempRicha.SelectedText, TempRicha.SelectionFont,
                            new SolidBrush(TempRicha.SelectionColor), new Point(Pot[i].X + (int)x, n + y), sFormat);
                        x += ix;
                    }

                    // Disposing the Graphics leaves AllPageBit holding the drawn glyphs.
                    biG.Dispose();
                }
                else
                {
                    // Otherwise EM_FORMATRANGE renders the whole text. n /= 2 keeps half the free
                    // space in 15-per-pixel units, because the rectangles below use those units.
                    n /= 2;
                    // Must be padded to the next largest integer evenly divisible by 15
                    j = U_drawHeight * 15;
                    // Example: on a 100 px screen with LineTH 310, 310 % 15 is 10, so 5 is added
                    // and j is 1505.
                    j += (15 - LineTH[0] % 15) % 15;

                    // Ensure we have a large enough drawing area for the text
                    m = Math.Max(m, U_drawWidth);

                    // rcPage and rcDrawTo are identical. Their top is n + U_VertOff * 15, their
                    // bottom j + n, and the right edge m * 15 covers the full measured width.
                    rcPage.Left = 0;
                    rcPage.Top = n + U_VertOff * 15;
                    rcPage.Right = m * 15;
                    rcPage.Bottom = j + n;

                    rcDrawTo.Left = 0;
                    rcDrawTo.Top = n + U_VertOff * 15;
                    rcDrawTo.Right = m * 15;
                    rcDrawTo.Bottom = j + n;

                    if (AllPageBit != null)
                    {
                        AllPageBit.Dispose();
                    }
                    // The bitmap is as wide as the wider of text and screen and one screen high;
                    // the Get methods cut it into screen-wide columns.
                    AllPageBit = new Bitmap(Math.Max(m, U_drawWidth), U_drawHeight);

                    biG = Graphics.FromImage(AllPageBit);
                    biG.Clear(Color.Black);

                    biG.SmoothingMode = SmoothingMode.AntiAlias;
                    biG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    //
                    IntPtr p = biG.GetHdc();

                    // The same bitmap HDC is both render and measuring target, so layout is
                    // computed for the device it is drawn on. Between GetHdc and ReleaseHdc the
                    // Graphics object is not used for drawing.
                    fr.hdc = p;
                    fr.hdcTarget = p;
                    fr.rc = rcDrawTo;
                    fr.rcPage = rcPage;
                    // cpMin 0 with cpMax -1 asks for the whole text.
                    fr.chrg.cpMin = 0;
                    fr.chrg.cpMax = -1;

                    // The IntPtr overload of SendMessage needs fr in unmanaged memory: it is
                    // copied there, sent, and freed as soon as the synchronous call returns.
                    IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
                    Marshal.StructureToPtr(fr, lParam, false);
                    // wParam 1 makes the control draw, not only measure; the returned character
                    // index is not needed because everything goes into one rectangle.
                    SendMessage(TempRicha.Handle, EM_FORMATRANGE, 1, lParam);
                    Marshal.FreeCoTaskMem(lParam);

                    // The HDC is released before the Graphics is disposed, as GDI+ requires.
                    biG.ReleaseHdc(p);

                    biG.Dispose();
                }
            }
            else
            {
                // Per-line modes: each wrapped line of TempRicha is copied into TempRichb and
                // measured on its own, filling every per-line array at index i.
                Pot = new Point[1];
                for (i = 0; i < LineNu; i++)
                {
                    // EM_LINEINDEX gives the line's first character index; EM_LINELENGTH, given
                    // that index, gives the line's length without its break.
                    ln_index = SendMessage(TempRicha.Handle, EM_LINEINDEX, i, 0);
                    ln_len = SendMessage(TempRicha.Handle, EM_LINELENGTH, ln_index, 0);
                    // An empty line still selects one character, so the copied RTF and the
                    // alignment come from a non-empty selection.
                    if (ln_len > 0)
                    {
                        TempRicha.Select(ln_index, ln_len);
                    }
                    else
                    {
                        TempRicha.Select(ln_index, 1);
                    }
                    LineAL[i] = (int)(TempRicha.SelectionAlignment);

                    // TempRichb is reset to an empty document before each copy, so no text or
                    // formatting of the previous line carries over.
                    TempRichb.Clear();
                    TempRichb.Rtf = "{\\rtf1\\rtlch}";
                    TempRichb.Rtf = TempRicha.SelectedRtf;
                    LineStr[i] = TempRichb.Text;

                    // As in the single-unit branch, the appended newline makes index ln_len + 1
                    // the start of a following line: x at ln_len is the line's width and y at
                    // ln_len + 1 its height.
                    TempRichb.AppendText("\n");
                    TempRichb.SelectionStart = 0;
                    SendMessage(TempRichb.Handle, EM_POSFROMCHAR, ref TParam, ln_len);
                    LineTW[i] = TParam.x - 1;
                    SendMessage(TempRichb.Handle, EM_POSFROMCHAR, ref TParam, ln_len + 1);
                    // Example: a following-line y of 17 gives (17 - 1) * 15 = 240.
                    LineTH[i] = (TParam.y - 1) * 15;

                    // The condition is the same for every line, so when it holds PageTPot ends
                    // with exactly one entry per line and PageTPot[i] belongs to line i.
                    if (U_Scattered || (U_drawType & 0x10000000) != 0)
                    {
                        Pot = new Point[ln_len];
                        for (n = 0; n < ln_len; n++)
                        {
                            SendMessage(TempRichb.Handle, EM_POSFROMCHAR, ref TParam, n);
                            Pot[n] = new Point(TParam.x - 1, TParam.y - 1);
                        }
                        PageTPot.Add(Pot);
                    }
                    // The spacing rule and height transform below match the single-unit branch,
                    // applied to line i.
                    SendMessage(TempRicha.Handle, EM_GETPARAFORMAT, i, ref pf);
                    if (pf.bLineSpacingRule == 3)
                    {
                        LineJH[i] = pf.dyLineSpacing;
                        LineJH[i] = Math.Max(LineJH[i], LineTH[i]);
                    }
                    else
                    {
                        if (pf.bLineSpacingRule == 4)
                        {
                            LineJH[i] = pf.dyLineSpacing;
                        }
                        else
                        {
                            if (pf.bLineSpacingRule == 5)
                            {
                                LineJH[i] = pf.dyLineSpacing * LineTH[i] / 20;
                            }
                            else
                            {
                                LineJH[i] = LineTH[i];
                            }
                        }
                    }
                    //
                    if (LineJH[i] > LineTH[i])
                    {
                        LineJH[i] -= LineTH[i];
                        LineSH[i] = -(LineJH[i]);
                    }
                    else
                    {
                        LineSH[i] = LineTH[i] - LineJH[i];
                        LineTH[i] = LineJH[i];
                        LineJH[i] = 0;
                    }
                }
                //横卷
                if ((U_drawType & 0x20000000) != 0)
                {
                    // Strip mode (bit 0x20000000 without 0x80000000): all lines go into one bitmap
                    // as tall as the whole layout, and ScreenNu is 1.
                    ScreenNu = 1;
                    n = 0;
                    // n sums height plus gap for every line but the last, then adds the last
                    // line's height, so no trailing gap is counted. Example: three lines of TH 300
                    // with JH 0, 0, 150 give 900, that is 60 px. After the loop i is LineNu - 1,
                    // which the code below uses to reach the last line.
                    for (i = 0; i < LineNu - 1; i++)
                    {
                        n += LineJH[i] + LineTH[i];
                    }
                    n += LineTH[i];
                    //散放
                    if (U_Scattered)
                    {
                        // Rounds up with the last line's remainder; for example a last LineTH of
                        // 310 adds 5.
                        n += (15 - LineTH[i] % 15) % 15;
                        if (AllPageBit != null)
                        {
                            AllPageBit.Dispose();
                        }
                        // The bitmap is one screen wide and n / 15 pixels tall, by integer
                        // division.
                        AllPageBit = new Bitmap(U_drawWidth, n / 15);

                        biG = Graphics.FromImage(AllPageBit);
                        biG.Clear(Color.Black);

                        biG.SmoothingMode = SmoothingMode.AntiAlias;
                        biG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                        // ln_index walks TempRicha's characters through all lines and carries over
                        // from line to line; ln_len is reused as the number of lines that have
                        // positions.
                        ln_index = 0;
                        ln_len = PageTPot.Count;
                        // The starting top is half of a positive first-line cut amount, in pixels;
                        // a negative LineSH contributes nothing. U_VertOff is then added.
                        if (LineSH[0] > 0)
                        {
                            n = LineSH[0] / 30;
                        }
                        else
                        {
                            n = 0;
                        }
                        n += U_VertOff;
                        sFormat = StringFormat.GenericTypographic;

                        for (i = 0; i < ln_len; i++)
                        {
                            Pot = (Point[])(PageTPot[i]);
                            // Lines narrower than the screen get their spare width spread as in
                            // the single-unit branch; wider lines keep their measured positions,
                            // with ix 0.
                            if (LineTW[i] < U_drawWidth)
                            {
                                x = 0;
                                ix = U_drawWidth - LineTW[i];
                                if (Pot.Length > 1)
                                {
                                    ix /= Pot.Length;
                                    x += ix / 2;
                                }
                            }
                            else
                            {
                                x = 0;
                                ix = 0;
                            }
                            for (j = 0; j < Pot.Length; j++)
                            {
                                // Newline characters in TempRicha have no entry in Pot, so they
                                // are skipped to keep each Pot entry paired with its character.
                                do
                                {
                                    TempRicha.Select(ln_index, 1);
                                    ln_index++;
                                } while (TempRicha.SelectedText == "\n");
                                y = (LineTH[i] - TextRenderer.MeasureText(TempRicha.SelectedText, TempRicha.SelectionFont).Height * 15) / 30;
                                biG.DrawString(TempRicha.SelectedText, TempRicha.SelectionFont,
                                    new SolidBrush(TempRicha.SelectionColor), new Point(Pot[j].X + (int)x, n + y), sFormat);
                                x += ix;
                            }
                            // The top advances by the line's height plus its gap, converted to
                            // pixels.
                            n += (LineTH[i] + LineJH[i]) / 15;
                        }

                        biG.Dispose();
                    }
                    else
                    {
                        // Non-scattered strip: one EM_FORMATRANGE call renders everything. j
                        // becomes half of a positive first-line cut amount, the top offset in
                        // 15-per-pixel units.
                        if (LineSH[0] > 0)
                        {
                            j = LineSH[0];
                        }
                        else
                        {
                            j = 0;
                        }
                        //
                        j /= 2;
                        // Must be padded to the next largest integer evenly divisible by 15
                        n += (15 - LineTH[i] % 15) % 15;

                        // n now holds the padded total height, so the rectangle runs from j +
                        // U_VertOff * 15 down to n + j and spans U_drawWidth * 15 across.
                        rcPage.Left = 0;
                        rcPage.Top = j + U_VertOff * 15;
                        rcPage.Right = U_drawWidth * 15;
                        rcPage.Bottom = n + j;

                        rcDrawTo.Left = 0;
                        rcDrawTo.Top = j + U_VertOff * 15;
                        rcDrawTo.Right = U_drawWidth * 15;
                        rcDrawTo.Bottom = n + j;

                        if (AllPageBit != null)
                        {
                            AllPageBit.Dispose();
                        }
                        // The bitmap is one screen wide and n / 15 pixels tall.
                        AllPageBit = new Bitmap(U_drawWidth, n / 15);

                        biG = Graphics.FromImage(AllPageBit);
                        biG.Clear(Color.Black);

                        biG.SmoothingMode = SmoothingMode.AntiAlias;
                        biG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                        //
                        IntPtr p = biG.GetHdc();

                        fr.hdc = p;
                        fr.hdcTarget = p;
                        fr.rc = rcDrawTo;
                        fr.rcPage = rcPage;
                        fr.chrg.cpMin = 0;
                        fr.chrg.cpMax = -1;

                        IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
                        Marshal.StructureToPtr(fr, lParam, false);
                        SendMessage(TempRicha.Handle, EM_FORMATRANGE, 1, lParam);
                        Marshal.FreeCoTaskMem(lParam);

                        biG.ReleaseHdc(p);

                        biG.Dispose();
                    }
                }
                else
                {
                    //散放
                    if (U_Scattered)
                    {
                        //居中排列
                        if ((U_drawType & 0x80000000) != 0)
                        {
                            // Paged modes with scattered drawing. With bit 0x80000000 set each
                            // screen holds exactly one line, so PageNu[i] = i and ScreenNu equals
                            // LineNu.
                            ln_len = LineNu;
                            for (i = 0; i < ln_len; i++)
                            {
                                PageNu[i] = i;
                            }
                        }
                        else
                        {
                            ln_len = 0;
                            n = 0;
                            m = LineTH[0];
                            for (i = 0; i < LineNu - 1; i++)
                            {
                                if ((m + LineJH[i] + LineTH[i + 1]) > (U_drawHeight * 15))
                                {
                                    PageNu[ln_len] = i;
                                    ln_len++;
                                    n++;
                                    m = LineTH[n];
                                }
                                else
                                {
                                    m += LineJH[i] + LineTH[i + 1];
                                    n++;
                                }
                            }
                            // The last screen always ends at the final line, so ScreenNu is at
                            // least 1.
                            PageNu[ln_len] = LineNu - 1;
                            ln_len++;
                        }
                        ScreenNu = ln_len;

                        ln_index = 0;
                        if (AllPageBit != null)
                        {
                            AllPageBit.Dispose();
                        }
                        // The composite holds ScreenNu screens stacked vertically, screen j
                        // starting at row j * U_drawHeight.
                        AllPageBit = new Bitmap(U_drawWidth, ScreenNu * U_drawHeight);
                        allG = Graphics.FromImage(AllPageBit);
                        allG.Clear(Color.Black);

                        for (j = 0; j < ScreenNu; j++)
                        {
                            //居中排列
                            if ((U_drawType & 0x80000000) != 0)
                            {
                                // One-line screens: n is the free height around line j, halved
                                // into pixels below.
                                n = U_drawHeight * 15 - LineTH[j];
                            }
                            else
                            {
                                // Packed screens: y sums height and gap of the screen's lines,
                                // with i kept as its last line. The free space adds back a
                                // positive cut amount of the first line; when the first line's
                                // LineSH is negative, the last line's gap is taken out of y.
                                // Example: 100 px screen, lines of 600 and 450 with no gaps: y is
                                // 1050, the free space 450, and the top 450 / 30 = 15 px.
                                m = PageNu[j];
                                i = m;
                                y = 0;
                                if (j == 0)
                                {
                                    n = 0;
                                }
                                else
                                {
                                    n = PageNu[j - 1] + 1;
                                }
                                while (m >= n)
                                {
                                    y += LineJH[m] + LineTH[m];
                                    m--;
                                }
                                if (LineSH[n] > 0)
                                {
                                    n = LineSH[n] + U_drawHeight * 15 - y;
                                }
                                else
                                {
                                    if (LineSH[n] < 0)
                                    {
                                        n = U_drawHeight * 15 - (y - LineJH[i]);
                                    }
                                    else
                                    {
                                        n = U_drawHeight * 15 - y;
                                    }
                                }
                            }
                            // Halved into pixels, then shifted by the user offset.
                            y = n / 30;
                            y += U_VertOff;

                            if (PageBuff != null)
                            {
                                PageBuff.Dispose();
                            }
                            // Each screen is drawn into a fresh PageBuff and then copied into its
                            // slot of the composite.
                            PageBuff = new Bitmap(U_drawWidth, U_drawHeight);
                            biG = Graphics.FromImage(PageBuff);
                            biG.Clear(Color.Black);

                            biG.SmoothingMode = SmoothingMode.AntiAlias;
                            biG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                            sFormat = StringFormat.GenericTypographic;

                            // n walks the lines of screen j while ln_index keeps running through
                            // TempRicha's characters, so screens must be drawn in order.
                            if (j == 0)
                            {
                                n = 0;
                            }
                            else
                            {
                                n = PageNu[j - 1] + 1;
                            }
                            for (; n <= PageNu[j]; n++)
                            {
                                Pot = (Point[])(PageTPot[n]);
                                if (LineTW[n] < U_drawWidth)
                                {
                                    x = 0;
                                    ix = U_drawWidth - LineTW[n];
                                    if (Pot.Length > 1)
                                    {
                                        ix /= Pot.Length;
                                        x += ix / 2;
                                    }
                                }
                                else
                                {
                                    x = 0;
                                    ix = 0;
                                }
                                for (i = 0; i < Pot.Length; i++)
                                {
                                    do
                                    {
                                        TempRicha.Select(ln_index, 1);
                                        ln_index++;
                                    } while (TempRicha.SelectedText == "\n");
                                    mx = (LineTH[n] - TextRenderer.MeasureText(TempRicha.SelectedText, TempRicha.SelectionFont).Height * 15) / 30;
                                    biG.DrawString(TempRicha.SelectedText, TempRicha.SelectionFont,
                                        new SolidBrush(TempRicha.SelectionColor), new Point(Pot[i].X + (int)x, y + (int)mx), sFormat);
                                    x += ix;
                                }
                                y += (LineTH[n] + LineJH[n]) / 15;
                            }
                            // The screen is copied to rows starting at j * U_drawHeight of the
                            // composite, and the buffer is disposed for the next screen to
                            // recreate.
                            allG.DrawImage(PageBuff, new Rectangle(0, j * U_drawHeight, U_drawWidth, U_drawHeight),
                                new Rectangle(0, 0, U_drawWidth, U_drawHeight), GraphicsUnit.Pixel);
                            PageBuff.Dispose();
                        }

                        allG.Dispose();
                    }
                    else
                    {
                        //居中排列
                        if ((U_drawType & 0x80000000) != 0)
                        {
                            // Paged modes rendered by EM_FORMATRANGE; with bit 0x80000000 set
                            // there is one screen per line.
                            ln_len = LineNu;
                        }
                        else
                        {
                            // Same greedy packing as in the scattered branch above.
                            ln_len = 0;
                            n = 0;
                            m = LineTH[0];
                            for (i = 0; i < LineNu - 1; i++)
                            {
                                if ((m + LineJH[i] + LineTH[i + 1]) > (U_drawHeight * 15))
                                {
                                    PageNu[ln_len] = i;
                                    ln_len++;
                                    n++;
                                    m = LineTH[n];
                                }
                                else
                                {
                                    m += LineJH[i] + LineTH[i + 1];
                                    n++;
                                }
                            }
                            PageNu[ln_len] = LineNu - 1;
                            ln_len++;
                        }
                        ScreenNu = ln_len;

                        // ln_index holds the first character of the next screen; each
                        // EM_FORMATRANGE call returns where it stopped, which becomes the next
                        // start.
                        ln_index = 0;
                        if (AllPageBit != null)
                        {
                            AllPageBit.Dispose();
                        }
                        AllPageBit = new Bitmap(U_drawWidth, ScreenNu * U_drawHeight);
                        allG = Graphics.FromImage(AllPageBit);
                        allG.Clear(Color.Black);

                        for (j = 0; j < ScreenNu; j++)
                        {
                            //居中排列
                            if ((U_drawType & 0x80000000) != 0)
                            {
                                // One-line screens: n is half the free height in 15-per-pixel
                                // units and y the line's height, so the render rectangle is one
                                // line tall and centered.
                                n = U_drawHeight * 15 - LineTH[j];
                                n /= 2;
                                y = LineTH[j];
                            }
                            else
                            {
                                // Packed screens: same sum and free-space rule as the scattered
                                // branch, but kept in 15-per-pixel units by halving with n /= 2
                                // instead of dividing by 30.
                                m = PageNu[j];
                                i = m;
                                y = 0;
                                if (j == 0)
                                {
                                    n = 0;
                                }
                                else
                                {
                                    n = PageNu[j - 1] + 1;
                                }
                                while (m >= n)
                                {
                                    y += LineJH[m] + LineTH[m];
                                    m--;
                                }
                                if (LineSH[n] > 0)
                                {
                                    n = LineSH[n] + U_drawHeight * 15 - y;
                                }
                                else
                                {
                                    if (LineSH[n] < 0)
                                    {
                                        n = U_drawHeight * 15 - (y - LineJH[i]);
                                    }
                                    else
                                    {
                                        n = U_drawHeight * 15 - y;
                                    }
                                }
                                n /= 2;
                                // Pads y with the remainder of the screen's last line; for example
                                // a last LineTH of 250 adds 5.
                                y += (15 - LineTH[i] % 15) % 15;
                            }
                            // The rectangle bounds how much text EM_FORMATRANGE lays out, so the
                            // screen ends at the lines counted in y, and text that does not fit is
                            // left for the next screen.
                            rcPage.Left = 0;
                            rcPage.Top = n + U_VertOff * 15;
                            rcPage.Right = U_drawWidth * 15;
                            rcPage.Bottom = y + n;

                            rcDrawTo.Left = 0;
                            rcDrawTo.Top = n + U_VertOff * 15;
                            rcDrawTo.Right = U_drawWidth * 15;
                            rcDrawTo.Bottom = y + n;

                            if (PageBuff != null)
                            {
                                PageBuff.Dispose();
                            }
                            PageBuff = new Bitmap(U_drawWidth, U_drawHeight);
                            biG = Graphics.FromImage(PageBuff);
                            biG.Clear(Color.Black);

                            biG.SmoothingMode = SmoothingMode.AntiAlias;
                            biG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                            //
                            IntPtr p = biG.GetHdc();

                            fr.hdc = p;
                            fr.hdcTarget = p;
                            fr.rc = rcDrawTo;
                            fr.rcPage = rcPage;
                            // Rendering starts at ln_index, the first character not drawn on the
                            // previous screen.
                            fr.chrg.cpMin = ln_index;
                            fr.chrg.cpMax = -1;

                            IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
                            Marshal.StructureToPtr(fr, lParam, false);
                            // The returned index of the first character that did not fit carries
                            // over to the next screen.
                            ln_index = SendMessage(TempRicha.Handle, EM_FORMATRANGE, 1, lParam);
                            Marshal.FreeCoTaskMem(lParam);

                            biG.ReleaseHdc(p);

                            biG.Dispose();

                            // The finished screen is copied into row j * U_drawHeight of the
                            // composite.
                            allG.DrawImage(PageBuff, new Rectangle(0, j * U_drawHeight, U_drawWidth, U_drawHeight),
                                new Rectangle(0, 0, U_drawWidth, U_drawHeight), GraphicsUnit.Pixel);
                            PageBuff.Dispose();
                        }

                        allG.Dispose();
                    }
                }
            }

            // Always 0; callers get the screen count from PageNum.
            return 0;
        }

        /// <summary>
        /// Returns the top-left page of AllPageBit. The bitmap is handed to the caller, which may
        /// keep it after the next call, load or Dispose.
        /// </summary>
        public Bitmap GetFirstPage()
        {
            // PageBuff is reused as the output: any leftover buffer is disposed, and a new one is
            // filled with the top-left screen of AllPageBit.
            if (PageBuff != null)
            {
                PageBuff.Dispose();
            }
            PageBuff = new Bitmap(U_drawWidth, U_drawHeight);
            Graphics biG = Graphics.FromImage(PageBuff);
            biG.Clear(Color.Black);
            biG.DrawImage(AllPageBit, new Rectangle(0, 0, U_drawWidth, U_drawHeight),
                new Rectangle(0, 0, U_drawWidth, U_drawHeight), GraphicsUnit.Pixel);
            biG.Dispose();
            // Setting PageBuff to null keeps any later disposal of PageBuff from reaching the
            // returned bitmap.
            Bitmap first = PageBuff;
            PageBuff = null;
            return first;
        }

        /// <summary>
        /// Copies screen pn into a new bitmap in bp and returns 0, or returns 1 without touching bp
        /// when pn is not below ScreenNu. In paged layouts with bit 0x10000000, it also rebuilds pt
        /// as one Rectangle[] per line of the screen, each rectangle a character cell in screen
        /// pixels, and fills st with line strings. Otherwise pt and st are left as they are.
        /// </summary>
        public int GetOnePage(int pn, ref Bitmap bp, ref ArrayList pt, ref string[] st)
        {
            float x, ix;
            int i, j, n, m, y, w, hr, last, ln_index;
            Rectangle[] Rt;
            Graphics biG;
            Point[] Pot;
            
            if(pn >= ScreenNu)
            {
                return 1;
            }
            //全显
            if ((U_drawType & 0xA0000000) == 0xA0000000)
            {
                // Single-unit mode: screens are columns of the wide composite, so pn selects an x
                // offset; with ScreenNu at 1, only column 0 passes the check above.
                bp = new Bitmap(U_drawWidth, U_drawHeight);
                biG = Graphics.FromImage(bp);
                biG.Clear(Color.Black);
                biG.DrawImage(AllPageBit, new Rectangle(0, 0, U_drawWidth, U_drawHeight),
                    new Rectangle(pn * U_drawWidth, 0, U_drawWidth, U_drawHeight), GraphicsUnit.Pixel);
                biG.Dispose();
            }
            else
            {
                //回彘
                if ((U_drawType & 0x10000000) != 0)
                {
                    // Rectangles are built only for paged layouts; the strip mode goes straight to
                    // the plain crop below.
                    if ((U_drawType & 0x20000000) == 0)
                    {
                        //居中排列
                        if ((U_drawType & 0x80000000) != 0)
                        {
                            // One-line screens: pt is emptied, st is replaced by a one-element
                            // array, and the cells of line pn are computed.
                            if (pt != null)
                            {
                                pt.Clear();
                            }
                            if (st != null)
                            {
                                // st is replaced only when the caller passed an array, so a null
                                // st means no strings are returned.
                                st = new string[1];
                            }

                            ln_index = pn;
                            // y is the line's top in pixels, half the free height plus U_VertOff;
                            // n is the line height in pixels, which also caps each cell's width.
                            y = U_drawHeight * 15 - LineTH[ln_index];
                            y /= 30;
                            n = LineTH[ln_index] / 15;
                            y += U_VertOff;
                            Pot = (Point[])(PageTPot[ln_index]);
                            hr = Pot.Length - 1;
                            Rt = new Rectangle[hr + 1];
                            x = 0;
                            ix = 0;
                            // x offsets each cell. Cells are spread evenly as in LoadRtfPar when
                            // scattered and narrower than the screen. Otherwise they are pushed
                            // right by the spare width for alignment 1, or by half of it for
                            // alignment 2.
                            if (U_Scattered && LineTW[ln_index] < U_drawWidth)
                            {
                                x = 0;
                                ix = U_drawWidth - LineTW[ln_index];

                                if (Pot.Length > 1)
                                {
                                    ix /= Pot.Length;
                                    x += ix / 2;
                                }
                            }
                            else
                            {
                                if (LineAL[ln_index] == 1)
                                {
                                    x = U_drawWidth - LineTW[ln_index];
                                }
                                else
                                {
                                    if (LineAL[ln_index] == 2)
                                    {
                                        x = (U_drawWidth - LineTW[ln_index]) / 2;
                                    }
                                }
                            }
                            // Cells start at m, the top clamped to 0, and are j pixels tall, cut
                            // off at the screen's bottom. Example: 100 px screen, top 90, 20 px
                            // line: m is 90 and j = min(110, 100) - 90 = 10.
                            m = Math.Max(y, 0);
                            j = Math.Min(n + m, U_drawHeight) - m;
                            for (i = 0; i < hr; i++)
                            {
                                // A cell is as wide as the gap to the next character's x but no
                                // wider than the line height; the last cell measures to LineTW
                                // instead. Example: positions 0 and 12 on a 20 px line give width
                                // 12.
                                w = Math.Min(Pot[i + 1].X - Pot[i].X, n);
                                Rt[i] = new Rectangle(Pot[i].X + (int)x, m, w, j);
                                x += ix;
                            }
                            // An empty line has no positions (hr is -1), so it yields an empty
                            // Rectangle[].
                            if (hr >= 0)
                            {
                                w = Math.Min(LineTW[ln_index] - Pot[hr].X, n);
                                Rt[hr] = new Rectangle(Pot[hr].X + (int)x, m, w, j);
                            }
                            if (pt != null)
                            {
                                pt.Add(Rt);
                            }
                            if (st != null)
                            {
                                st[0] = LineStr[ln_index];
                            }
                        }
                        else
                        {
                            // Packed screens: st is sized to the number of lines in PageTPot and
                            // filled at global line indexes, so entries for lines on other screens
                            // stay null.
                            j = PageTPot.Count;
                            if (pt != null)
                            {
                                pt.Clear();
                            }
                            if (st != null)
                            {
                                st = new string[j];
                            }

                            //
                            ln_index = pn;
                            // Same top-offset computation as LoadRtfPar's packed branch. hr walks
                            // back from the last line while n sums heights and gaps, and ends just
                            // before the screen's first line.
                            hr = PageNu[ln_index];
                            last = hr;
                            n = 0;
                            if (ln_index == 0)
                            {
                                y = 0;
                            }
                            else
                            {
                                y = PageNu[ln_index - 1] + 1;
                            }
                            while (hr >= y)
                            {
                                n += LineJH[hr] + LineTH[hr];
                                hr--;
                            }
                            if (LineSH[y] > 0)
                            {
                                y = LineSH[y] + U_drawHeight * 15 - n;
                            }
                            else
                            {
                                if (LineSH[y] < 0)
                                {
                                    y = U_drawHeight * 15 - (n - LineJH[last]);
                                }
                                else
                                {
                                    y = U_drawHeight * 15 - n;
                                }
                            }
                            y /= 30;
                            y += U_VertOff;
                            // Walks the screen's lines from first to last, computing each line's
                            // cells at the running top y.
                            for (ln_index = hr + 1; ln_index <= last; ln_index++)
                            {
                                //
                                Pot = (Point[])(PageTPot[ln_index]);
                                hr = Pot.Length - 1;
                                n = LineTH[ln_index] / 15;
                                Rt = new Rectangle[hr + 1];
                                x = 0;
                                ix = 0;
                                if (U_Scattered && LineTW[ln_index] < U_drawWidth)
                                {
                                    ix = U_drawWidth - LineTW[ln_index];

                                    if (Pot.Length > 1)
                                    {
                                        ix /= Pot.Length;
                                        x += ix / 2;
                                    }
                                }
                                else
                                {
                                    if (LineAL[ln_index] == 1)
                                    {
                                        x = U_drawWidth - LineTW[ln_index];
                                    }
                                    else
                                    {
                                        if (LineAL[ln_index] == 2)
                                        {
                                            x = (U_drawWidth - LineTW[ln_index]) / 2;
                                        }
                                    }
                                }
                                m = Math.Max(y, 0);
                                j = Math.Min(n + m, U_drawHeight) - m;
                                for (i = 0; i < hr; i++)
                                {
                                    w = Math.Min(Pot[i + 1].X - Pot[i].X, n);
                                    Rt[i] = new Rectangle(Pot[i].X + (int)x, m, w, j);
                                    x += ix;
                                }
                                if (hr >= 0)
                                {
                                    w = Math.Min(LineTW[ln_index] - Pot[hr].X, n);
                                    Rt[hr] = new Rectangle(Pot[hr].X + (int)x, m, w, j);
                                }
                                // y advances by height plus gap, in pixels, before the next line.
                                y += (LineTH[ln_index] + LineJH[ln_index]) / 15;
                                if (pt != null)
                                {
                                    pt.Add(Rt);
                                }
                                if (st != null)
                                {
                                    st[ln_index] = LineStr[ln_index];
                                }
                            }
                        }
                    }
                }

                // Paged and strip modes: screens are stacked vertically, so pn selects a y offset
                // of pn * U_drawHeight.
                bp = new Bitmap(U_drawWidth, U_drawHeight);
                biG = Graphics.FromImage(bp);
                biG.Clear(Color.Black);
                biG.DrawImage(AllPageBit, new Rectangle(0, 0, U_drawWidth, U_drawHeight),
                    new Rectangle(0, pn * U_drawHeight, U_drawWidth, U_drawHeight), GraphicsUnit.Pixel);
                biG.Dispose();
            }

            return 0;
        }

        /// <summary>
        /// Returns in bp a bitmap holding every screen and, when bit 0x10000000 is set, fills pt
        /// with one Rectangle[] per line and st with line strings; returns 0 on every path.
        /// Rectangles use their own screen's coordinates, not bp's, except in the strip mode, where
        /// all lines share a single column.
        /// </summary>
        public int GetAllPage(ref Bitmap bp, ref ArrayList pt, ref string[] st)
        {
            float x, ix;
            int i, j, n, m, y, w, hr, pg, last, ln_index, ln_len;
            Point[] Pot;
            Rectangle[] Rt;
            Graphics biG;

            //全显
            if ((U_drawType & 0xA0000000) == 0xA0000000)
            {
                //回彘
                if ((U_drawType & 0x10000000) != 0)
                {
                    // Single-unit mode: cells of the one line at half the free height (0 when the
                    // text is taller than the screen) plus U_VertOff, using GetOnePage's width and
                    // alignment rules.
                    ln_index = 0;
                    if (LineSH[ln_index] > 0)
                    {
                        n = LineSH[ln_index] + U_drawHeight * 15 - LineTH[ln_index];
                    }
                    else
                    {
                        n = U_drawHeight * 15 - LineTH[ln_index];
                    }
                    if (n > 0)
                    {
                        n /= 30;
                    }
                    else
                    {
                        n = 0;
                    }
                    n += U_VertOff;
                    // Cell height and width cap: the line height in pixels, limited to the screen
                    // height.
                    ln_len = LineTH[ln_index] / 15;
                    ln_len = Math.Min(ln_len, U_drawHeight);
                    Pot = (Point[])(PageTPot[ln_index]);
                    hr = Pot.Length - 1;
                    Rt = new Rectangle[hr + 1];
                    x = 0;
                    ix = 0;
                    if (U_Scattered && LineTW[ln_index] < U_drawWidth)
                    {
                        ix = U_drawWidth - LineTW[ln_index];

                        if (Pot.Length > 1)
                        {
                            ix /= Pot.Length;
                            x += ix / 2;
                        }
                    }
                    else
                    {
                        if (LineAL[ln_index] == 1)
                        {
                            x = U_drawWidth - LineTW[ln_index];
                        }
                        else
                        {
                            if (LineAL[ln_index] == 2)
                            {
                                x = (U_drawWidth - LineTW[ln_index]) / 2;
                            }
                        }
                    }
                    m = Math.Max(n, 0);
                    j = Math.Min(ln_len + m, U_drawHeight) - m;
                    for (i = 0; i < hr; i++)
                    {
                        w = Math.Min(Pot[i + 1].X - Pot[i].X, ln_len);
                        Rt[i] = new Rectangle(Pot[i].X + (int)x, m, w, j);
                        x += ix;
                    }
                    if (hr >= 0)
                    {
                        w = Math.Min(LineTW[ln_index] - Pot[hr].X, ln_len);
                        Rt[hr] = new Rectangle(Pot[hr].X + (int)x, m, w, j);
                    }
                    if (pt != null)
                    {
                        pt.Clear();
                        pt.Add(Rt);
                    }
                    if (st != null)
                    {
                        st = new string[1];
                        st[0] = LineStr[0];
                    }
                }
                // With bit 0x40000000 the wide composite is returned as is; otherwise it is cut
                // into screen-wide columns stacked vertically.
                if ((U_drawType & 0x40000000) != 0)
                {
                    bp = new Bitmap(AllPageBit.Width, AllPageBit.Height);
                    biG = Graphics.FromImage(bp);
                    biG.Clear(Color.Black);
                    biG.DrawImage(AllPageBit, new Rectangle(0, 0, AllPageBit.Width, AllPageBit.Height),
                        new Rectangle(0, 0, AllPageBit.Width, AllPageBit.Height), GraphicsUnit.Pixel);
                    biG.Dispose();
                }
                else
                {
                    // Example: a composite 450 px wide on a 200 px screen gives (450 + 199) / 200
                    // = 3 pieces, so the output is 200 px wide and 3 * U_drawHeight tall.
                    y = (AllPageBit.Width + U_drawWidth - 1) / U_drawWidth;
                    bp = new Bitmap(U_drawWidth, y * U_drawHeight);
                    biG = Graphics.FromImage(bp);
                    biG.Clear(Color.Black);

                    for (i = 0; i < y; i++)
                    {
                        biG.DrawImage(AllPageBit, new Rectangle(0, i * U_drawHeight, U_drawWidth, U_drawHeight),
                            new Rectangle(i * U_drawWidth, 0, U_drawWidth, U_drawHeight), GraphicsUnit.Pixel);
                    }

                    biG.Dispose();
                }
            }
            else
            {
                //回彘
                if ((U_drawType & 0x10000000) != 0)
                {
                    //横卷
                    if ((U_drawType & 0x20000000) != 0)
                    {
                        // Strip mode: all lines share one column. The top starts at half a
                        // positive first-line cut amount plus U_VertOff and advances line by line.
                        // Cell heights are clipped to the composite's height instead of the
                        // screen's.
                        if (LineSH[0] > 0)
                        {
                            n = LineSH[0];
                        }
                        else
                        {
                            n = 0;
                        }
                        if (n > 0)
                        {
                            n /= 30;
                        }
                        else
                        {
                            n = 0;
                        }
                        n += U_VertOff;
                        last = PageTPot.Count;
                        if (pt != null)
                        {
                            pt.Clear();
                        }
                        if (st != null)
                        {
                            st = new string[last];
                        }
                        for (ln_index = 0; ln_index < last; ln_index++)
                        {
                            Pot = (Point[])(PageTPot[ln_index]);
                            hr = Pot.Length - 1;
                            Rt = new Rectangle[hr + 1];
                            ln_len = LineTH[ln_index] / 15;
                            x = 0;
                            ix = 0;
                            if (U_Scattered && LineTW[ln_index] < U_drawWidth)
                            {
                                ix = U_drawWidth - LineTW[ln_index];

                                if (Pot.Length > 1)
                                {
                                    ix /= Pot.Length;
                                    x += ix / 2;
                                }
                            }
                            else
                            {
                                if (LineAL[ln_index] == 1)
                                {
                                    x = U_drawWidth - LineTW[ln_index];
                                }
                                else
                                {
                                    if (LineAL[ln_index] == 2)
                                    {
                                        x = (U_drawWidth - LineTW[ln_index]) / 2;
                                    }
                                }
                            }
                            m = Math.Max(n, 0);
                            j = Math.Min(ln_len + m, AllPageBit.Height) - m;
                            for (i = 0; i < hr; i++)
                            {
                                w = Math.Min(Pot[i + 1].X - Pot[i].X, ln_len);
                                Rt[i] = new Rectangle(Pot[i].X + (int)x, m, w, j);
                                x += ix;
                            }
                            if (hr >= 0)
                            {
                                w = Math.Min(LineTW[ln_index] - Pot[hr].X, ln_len);
                                Rt[hr] = new Rectangle(Pot[hr].X + (int)x, m, w, j);
                            }
                            n += (LineTH[ln_index] + LineJH[ln_index]) / 15;
                            if (pt != null)
                            {
                                pt.Add(Rt);
                            }
                            if (st != null)
                            {
                                st[ln_index] = LineStr[ln_index];
                            }
                        }
                    }
                    else
                    {
                        //居中排列
                        if ((U_drawType & 0x80000000) != 0)
                        {
                            // One-line screens: line i is screen i and gets its cells at that
                            // screen's own centered top.
                            if (pt != null)
                            {
                                pt.Clear();
                            }
                            if (st != null)
                            {
                                st = new string[ScreenNu];
                            }
                            for (ln_index = 0; ln_index < ScreenNu; ln_index++)
                            {
                                n = U_drawHeight * 15 - LineTH[ln_index];
                                n /= 30;
                                ln_len = LineTH[ln_index] / 15;
                                n += U_VertOff;
                                Pot = (Point[])(PageTPot[ln_index]);
                                hr = Pot.Length - 1;
                                Rt = new Rectangle[hr + 1];
                                x = 0;
                                ix = 0;
                                if (U_Scattered && LineTW[ln_index] < U_drawWidth)
                                {
                                    ix = U_drawWidth - LineTW[ln_index];

                                    if (Pot.Length > 1)
                                    {
                                        ix /= Pot.Length;
                                        x += ix / 2;
                                    }
                                }
                                else
                                {
                                    if (LineAL[ln_index] == 1)
                                    {
                                        x = U_drawWidth - LineTW[ln_index];
                                    }
                                    else
                                    {
                                        if (LineAL[ln_index] == 2)
                                        {
                                            x = (U_drawWidth - LineTW[ln_index]) / 2;
                                        }
                                    }
                                }
                                m = Math.Max(n, 0);
                                j = Math.Min(ln_len + m, U_drawHeight) - m;
                                for (i = 0; i < hr; i++)
                                {
                                    w = Math.Min(Pot[i + 1].X - Pot[i].X, ln_len);
                                    Rt[i] = new Rectangle(Pot[i].X + (int)x, m, w, j);
                                    x += ix;
                                }
                                if (hr >= 0)
                                {
                                    w = Math.Min(LineTW[ln_index] - Pot[hr].X, ln_len);
                                    Rt[hr] = new Rectangle(Pot[hr].X + (int)x, m, w, j);
                                }
                                if (pt != null)
                                {
                                    pt.Add(Rt);
                                }
                                if (st != null)
                                {
                                    st[ln_index] = LineStr[ln_index];
                                }
                            }
                        }
                        else
                        {
                            // Packed screens: each screen's top offset is recomputed as in
                            // GetOnePage, its lines' cells are appended to pt in line order, and
                            // st is indexed by global line number.
                            j = PageTPot.Count;
                            if (pt != null)
                            {
                                pt.Clear();
                            }
                            if (st != null)
                            {
                                st = new string[j];
                            }
                            for (pg = 0; pg < ScreenNu; pg++)
                            {
                                //
                                hr = PageNu[pg];
                                last = hr;
                                n = 0;
                                if (pg == 0)
                                {
                                    y = 0;
                                }
                                else
                                {
                                    y = PageNu[pg - 1] + 1;
                                }
                                while (hr >= y)
                                {
                                    n += LineJH[hr] + LineTH[hr];
                                    hr--;
                                }
                                if (LineSH[y] > 0)
                                {
                                    y = LineSH[y] + U_drawHeight * 15 - n;
                                }
                                else
                                {
                                    if (LineSH[y] < 0)
                                    {
                                        y = U_drawHeight * 15 - (n - LineJH[last]);
                                    }
                                    else
                                    {
                                        y = U_drawHeight * 15 - n;
                                    }
                                }
                                y /= 30;
                                y += U_VertOff;
                                for (ln_index = hr + 1; ln_index <= last; ln_index++)
                                {
                                    //
                                    Pot = (Point[])(PageTPot[ln_index]);
                                    hr = Pot.Length - 1;
                                    n = LineTH[ln_index] / 15;
                                    Rt = new Rectangle[hr + 1];
                                    x = 0;
                                    ix = 0;
                                    if (U_Scattered && LineTW[ln_index] < U_drawWidth)
                                    {
                                        ix = U_drawWidth - LineTW[ln_index];

                                        if (Pot.Length > 1)
                                        {
                                            ix /= Pot.Length;
                                            x += ix / 2;
                                        }
                                    }
                                    else
                                    {
                                        if (LineAL[ln_index] == 1)
                                        {
                                            x = U_drawWidth - LineTW[ln_index];
                                        }
                                        else
                                        {
                                            if (LineAL[ln_index] == 2)
                                            {
                                                x = (U_drawWidth - LineTW[ln_index]) / 2;
                                            }
                                        }
                                    }
                                    m = Math.Max(y, 0);
                                    j = Math.Min(n + m, U_drawHeight) - m;
                                    for (i = 0; i < hr; i++)
                                    {
                                        w = Math.Min(Pot[i + 1].X - Pot[i].X, n);
                                        Rt[i] = new Rectangle(Pot[i].X + (int)x, m, w, j);
                                        x += ix;
                                    }
                                    if (hr >= 0)
                                    {
                                        w = Math.Min(LineTW[ln_index] - Pot[hr].X, n);
                                        Rt[hr] = new Rectangle(Pot[hr].X + (int)x, m, w, j);
                                    }
                                    if (pt != null)
                                    {
                                        pt.Add(Rt);
                                    }
                                    if (st != null)
                                    {
                                        st[ln_index] = LineStr[ln_index];
                                    }
                                    y += (LineTH[ln_index] + LineJH[ln_index]) / 15;
                                }
                            }
                        }
                    }
                }
                // When 0x40000000 is set and both 0x80000000 and 0x20000000 are clear, the stacked
                // screens are laid side by side in one row. Example: 5 screens of 100 px give (500
                // + 99) / 100 = 5 columns.
                if ((U_drawType & 0xE0000000) == 0x40000000)
                {
                    y = (AllPageBit.Height + U_drawHeight - 1) / U_drawHeight;
                    bp = new Bitmap(y * U_drawWidth, U_drawHeight);
                    biG = Graphics.FromImage(bp);
                    biG.Clear(Color.Black);

                    for (i = 0; i < y; i++)
                    {
                        biG.DrawImage(AllPageBit, new Rectangle(i * U_drawWidth, 0, U_drawWidth, U_drawHeight),
                            new Rectangle(0, i * U_drawHeight, U_drawWidth, U_drawHeight), GraphicsUnit.Pixel);
                    }

                    biG.Dispose();
                }
                else
                {
                    // Otherwise the composite is returned as one copy whose height is at least one
                    // screen.
                    y = Math.Max(AllPageBit.Height, U_drawHeight);
                    bp = new Bitmap(AllPageBit.Width, y);
                    biG = Graphics.FromImage(bp);
                    biG.Clear(Color.Black);
                    biG.DrawImage(AllPageBit, new Rectangle(0, 0, AllPageBit.Width, y),
                        new Rectangle(0, 0, AllPageBit.Width, y), GraphicsUnit.Pixel);
                    biG.Dispose();
                }
            }

            return 0;
        }

        /// <summary>
        /// Releases both hidden controls and both bitmaps and drops the line data; nothing here
        /// recreates the controls, so this ends the instance's use.
        /// </summary>
        public void Dispose()
        {
            TempRicha.Dispose();
            TempRichb.Dispose();

            if (AllPageBit != null)
            {
                AllPageBit.Dispose();
            }
            // A bitmap returned by GetFirstPage is not reached here, because that method leaves
            // PageBuff null.
            if (PageBuff != null)
            {
                PageBuff.Dispose();
            }
            if (LineStr != null)
            {
                LineStr = null;
            }
            PageTPot.Clear();
        }
    }
}
