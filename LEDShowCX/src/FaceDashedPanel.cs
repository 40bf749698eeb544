/*
 * Draws a dim-gray dashed outline with rounded corners around the panel's edge, then runs the base
 * painting so Paint handlers draw on top of the outline. The components container is created but
 * nothing is added to it.
 */
namespace LEDShowCX
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class FaceDashedPanel : Panel
    {
        private IContainer components;

        public FaceDashedPanel()
        {
            this.InitializeComponent();
        }

        public FaceDashedPanel(IContainer container)
        {
            container.Add(this);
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
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Pen pen = new Pen(Color.DimGray, 1f);
            pen.DashStyle = DashStyle.Dash;
            // The rectangle is inset 2 pixels and shortened by 3. For a 100x60 panel it spans
            // (2,2) to (99,57), so the right and bottom strokes fall on the last visible pixel row
            // and column.
            GraphicsPath path = UserAPI.CreateRoundedRectanglePath(new Rectangle(2, 2, this.Width - 3, this.Height - 3), 8);
            e.Graphics.DrawPath(pen, path);
            path.Dispose();
            pen.Dispose();
            base.OnPaint(e);
        }
    }
}
