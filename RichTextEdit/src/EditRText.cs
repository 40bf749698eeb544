/*
 * Hosts a rich-text editor and lays out every change again into fixed-size bitmap pages for a
 * preview. Tool-strip handlers change the RichTextBox selection or the Scattered and VertOff
 * settings and then call Relayout. Relayout hands ElemRtf to a fresh RtfPaging along with the page
 * size from LoadRtfText and the element type, counts the pages and shows the first one. ShowPage
 * draws one page into the picture box and keeps the page label in step. LoadRtfText,
 * ShowSelectionFont and SetFont share the loading flag, so text and list updates made by code
 * start no extra layout or font change.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using RichTextEdit;

namespace EidtTextLibrary
{
    /// <summary>
    /// Rich-text editor of a text element: a tool strip, the RichTextBox, and a preview of the
    /// element's pages. Each edit lays the text out with RtfPaging at the element's size and raises
    /// FirstBmpChanged with the page count.
    /// </summary>
    public class EditRText : UserControl
    {
        /// <summary>
        /// Raised after every layout with the page count, which is 0 when the element is empty.
        /// </summary>
        public delegate void BmpChangedEventHandler(int pagNum);
        public event BmpChangedEventHandler FirstBmpChanged;

        private readonly ToolStrip toolStrip1 = new ToolStrip();
        private readonly ToolStrip toolStrip2 = new ToolStrip();
        private readonly RichTextBox richTextBox1 = new RichTextBox();
        private readonly PictureBox pictureBox1 = new PictureBox();
        private readonly ToolStripComboBox fontBox = new ToolStripComboBox();
        private readonly ToolStripComboBox sizeBox = new ToolStripComboBox();
        private readonly ToolStripLabel pageLabel = new ToolStripLabel();
        private readonly ToolStripButton scatterButton;
        /// <summary>
        /// All 35 items in tool-strip order; TipTextStr assigns tooltips to them by index.
        /// </summary>
        private readonly ToolStripItem[] tipItems;
        /// <summary>
        /// Disposed and replaced on each layout.
        /// </summary>
        private RtfPaging paging = new RtfPaging();
        /// <summary>
        /// Page size in pixels, used until LoadRtfText sets the element's own; pageShown is a
        /// 0-based index below pageCount.
        /// </summary>
        private int pageWidth = 64, pageHeight = 16, pageCount, pageShown;
        /// <summary>
        /// True while code sets the text or the font lists, so their change events start no layout
        /// and no font change.
        /// </summary>
        private bool loading;

        public uint ElemType { get; set; }
        public bool Scattered { get; set; }
        public int VertOff { get; set; }
        /// <summary>
        /// Reflects the last layout, not the current text in the box.
        /// </summary>
        public bool ElemEmpty { get { return paging.ElemEmpty; } }

        /// <summary>
        /// The text as RTF. Mono's RichTextBox writes it so that it reads back otherwise: it ends the
        /// last line with a paragraph mark, which would read back as one more, empty line, and it
        /// writes the box's own text colour as black entry 0 of its colour table (or writes no table
        /// where all the text is in that colour), which would read back in the default colour. The mark is left out and that
        /// colour is written.
        /// </summary>
        public string ElemRtf
        {
            get
            {
                // The colour changes below happen only where this group is found, so other RTF
                // keeps its colours and loses at most the trailing paragraph mark.
                const string generator = "{\\*\\generator Mono RichTextBox;}";
                string rtf = richTextBox1.Rtf;
                int body = rtf.IndexOf(generator, StringComparison.Ordinal);
                if (body >= 0)
                {
                    // \cf0 placed after the group makes the text start in colour entry 0, which
                    // the next steps set to the box's colour.
                    rtf = rtf.Insert(body + generator.Length, "\\cf0 ");
                    Color fore = richTextBox1.ForeColor;
                    // For example, red gives \red255\green0\blue0;.
                    string first = "\\red" + fore.R + "\\green" + fore.G + "\\blue" + fore.B + ";";
                    int table = rtf.IndexOf("{\\colortbl ", StringComparison.Ordinal);
                    if (table < 0)
                    {
                        // With no colour table, one holding just that colour is put in front of
                        // the generator group.
                        rtf = rtf.Insert(body, "{\\colortbl " + first + "}\n");
                    }
                    else
                    {
                        int start = table + "{\\colortbl ".Length;
                        // Entry 0 runs up to the first ';' after the table's opening and is
                        // replaced by the box's colour.
                        rtf = rtf.Remove(start, rtf.IndexOf(';', start) + 1 - start).Insert(start, first);
                    }
                }
                int last = rtf.LastIndexOf("\\par", StringComparison.Ordinal);
                // The mark is removed only when nothing but the closing brace follows it, so a
                // \par in mid-text or a \pard stays; for example, "Hi\par\n}" becomes "Hi\n}".
                if (last >= 0 && rtf.Substring(last + 4).Trim() == "}")
                {
                    rtf = rtf.Remove(last, 4);
                }
                return rtf;
            }
        }

        public bool ScatEnable
        {
            set { scatterButton.Enabled = value; }
        }

        /// <summary>
        /// Tooltips of the tool strip's 35 items, in their order.
        /// </summary>
        public string[] TipTextStr
        {
            set
            {
                // Stops at the shorter of the two arrays, so a list that is too short or too long
                // leaves the remaining items as they are.
                for (int i = 0; i < tipItems.Length && i < value.Length; i++)
                {
                    tipItems[i].ToolTipText = value[i];
                }
            }
        }

        public EditRText()
        {
            foreach (FontFamily family in FontFamily.Families)
            {
                fontBox.Items.Add(family.Name);
            }
            foreach (int size in new int[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 48, 72 })
            {
                sizeBox.Items.Add(size.ToString());
            }
            fontBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // Selections that ShowSelectionFont makes happen while loading is set, and SetFont
            // ignores them.
            fontBox.SelectedIndexChanged += delegate { SetFont(fontBox.Text, 0, null); };
            sizeBox.Size = new Size(50, 23);
            sizeBox.SelectedIndexChanged += delegate { SetFont(null, float.Parse(sizeBox.Text), null); };
            // Kept in a field so ScatEnable can switch it; each click flips Scattered and lays the
            // text out again.
            scatterButton = Button("Scatter", delegate { Scattered = !Scattered; Relayout(); });
            tipItems = new ToolStripItem[]
            {
                Button("New", delegate { richTextBox1.Clear(); }),
                Button("Open", delegate { OpenFile(); }),
                Button("Save", delegate { SaveFile(); }),
                Button("Cut", delegate { richTextBox1.Cut(); }),
                Button("Copy", delegate { richTextBox1.Copy(); }),
                Button("Paste", delegate { richTextBox1.Paste(); }),
                Button("Undo", delegate { richTextBox1.Undo(); }),
                Button("Redo", delegate { richTextBox1.Redo(); }),
                Button("All", delegate { richTextBox1.SelectAll(); }),
                fontBox,
                sizeBox,
                Button("A+", delegate { SetFont(null, CurrentFont().Size + 2, null); }),
                Button("A-", delegate { SetFont(null, Math.Max(4, CurrentFont().Size - 2), null); }),
                Button("B", delegate { ToggleStyle(FontStyle.Bold); }),
                Button("I", delegate { ToggleStyle(FontStyle.Italic); }),
                Button("U", delegate { ToggleStyle(FontStyle.Underline); }),
                Button("S", delegate { ToggleStyle(FontStyle.Strikeout); }),
                Button("Colour", delegate { ChooseColor(); }),
                ColorButton(Color.Red),
                ColorButton(Color.Lime),
                ColorButton(Color.Yellow),
                ColorButton(Color.White),
                Button("Left", delegate { Align(HorizontalAlignment.Left); }),
                Button("Center", delegate { Align(HorizontalAlignment.Center); }),
                Button("Right", delegate { Align(HorizontalAlignment.Right); }),
                Button("Up", delegate { VertOff--; Relayout(); }),
                Button("Down", delegate { VertOff++; Relayout(); }),
                scatterButton,
                Button("Date", delegate { richTextBox1.SelectedText = DateTime.Now.ToShortDateString(); }),
                Button("Time", delegate { richTextBox1.SelectedText = DateTime.Now.ToShortTimeString(); }),
                Button("|<", delegate { ShowPage(0); }),
                Button("<", delegate { ShowPage(pageShown - 1); }),
                Button(">", delegate { ShowPage(pageShown + 1); }),
                Button(">|", delegate { ShowPage(pageCount - 1); }),
                pageLabel,
            };
            // Editing and font tools on the first row, colour, alignment, layout and pages on the second.
            for (int i = 0; i < tipItems.Length; i++)
            {
                (i < 18 ? toolStrip1 : toolStrip2).Items.Add(tipItems[i]);
            }
            pictureBox1.Dock = DockStyle.Bottom;
            pictureBox1.Height = 72;
            pictureBox1.BackColor = Color.DimGray;
            pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            richTextBox1.Dock = DockStyle.Fill;
            richTextBox1.BackColor = Color.Black;
            // Red is the default text colour, and ElemRtf writes this colour as colour-table entry
            // 0.
            richTextBox1.ForeColor = Color.Red;
            // Keeps the selection visible while a tool-strip item has focus, so the user can see
            // what a tool will change.
            richTextBox1.HideSelection = false;
            // Skipped while LoadRtfText fills the box, which then lays the text out once by
            // itself.
            richTextBox1.TextChanged += delegate { if (!loading) Relayout(); };
            // Keeps the font and size lists in step with the selection.
            richTextBox1.SelectionChanged += delegate { ShowSelectionFont(); };
            Controls.Add(richTextBox1);
            // Docking runs from the last-added control backwards: toolStrip1 takes the top,
            // toolStrip2 goes under it, the preview takes the bottom and the text box fills the
            // rest.
            Controls.Add(pictureBox1);
            Controls.Add(toolStrip2);
            Controls.Add(toolStrip1);
            // Mono's RichTextBox drops the formatting of its text when its handle is created after
            // a colour change, so the handle is made before any text is loaded.
            richTextBox1.CreateControl();
        }

        private ToolStripButton Button(string text, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            button.Click += click;
            return button;
        }

        private ToolStripButton ColorButton(Color color)
        {
            // A filled square drawn in the colour that it applies.
            ToolStripButton button = Button("■", delegate { SetColor(color); });
            button.ForeColor = color;
            return button;
        }

        /// <summary>
        /// Loads the element's text and the page size it is laid out in.
        /// </summary>
        public void LoadRtfText(string rtf, int width, int height)
        {
            // At least 1 pixel in each direction, since a page bitmap cannot have a zero size.
            pageWidth = Math.Max(1, width);
            pageHeight = Math.Max(1, height);
            loading = true;
            // A null or empty string leaves the box cleared.
            richTextBox1.Clear();
            if (!string.IsNullOrEmpty(rtf))
            {
                richTextBox1.Rtf = rtf;
            }
            loading = false;
            Relayout();
        }

        private void Relayout()
        {
            // A fresh RtfPaging each time, with Scattered and VertOff set before the text is
            // loaded into it.
            paging.Dispose();
            paging = new RtfPaging();
            paging.Scattered = Scattered;
            paging.VertOff = VertOff;
            paging.LoadRtfPar(ElemRtf, pageWidth, pageHeight, ElemType);
            // 0 pages when empty, otherwise at least 1 even where PageNum reports 0.
            pageCount = paging.ElemEmpty ? 0 : Math.Max(1, paging.PageNum);
            // Every layout takes the preview back to the first page.
            ShowPage(0);
            if (FirstBmpChanged != null)
            {
                FirstBmpChanged(pageCount);
            }
        }

        private void ShowPage(int page)
        {
            // Clamped into range: with 3 pages, 5 gives 2 and -1 gives 0; with no pages, Min gives
            // -1 and Max lifts it to 0.
            pageShown = Math.Max(0, Math.Min(page, pageCount - 1));
            Bitmap bmp = null;
            if (pageCount > 0)
            {
                ArrayList points = null;
                string[] lines = null;
                bmp = new Bitmap(pageWidth, pageHeight);
                paging.GetOnePage(pageShown, ref bmp, ref points, ref lines);
                // The picture box gets its own copy of the drawn page.
                bmp = new Bitmap(bmp);
            }
            // The old image is disposed only after the box holds the new one.
            Image old = pictureBox1.Image;
            pictureBox1.Image = bmp;
            if (old != null)
            {
                old.Dispose();
            }
            // For example, "2/5" for the second of five pages, or "0/0" when there are none.
            pageLabel.Text = (pageCount == 0 ? 0 : pageShown + 1) + "/" + pageCount;
        }

        private Font CurrentFont()
        {
            // SelectionFont is null where the selection mixes fonts, and the box's own font is
            // used then.
            return richTextBox1.SelectionFont ?? richTextBox1.Font;
        }

        private void ShowSelectionFont()
        {
            Font font = CurrentFont();
            loading = true;
            fontBox.SelectedItem = font.FontFamily.Name;
            // Sizes show as whole points, so 10.5 shows as 10.
            sizeBox.Text = ((int)font.Size).ToString();
            loading = false;
        }

        // Applies a family, size or style to each character of the selection, keeping its other settings.
        private void SetFont(string family, float size, Func<FontStyle, FontStyle> style)
        {
            if (loading)
            {
                return;
            }
            int start = richTextBox1.SelectionStart, length = richTextBox1.SelectionLength;
            // With nothing selected, the new font is set at the caret for text typed there, and
            // the loop below does nothing.
            if (length == 0)
            {
                richTextBox1.SelectionFont = NewFont(CurrentFont(), family, size, style);
            }
            // Run by run: each stretch of characters in one font gets its new font at once.
            int run = start;
            // A single SelectionFont for the whole selection would give every character the same
            // family, size and style. For example, with four characters selected, where the first
            // two use one font and the last two another, the runs are 0–2 and 2–4, and each gets
            // its own new font.
            while (run < start + length)
            {
                richTextBox1.Select(run, 1);
                Font font = CurrentFont();
                int end = run + 1;
                while (end < start + length)
                {
                    richTextBox1.Select(end, 1);
                    if (!CurrentFont().Equals(font))
                    {
                        break;
                    }
                    end++;
                }
                richTextBox1.Select(run, end - run);
                richTextBox1.SelectionFont = NewFont(font, family, size, style);
                run = end;
            }
            // The user's selection is restored before the layout.
            richTextBox1.Select(start, length);
            Relayout();
        }

        private static Font NewFont(Font font, string family, float size, Func<FontStyle, FontStyle> style)
        {
            // A null family, a size of 0 or less, or a null style keeps the font's own value; for
            // example, size 0 with a bold toggle keeps the family and the size.
            return new Font(family ?? font.FontFamily.Name, size > 0 ? size : font.Size, style == null ? font.Style : style(font.Style));
        }

        private void ToggleStyle(FontStyle flag)
        {
            // The direction is decided once, from the current font, and applied to every run, so a
            // mixed selection ends up all on or all off.
            bool on = (CurrentFont().Style & flag) == 0;
            SetFont(null, 0, s => on ? s | flag : s & ~flag);
        }

        private void SetColor(Color color)
        {
            richTextBox1.SelectionColor = color;
            Relayout();
        }

        private void ChooseColor()
        {
            using (ColorDialog dialog = new ColorDialog())
            {
                // Opens at the selection's colour.
                dialog.Color = richTextBox1.SelectionColor;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SetColor(dialog.Color);
                }
            }
        }

        private void Align(HorizontalAlignment alignment)
        {
            richTextBox1.SelectionAlignment = alignment;
            Relayout();
        }

        private void OpenFile()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "RTF|*.rtf|Text|*.txt";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // FilterIndex counts from 1: entry 1 loads the file as RTF and entry 2 loads
                    // it as plain text.
                    richTextBox1.LoadFile(dialog.FileName, dialog.FilterIndex == 1 ? RichTextBoxStreamType.RichText : RichTextBoxStreamType.PlainText);
                    Relayout();
                }
            }
        }

        private void SaveFile()
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "RTF|*.rtf";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Writes the box's own RTF, without the colour and paragraph changes that
                    // ElemRtf makes.
                    richTextBox1.SaveFile(dialog.FileName, RichTextBoxStreamType.RichText);
                }
            }
        }
    }
}
