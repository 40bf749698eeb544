/*
 * A user control that shows a rendered LED screen inside a framed viewport. panel1 fills the
 * control and paints a border-colored background; panel2 sits inside it and displays _showAllbmp,
 * the composed picture. uChangeSize must run first, because it creates the bitmaps and sizes the
 * frame. After that, the draw methods scale each rectangle by _zoomNum, paint into _showAllbmp and
 * optionally push the result straight to panel2. A selection border is drawn on the copy
 * _showSelbmp, so the composed picture stays without it. Mouse events on panel2 are passed on
 * through the PointHandler events.
 */
namespace LEDShowCX.UserControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class ViewControl : UserControl
    {
        private IContainer components = null;
        /// <summary>
        /// Every drawn rectangle is multiplied by this integer factor. It starts at 1.
        /// </summary>
        private int _zoomNum;
        /// <summary>
        /// _showAllbmp, _showSelbmp and _background stay null until uChangeSize creates them.
        /// </summary>
        private Bitmap _showAllbmp = null;
        private Bitmap _showSelbmp = null;
        private Bitmap _background = null;
        /// <summary>
        /// While this rectangle is empty, panel1_Paint draws nothing.
        /// </summary>
        private Rectangle _borderRect = Rectangle.Empty;
        private Color _backColor = Color.Silver;
        private Brush _borderBrush = Brushes.Gray;
        /// <summary>
        /// uChangeSize offsets panel2 by a literal 5. panel2 lines up with the frame only while
        /// this value is also 5.
        /// </summary>
        private readonly int PaddingAll = 5;
        private Panel panel1;
        private Panel panel2;
        private ToolTip toolTip1;

        public ViewControl()
        {
            this._zoomNum = 1;
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            this.toolTip1 = new ToolTip(this.components);
            this.panel1.SuspendLayout();
            base.SuspendLayout();
            this.panel1.BackColor = Color.Silver;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x1f3, 220);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
            this.panel2.BackColor = Color.LightSlateGray;
            this.panel2.Location = new Point(0x66, 0x31);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x125, 0x7e);
            this.panel2.TabIndex = 0;
            this.panel2.Paint += new PaintEventHandler(this.panel2_Paint);
            this.panel2.MouseDoubleClick += new MouseEventHandler(this.panel2_MouseDoubleClick);
            this.panel2.MouseDown += new MouseEventHandler(this.panel2_MouseDown);
            this.panel2.MouseLeave += new EventHandler(this.panel2_MouseLeave);
            this.panel2.MouseMove += new MouseEventHandler(this.panel2_MouseMove);
            this.panel2.MouseUp += new MouseEventHandler(this.panel2_MouseUp);
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.panel1);
            base.Name = "ViewControl";
            base.Size = new Size(0x1f3, 220);
            base.SizeChanged += new EventHandler(this.ViewControl_SizeChanged);
            this.panel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Before uChangeSize has run, panel1 keeps its default Silver fill. Afterwards it is
        /// cleared to _backColor and the frame image is drawn at _borderRect's corner.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            if ((this._background != null) && !this._borderRect.IsEmpty)
            {
                e.Graphics.Clear(this._backColor);
                e.Graphics.DrawImage(this._background, this._borderRect.X, this._borderRect.Y);
            }
        }

        /// <summary>
        /// A repaint shows _showAllbmp, not _showSelbmp, so any selection border drawn by
        /// uDrawSelBorder disappears when panel2 is repainted.
        /// </summary>
        private void panel2_Paint(object sender, PaintEventArgs e)
        {
            if (this._showAllbmp != null)
            {
                e.Graphics.Clear(Color.Black);
                e.Graphics.DrawImage(this._showAllbmp, new Point(0, 0));
            }
        }

        #region refireEvent
        /// <summary>
        /// The MouseEventArgs is passed on unchanged. Its coordinates are panel2 pixels, still
        /// multiplied by _zoomNum.
        /// </summary>
        private void panel2_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.uDownPointEvent != null)
                uDownPointEvent(e);
        }

        private void panel2_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.uMovePointEvent != null)
                uMovePointEvent(e);
        }

        private void panel2_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.uUpPointEvent != null)
                uUpPointEvent(e);
        }

        private void panel2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.uDoublePointEvent != null)
                uDoublePointEvent(e);
        }
        #endregion

        /// <summary>
        /// Recenters panel2 only; _borderRect and _background keep their old position. With the
        /// designer sizes, a 499x220 control and a 293x126 panel2 give (103,47).
        /// </summary>
        private void ViewControl_SizeChanged(object sender, EventArgs e)
        {
            this.panel2.Location = new Point((this.Width - this.panel2.Width) / 2, (this.Height - this.panel2.Height) / 2);
        }

        /// <summary>
        /// Leaving panel2 resets the cursor, which undoes any value set through uCursor.
        /// </summary>
        private void panel2_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        public Color uBackColor { set { _backColor = value; } get { return _backColor; } }
        public Brush uBorderBrush { set { _borderBrush = value; } get { return _borderBrush; } }
        public Cursor uCursor { set { this.Cursor = value;} }
        /// <summary>
        /// Zero is rejected because every rectangle is multiplied by this value. Negative values
        /// are accepted. Existing bitmaps are not resized or redrawn.
        /// </summary>
        public int uZoomNum
        {
            set
            {
                if (value == 0)
                    throw new Exception("error : 10101");

                this._zoomNum = value;
            }
        }


        public event PointHandler uDownPointEvent;
        public event PointHandler uDoublePointEvent;
        public event PointHandler uMovePointEvent;
        public event PointHandler uUpPointEvent;

        /// <summary>
        /// Adds 5 pixels of padding per side and throws if the padded size does not fit the
        /// control. Example: 200x100 in a 499x220 control gives a 210x110 frame at (144,55), with
        /// panel2 at (149,60) sized 200x100. All earlier bitmap content is discarded.
        /// </summary>
        public void uChangeSize(int pwidth, int pheight)
        {
            int width = pwidth + this.PaddingAll * 2;
            int height = pheight + this.PaddingAll * 2;
            if (this.Width < width)
                throw new Exception("error 11010");

            if (this.Height < height)
                throw new Exception("error 11010");

            int x = (this.Width - width) / 2;
            int y = (this.Height - height) / 2;
            this._borderRect = new Rectangle(x, y, width, height);
            if (this._showSelbmp != null)
                this._showSelbmp.Dispose();
            if (this._showAllbmp != null)
                this._showAllbmp.Dispose();
            if (this._background != null)
                this._background.Dispose();
            this._showSelbmp = new Bitmap(pwidth, pheight);
            this._showAllbmp = new Bitmap(pwidth, pheight);
            this._background = new Bitmap(width, height);
            this.panel2.Location = new Point(x + 5, y + 5);
            this.panel2.Size = new Size(pwidth, pheight);
            // The frame is a solid rectangle in _borderBrush. panel2 covers its middle, leaving a
            // 5-pixel border showing.
            Graphics graphics = Graphics.FromImage(this._background);
            graphics.FillRectangle(this._borderBrush, new Rectangle(0, 0, width, height));
            graphics.Dispose();
            Graphics graphics2 = this.panel1.CreateGraphics();
            graphics2.DrawImage(this._background, new Point(0, 0));
            graphics2.Dispose();
            // Refresh repaints both panels at once through their Paint handlers.
            this.panel1.Refresh();
            this.panel2.Refresh();
        }

        /// <summary>
        /// Throws if uChangeSize has not created _showAllbmp. Example: prect (10,4,32,16) at zoom 2
        /// becomes dest (20,8,64,32), and the top-left 64x32 of the zoomed bitmap is copied there.
        /// Anything beyond the bitmap size set by uChangeSize is clipped.
        /// </summary>
        public void uDrawPreviewImage(Bitmap pbmp, Rectangle prect, bool prefresh)
        {
            Bitmap bitmap = UserAPI.ZoomBitmap(pbmp, this._zoomNum);
            Rectangle destRect = new Rectangle(prect.X * this._zoomNum, prect.Y * this._zoomNum, prect.Width * this._zoomNum, prect.Height * this._zoomNum);
            Graphics graphics = Graphics.FromImage(this._showAllbmp);
            graphics.DrawImage(bitmap, destRect, new Rectangle(0, 0, destRect.Width, destRect.Height), GraphicsUnit.Pixel);
            graphics.Dispose();
            if (this._zoomNum != 1)
            {
                bitmap.Dispose();
            }
            // With prefresh false, the change stays in _showAllbmp only, so many draws can be
            // followed by one refresh.
            if (prefresh)
            {
                Graphics graphics2 = this.panel2.CreateGraphics();
                graphics2.DrawImage(this._showAllbmp, new Point(0, 0));
                graphics2.Dispose();
            }
        }

        /// <summary>
        /// Like uDrawPreviewImage, but it also bakes a white dashed outline into _showAllbmp, so
        /// uClearSelBorder does not remove it. The -1 keeps the stroke inside destRect: for
        /// (20,8,64,32) it runs from (20,8) to (83,39).
        /// </summary>
        public void uDrawImage(Bitmap pbmp, Rectangle prect, bool prefresh)
        {
            Pen pen = new Pen(Color.White, 1f);
            Bitmap bitmap = UserAPI.ZoomBitmap(pbmp, this._zoomNum);
            Rectangle destRect = new Rectangle(prect.X * this._zoomNum, prect.Y * this._zoomNum, prect.Width * this._zoomNum, prect.Height * this._zoomNum);
            Graphics graphics = Graphics.FromImage(this._showAllbmp);
            graphics.DrawImage(bitmap, destRect, new Rectangle(0, 0, destRect.Width, destRect.Height), GraphicsUnit.Pixel);
            pen.DashStyle = DashStyle.Dash;
            graphics.DrawRectangle(pen, destRect.X, destRect.Y, destRect.Width - 1, destRect.Height - 1);
            graphics.Dispose();
            pen.Dispose();
            if (this._zoomNum != 1)
            {
                bitmap.Dispose();
            }
            if (prefresh)
            {
                Graphics graphics2 = this.panel2.CreateGraphics();
                graphics2.DrawImage(this._showAllbmp, new Point(0, 0));
                graphics2.Dispose();
            }
        }

        public void uDrawImage(Bitmap pbmp, Rectangle psourrect, Rectangle pdestrect)
        {
        }

        /// <summary>
        /// Draws only on panel2 and _showSelbmp, and needs uChangeSize to have run first.
        /// </summary>
        public void uDrawSelBorder(Rectangle prect)
        {
            Pen pen = new Pen(Color.Yellow, 1f);
            pen.DashStyle = DashStyle.Solid;
            // The border is drawn on a copy of the view in _showSelbmp, so _showAllbmp stays
            // without it and uClearSelBorder can take it away.
            Graphics graphics = Graphics.FromImage(this._showSelbmp);
            graphics.DrawImage(this._showAllbmp, 0, 0);
            // At zoom 2, prect (10,4,32,16) gives a border from (20,8) to (83,39).
            graphics.DrawRectangle(pen, prect.X * this._zoomNum, prect.Y * this._zoomNum, prect.Width * this._zoomNum - 1, prect.Height * this._zoomNum - 1);
            graphics.Dispose();
            pen.Dispose();
            Graphics graphics2 = this.panel2.CreateGraphics();
            graphics2.DrawImage(this._showSelbmp, new Point(0, 0));
            graphics2.Dispose();
        }

        /// <summary>
        /// Rebuilds _showSelbmp from _showAllbmp and shows it, so the last selection border drawn
        /// disappears from view.
        /// </summary>
        public void uClearSelBorder()
        {
            Graphics graphics = Graphics.FromImage(this._showSelbmp);
            graphics.Clear(Color.Black);
            graphics.DrawImage(this._showAllbmp, 0, 0);
            graphics.Dispose();
            Graphics graphics2 = this.panel2.CreateGraphics();
            graphics2.DrawImage(this._showSelbmp, new Point(0, 0));
            graphics2.Dispose();
        }

        /// <summary>
        /// Unlike the other drawing methods, this one does nothing before uChangeSize. It clears
        /// only _showAllbmp; _showSelbmp keeps its old picture until the next selection call.
        /// </summary>
        public void uClearView(bool prefresh)
        {
            if (this._showAllbmp != null)
            {
                Graphics graphics = Graphics.FromImage(this._showAllbmp);
                graphics.Clear(Color.Black);
                graphics.Dispose();
                if (prefresh)
                {
                    Graphics graphics2 = this.panel2.CreateGraphics();
                    graphics2.DrawImage(this._showAllbmp, new Point(0, 0));
                    graphics2.Dispose();
                }
            }
        }

        /// <summary>
        /// The handler receives only the MouseEventArgs, without a sender.
        /// </summary>
        public delegate void PointHandler(MouseEventArgs e);
    }
}
