/*
 * Shows a zoomable preview of the current screen's program. Each item's bitmap is drawn into the
 * view control and the selected item gets a border. The user can pick, drag or resize items with
 * the mouse, or nudge and stretch them with the toolbar. Selection and geometry come from the
 * shared ConstPara fields (SubScreen, SubProgram, SubEntity, CurNodeLevel); new geometry is not
 * applied here but raised through uChangeSizeEvent, and picks, deletes and double-clicks go out
 * through the other events. A drag runs down, then move, then up: down records the hit item's
 * rectangle and handle, move checks and previews each step, and up reports the final rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PelvoMex;
using EidtTextLibrary;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserForms
{
    public partial class DisplayForm : Form
    {
        #region 委托事件变量定义
        public delegate void NameEventHandle(string pname);
        /// <summary>
        /// Each public event is backed by a private delegate field through explicit add/remove
        /// accessors, so the handlers below raise an event by invoking its field after a null
        /// check.
        /// </summary>
        private NameEventHandle _uSelectEvent;
        public event NameEventHandle uSelectEvent
        {
            add { _uSelectEvent += value; }
            remove { _uSelectEvent -= value; }
        }
        private NameEventHandle _uDeleteEvent;
        public event NameEventHandle uDeleteEvent
        {
            add { _uDeleteEvent += value; }
            remove { _uDeleteEvent -= value; }
        }
        public delegate void SizeEventHandle(Rectangle prect);
        private SizeEventHandle _uChangeSizeEvent;
        public event SizeEventHandle uChangeSizeEvent
        {
            add { _uChangeSizeEvent += value; }
            remove { _uChangeSizeEvent -= value; }
        }
        private NameEventHandle _uDoubleClickEvent;
        public event NameEventHandle uDoubleClickEvent
        {
            add { _uDoubleClickEvent += value; }
            remove { _uDoubleClickEvent -= value; }
        }
        #endregion

        /// <summary>
        /// Zoom factor for the view; the zoom buttons keep it between 1 and 3, and mouse
        /// coordinates are divided by it to get unscaled screen units.
        /// </summary>
        private int _ZoomCurNum = 1;
        /// <summary>
        /// Screen size last applied by SetFormSize, also used as the bounds a dragged rectangle
        /// must stay inside.
        /// </summary>
        private Size _OldSize = new Size();
        /// <summary>
        /// Last pointer position in unscaled units; set on mouse down and advanced by each drag
        /// step.
        /// </summary>
        private Point _OldLoca = new Point(0, 0);
        /// <summary>
        /// Rectangle of the item under drag, updated after every accepted step and reported on
        /// mouse up.
        /// </summary>
        private Rectangle _OldRect = new Rectangle();
        /// <summary>
        /// Set once a drag step passes validation, so mouse up reports a change only when the item
        /// really moved.
        /// </summary>
        private bool _isMoveEvent = false;
        /// <summary>
        /// Forces SetFormSize to recompute even when the screen size is unchanged; the zoom buttons
        /// set it only for the duration of their uRefresh call.
        /// </summary>
        private bool _isZoomEvent = false;
        private int _OldScreenWid = 0;
        private int _OldScreenHei = 0;
        /// <summary>
        /// Handle code from ComplexPick at mouse down, as the drag code uses it: 1 move, 2 left
        /// edge, 3 top-left, 4 top, 5 top-right, 6 right, 7 bottom-right, 8 bottom, 9 bottom-left,
        /// 0 none.
        /// </summary>
        private int _SelStat = 0;   //选择状态值

        #region 构造函数
        public DisplayForm()
        {
            InitializeComponent();
        }
        #endregion

        #region 共有函数
        //加载语言
        public void LoadLanguage()
        {
            // Opens the language file, reads one element per toolbar button, then closes it at the
            // end of the method.
            CustomCultureInfo pCultureInfo = new CustomCultureInfo(ConstPara.AppLanguageFile);
            //工具栏
            this.toolStripButton1.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label1");
            this.toolStripButton2.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label2");
            this.toolStripButton3.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label3");
            this.toolStripButton4.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label4");
            this.toolStripButton5.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label5");
            this.toolStripButton6.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label6");
            this.toolStripButton7.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label7");
            this.toolStripButton8.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label8");
            this.toolStripButton9.Text = pCultureInfo.GetElemName("//Language/DisplayFrom/Label9");
            // The buttons display only images, so each tooltip repeats the localized text.
            this.toolStripButton1.ToolTipText = this.toolStripButton1.Text;
            this.toolStripButton2.ToolTipText = this.toolStripButton2.Text;
            this.toolStripButton3.ToolTipText = this.toolStripButton3.Text;
            this.toolStripButton4.ToolTipText = this.toolStripButton4.Text;
            this.toolStripButton5.ToolTipText = this.toolStripButton5.Text;
            this.toolStripButton6.ToolTipText = this.toolStripButton6.Text;
            this.toolStripButton7.ToolTipText = this.toolStripButton7.Text;
            this.toolStripButton8.ToolTipText = this.toolStripButton8.Text;
            this.toolStripButton9.ToolTipText = this.toolStripButton9.Text;
            pCultureInfo.Close();
        }
        #endregion
        #region 系统函数
        protected override void WndProc(ref Message m)
        {
            // Windows system-command message (WM_SYSCOMMAND) with SC_CLOSE as its command is
            // swallowed, so Alt+F4 and the system menu cannot close this preview window.
            if (m.Msg == 0x112)
            {
                if ((int)m.WParam == 0xF060) return;
            }
            base.WndProc(ref m);
        }
        #endregion
        #region 加载操作
        //刷新
        public void uRefresh()
        {
            // Order matters: the view must be resized to the current zoom before the program and
            // the selection are drawn into it.
            SetFormTitle();
            SetFormSize();
            ShowProgram();
            ShowSelElem();
        }
        //设置窗体的缩放级别
        private void SetFormSize()
        {
            // Screen dimensions are truncated to whole pixels.
            Size ps = new Size((int)ConstPara.SubScreen.Width, (int)ConstPara.SubScreen.Height);
            // Resizing is skipped when the screen size is unchanged, unless a zoom button asked
            // for it.
            if (!_OldSize.Equals(ps) || _isZoomEvent)
            {
                _OldSize = ps;
                int w = _OldSize.Width * _ZoomCurNum;
                int h = _OldSize.Height * _ZoomCurNum;
                // The gap between form and view covers the border and toolbar, plus 12 pixels of
                // margin. Example: a 128x32 screen at zoom 2 gives a 256x64 view, which the
                // minimums below raise to a 500x260 form.
                int diffWid = this.Width - viewControl1.Width + 12;
                int diffHei = this.Height - viewControl1.Height + 12;
                if ((w + diffWid) < 500)
                {
                    this.Width = 500;
                }
                else
                {
                    this.Width = (w + diffWid);
                }
                if ((h + diffHei) < 260)
                {
                    this.Height = 260;
                }
                else
                {
                    this.Height = (h + diffHei);
                }
                // The view gets the scaled drawing area and the zoom factor; item coordinates
                // passed to it stay unscaled.
                viewControl1.uChangeSize(w, h);
                viewControl1.uZoomNum = _ZoomCurNum;
            }
        }

        //设置窗体的标题
        private void SetFormTitle()
        {
            // Builds a breadcrumb such as "Screen->Program->Item", adding the program only when
            // CurNodeLevel is above 0 and the item only when it is above 1.
            string path = string.Empty;
            if (ConstPara.SubScreen != null)
            {
                path = ConstPara.SubScreen.Name;
            }
            if (ConstPara.SubProgram != null&&ConstPara.CurNodeLevel>0)
            {
                path = path + "->" + ConstPara.SubProgram.Name;
            }
            if (ConstPara.SubEntity != null&&ConstPara.CurNodeLevel>1)
            {
                path = path + "->" + ConstPara.SubEntity.Name;
            }
            this.Text = path;
        }
        //信息编辑框显示效果
        private void DrawElem(BaseEntity pelem)
        {
            BaseEntity pInfoEntity = pelem;
            // Items without a rendered bitmap (an empty text after a preview holds null) are
            // skipped; only the first bitmap is drawn, stretched to the item's bounds.
            if (pInfoEntity.SourBitmap.Count > 0 && pInfoEntity.SourBitmap[0] != null)
            {
                viewControl1.uDrawImage(pInfoEntity.SourBitmap[0], new Rectangle(pInfoEntity.X, pInfoEntity.Y, pInfoEntity.Width, pInfoEntity.Height), false);
            }
        }
        //显示方案预览
        private void ShowProgram()
        {
            if (ConstPara.SubProgram != null)
            {
                // Clears the view, then draws every item except the selected one; the selected
                // item is drawn last so it sits on top. An index of 0 here means nothing is
                // selected.
                viewControl1.uClearView(false);
                int ind = 0;
                int programElemNum = ConstPara.SubProgram.ElemNum;
                if (ConstPara.SubEntity != null)
                {
                    ind = ConstPara.SubEntity.Index;
                }
                for (int i = 0; i < programElemNum; i++)
                {
                    BaseEntity pEntity = ConstPara.SubProgram.GetElem(i);
                    if (pEntity.Index != ind)
                    {
                        DrawElem(pEntity);
                    }
                }
                if (ind != 0)
                {
                    DrawElem(ConstPara.SubProgram.GetElem(ind.ToString()));
                }
                else
                {
                    // With no selection the old selection border is removed instead.
                    viewControl1.uClearSelBorder();
                }
            }
        }
        //显示选中的信息项预览
        private void ShowSelElem()
        {
            // Draws the selected item again with its border so it stays visible above overlapping
            // items.
            if (ConstPara.SubEntity != null)
            {
                DrawElem(ConstPara.SubEntity);
                viewControl1.uDrawSelBorder(new Rectangle(ConstPara.SubEntity.X, ConstPara.SubEntity.Y, ConstPara.SubEntity.Width, ConstPara.SubEntity.Height));
            }
            else
            {
                viewControl1.uClearSelBorder();
            }
        }
        //显示移动中的矩形框
        private void ShowMoveElem(Rectangle prect)
        {
            // Draws only the dragged outline; the item itself stays drawn at its old place until
            // mouse up.
            viewControl1.uDrawSelBorder(prect);
        }
        #endregion

        #region 窗体事件处理
        //按键传递事件
        private void DisplayForm_KeyDown(object sender, KeyEventArgs e)
        {
        }
        //按键响应事件
        private void viewControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete reports the selected item's index as a string and leaves the removal to the
            // uDeleteEvent handler.
            if (e.KeyCode == Keys.Delete && ConstPara.SubEntity != null)
            {
                if (_uDeleteEvent != null)
                {
                    _uDeleteEvent(ConstPara.SubEntity.Index.ToString());
                }
            }
        }
        //窗体被激活
        private void DisplayForm_Activated(object sender, EventArgs e)
        {
            // Each time this form activates it sends message 134 with wParam 1 to its owner
            // window.
            SystemAPI.SendMessage(Owner.Handle, 134, 1, Owner.Handle);
        }
        #endregion

        private void DisplayForm_SizeChanged(object sender, EventArgs e)
        {

        }

        #region 画板窗口事件处理
        //下压
        private void viewControl1_uDownPointEvent(MouseEventArgs e)
        {
            // Integer division maps view pixels to screen units; at zoom 3 a click at x=100
            // becomes x=33.
            Point pPoint = new Point(e.X / _ZoomCurNum, e.Y / _ZoomCurNum);
            _OldLoca = pPoint;
            if (ConstPara.SubProgram == null)
            {
                return;
            }
            int oldind = 0;
            string nodeId = string.Empty;
            if (ConstPara.SubEntity != null)
            {
                oldind = ConstPara.SubEntity.Index;
                // The selection is cleared before hit-testing, so a click on empty space ends with
                // no selected item.
                ConstPara.SubEntity = null;
            }
            // Later items win over earlier ones, except that hitting the previously selected item
            // stops the search. Clicking on overlapping items therefore keeps the current
            // selection.
            foreach (object pTemp in ConstPara.SubProgram.Data)
            {
                BaseEntity pEntity = (BaseEntity)pTemp;
                if (pEntity.SimplePick(pPoint))
                {
                    nodeId = pEntity.Index.ToString();
                    _OldRect = new Rectangle(pEntity.X, pEntity.Y, pEntity.Width, pEntity.Height);
                    _SelStat = pEntity.ComplexPick(pPoint);
                    if (pEntity.Index == oldind)
                        break;
                }
            }
            // Raised even when nothing was hit, with an empty id.
            if (_uSelectEvent != null)
            {
                _uSelectEvent(nodeId);
            }
        }
        //移动
        private void viewControl1_uMovePointEvent(MouseEventArgs e)
        {
            Point pPoint = new Point(e.X / _ZoomCurNum, e.Y / _ZoomCurNum);
            if (ConstPara.SubProgram == null)
            {
                return;
            }
            if (ConstPara.SubEntity == null)
            {
                return;
            }
            int status = 0;
            // With no button held, the cursor shows which handle is under the pointer; the pairs
            // 2/6, 4/8, 3/7 and 5/9 are opposite edges or corners.
            if (e.Button == MouseButtons.None)
            {
                status = ConstPara.SubEntity.ComplexPick(pPoint);
                if (status == 0)
                {
                    viewControl1.uCursor = Cursors.Default;
                }
                if (status == 1)
                {
                    viewControl1.uCursor = Cursors.SizeAll;
                }
                if (status == 2 || status == 6)
                {
                    viewControl1.uCursor = Cursors.SizeWE;
                }
                if (status == 3 || status == 7)
                {
                    viewControl1.uCursor = Cursors.SizeNWSE;
                }
                if (status == 4 || status == 8)
                {
                    viewControl1.uCursor = Cursors.SizeNS;
                }
                if (status == 5 || status == 9)
                {
                    viewControl1.uCursor = Cursors.SizeNESW;
                }
            }
            if (e.Button == MouseButtons.Left)
            {
                // The change is measured from the last step, in screen units, and applied to
                // _OldRect, which already holds the previous accepted step.
                int difx = pPoint.X - _OldLoca.X;
                int dify = pPoint.Y - _OldLoca.Y;
                if ((difx == 0) && (dify == 0))
                {
                    return;
                }
                //修改坐标值
                if (_OldLoca.X != pPoint.X)
                {
                    // The reference point moves on before the new rectangle is checked, so a
                    // rejected step is dropped rather than added to the next one.
                    _OldLoca.X = pPoint.X;
                }
                if (_OldLoca.Y != pPoint.Y)
                {
                    _OldLoca.Y = pPoint.Y;
                }
                // Left, top and corner handles move the origin and shrink the size by the same
                // amount, keeping the opposite edge fixed. Example: (10,10,20,20) dragged on
                // handle 2 by -3 gives (7,10,23,20).
                Rectangle prect = new Rectangle(_OldRect.Location, _OldRect.Size);
                if (_SelStat == 1)
                {
                    prect.Offset(difx, dify);
                }
                if (_SelStat == 2)
                {
                    prect.Width -= difx;
                    prect.X += difx;
                }
                if (_SelStat == 3)
                {
                    prect.Width -= difx;
                    prect.X += difx;
                    prect.Height -= dify;
                    prect.Y += dify;
                }
                if (_SelStat == 4)
                {
                    prect.Height -= dify;
                    prect.Y += dify;
                }
                if (_SelStat == 5)
                {
                    prect.Width += difx;
                    prect.Height -= dify;
                    prect.Y += dify;
                }
                if (_SelStat == 6)
                {
                    prect.Width += difx;
                }
                if (_SelStat == 7)
                {
                    prect.Width += difx;
                    prect.Height += dify;
                }
                if (_SelStat == 8)
                {
                    prect.Height += dify;
                }
                if (_SelStat == 9)
                {
                    prect.Width -= difx;
                    prect.X += difx;
                    prect.Height += dify;
                }
                // A step is accepted only if the rectangle stays inside the screen and is at least
                // 8 units wide and high; otherwise the preview keeps its last accepted position.
                bool flag = true;
                int minx = 0;
                int miny = 0;
                int maxx = _OldSize.Width;
                int maxy = _OldSize.Height;
                if (prect.Left < minx)
                {
                    flag = false;
                }
                if (prect.Top < miny)
                {
                    flag = false;
                }
                if (prect.Right > maxx)
                {
                    flag = false;
                }
                if (prect.Bottom > maxy)
                {
                    flag = false;
                }
                if ((prect.Width < 8) || (prect.Height < 8))
                {
                    flag = false;
                }
                if (flag == false)
                {
                    return;
                }
                // The program is redrawn first to wipe the previous outline, then the new outline
                // is drawn over it.
                _isMoveEvent = true;
                //显示当前分区的信息到视图控件
                this.ShowProgram();
                //显示虚拟矩形框到当前位置
                this.ShowMoveElem(prect);
                _OldRect =new Rectangle(prect.Location, prect.Size) ;
            }
        }
        //上抬
        private void viewControl1_uUpPointEvent(MouseEventArgs e)
        {
            // Cleared on every release, so movement without a fresh mouse down never resizes.
            _SelStat = 0;
            if (ConstPara.SubEntity == null)
            {
                return;
            }
            // The final rectangle is reported once per drag, then the view is redrawn from the
            // shared data.
            if (_isMoveEvent)
            {
                //刷新相关信息
                if(_uChangeSizeEvent!=null)
                {
                    _uChangeSizeEvent(_OldRect);
                }
                this.ShowProgram();
                this.ShowSelElem();
                _isMoveEvent = false;
            }
        }

        private void viewControl1_uDoublePointEvent(MouseEventArgs e)
        {
            Point pPoint = new Point(e.X / _ZoomCurNum, e.Y / _ZoomCurNum);
            if (ConstPara.SubEntity == null)
            {
                return;
            }
            //触发编辑事件
            if (_uDoubleClickEvent != null)
            {
                _uDoubleClickEvent(ConstPara.SubEntity.Index.ToString());
            }
        }
        #endregion

        #region 系统函数函数
        //放大按钮
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Zooming in stops at 3 and zooming out at 1. _isZoomEvent forces SetFormSize to
            // resize even though the screen size is unchanged.
            if (_ZoomCurNum > 2)
            {
                return;
            }
            _isZoomEvent = true;
            _ZoomCurNum++;
            this.uRefresh();
            _isZoomEvent = false;
        }
        //缩小按钮
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            if (_ZoomCurNum < 2)
            {
                return;
            }
            _isZoomEvent = true;
            _ZoomCurNum--;
            this.uRefresh();
            _isZoomEvent = false;
        }
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            // The toolbar handlers only compute a rectangle and raise uChangeSizeEvent, and they
            // draw nothing themselves. This one keeps the item's column and stretches it to the
            // full screen height.
            if (ConstPara.SubEntity != null)
            {
                Rectangle prect = new Rectangle(ConstPara.SubEntity.X, 0, ConstPara.SubEntity.Width, (int)ConstPara.SubScreen.Height);
                if (_uChangeSizeEvent != null)
                {
                    _uChangeSizeEvent(prect);
                }
            }
        }
   
        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            if (ConstPara.SubEntity != null)
            {
                // Keeps the item's row and stretches it to the full screen width.
                Rectangle prect = new Rectangle(0, ConstPara.SubEntity.Y, (int)ConstPara.SubScreen.Width, ConstPara.SubEntity.Height);
                if (_uChangeSizeEvent != null)
                {
                    _uChangeSizeEvent(prect);
                }
            }

        }

        private void toolStripButton5_Click(object sender, EventArgs e)
        {
            if (ConstPara.SubEntity != null)
            {
                Rectangle prect = new Rectangle(0, 0, (int)ConstPara.SubScreen.Width, (int)ConstPara.SubScreen.Height);
                if (_uChangeSizeEvent != null)
                {
                    _uChangeSizeEvent(prect);
                }
            }
        }

        private void toolStripButton6_Click(object sender, EventArgs e)
        {
            if (ConstPara.SubEntity != null)
            {
                // Nudges left by one screen unit, stopping at the left edge.
                int x = ConstPara.SubEntity.X - 1;
                if (x < 0)
                {
                    x = 0;
                }
                Rectangle prect = new Rectangle(x, ConstPara.SubEntity.Y, ConstPara.SubEntity.Width, ConstPara.SubEntity.Height);
                if (_uChangeSizeEvent != null)
                {
                    _uChangeSizeEvent(prect);
                }
            }
        }

        private void toolStripButton7_Click(object sender, EventArgs e)
        {
            if (ConstPara.SubEntity != null)
            {
                // Nudges right by one unit while keeping the right edge on screen. With screen
                // width 128, width 20 and X 108, x becomes 109, then 109+20 > 128 pulls it back to
                // 108.
                int x = ConstPara.SubEntity.X + 1;
                if (x + ConstPara.SubEntity.Width > ConstPara.SubScreen.Width)
                {
                    x = (int)ConstPara.SubScreen.Width - ConstPara.SubEntity.Width;
                }
                Rectangle prect = new Rectangle(x, ConstPara.SubEntity.Y, ConstPara.SubEntity.Width, ConstPara.SubEntity.Height);
                if (_uChangeSizeEvent != null)
                {
                    _uChangeSizeEvent(prect);
                }
            }
        }

        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            if (ConstPara.SubEntity != null)
            {
                // Nudges up by one unit, stopping at the top edge.
                int y = ConstPara.SubEntity.Y - 1;
                if (y < 0)
                {
                    y = 0;
                }
                Rectangle prect = new Rectangle(ConstPara.SubEntity.X, y, ConstPara.SubEntity.Width, ConstPara.SubEntity.Height);
                if (_uChangeSizeEvent != null)
                {
                    _uChangeSizeEvent(prect);
                }
            }
        }

        private void toolStripButton9_Click(object sender, EventArgs e)
        {
            if (ConstPara.SubEntity != null)
            {
                // Nudges down by one unit while keeping the bottom edge within the screen height,
                // in the same way as the right nudge.
                int y = ConstPara.SubEntity.Y + 1;
                if (y + ConstPara.SubEntity.Height > ConstPara.SubScreen.Height)
                {
                    y = (int)ConstPara.SubScreen.Height - ConstPara.SubEntity.Height;
                }
                Rectangle prect = new Rectangle(ConstPara.SubEntity.X, y, ConstPara.SubEntity.Width, ConstPara.SubEntity.Height);
                if (_uChangeSizeEvent != null)
                {
                    _uChangeSizeEvent(prect);
                }
            }
        }
        #endregion


    }
}
