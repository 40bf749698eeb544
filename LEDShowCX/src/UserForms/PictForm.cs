/*
 * Edits the picture of the current element. ReDrawForm copies the element's picture and settings
 * into the controls, every control change re-renders the preview through Render, and OK's Store
 * writes the settings, a copy of the source bitmap and a clone of the preview back to
 * ConstPara.SubEntity. LoadLanguage must run before ReDrawForm. Otherwise both combos are empty,
 * the clamp yields index 0, and setting SelectedIndex on an empty list throws.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;
using LEDShowCX.UserControls;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Picture dialog of a picture element: the file, its layout in the element (ImageLayout 0-4),
    /// keep-ratio, rotation and start point. OK stores them, the picture and the element's preview
    /// frame in the element, as AnimationForm does for an animation.
    /// </summary>
    public class PictForm : Form
    {
        private readonly ToolStrip toolStrip1 = new ToolStrip();
        private readonly ToolStripButton openButton = new ToolStripButton();
        private readonly ToolStripButton okButton = new ToolStripButton();
        private readonly ToolStripButton cancelButton = new ToolStripButton();
        private readonly PictureBox preview = new PictureBox();
        private readonly Label layoutLabel = new Label(), rotateLabel = new Label(), startLabel = new Label();
        private readonly ComboBox layoutBox = new ComboBox(), rotateBox = new ComboBox();
        private readonly CheckBox zoomBox = new CheckBox();
        private readonly NumericUpDown startX = new NumericUpDown(), startY = new NumericUpDown();
        private BaseEntity.Picture _picture;
        /// <summary>
        /// The full-size bitmap being edited. Render draws from it, and Store copies it into the
        /// element.
        /// </summary>
        private Bitmap _source;
        /// <summary>
        /// True while ReDrawForm fills the controls, so the change events each setting fires don't
        /// render a half-set preview.
        /// </summary>
        private bool _loading;

        public PictForm()
        {
            openButton.Click += delegate { OpenPicture(); };
            // Store does nothing when no picture is loaded; the dialog closes either way.
            okButton.Click += delegate { Store(); Close(); };
            cancelButton.Click += delegate { Close(); };
            toolStrip1.Items.AddRange(new ToolStripItem[] { openButton, okButton, cancelButton });
            FlowLayoutPanel options = new FlowLayoutPanel();
            options.Dock = DockStyle.Right;
            options.Width = 200;
            options.FlowDirection = FlowDirection.TopDown;
            foreach (ComboBox box in new[] { layoutBox, rotateBox })
            {
                // DropDownList allows only the listed entries, so SelectedIndex stays a valid
                // layout or rotation code.
                box.DropDownStyle = ComboBoxStyle.DropDownList;
                box.Width = 180;
                box.SelectedIndexChanged += delegate { Redraw(); };
            }
            foreach (NumericUpDown box in new[] { startX, startY })
            {
                // Start coordinates are limited to -4096..4096.
                box.Minimum = -4096;
                box.Maximum = 4096;
                box.ValueChanged += delegate { Redraw(); };
            }
            zoomBox.AutoSize = true;
            foreach (Label label in new[] { layoutLabel, rotateLabel, startLabel })
            {
                label.AutoSize = true;
            }
            options.Controls.AddRange(new Control[] { layoutLabel, layoutBox, zoomBox, rotateLabel, rotateBox, startLabel, startX, startY });
            preview.Dock = DockStyle.Fill;
            preview.BackColor = Color.DimGray;
            // Zoom fits the frame into the box while keeping its aspect ratio.
            preview.SizeMode = PictureBoxSizeMode.Zoom;
            Controls.Add(preview);
            Controls.Add(options);
            Controls.Add(toolStrip1);
            ClientSize = new Size(560, 300);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
        }

        public void LoadLanguage()
        {
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            Text = culture.GetElemName("//Language/PictForm/Title");
            openButton.Text = culture.GetElemName("//Language/PictForm/Open");
            okButton.Text = culture.GetElemName("//Language/PictForm/OK");
            cancelButton.Text = culture.GetElemName("//Language/PictForm/Cancel");
            layoutLabel.Text = culture.GetElemName("//Language/PictPanel/Layout");
            zoomBox.Text = culture.GetElemName("//Language/PictPanel/Zoom");
            rotateLabel.Text = culture.GetElemName("//Language/PictPanel/Rotate");
            startLabel.Text = culture.GetElemName("//Language/PictForm/Start");
            culture.Close();
            // Clearing first lets LoadLanguage run again without duplicating entries.
            layoutBox.Items.Clear();
            layoutBox.Items.AddRange(PictControl.Layouts());
            rotateBox.Items.Clear();
            rotateBox.Items.AddRange(PictControl.Rotations());
        }

        /// <summary>
        /// Shows the element's picture and settings.
        /// </summary>
        public void ReDrawForm()
        {
            _picture = (BaseEntity.Picture)ConstPara.SubEntity.Data;
            _source = _picture.Data;
            // Falls back to the file when the element has no bitmap. With ?? string.Empty, a null
            // FileName makes File.Exists return false instead of being passed as null.
            if (_source == null && File.Exists(_picture.FileName ?? string.Empty))
            {
                _source = new Bitmap(_picture.FileName);
            }
            _loading = true;
            // Clamps the stored code into the list: with n items, a code above n-1 selects the
            // last entry and a negative code selects the first.
            layoutBox.SelectedIndex = Math.Max(0, Math.Min(_picture.ImageLayout, layoutBox.Items.Count - 1));
            rotateBox.SelectedIndex = Math.Max(0, Math.Min(_picture.RotateAngle, rotateBox.Items.Count - 1));
            zoomBox.Checked = _picture.IsZoom;
            // A StartPoint coordinate outside -4096..4096 makes these assignments throw
            // ArgumentOutOfRangeException.
            startX.Value = _picture.StartPoint.X;
            startY.Value = _picture.StartPoint.Y;
            _loading = false;
            // One render, after every control holds its value.
            Redraw();
        }

        private void OpenPicture()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Pictures|*.bmp;*.jpg;*.jpeg;*.png;*.gif|All Files|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Image image;
                    try
                    {
                        // GDI+ reports a file it can't decode as an image by throwing
                        // OutOfMemoryException.
                        image = Image.FromFile(dialog.FileName);
                    }
                    catch (OutOfMemoryException)
                    {
                        // Not a picture: refused as the animation dialog refuses a file it cannot load.
                        CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
                        MessageBox.Show(this, culture.GetElemName("//Language/AnimationForm/Label6"),
                            culture.GetElemName("//Language/Disarray/MessageTip/Tip1"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        culture.Close();
                        return;
                    }
                    // An Image loaded from a file keeps that file open. Copying it into a new
                    // Bitmap and disposing the original releases the file.
                    using (image)
                    {
                        _source = new Bitmap(image);
                    }
                    // The file name is recorded only after the file has loaded.
                    _picture.FileName = dialog.FileName;
                    Redraw();
                }
            }
        }

        private void Redraw()
        {
            if (_loading || _source == null)
            {
                return;
            }
            // The old frame is disposed only after the box shows the new one, so the box never
            // holds a disposed image.
            Image old = preview.Image;
            preview.Image = Render(_source, new Size(ConstPara.SubEntity.Width, ConstPara.SubEntity.Height),
                layoutBox.SelectedIndex, rotateBox.SelectedIndex, new Point((int)startX.Value, (int)startY.Value));
            if (old != null)
            {
                old.Dispose();
            }
        }

        /// <summary>
        /// The element's frame: the picture turned as rotation says, then placed by the layout code
        /// (0 from the start point, 1 tiled, 2 centred, 3 stretched, 4 fitted), as the main window
        /// draws it.
        /// </summary>
        internal static Bitmap Render(Bitmap source, Size size, int layout, int rotation, Point start)
        {
            // Works on a copy, because RotateFlip changes the bitmap in place and the source must
            // stay as it was loaded.
            Bitmap picture = new Bitmap(source);
            // Rotation codes: 0 none, 1 90°, 2 180°, 3 270°, 4 horizontal mirror, 5 180° plus
            // mirror, which amounts to a vertical flip.
            RotateFlipType[] turns = { RotateFlipType.RotateNoneFlipNone, RotateFlipType.Rotate90FlipNone, RotateFlipType.Rotate180FlipNone,
                RotateFlipType.Rotate270FlipNone, RotateFlipType.RotateNoneFlipX, RotateFlipType.Rotate180FlipX };
            // Out-of-range codes are clamped, so 9 acts as 5 and -1 acts as 0.
            picture.RotateFlip(turns[Math.Max(0, Math.Min(rotation, turns.Length - 1))]);
            // The frame is at least 1x1, because Bitmap rejects a zero width or height.
            Bitmap frame = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics g = Graphics.FromImage(frame))
            {
                g.Clear(Color.Black);
                // A layout code outside 0-4 leaves the frame black.
                switch (layout)
                {
                    case 0:
                        // Copies an element-sized window of the picture 1:1 from the start point.
                        // With start (10,5) and a 64x32 element, source pixels 10..73 by 5..36
                        // fill the frame.
                        g.DrawImage(picture, new Rectangle(Point.Empty, size), new Rectangle(start, size), GraphicsUnit.Pixel);
                        break;
                    case 1:
                        // Repeats the picture from the frame's top-left corner until the frame is
                        // covered.
                        using (TextureBrush brush = new TextureBrush(picture))
                        {
                            g.FillRectangle(brush, new Rectangle(Point.Empty, size));
                        }
                        break;
                    case 2:
                        // Centres at natural size. A 100x40 picture in a 64x32 element lands at
                        // (-18,-4), so it is cropped equally on each side.
                        g.DrawImage(picture, (size.Width - picture.Width) / 2, (size.Height - picture.Height) / 2, picture.Width, picture.Height);
                        break;
                    case 3:
                        g.DrawImage(picture, new Rectangle(Point.Empty, size));
                        break;
                    case 4:
                        // Uses the smaller scale so the whole picture fits. For 100x40 in 64x32
                        // the rates are 0.64 and 0.8; 0.64 draws it at 64x25.6, placed at (0,3.2).
                        float rate = Math.Min((float)size.Width / picture.Width, (float)size.Height / picture.Height);
                        g.DrawImage(picture, (size.Width - picture.Width * rate) / 2, (size.Height - picture.Height * rate) / 2, picture.Width * rate, picture.Height * rate);
                        break;
                }
            }
            picture.Dispose();
            return frame;
        }

        // Writes the settings and the picture into the element and its preview frame.
        private void Store()
        {
            if (_source == null)
            {
                return;
            }
            // A copy, so the element's bitmap doesn't share _source with this dialog.
            _picture.Data = new Bitmap(_source);
            // The stored size is the source picture's size, not the element's.
            _picture.Width = _source.Width;
            _picture.Height = _source.Height;
            _picture.ImageLayout = layoutBox.SelectedIndex;
            _picture.IsZoom = zoomBox.Checked;
            _picture.RotateAngle = rotateBox.SelectedIndex;
            _picture.StartPoint = new Point((int)startX.Value, (int)startY.Value);
            ConstPara.SubEntity.Data = _picture;
            ConstPara.SubEntity.SourBitmapName = _picture.FileName;
            // The element's frame list is replaced with a single clone of the preview, which stays
            // valid when a later Redraw disposes the box's image.
            ConstPara.SubEntity.SourBitmap.Clear();
            ConstPara.SubEntity.SourBitmap.Add((Bitmap)preview.Image.Clone());
        }
    }
}
