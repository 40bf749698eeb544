/*
 * A panel control that fills its whole client area with a solid FaceBackColor and draws TitleStr
 * in ForeColor, either horizontally or vertically depending on TitleDirection. The brush used for
 * the fill is held in a field so that each paint does not have to allocate it. That brush is
 * rebuilt whenever Refresh runs, which happens on every setter and on every resize. OnPaint only
 * reads the current fields, so a property change is visible as soon as its setter returns.
 * InitFace must run after InitializeComponent so that the brush exists before the first paint.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LEDShowCX
{
	public class FaceTitlePanel : System.Windows.Forms.Panel
	{
		private string  _TitleStr = null;
		private TitlePanelDirection  _TitleDirection;
		private Color  _FaceBackColor;
		
		private System.ComponentModel.Container components = null;
		
		
		/// <summary>
		/// Owned by this control; Refresh replaces it and Dispose releases it, so it is non-null
		/// from InitFace onwards.
		/// </summary>
		private Brush _FaceBrush;
		
        
		#region Face 属性设置
        /// <summary>
        /// 获取或设置 标题
        /// </summary>
        [Description("标题"), Category("Face外观")]
        public string TitleStr
        {
            get { return (_TitleStr); }
            // Each setter stores the value and then calls Refresh, which rebuilds the brush and
            // repaints.
            set
            {
                _TitleStr = value;
                Refresh();
            }
        }
        /// <summary>
        /// 获取或设置 标题方向
        /// </summary>
        [Description("标题方向"), Category("Face外观")]
        public TitlePanelDirection TitleDirection
        {
            get { return (_TitleDirection); }
            set
            {
                _TitleDirection = value;
                Refresh();
            }
        }
        /// <summary>
        /// 获取或设置 背景色
        /// </summary>
        [Description("填充颜色"), Category("Face外观")]
        public Color FaceBackColor
        {
            get { return (_FaceBackColor); }
            set
            {
                _FaceBackColor = value;
                Refresh();
            }
        }
		
        #endregion 
		
        
		#region 组件 属性设置
        /// <summary>
        /// Horizontal draws the text left-aligned; Vertical lays the characters top to bottom and
        /// centres the block.
        /// </summary>
        public enum TitlePanelDirection
		{
			Horizontal,
			Vertical
		}
		
        #endregion
		
        
		/// <summary>
		/// 重绘控件刷新其呈现
		/// </summary>
		public override void Refresh()
		{
			// The old brush is disposed before being replaced, so repeated refreshes do not leak
			// GDI brushes.
			if (_FaceBrush != null)
			{
				_FaceBrush.Dispose();
			}
			_FaceBrush = new SolidBrush(_FaceBackColor);
			
			base.Refresh();
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			// A size change needs a full repaint because both the fill rectangle and the centring
			// offsets depend on Width and Height.
			Refresh();
			
			base.OnSizeChanged(e);
		}
        /// <summary>
        /// 引发 OnPaint 方法，以控件的新外观制图
        /// </summary>
        /// <param name="e">System.Windows.Forms.PaintEventArgs 包含了标识新制图的区域的数据</param>
        protected override void OnPaint(PaintEventArgs e)
		{
			//绘制背景
			e.Graphics.FillRectangle(_FaceBrush,new Rectangle(new Point(0,0),this.Size ));
			
			///绘制标题栏
			SizeF _Size = new SizeF(0,0);
			
			switch(_TitleDirection)
			{
				case TitlePanelDirection.Horizontal:
					_Size = e.Graphics.MeasureString(_TitleStr,this.Font);
					using (Brush fore = new SolidBrush(this.ForeColor))
					{
						// The text sits 5 pixels from the left edge and is centred vertically; for
						// example, Height 30 and a measured text height of 12 give y = (30 - 12) /
						// 2 = 9.
						e.Graphics.DrawString(this._TitleStr,this.Font,fore,new PointF(5,(this.Height - _Size.Height) / 2));
					}
					break;
				case TitlePanelDirection.Vertical:
					///绘制标题栏
					StringFormat _StringFormat = new StringFormat();
					// DirectionVertical makes MeasureString return the rotated extent, so the
					// Width and Height used below already describe the vertical text block.
					_StringFormat.FormatFlags =  StringFormatFlags.DirectionVertical;
					_Size = e.Graphics.MeasureString(_TitleStr,this.Font,new Point(0,0),_StringFormat);
					using (Brush fore = new SolidBrush(this.ForeColor))
					{
						// The text is centred on both axes; for example, a 100x40 panel and a
						// 14x60 measured size give the point (43, -10).
						e.Graphics.DrawString(this._TitleStr,this.Font,fore,new PointF((this.Width - _Size.Width)/2 ,(this.Height - _Size.Height) / 2),_StringFormat);
					}
					_StringFormat.Dispose();
					break;
			}
			
			base.OnPaint(e);
		}
		
		#region 构造函数 析构函数
        public FaceTitlePanel() : base()
        {
            //该调用是 Windows.Forms 组件设计器所必需的。
            InitializeComponent();
            InitFace();
        }
        /// <summary>
        /// The control joins the supplied container before its own components are created, so that
        /// container will dispose it with the rest of its members.
        /// </summary>
        public FaceTitlePanel(IContainer container)
        {
            ///将此控件添加到组件集合中
            container.Add(this);
            InitializeComponent();
            InitFace();
        }
        private void InitFace()
        {
            // The title starts out as the control's Name value at the moment of construction.
            _TitleStr = this.Name;
            _TitleDirection = TitlePanelDirection.Horizontal;
            _FaceBackColor = System.Drawing.SystemColors.GrayText;
            _FaceBrush = new SolidBrush(_FaceBackColor);
            this.Refresh();
        }

        /// <summary>
        /// The brush and the designer container are released only on explicit disposal, not during
        /// finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_FaceBrush != null)
                {
                    _FaceBrush.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion 
		#endregion
	}
}
