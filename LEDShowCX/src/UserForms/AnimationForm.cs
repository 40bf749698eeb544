/*
 * An editor dialog that loads a GIF, SWF or AVI file, lets the user place and lay out its first
 * frame on an LED element of fixed size, previews playback, and writes the result back to
 * ConstPara.SubEntity. The picture passes through a chain of bitmaps. The source frame is copied
 * to _OldPicBuf, turned or flipped into _RotPicBuf, redrawn at the zoom size into _TurnPicBuf,
 * laid out at LED size into _LoadPicBuf, and composed with a yellow selection frame into
 * _ViewPicBuf, which panel3 shows. _PicCutRec is the window of the zoomed image shown in the view
 * and _PicSelRec is the selection inside the view; their summed locations give the crop origin.
 * ReDrawForm sets _Animation and _PicView, which the mouse and layout handlers use, and the
 * toolbar and parameter handlers act only while _isUserChange is true.
 */
using PelvoMex;
using Animation = PelvoMex.BaseEntity.Animation;
using LEDShowCX.UserClass;
using SWFToImage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
	public class AnimationForm : Form
	{
		private IContainer components;

		private bool _isUserChange = true;

		private int _cType;

		/// <summary>
		/// Path of the file chosen in the open dialog; the Resolve methods read it.
		/// </summary>
		private string _cName = string.Empty;

		private Point _cutPoint = new Point(0, 0);

		private Size _cutSize = new Size(1, 1);

		/// <summary>
		/// Set when a Resolve method catches an exception or the extension is unknown;
		/// toolStripButton1_Click clears it before each load and reads it afterwards to decide
		/// whether the editing controls are enabled.
		/// </summary>
		private bool _iserror;

		private Panel _PicView;

		private Panel _PicViewPanel;

		/// <summary>
		/// Copy of the current source frame on a black background, the first link of the bitmap
		/// chain and the input of OldPicToRotatePic.
		/// </summary>
		private Bitmap _OldPicBuf;

		/// <summary>
		/// _OldPicBuf after the turn or flip chosen by _PicRotateType; a 90 or 270 degree turn
		/// swaps its width and height.
		/// </summary>
		private Bitmap _RotPicBuf;

		/// <summary>
		/// Buffer drawn from _RotPicBuf whose size is the rotated size times _PicZoomCoe, or equal
		/// to it with auto zoom; every layout in DrawLedPic and the view background read from it.
		/// </summary>
		private Bitmap _TurnPicBuf;

		/// <summary>
		/// LED-sized result of DrawLedPic, drawn into the view inside _PicSelRec.
		/// </summary>
		private Bitmap _LoadPicBuf;

		/// <summary>
		/// Off-screen copy of panel3's content; RefreshViewPic fills it and panel3_Paint repaints
		/// from it.
		/// </summary>
		private Bitmap _ViewPicBuf;

		/// <summary>
		/// Selection frame in view coordinates; its size is the LED size times _PicZoomCoe.
		/// </summary>
		private RectangleF _PicSelRec;

		/// <summary>
		/// The whole view area at the origin, the destination of the background draw.
		/// </summary>
		private RectangleF _PicViewRec;

		/// <summary>
		/// Window of _TurnPicBuf drawn into the view, normally at the view's size. Its location may
		/// go negative, or past the image, by up to one selection size, which shows black margins
		/// around the picture.
		/// </summary>
		private RectangleF _PicCutRec;

		/// <summary>
		/// True when a left drag started inside _PicSelRec, so the drag moves the selection instead
		/// of panning the image.
		/// </summary>
		private bool _HaveSelRec;

		/// <summary>
		/// Last mouse position; each move event takes its difference from it as the step and then
		/// updates it.
		/// </summary>
		private Point _MoveBeforePos;

		/// <summary>
		/// LED element size taken from SubEntity, before any zoom.
		/// </summary>
		private Size _PicSelRecSize;

		/// <summary>
		/// Crop origin stored in the animation; SetPicSelRecXY places the selection over it.
		/// </summary>
		private Point _PicCutRecPot;

		/// <summary>
		/// Per-tick step for timer1, each axis -10, 0 or 10.
		/// </summary>
		private Point _OffsetMoveXY = new Point(0, 0);

		/// <summary>
		/// Mirrors _Animation.IsZoom; with it set, the selection is centered and dragging is off.
		/// </summary>
		private bool _PicAutoZoom;

		/// <summary>
		/// Index into comboBox1's items: 0 none, 1 to 3 quarter turns clockwise, 4 horizontal
		/// mirror, 5 vertical mirror.
		/// </summary>
		private int _PicRotateType;

		/// <summary>
		/// View pixels per LED pixel. FirstComPicZoomCoe and CompPicZoomCoe never set it above 1.0,
		/// because their result is 1.0 or the minimum of two values, at least one of them below 1.
		/// </summary>
		private double _PicZoomCoe = 1.0;

		/// <summary>
		/// Whole-image crop for layouts 3 and 4, normally at the rotated image's size.
		/// </summary>
		private Rectangle _PicZoomCutRect;

		/// <summary>
		/// Region of _TurnPicBuf under the selection, which layout 0 draws; ChangePicCutRec keeps
		/// its location equal to _PicCutRec's location plus _PicSelRec's.
		/// </summary>
		private Rectangle _PicSelCutRect;

		private Color _PicBackColor;

		/// <summary>
		/// LED-sized rectangle at the origin: the destination in DrawLedPic and the source
		/// rectangle when _LoadPicBuf is drawn into the view.
		/// </summary>
		private Rectangle _PicLedRec;

		/// <summary>
		/// Decoders stay open for playback; GetSourceFrameBmp uses only the one that matches
		/// _Animation.Type.
		/// </summary>
		private Image _GifFile;

		private AviFile _AviFile;

		private FrameDimension _GifFrameDim;

		private SWFToImageObjectClass _SwfFile;

		/// <summary>
		/// Index of the frame that timer2 advances through.
		/// </summary>
		private int _CartPlayFrame;

		/// <summary>
		/// Frame count of the loaded file; playback wraps to 0 on reaching it.
		/// </summary>
		private int _AllFrmNum;

		/// <summary>
		/// Ticks left for the current frame; 0 means its delay has not been read yet.
		/// </summary>
		private int _CartRepeatNum;

		/// <summary>
		/// Per-frame delays in timer2 ticks, copied to SubEntity.StopTime on save.
		/// </summary>
		private ushort[] _CartFrDelay;

		/// <summary>
		/// The element data being edited; a load replaces it with a new object, or with null on
		/// failure.
		/// </summary>
		private Animation _Animation;

		/// <summary>
		/// Sum of timer2 intervals since the form opened, shown in the status bar.
		/// </summary>
		private int counttime;

		private ToolStrip toolStrip1;

		private StatusStrip statusStrip1;

		private ToolStripButton toolStripButton1;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripButton toolStripButton2;

		private ToolStripButton toolStripButton3;

		private ToolStripSeparator toolStripSeparator2;

		private ToolStripButton toolStripButton4;

		private ToolStripButton toolStripButton5;

		private Panel panel1;

		private SplitContainer splitContainer1;

		private Panel panel2;

		private Panel panel3;

		private FaceTitlePanel faceTitlePanel1;

		private GroupBox groupBox1;

		private CheckBox checkBox1;

		private ComboBox comboBox1;

		private Label label1;

		private Label label2;

		private Label label3;

		private NumericUpDown numericUpDown1;

		private GroupBox groupBox2;

		private NumericUpDown numericUpDown2;

		private TrackBar trackBar1;

		private Label label4;

		private Timer timer1;

		private Timer timer2;

		private ToolStripStatusLabel toolStripStatusLabel1;

		private ToolStripProgressBar toolStripProgressBar1;

		private Label label5;

		private ComboBox comboBox3;

		public AnimationForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets every caption from the language file. The five layout captions are added in the
		/// order 0 to 4 that _Animation.ImageLayout, DrawLedPic and comboBox3_SelectedIndexChanged
		/// use as indexes, so that order must be kept. Clearing the items also drops the selection,
		/// which ReDrawForm sets again from the stored layout.
		/// </summary>
		public void LoadLanguage()
		{
			CustomCultureInfo i = new CustomCultureInfo(ConstPara.AppLanguageFile);
			Text = i.GetElemName("//Language/AnimationForm/Title");
			toolStripButton1.Text = i.GetElemName("//Language/AnimationForm/Btn1");
			toolStripButton2.Text = i.GetElemName("//Language/AnimationForm/Btn2");
			toolStripButton3.Text = i.GetElemName("//Language/AnimationForm/Btn3");
			toolStripButton4.Text = i.GetElemName("//Language/AnimationForm/Btn4");
			toolStripButton5.Text = i.GetElemName("//Language/AnimationForm/Btn5");
			faceTitlePanel1.TitleStr = i.GetElemName("//Language/AnimationForm/Face1");
			groupBox1.Text = i.GetElemName("//Language/AnimationForm/Group1");
			checkBox1.Text = i.GetElemName("//Language/AnimationForm/Check1");
			label1.Text = i.GetElemName("//Language/AnimationForm/Label1");
			label2.Text = i.GetElemName("//Language/AnimationForm/Label2");
			label3.Text = i.GetElemName("//Language/AnimationForm/Label3");
			groupBox2.Text = i.GetElemName("//Language/AnimationForm/Group2");
			label4.Text = i.GetElemName("//Language/AnimationForm/Label4");
			label5.Text = i.GetElemName("//Language/AnimationForm/Label8");
			comboBox3.Items.Clear();
			comboBox3.Items.Add(i.GetElemName("//Language/Disarray/ImageLayout/Layout0"));
			comboBox3.Items.Add(i.GetElemName("//Language/Disarray/ImageLayout/Layout1"));
			comboBox3.Items.Add(i.GetElemName("//Language/Disarray/ImageLayout/Layout2"));
			comboBox3.Items.Add(i.GetElemName("//Language/Disarray/ImageLayout/Layout3"));
			comboBox3.Items.Add(i.GetElemName("//Language/Disarray/ImageLayout/Layout4"));
			i.Close();
		}

		/// <summary>
		/// This fills the controls from the current sub-entity and reopens the source file for
		/// playback. _isUserChange stays false throughout, so the control-change handlers ignore these
		/// programmatic updates.
		/// </summary>
		public void ReDrawForm()
		{
			_isUserChange = false;
			_Animation = (Animation)ConstPara.SubEntity.Data;
			comboBox3.SelectedIndex = _Animation.ImageLayout;
			checkBox1.Checked = _Animation.IsZoom;
			comboBox1.SelectedIndex = _Animation.RotateAngle;
			// PlaySpeed must lie within numericUpDown1's range of 0 to 10000, and Contrast within
			// the 0 to 100 of the track bar, or the assignment throws.
			numericUpDown1.Value = _Animation.PlaySpeed;
			numericUpDown2.Value = ConstPara.SubEntity.Contrast;
			trackBar1.Value = ConstPara.SubEntity.Contrast;
			// A copy, so preview edits to the delays reach the element only when
			// toolStripButton4_Click writes them back.
			_CartFrDelay = ConstPara.SubEntity.StopTime.ToArray();
			_AllFrmNum = _Animation.Allnum;
			// When the file is gone no decoder is opened, so GetSourceFrameBmp returns null and
			// playback repeats the stored first frame.
			if (File.Exists(_Animation.FileName))
			{
				switch (_Animation.Type)
				{
				case 1:
					_GifFile = Image.FromFile(_Animation.FileName);
					_GifFrameDim = new FrameDimension(_GifFile.FrameDimensionsList[0]);
					break;
				case 2:
					// The converter is only configured here; GetSourceFrameBmp runs a Begin,
					// GetImage, End cycle for each frame.
					_SwfFile = new SWFToImageObjectClass();
					_SwfFile.InitLibrary("demo", "demo");
					_SwfFile.InputSWFFileName = _Animation.FileName;
					_SwfFile.ImageOutputType = TImageOutputType.ioJPEG;
					break;
				case 3:
					_AviFile = new AviFile(_Animation.FileName);
					break;
				}
			}
			// panel3 shows the picture and panel2 is the area it is centered in;
			// PicViewPanelSizeCh and CompPicZoomCoe move and resize panel3 inside panel2.
			_PicView = panel3;
			_PicViewPanel = panel2;
			// Once _PicView is set, panel3_Resize stops returning early, so later size changes
			// rerun the zoom and redraw.
			_ViewPicBuf = new Bitmap(_PicView.Width, _PicView.Height);
			_PicViewRec = new RectangleF(0f, 0f, _PicView.Width, _PicView.Height);
			_PicSelRecSize = new Size(ConstPara.SubEntity.Width, ConstPara.SubEntity.Height);
			_PicCutRecPot = _Animation.StartPoint;
			_PicAutoZoom = _Animation.IsZoom;
			// The LED rectangle and the crop start at the unzoomed LED size; FirstComPicZoomCoe
			// shrinks them once the zoom is known.
			_PicLedRec = new Rectangle(0, 0, _PicSelRecSize.Width, _PicSelRecSize.Height);
			_PicSelCutRect = new Rectangle(_PicCutRecPot, _PicSelRecSize);
			_PicZoomCutRect = new Rectangle(0, 0, _Animation.Width, _Animation.Height);
			_PicRotateType = _Animation.RotateAngle;
			// Builds the bitmap chain only when the animation has frames; with Allnum 0 the
			// buffers stay unset and the controls are disabled below.
			LoadObjByPicObj();
			if (_Animation != null)
			{
				// A frame count of 0 means nothing is loaded, so everything except the load and
				// cancel buttons is disabled.
				if (_Animation.Allnum == 0)
				{
					panel3.Enabled = false;
					groupBox1.Enabled = false;
					groupBox2.Enabled = false;
					toolStripButton2.Enabled = false;
					toolStripButton3.Enabled = false;
					toolStripButton4.Enabled = false;
				}
				else
				{
					panel3.Enabled = true;
					groupBox1.Enabled = true;
					groupBox2.Enabled = true;
					toolStripButton2.Enabled = true;
					toolStripButton3.Enabled = true;
					toolStripButton4.Enabled = true;
				}
			}
			else
			{
				panel3.Enabled = false;
				groupBox1.Enabled = false;
				groupBox2.Enabled = false;
				toolStripButton2.Enabled = false;
				toolStripButton3.Enabled = false;
				toolStripButton4.Enabled = false;
			}
			_isUserChange = true;
		}

		/// <summary>
		/// Runs on every timer2 tick. Each call decodes one frame and disposes the previous
		/// _OldPicBuf and _TurnPicBuf and the decoded bitmap, so only the chain's own buffers
		/// outlive it.
		/// </summary>
		private void RefreshCartFrame()
		{
			if (_OldPicBuf != null)
			{
				_OldPicBuf.Dispose();
			}
			// RefreshCartFrame rebuilds the whole chain for the current playback frame: source,
			// then rotated, then scaled, then LED, then view.
			Bitmap SourceFrameBmp = GetSourceFrameBmp(_CartPlayFrame);
			if (SourceFrameBmp == null)
			{
				// Without its source file only the stored first frame can be shown.
				SourceFrameBmp = new Bitmap(_Animation.Data[0]);
			}
			// The frame is redrawn onto a black bitmap of its size, so transparent pixels come out
			// black and the buffer no longer depends on the decoded bitmap, which is disposed
			// below.
			_OldPicBuf = new Bitmap(SourceFrameBmp.Width, SourceFrameBmp.Height);
			Graphics oldGraphics = Graphics.FromImage(_OldPicBuf);
			oldGraphics.Clear(Color.Black);
			oldGraphics.DrawImage(SourceFrameBmp, new Point(0, 0));
			oldGraphics.Dispose();
			SourceFrameBmp.Dispose();
			OldPicToRotatePic();
			if (_TurnPicBuf != null)
			{
				_TurnPicBuf.Dispose();
			}
			// With auto zoom the buffer keeps the rotated size; otherwise its size follows
			// _PicZoomCoe, so a 200×100 frame at zoom 0.5 gives 100×50.
			if (_PicAutoZoom)
			{
				_TurnPicBuf = new Bitmap(_RotPicBuf.Width, _RotPicBuf.Height);
			}
			else
			{
				_TurnPicBuf = new Bitmap(Convert.ToInt32(_RotPicBuf.Width * _PicZoomCoe), Convert.ToInt32(_RotPicBuf.Height * _PicZoomCoe));
			}
			Graphics turnGraphics = Graphics.FromImage(_TurnPicBuf);
			turnGraphics.DrawImage(_RotPicBuf, new Rectangle(0, 0, _RotPicBuf.Width, _RotPicBuf.Height), new Rectangle(0, 0, _TurnPicBuf.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
			turnGraphics.Dispose();
			// The placement rectangles are not touched, so each frame is cut and laid out at the
			// position chosen in the editor.
			DrawLedPic();
			RefreshViewPic();
		}

		/// <summary>
		/// Full rebuild from stored frame 0. It copies the frame onto black, turns it, resets the
		/// zoom to 1 and the selection to the origin, and recreates the LED and zoom buffers. It
		/// then sizes the view, computes the zoom, draws and syncs the rotation and zoom controls.
		/// It does nothing when there is no animation or no frame.
		/// </summary>
		private void LoadObjByPicObj()
		{
			if (_Animation != null && _Animation.Allnum > 0)
			{
				if (_OldPicBuf != null)
				{
					_OldPicBuf.Dispose();
				}
				Bitmap loadBmp = _Animation.Data[0];
				// The frame is drawn twice, first onto black and then into _OldPicBuf, so
				// _OldPicBuf owns its pixels and Data[0] is left untouched.
				Bitmap oldBmp = new Bitmap(loadBmp.Width, loadBmp.Height);
				Graphics oldGraphics = Graphics.FromImage(oldBmp);
				oldGraphics.Clear(Color.Black);
				oldGraphics.DrawImage(loadBmp, new Point(0, 0));
				oldGraphics.Dispose();
				_OldPicBuf = new Bitmap(oldBmp.Width, oldBmp.Height);
				Graphics oldGraphics2 = Graphics.FromImage(_OldPicBuf);
				oldGraphics2.DrawImage(oldBmp, 0, 0, oldBmp.Width, oldBmp.Height);
				oldGraphics2.Dispose();
				oldBmp.Dispose();
				OldPicToRotatePic();
				_PicZoomCoe = 1.0;
				_PicSelRec = new RectangleF(0f, 0f, _PicSelRecSize.Width, _PicSelRecSize.Height);
				if (_LoadPicBuf != null)
				{
					_LoadPicBuf.Dispose();
				}
				_LoadPicBuf = new Bitmap(_PicLedRec.Width, _PicLedRec.Height);
				if (_TurnPicBuf != null)
				{
					_TurnPicBuf.Dispose();
				}
				_TurnPicBuf = new Bitmap(_RotPicBuf.Width, _RotPicBuf.Height);
				// The view is sized first from unzoomed sizes, which can raise panel3_Resize;
				// FirstComPicZoomCoe then reads the resulting view size.
				PicViewPanelSizeCh();
				FirstComPicZoomCoe();
				DrawLedPic();
				RefreshViewPic();
				// If the combo index changes while _isUserChange is true,
				// comboBox1_SelectedIndexChanged runs and rebuilds from the turn on; under
				// ReDrawForm it does not.
				LoadRotateSel();
				// The same holds for checkBox1 and checkBox1_CheckedChanged.
				checkBox1.Checked = _PicAutoZoom;
				if (!_PicAutoZoom)
				{
					RefreshPicSelRet();
				}
			}
		}

		/// <summary>
		/// Runs on every panel3 resize. With a 263×186 view and a 64×32 LED, the margins are
		/// min(30, 99) = 30 and min(30, 77) = 30, giving sums 94 and 62 that fit, so the zoom is
		/// 1.0. For a 512×32 LED the width margin is (263−512)/2 = −124 and the sum is 388, which
		/// exceeds 263, so the ratio is 263/388 ≈ 0.68. The height sum 62 fits and stays above 1,
		/// so the minimum gives 0.68.
		/// </summary>
		private void CompPicZoomCoe()
		{
			int outAreaW = Math.Min(30, (_PicView.Width - _PicSelRecSize.Width) / 2);
			int outAreaH = Math.Min(30, (_PicView.Height - _PicSelRecSize.Height) / 2);
			double newZoomCoe = _PicSelRecSize.Width + outAreaW;
			double newZoomCoeH = _PicSelRecSize.Height + outAreaH;
			if (newZoomCoe > _PicView.Width)
			{
				newZoomCoe = _PicView.Width / newZoomCoe;
			}
			if (newZoomCoeH > _PicView.Height)
			{
				newZoomCoeH = _PicView.Height / newZoomCoeH;
			}
			newZoomCoe = ((!(newZoomCoe < 1.0) && !(newZoomCoeH < 1.0)) ? 1.0 : Math.Min(newZoomCoe, newZoomCoeH));
			if (_PicAutoZoom)
			{
				// Only a changed zoom needs a new selection and a new LED buffer; both branches
				// then shrink panel3 to at most the zoomed image and center it in panel2.
				if (newZoomCoe != _PicZoomCoe)
				{
					_PicSelRec = new RectangleF(Convert.ToSingle((_PicView.Width - _PicSelRecSize.Width * newZoomCoe) / 2.0), Convert.ToSingle((_PicView.Height - _PicSelRecSize.Height * newZoomCoe) / 2.0), (float)(_PicSelRecSize.Width * newZoomCoe), (float)(_PicSelRecSize.Height * newZoomCoe));
					_PicLedRec.Size = new Size(Convert.ToInt32(_PicSelRec.Width), Convert.ToInt32(_PicSelRec.Height));
					if (_LoadPicBuf != null)
					{
						_LoadPicBuf.Dispose();
					}
					_LoadPicBuf = new Bitmap(_PicLedRec.Width, _PicLedRec.Height);
					Point viewLocal = _PicView.Location;
					Size viewNewSize = _PicView.Size;
					if (viewNewSize.Width > _TurnPicBuf.Width)
					{
						viewNewSize.Width = Convert.ToInt32(_TurnPicBuf.Width);
						Size clientSize = _PicViewPanel.ClientSize;
						viewLocal.X = Convert.ToInt32((clientSize.Width - viewNewSize.Width) / 2);
					}
					if (viewNewSize.Height > _TurnPicBuf.Height)
					{
						viewNewSize.Height = Convert.ToInt32(_TurnPicBuf.Height);
						Size clientSize2 = _PicViewPanel.ClientSize;
						viewLocal.Y = Convert.ToInt32((clientSize2.Height - viewNewSize.Height) / 2);
					}
					_PicViewPanel.SuspendLayout();
					if (_PicView.Location != viewLocal)
					{
						_PicView.Location = viewLocal;
					}
					if (_PicView.Size != viewNewSize)
					{
						_PicView.Size = viewNewSize;
					}
					_PicViewPanel.ResumeLayout();
					_PicZoomCoe = newZoomCoe;
				}
				else
				{
					Point viewLocal2 = _PicView.Location;
					Size viewNewSize2 = _PicView.Size;
					if (viewNewSize2.Width > _TurnPicBuf.Width)
					{
						viewNewSize2.Width = Convert.ToInt32(_TurnPicBuf.Width);
						Size clientSize3 = _PicViewPanel.ClientSize;
						viewLocal2.X = Convert.ToInt32((clientSize3.Width - viewNewSize2.Width) / 2);
					}
					if (viewNewSize2.Height > _TurnPicBuf.Height)
					{
						viewNewSize2.Height = Convert.ToInt32(_TurnPicBuf.Height);
						Size clientSize4 = _PicViewPanel.ClientSize;
						viewLocal2.Y = Convert.ToInt32((clientSize4.Height - viewNewSize2.Height) / 2);
					}
					_PicViewPanel.SuspendLayout();
					if (_PicView.Location != viewLocal2)
					{
						_PicView.Location = viewLocal2;
					}
					if (_PicView.Size != viewNewSize2)
					{
						_PicView.Size = viewNewSize2;
					}
					_PicViewPanel.ResumeLayout();
				}
			}
			else
			{
				// Positions scale by the ratio of new to old zoom, so a selection at x=100 under
				// zoom 1.0 moves to x=50 under 0.5 and stays over the same part of the picture.
				if (newZoomCoe != _PicZoomCoe)
				{
					if (_TurnPicBuf != null)
					{
						_TurnPicBuf.Dispose();
					}
					_TurnPicBuf = new Bitmap(Convert.ToInt32(_RotPicBuf.Width * newZoomCoe), Convert.ToInt32(_RotPicBuf.Height * newZoomCoe));
					Graphics turnGraphics = Graphics.FromImage(_TurnPicBuf);
					turnGraphics.DrawImage(_RotPicBuf, new Rectangle(0, 0, _RotPicBuf.Width, _RotPicBuf.Height), new Rectangle(0, 0, _TurnPicBuf.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
					turnGraphics.Dispose();
					_PicSelRec = new RectangleF(Convert.ToSingle((double)_PicSelRec.X / _PicZoomCoe * newZoomCoe), Convert.ToSingle((double)_PicSelRec.Y / _PicZoomCoe * newZoomCoe), (float)(_PicSelRecSize.Width * newZoomCoe), (float)(_PicSelRecSize.Height * newZoomCoe));
					_PicCutRec = new RectangleF(Convert.ToSingle((double)_PicCutRec.X / _PicZoomCoe * newZoomCoe), Convert.ToSingle((double)_PicCutRec.Y / _PicZoomCoe * newZoomCoe), _PicView.Width, _PicView.Height);
					_PicSelCutRect.Size = new Size(Convert.ToInt32(_PicSelRec.Width), Convert.ToInt32(_PicSelRec.Height));
					_PicLedRec.Size = _PicSelCutRect.Size;
					if (_LoadPicBuf != null)
					{
						_LoadPicBuf.Dispose();
					}
					_LoadPicBuf = new Bitmap(_PicLedRec.Width, _PicLedRec.Height);
					Point viewLocal3 = _PicView.Location;
					Size viewNewSize3 = _PicView.Size;
					// Without auto zoom the view may be one selection wider than the image, which
					// leaves room to bring the image edge to the selection.
					if (viewNewSize3.Width > _TurnPicBuf.Width + _PicSelRec.Width)
					{
						viewNewSize3.Width = Convert.ToInt32(_TurnPicBuf.Width + _PicSelRec.Width);
						Size clientSize5 = _PicViewPanel.ClientSize;
						viewLocal3.X = Convert.ToInt32((clientSize5.Width - viewNewSize3.Width) / 2);
					}
					if (viewNewSize3.Height > _TurnPicBuf.Height + _PicSelRec.Height)
					{
						viewNewSize3.Height = Convert.ToInt32(_TurnPicBuf.Height + _PicSelRec.Height);
						Size clientSize6 = _PicViewPanel.ClientSize;
						viewLocal3.Y = Convert.ToInt32((clientSize6.Height - viewNewSize3.Height) / 2);
					}
					_PicViewPanel.SuspendLayout();
					if (_PicView.Location != viewLocal3)
					{
						_PicView.Location = viewLocal3;
					}
					if (_PicView.Size != viewNewSize3)
					{
						_PicView.Size = viewNewSize3;
					}
					_PicViewPanel.ResumeLayout();
					_PicZoomCoe = newZoomCoe;
				}
				else
				{
					Point viewLocal4 = _PicView.Location;
					Size viewNewSize4 = _PicView.Size;
					if (viewNewSize4.Width > _TurnPicBuf.Width + _PicSelRec.Width)
					{
						viewNewSize4.Width = Convert.ToInt32(_TurnPicBuf.Width + _PicSelRec.Width);
						Size clientSize7 = _PicViewPanel.ClientSize;
						viewLocal4.X = Convert.ToInt32((clientSize7.Width - viewNewSize4.Width) / 2);
					}
					if (viewNewSize4.Height > _TurnPicBuf.Height + _PicSelRec.Height)
					{
						viewNewSize4.Height = Convert.ToInt32(_TurnPicBuf.Height + _PicSelRec.Height);
						viewLocal4.Y = Convert.ToInt32((_PicViewPanel.ClientSize.Height - viewNewSize4.Height) / 2);
					}
					_PicViewPanel.SuspendLayout();
					if (_PicView.Location != viewLocal4)
					{
						_PicView.Location = viewLocal4;
					}
					if (_PicView.Size != viewNewSize4)
					{
						_PicView.Size = viewNewSize4;
					}
					_PicViewPanel.ResumeLayout();
					// The window keeps the view's size, so the background is drawn 1:1.
					_PicCutRec.Width = _PicView.Width;
					_PicCutRec.Height = _PicView.Height;
				}
				// If the selection now sticks out past the view's right or bottom, it is moved
				// back in and the window moved forward by the same amount, keeping their summed
				// location and so the crop unchanged.
				float outBig = Math.Max(_PicSelRec.Right - _PicView.Width, 0f);
				float outBigY = Math.Max(_PicSelRec.Bottom - _PicView.Height, 0f);
				if (outBig > 0f || outBigY > 0f)
				{
					outBig = Math.Max(_PicSelRec.Right - _PicView.Width, 0f);
					outBigY = Math.Max(_PicSelRec.Bottom - _PicView.Height, 0f);
					_PicSelRec.Offset(0f - outBig, 0f - outBigY);
					_PicCutRec.Offset(outBig, outBigY);
				}
				else
				{
					// Otherwise, if the window reaches more than one selection width past the
					// image's right or bottom edge, it is pulled back and the selection moved
					// forward by the same amount.
					outBig = Math.Max(_PicView.Width - (_TurnPicBuf.Width - _PicCutRec.Left + _PicSelRec.Width), 0f);
					outBigY = Math.Max(_PicView.Height - (_TurnPicBuf.Height - _PicCutRec.Top + _PicSelRec.Height), 0f);
					if (outBig > 0f || outBigY > 0f)
					{
						_PicCutRec.Offset(0f - outBig, 0f - outBigY);
						_PicSelRec.Offset(outBig, outBigY);
					}
				}
			}
			// The view buffer is recreated at the current panel3 size for RefreshViewPic.
			_ViewPicBuf = new Bitmap(_PicView.Width, _PicView.Height);
			_PicViewRec = new RectangleF(0f, 0f, _PicView.Width, _PicView.Height);
		}

		/// <summary>
		/// Composes the view from the visible window of the zoomed image, then the LED result
		/// inside the selection, then a one-pixel yellow outline whose corners are truncated to
		/// integers. It paints panel3 directly and leaves the picture in _ViewPicBuf for
		/// panel3_Paint.
		/// </summary>
		private void RefreshViewPic()
		{
			Graphics viewGraphics = Graphics.FromImage(_ViewPicBuf);
			viewGraphics.Clear(Color.Black);
			viewGraphics.DrawImage(_TurnPicBuf, _PicViewRec, _PicCutRec, GraphicsUnit.Pixel);
			viewGraphics.DrawImage(_LoadPicBuf, _PicSelRec, _PicLedRec, GraphicsUnit.Pixel);
			viewGraphics.DrawRectangle(new Pen(Color.Yellow), new Rectangle((int)_PicSelRec.X, (int)_PicSelRec.Y, (int)_PicSelRec.Width, (int)_PicSelRec.Height));
			viewGraphics.Dispose();
			Graphics panelGraphics = _PicView.CreateGraphics();
			panelGraphics.DrawImage(_ViewPicBuf, 0, 0);
			panelGraphics.Dispose();
		}

		/// <summary>
		/// Selects the stored turn in comboBox1 for values 1 to 5.
		/// </summary>
		private void LoadRotateSel()
		{
			switch (_Animation.RotateAngle)
			{
			case 1:
				comboBox1.SelectedIndex = 1;
				break;
			case 2:
				comboBox1.SelectedIndex = 2;
				break;
			case 3:
				comboBox1.SelectedIndex = 3;
				break;
			case 4:
				comboBox1.SelectedIndex = 4;
				break;
			case 5:
				comboBox1.SelectedIndex = 5;
				break;
			default:
				comboBox1.SelectedValue = 0;
				break;
			}
		}

		/// <summary>
		/// Lays _TurnPicBuf out into an LED-sized bitmap by _Animation.ImageLayout: 0 crops under
		/// the selection, 1 tiles, 2 centers, 3 stretches the whole image and 4 fits it keeping the
		/// aspect ratio. It copies the color bytes into a new bitmap and draws that into
		/// _LoadPicBuf. toolStripButton4_Click repeats the same layout code on save, so a change
		/// here needs the same change there.
		/// </summary>
		private void DrawLedPic()
		{
			Bitmap bmpLed = new Bitmap(_PicLedRec.Width, _PicLedRec.Height, PixelFormat.Format32bppRgb);
			Graphics ledGraphics = Graphics.FromImage(bmpLed);
			switch (_Animation.ImageLayout)
			{
			case 0:
				ledGraphics.DrawImage(_TurnPicBuf, _PicLedRec, _PicSelCutRect, GraphicsUnit.Pixel);
				break;
			case 1:
				// The brush tiles from the image's top-left corner; the fill stops one pixel short
				// of the right and bottom edges, which it leaves untouched.
				using (TextureBrush pic_brush = new TextureBrush(_TurnPicBuf))
				{
					pic_brush.WrapMode = WrapMode.Tile;
					ledGraphics.FillRectangle(pic_brush, new Rectangle(0, 0, _PicLedRec.Width - 1, _PicLedRec.Height - 1));
				}
				break;
			case 2:
			{
				// Each axis either centers the image in the LED area or cuts out the image's
				// middle. With a 64×32 LED and a 40×50 image, the width fits and the height does
				// not, so x=(64−40)/2=12 and y=(50−32)/2=9, and image rows 9 to 40 land at (12,0).
				int x = 0;
				int y = 0;
				if (_PicLedRec.Width >= _TurnPicBuf.Width && _PicLedRec.Height >= _TurnPicBuf.Height)
				{
					x = (_PicLedRec.Width - _TurnPicBuf.Width) / 2;
					y = (_PicLedRec.Height - _TurnPicBuf.Height) / 2;
					ledGraphics.DrawImage(_TurnPicBuf, new Rectangle(x, y, _TurnPicBuf.Width, _TurnPicBuf.Height), new Rectangle(0, 0, _TurnPicBuf.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
				}
				else if (_PicLedRec.Width < _TurnPicBuf.Width && _PicLedRec.Height < _TurnPicBuf.Height)
				{
					x = (_TurnPicBuf.Width - _PicLedRec.Width) / 2;
					y = (_TurnPicBuf.Height - _PicLedRec.Height) / 2;
					ledGraphics.DrawImage(_TurnPicBuf, new Rectangle(0, 0, _PicLedRec.Width, _PicLedRec.Height), new Rectangle(x, y, _PicLedRec.Width, _PicLedRec.Height), GraphicsUnit.Pixel);
				}
				else if (_PicLedRec.Width >= _TurnPicBuf.Width && _PicLedRec.Height < _TurnPicBuf.Height)
				{
					x = (_PicLedRec.Width - _TurnPicBuf.Width) / 2;
					y = (_TurnPicBuf.Height - _PicLedRec.Height) / 2;
					ledGraphics.DrawImage(_TurnPicBuf, new Rectangle(x, 0, _TurnPicBuf.Width, _PicLedRec.Height), new Rectangle(0, y, _TurnPicBuf.Width, _PicLedRec.Height), GraphicsUnit.Pixel);
				}
				else if (_PicLedRec.Width < _TurnPicBuf.Width && _PicLedRec.Height >= _TurnPicBuf.Height)
				{
					x = (_TurnPicBuf.Width - _PicLedRec.Width) / 2;
					y = (_PicLedRec.Height - _TurnPicBuf.Height) / 2;
					ledGraphics.DrawImage(_TurnPicBuf, new Rectangle(0, y, _PicLedRec.Width, _TurnPicBuf.Height), new Rectangle(x, 0, _PicLedRec.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
				}
				break;
			}
			case 3:
				ledGraphics.DrawImage(_TurnPicBuf, _PicLedRec, _PicZoomCutRect, GraphicsUnit.Pixel);
				break;
			case 4:
			{
				RectangleF stretch_rect = default(Rectangle);
				// With a 64×32 LED and a 100×100 image, xzoom is 0.64 and yzoom 0.32; the smaller
				// scale wins, giving a 32×32 image at x=(64−32)/2=16. A 200×100 image gives equal
				// scales of 0.32 and fills the 64×32 area from the origin.
				float xzoom = _PicLedRec.Width / (float)_PicZoomCutRect.Width;
				float yzoom = _PicLedRec.Height / (float)_PicZoomCutRect.Height;
				if (xzoom > yzoom)
				{
					stretch_rect = new RectangleF((_PicLedRec.Width - _PicZoomCutRect.Width * yzoom) / 2f, 0f, _PicZoomCutRect.Width * yzoom, _PicZoomCutRect.Height * yzoom);
				}
				else
				{
					stretch_rect = new RectangleF(0f, (_PicLedRec.Height - _PicZoomCutRect.Height * xzoom) / 2f, _PicZoomCutRect.Width * xzoom, _PicZoomCutRect.Height * xzoom);
				}
				ledGraphics.DrawImage(_TurnPicBuf, stretch_rect, _PicZoomCutRect, GraphicsUnit.Pixel);
				break;
			}
			}
			ledGraphics.Dispose();
			int ledWidth = _PicLedRec.Width;
			int ledHeight = _PicLedRec.Height;
			// Copies the blue, green and red bytes of each 32-bit pixel and skips the fourth,
			// which keeps the cleared target's value. The pointers step 4 bytes per pixel without
			// using Stride, which holds because a 32-bit row needs no padding.
			BitmapData ledData = bmpLed.LockBits(new Rectangle(0, 0, ledWidth, ledHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
			Bitmap ledBitmap = new Bitmap(ledWidth, ledHeight, PixelFormat.Format32bppRgb);
			Graphics ledGraphics2 = Graphics.FromImage(ledBitmap);
			ledGraphics2.Clear(Color.Black);
			ledGraphics2.Dispose();
			BitmapData newPicData = ledBitmap.LockBits(new Rectangle(0, 0, ledWidth, ledHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
			unsafe
			{
				byte* ptrLed = (byte*)(void*)ledData.Scan0;
				byte* ptrNew = (byte*)(void*)newPicData.Scan0;
				for (int i = 0; i < ledHeight; i++)
				{
					for (int j = 0; j < ledWidth; j++)
					{
						ptrNew[2] = ptrLed[2];
						ptrNew[1] = ptrLed[1];
						ptrNew[0] = *ptrLed;
						ptrLed += 4;
						ptrNew += 4;
					}
				}
			}
			ledBitmap.UnlockBits(newPicData);
			bmpLed.UnlockBits(ledData);
			Graphics ledGraphicsPic = Graphics.FromImage(_LoadPicBuf);
			ledGraphicsPic.DrawImage(ledBitmap, 0, 0);
			ledGraphicsPic.Dispose();
			ledBitmap.Dispose();
			bmpLed.Dispose();
		}

		/// <summary>
		/// Copies _OldPicBuf and applies the turn in place; a value outside 1 to 5 leaves it
		/// unturned. Rotate180FlipX gives the same result as a vertical mirror.
		/// </summary>
		private void OldPicToRotatePic()
		{
			if (_RotPicBuf != null)
			{
				_RotPicBuf.Dispose();
			}
			_RotPicBuf = new Bitmap(_OldPicBuf.Width, _OldPicBuf.Height);
			Graphics rotaGraphics = Graphics.FromImage(_RotPicBuf);
			rotaGraphics.DrawImage(_OldPicBuf, 0, 0, _OldPicBuf.Width, _OldPicBuf.Height);
			rotaGraphics.Dispose();
			switch (_PicRotateType)
			{
			case 1:
				_RotPicBuf.RotateFlip(RotateFlipType.Rotate90FlipNone);
				break;
			case 2:
				_RotPicBuf.RotateFlip(RotateFlipType.Rotate180FlipNone);
				break;
			case 3:
				_RotPicBuf.RotateFlip(RotateFlipType.Rotate270FlipNone);
				break;
			case 4:
				_RotPicBuf.RotateFlip(RotateFlipType.RotateNoneFlipX);
				break;
			case 5:
				_RotPicBuf.RotateFlip(RotateFlipType.Rotate180FlipX);
				break;
			}
		}

		/// <summary>
		/// Fits panel3 inside panel2. For layouts 0 to 3 the wanted size is the LED size plus the
		/// image size divided by the zoom; each axis below panel2's client size is shrunk and
		/// centered, otherwise it fills. A 64×32 LED and a 200×100 image at zoom 1 in a 512×383
		/// client give 264×132 at (124, 126), because Convert.ToInt32 rounds 125.5 to even. Layout
		/// 4 uses the image size alone. The _TurnPicBuf check keeps panel2_Resize from running
		/// while no image is loaded.
		/// </summary>
		private void PicViewPanelSizeCh()
		{
			if (_TurnPicBuf != null)
			{
				Point newLocal = _PicView.Location;
				Size newSize = _PicView.Size;
				switch (_Animation.ImageLayout)
				{
				case 0:
				case 1:
				case 2:
				case 3:
				{
					double newWidth = _PicSelRecSize.Width + _TurnPicBuf.Width / _PicZoomCoe;
					double newHeight = _PicSelRecSize.Height + _TurnPicBuf.Height / _PicZoomCoe;
					if (newWidth < _PicViewPanel.ClientSize.Width || newHeight < _PicViewPanel.ClientSize.Height)
					{
						newLocal = _PicView.Location;
						newSize = _PicView.Size;
						if (newWidth < _PicViewPanel.ClientSize.Width)
						{
							newSize.Width = Convert.ToInt32(newWidth);
							Size clientSize = _PicViewPanel.ClientSize;
							newLocal.X = Convert.ToInt32((clientSize.Width - newWidth) / 2.0);
						}
						else
						{
							newLocal.X = 0;
							Size clientSize2 = _PicViewPanel.ClientSize;
							newSize.Width = clientSize2.Width;
						}
						if (newHeight < _PicViewPanel.ClientSize.Height)
						{
							newSize.Height = Convert.ToInt32(newHeight);
							Size clientSize3 = _PicViewPanel.ClientSize;
							newLocal.Y = Convert.ToInt32((clientSize3.Height - newHeight) / 2.0);
						}
						else
						{
							newLocal.Y = 0;
							Size clientSize4 = _PicViewPanel.ClientSize;
							newSize.Height = clientSize4.Height;
						}
					}
					else
					{
						newLocal = new Point(0, 0);
						newSize = _PicViewPanel.ClientSize;
					}
					break;
				}
				case 4:
				{
					Size clientSize6 = _PicViewPanel.ClientSize;
					if (clientSize6.Width > _TurnPicBuf.Width)
					{
						newSize.Width = _TurnPicBuf.Width;
						Size clientSize7 = _PicViewPanel.ClientSize;
						newLocal.X = (clientSize7.Width - _TurnPicBuf.Width) / 2;
					}
					else
					{
						Size clientSize8 = _PicViewPanel.ClientSize;
						newSize.Width = clientSize8.Width;
						newLocal.X = 0;
					}
					Size clientSize9 = _PicViewPanel.ClientSize;
					if (clientSize9.Height > _TurnPicBuf.Height)
					{
						newSize.Height = _TurnPicBuf.Height;
						Size clientSize10 = _PicViewPanel.ClientSize;
						newLocal.Y = (clientSize10.Height - _TurnPicBuf.Height) / 2;
					}
					else
					{
						newLocal.Y = 0;
						newSize.Height = _PicViewPanel.ClientSize.Height;
					}
					break;
				}
				}
				_PicViewPanel.SuspendLayout();
				if (_PicView.Location != newLocal)
				{
					_PicView.Location = newLocal;
				}
				if (_PicView.Size != newSize)
				{
					_PicView.Size = newSize;
				}
				_PicViewPanel.ResumeLayout();
			}
		}

		/// <summary>
		/// Applies the same zoom rule as CompPicZoomCoe once, after a load or rebuild. For layouts
		/// 0 to 3 it recreates the zoomed buffer, lets SetPicSelRecXY place the selection over the
		/// stored start point, and matches the crop and LED sizes to the selection. Layout 4 keeps
		/// the buffer's size, centers the selection and shows the whole image from the origin.
		/// </summary>
		private void FirstComPicZoomCoe()
		{
			int outAreaW = Math.Min(30, (_PicView.Width - _PicSelRecSize.Width) / 2);
			int outAreaH = Math.Min(30, (_PicView.Height - _PicSelRecSize.Height) / 2);
			double newZoomCoe = _PicSelRecSize.Width + outAreaW;
			double newZoomCoeH = _PicSelRecSize.Height + outAreaH;
			if (newZoomCoe > _PicView.Width)
			{
				newZoomCoe = _PicView.Width / newZoomCoe;
			}
			if (newZoomCoeH > _PicView.Height)
			{
				newZoomCoeH = _PicView.Height / newZoomCoeH;
			}
			newZoomCoe = ((!(newZoomCoe < 1.0) && !(newZoomCoeH < 1.0)) ? 1.0 : Math.Min(newZoomCoe, newZoomCoeH));
			switch (_Animation.ImageLayout)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			{
				if (_TurnPicBuf != null)
				{
					_TurnPicBuf.Dispose();
				}
				_TurnPicBuf = new Bitmap(Convert.ToInt32(_RotPicBuf.Width * newZoomCoe), Convert.ToInt32(_RotPicBuf.Height * newZoomCoe));
				Graphics turnGraphics = Graphics.FromImage(_TurnPicBuf);
				turnGraphics.DrawImage(_RotPicBuf, new Rectangle(0, 0, _RotPicBuf.Width, _RotPicBuf.Height), new Rectangle(0, 0, _TurnPicBuf.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
				turnGraphics.Dispose();
				SetPicSelRecXY(newZoomCoe);
				_PicSelCutRect.Size = new Size(Convert.ToInt32(_PicSelRec.Width), Convert.ToInt32(_PicSelRec.Height));
				_PicLedRec.Size = _PicSelCutRect.Size;
				if (_LoadPicBuf != null)
				{
					_LoadPicBuf.Dispose();
				}
				_LoadPicBuf = new Bitmap(_PicLedRec.Width, _PicLedRec.Height);
				_PicZoomCoe = newZoomCoe;
				break;
			}
			case 4:
			{
				Graphics turnGraphics2 = Graphics.FromImage(_TurnPicBuf);
				turnGraphics2.DrawImage(_RotPicBuf, new Rectangle(0, 0, _RotPicBuf.Width, _RotPicBuf.Height), new Rectangle(0, 0, _TurnPicBuf.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
				turnGraphics2.Dispose();
				_PicSelRec = new RectangleF(Convert.ToSingle((_PicView.Width - _PicSelRecSize.Width * newZoomCoe) / 2.0), Convert.ToSingle((_PicView.Height - _PicSelRecSize.Height * newZoomCoe) / 2.0), (float)(_PicSelRecSize.Width * newZoomCoe), (float)(_PicSelRecSize.Height * newZoomCoe));
				_PicCutRec = new RectangleF(0f, 0f, _TurnPicBuf.Width, _TurnPicBuf.Height);
				_PicLedRec.Size = new Size(Convert.ToInt32(_PicSelRec.Width), Convert.ToInt32(_PicSelRec.Height));
				if (_LoadPicBuf != null)
				{
					_LoadPicBuf.Dispose();
				}
				_LoadPicBuf = new Bitmap(_PicLedRec.Width, _PicLedRec.Height);
				_PicZoomCoe = newZoomCoe;
				break;
			}
			}
		}

		/// <summary>
		/// Centers the selection in the view and moves the window so that their sum is the stored
		/// start point times CoeA, then keeps the window within one selection of the image. With
		/// CoeA 1, start (10,5), a 64×32 LED, a 200×100 image and a 263×186 view, centering puts
		/// the selection at (99.5,77) and the window at (−89.5,−72). The window's left is then more
		/// than 64 past the image, so both shift by (25.5,40), to (74,37) and (−64,−32); their sum
		/// is still (10,5).
		/// </summary>
		private void SetPicSelRecXY(double CoeA)
		{
			double rectRight = (_PicCutRecPot.X + _PicSelRecSize.Width) * CoeA;
			double rectTop = (_PicCutRecPot.Y + _PicSelRecSize.Height) * CoeA;
			if (rectRight > _TurnPicBuf.Width)
			{
				_PicSelRec.X = Convert.ToSingle(_PicView.Width - _PicSelRecSize.Width * CoeA) - 1f;
				_PicCutRec.X = Convert.ToSingle(rectRight - _PicView.Width) - 1f;
			}
			else
			{
				_PicSelRec.X = 0f;
				_PicCutRec.X = Convert.ToSingle(_PicCutRecPot.X * CoeA);
			}
			if (rectTop > _TurnPicBuf.Height)
			{
				_PicSelRec.Y = Convert.ToSingle(_PicView.Height - _PicSelRecSize.Height * CoeA) - 1f;
				_PicCutRec.Y = Convert.ToSingle(rectTop - _PicView.Height) - 1f;
			}
			else
			{
				_PicSelRec.Y = 0f;
				_PicCutRec.Y = Convert.ToSingle(_PicCutRecPot.Y * CoeA);
			}
			_PicSelRec.Size = new SizeF(Convert.ToSingle(_PicSelRecSize.Width * CoeA), Convert.ToSingle(_PicSelRecSize.Height * CoeA));
			_PicCutRec.Size = new SizeF(_PicView.Width, _PicView.Height);
			float offX = (_PicView.Width - _PicSelRec.Width) / 2f;
			float offY = (_PicView.Height - _PicSelRec.Height) / 2f;
			offX -= _PicSelRec.Left;
			offY -= _PicSelRec.Top;
			_PicSelRec.Offset(offX, offY);
			_PicCutRec.Offset(0f - offX, 0f - offY);
			float outBig = Math.Max(_PicCutRec.Right - _TurnPicBuf.Width - _PicSelRec.Width, 0f);
			float outBigY = Math.Max(_PicCutRec.Bottom - _TurnPicBuf.Height - _PicSelRec.Height, 0f);
			if (outBig > 0f || outBigY > 0f)
			{
				_PicSelRec.Offset(outBig, outBigY);
				_PicCutRec.Offset(0f - outBig, 0f - outBigY);
			}
			outBig = Math.Min(_PicCutRec.Left + _PicSelRec.Width, 0f);
			outBigY = Math.Min(_PicCutRec.Top + _PicSelRec.Height, 0f);
			if (outBig < 0f || outBigY < 0f)
			{
				_PicSelRec.Offset(outBig, outBigY);
				_PicCutRec.Offset(0f - outBig, 0f - outBigY);
			}
			// Turns the result into the crop and saves it back as the start point.
			ChangePicCutRec();
		}

		/// <summary>
		/// Derives the crop origin in the zoomed image from the window plus the selection, rounding
		/// each sum, and writes it to _Animation.StartPoint, so every drag or rescale updates the
		/// stored start point. A window at (−64,−32) and a selection at (74,37) give (10,5).
		/// </summary>
		private void ChangePicCutRec()
		{
			_PicSelCutRect.Location = new Point(Convert.ToInt32(_PicCutRec.Location.X + _PicSelRec.Location.X), Convert.ToInt32(_PicCutRec.Location.Y + _PicSelRec.Location.Y));
			_Animation.StartPoint = _PicSelCutRect.Location;
			RefreshPicSelRet();
		}

		private void RefreshPicSelRet()
		{
			Point location = _PicSelCutRect.Location;
			new Rectangle(Convert.ToInt32(location.X / _PicZoomCoe), Convert.ToInt32(_PicSelCutRect.Location.Y / _PicZoomCoe), Convert.ToInt32(_PicSelCutRect.Width / _PicZoomCoe), Convert.ToInt32(_PicSelCutRect.Height / _PicZoomCoe));
		}

		/// <summary>
		/// 0 reloads from scratch, 1 redoes the turn and the zoom, and 2 redoes only the zoom;
		/// other values do nothing.
		/// </summary>
		private void AfreshLoadObj(int ptype)
		{
			switch (ptype)
			{
			case 0:
				InitPictNone();
				break;
			case 1:
				InitPictRota();
				break;
			case 2:
				InitPictZoom();
				break;
			}
		}

		/// <summary>
		/// Rebuilds from the turn on: it turns _OldPicBuf again, resets the zoom and the selection,
		/// recreates the buffer at the turned size, then resizes the view, recomputes the zoom,
		/// draws and shows. The start point is kept.
		/// </summary>
		private void InitPictRota()
		{
			OldPicToRotatePic();
			// The zoom crop takes the turned size, which the scaled buffer gets below.
			_PicZoomCutRect = new Rectangle(0, 0, _RotPicBuf.Width, _RotPicBuf.Height);
			_PicZoomCoe = 1.0;
			_PicSelRec = new RectangleF(0f, 0f, _PicSelRecSize.Width, _PicSelRecSize.Height);
			if (_TurnPicBuf != null)
			{
				_TurnPicBuf.Dispose();
			}
			_TurnPicBuf = new Bitmap(_RotPicBuf.Width, _RotPicBuf.Height);
			PicViewPanelSizeCh();
			FirstComPicZoomCoe();
			DrawLedPic();
			RefreshViewPic();
		}

		/// <summary>
		/// Like InitPictRota but reuses the current _RotPicBuf, so only layout and zoom changes are
		/// applied.
		/// </summary>
		private void InitPictZoom()
		{
			_PicZoomCoe = 1.0;
			_PicSelRec = new RectangleF(0f, 0f, _PicSelRecSize.Width, _PicSelRecSize.Height);
			if (_TurnPicBuf != null)
			{
				_TurnPicBuf.Dispose();
			}
			_TurnPicBuf = new Bitmap(_RotPicBuf.Width, _RotPicBuf.Height);
			_PicZoomCutRect = new Rectangle(0, 0, _TurnPicBuf.Width, _TurnPicBuf.Height);
			PicViewPanelSizeCh();
			FirstComPicZoomCoe();
			DrawLedPic();
			RefreshViewPic();
		}

		/// <summary>
		/// Resets for a newly loaded file: start point at the origin, no turn and the zoom flag
		/// from the animation, then a full LoadObjByPicObj. The zoom crop is set afterwards from
		/// the _RotPicBuf that LoadObjByPicObj rebuilt.
		/// </summary>
		private void InitPictNone()
		{
			_PicCutRecPot = new Point(0, 0);
			_PicSelCutRect = new Rectangle(_PicCutRecPot, _PicSelRecSize);
			_PicAutoZoom = _Animation.IsZoom;
			_PicRotateType = 0;
			_PicBackColor = Color.Black;
			LoadObjByPicObj();
			_PicZoomCutRect = new Rectangle(0, 0, _RotPicBuf.Width, _RotPicBuf.Height);
		}

		/// <summary>
		/// Builds a new Animation from the GIF at _cName: the frame count, per-frame delays read
		/// four bytes a frame by BitConverter.ToInt32 from the property item with id 20736, and a
		/// copy of frame 0. _GifFile stays open for playback. Any exception drops the animation and
		/// sets _iserror.
		/// </summary>
		private void ResolveGif()
		{
			_Animation = new Animation();
			try
			{
				_GifFile = Image.FromFile(_cName);
				_GifFrameDim = new FrameDimension(_GifFile.FrameDimensionsList[0]);
				int frameCount = _GifFile.GetFrameCount(_GifFrameDim);
				_AllFrmNum = frameCount;
				_CartFrDelay = new ushort[frameCount];
				_Animation.FileName = _cName;
				_Animation.Allnum = frameCount;
				_Animation.Type = 1;
				PropertyItem dataInfo = null;
				for (int i = 0; i < _GifFile.PropertyIdList.Length; i++)
				{
					if ((int)_GifFile.PropertyIdList.GetValue(i) == 20736)
					{
						dataInfo = (PropertyItem)_GifFile.PropertyItems.GetValue(i);
						break;
					}
				}
				ushort[] FrmDelay = new ushort[frameCount];
				// Without that property every delay stays 0 and Speed stays empty; timer2 then
				// shows each frame for one tick.
				if (dataInfo != null)
				{
					byte[] byImg = new byte[4]
					{
						dataInfo.Value[0],
						dataInfo.Value[1],
						dataInfo.Value[2],
						dataInfo.Value[3]
					};
					// Delays are clamped to at least 1 and cast to ushort.
					FrmDelay[0] = (ushort)Math.Max(BitConverter.ToInt32(byImg, 0), 1);
					_CartFrDelay[0] = FrmDelay[0];
					_Animation.Speed.Add(FrmDelay[0]);
					// Frame j's delay starts at byte offset j*4. Where the value is shorter (Mono's
					// GDI+ gives the selected frame's delay only), frame j is selected and its own
					// delay read.
					for (int j = 1; j < frameCount; j++)
					{
						int at = j * 4;
						if (dataInfo.Value.Length < at + 4)
						{
							_GifFile.SelectActiveFrame(_GifFrameDim, j);
							dataInfo = _GifFile.GetPropertyItem(20736);
							at = 0;
						}
						byImg[0] = dataInfo.Value[at];
						byImg[1] = dataInfo.Value[1 + at];
						byImg[2] = dataInfo.Value[2 + at];
						byImg[3] = dataInfo.Value[3 + at];
						_CartFrDelay[j] = (ushort)Math.Max(BitConverter.ToInt32(byImg, 0), 1);
						_Animation.Speed.Add(_CartFrDelay[j]);
					}
				}
				// Only frame 0 is copied into Data, by saving it as PNG to a stream and reading it
				// back. This gives a bitmap separate from the multi-frame image. The other frames
				// are decoded on demand in GetSourceFrameBmp.
				MemoryStream StreamA = new MemoryStream();
				_GifFile.SelectActiveFrame(_GifFrameDim, 0);
				_GifFile.Save(StreamA, ImageFormat.Png);
				Bitmap tempBmp = new Bitmap(Image.FromStream(StreamA));
				StreamA.Close();
				StreamA.Dispose();
				_Animation.Width = tempBmp.Width;
				_Animation.Height = tempBmp.Height;
				_Animation.Data.Add(tempBmp);
			}
			catch
			{
				_Animation = null;
				_iserror = true;
			}
		}

		/// <summary>
		/// Renders frame 0 through the SWF converter to swftoimg.jpg in the current directory,
		/// reads the frame count and gives every frame a fixed delay of 10 ticks. The JPEG is read
		/// back through a PNG stream into a bitmap that does not depend on the file. Any failure
		/// drops the animation and sets _iserror.
		/// </summary>
		private void ResolveSwf()
		{
			_Animation = new Animation();
			try
			{
				_SwfFile = new SWFToImageObjectClass();
				_SwfFile.InitLibrary("demo", "demo");
				_SwfFile.InputSWFFileName = _cName;
				_SwfFile.ImageOutputType = TImageOutputType.ioJPEG;
				_SwfFile.Execute_Begin();
				_SwfFile.FrameIndex = 0;
				_SwfFile.Execute_GetImage();
				_SwfFile.SaveToFile("swftoimg.jpg");
				int pAllFrames = _SwfFile.FramesCount;
				_SwfFile.Execute_End();
				_AllFrmNum = pAllFrames;
				_CartFrDelay = new ushort[pAllFrames];
				_Animation.FileName = _cName;
				_Animation.Allnum = pAllFrames;
				_Animation.Type = 2;
				for (int i = 0; i < pAllFrames; i++)
				{
					// Keeps window messages, such as the status bar's marquee, running during the
					// loop.
					Application.DoEvents();
					_CartFrDelay[i] = 10;
					_Animation.Speed.Add(10);
				}
				MemoryStream StreamA = new MemoryStream();
				Image imgOld = Image.FromFile("swftoimg.jpg");
				imgOld.Save(StreamA, ImageFormat.Png);
				imgOld.Dispose();
				Bitmap tempBmp = new Bitmap(Image.FromStream(StreamA));
				_Animation.Width = tempBmp.Width;
				_Animation.Height = tempBmp.Height;
				_Animation.Data.Add(tempBmp);
			}
			catch
			{
				_Animation = null;
				_iserror = true;
			}
		}

		/// <summary>
		/// Reads two 32-bit values at byte offset 128 of the file and derives one delay for all
		/// frames as 100 / (second / first) in integer steps; 1 and 25 give 100/25 = 4 ticks. A
		/// first value of 0, or a quotient of 0, throws, and the catch turns that into _iserror. A
		/// quotient above 100 gives a delay of 0, which timer2 treats as 1. Frame 0 and the frame
		/// count come from AviFile.
		/// </summary>
		private void ResolveAvi()
		{
			_Animation = new Animation();
			try
			{
				int speed = 0;
				int allFrame = 0;
				byte[] liColum = new byte[4];
				byte[] frame = new byte[4];
				FileStream fileA = new FileStream(_cName, FileMode.Open, FileAccess.Read);
				fileA.Seek(128L, SeekOrigin.Current);
				fileA.Read(liColum, 0, 4);
				fileA.Read(frame, 0, 4);
				fileA.Close();
				fileA.Dispose();
				int columFrame = BitConverter.ToInt32(liColum, 0);
				int totalFrame = BitConverter.ToInt32(frame, 0);
				speed = 100 / (totalFrame / columFrame);
				_AviFile = new AviFile(_cName);
				Bitmap imgTemp = _AviFile.GetFrame(0);
				_Animation.Width = imgTemp.Width;
				_Animation.Height = imgTemp.Height;
				allFrame = _AviFile.GetMaxFrameCount();
				_AllFrmNum = allFrame;
				_CartFrDelay = new ushort[allFrame];
				_Animation.FileName = _cName;
				_Animation.Allnum = allFrame;
				_Animation.Type = 3;
				_Animation.Data.Add(imgTemp);
				for (int i = 0; i < allFrame; i++)
				{
					_CartFrDelay[i] = (ushort)speed;
					_Animation.Speed.Add(speed);
				}
			}
			catch
			{
				_Animation = null;
				_iserror = true;
			}
		}

		/// <summary>
		/// Returns a new bitmap for frame pnum from the decoder that matches _Animation.Type, or
		/// null when that decoder was never opened or the type is unknown. GIF and SWF frames pass
		/// through a PNG stream so the result stands apart from the decoder; the caller disposes
		/// it.
		/// </summary>
		private Bitmap GetSourceFrameBmp(int pnum)
		{
			Bitmap tempBmp = null;
			MemoryStream StreamA = new MemoryStream();
			switch (_Animation.Type)
			{
			case 1:
				if (_GifFile != null && _GifFrameDim != null)
				{
					// Selecting a frame changes the shared _GifFile, so each user of it selects
					// the frame it needs before saving.
					_GifFile.SelectActiveFrame(_GifFrameDim, pnum);
					_GifFile.Save(StreamA, ImageFormat.Png);
					Image frame = Image.FromStream(StreamA);
					tempBmp = new Bitmap(frame);
					frame.Dispose();
				}
				break;
			case 2:
				if (_SwfFile != null)
				{
					_SwfFile.Execute_Begin();
					_SwfFile.FrameIndex = pnum;
					_SwfFile.Execute_GetImage();
					// Every SWF frame goes through the same file on disk and is read back.
					_SwfFile.SaveToFile("swftoimg.jpg");
					_SwfFile.Execute_End();
					Image imgOld = Image.FromFile("swftoimg.jpg");
					imgOld.Save(StreamA, ImageFormat.Png);
					imgOld.Dispose();
					Image frame = Image.FromStream(StreamA);
					tempBmp = new Bitmap(frame);
					frame.Dispose();
				}
				break;
			case 3:
				if (_AviFile != null)
				{
					tempBmp = _AviFile.GetFrame(pnum);
				}
				break;
			}
			StreamA.Close();
			StreamA.Dispose();
			return tempBmp;
		}

		/// <summary>
		/// Opens a file, lets the matching Resolve method build a fresh _Animation, and on success
		/// enables the editing controls and resets the placement through AfreshLoadObj(0).
		/// </summary>
		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			// _isUserChange is false while the form fills its own controls, so this handler and the
			// others are ignored until ReDrawForm finishes.
			if (_isUserChange)
			{
				_iserror = false;
				// panel3 is disabled so no drag runs while the dialog and decoding are in
				// progress.
				panel3.Enabled = false;
				toolStripButton1.Enabled = false;
				OpenFileDialog fileDialog = new OpenFileDialog();
				fileDialog.Filter = "All Files|*gif;*.swf;*.avi|gif|*.gif|swf|*.swf|avi|*.avi";
				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					string titleStr = string.Empty;
					string inforStr = string.Empty;
					CustomCultureInfo myCulture = new CustomCultureInfo(ConstPara.AppLanguageFile);
					toolStripStatusLabel1.Text = myCulture.GetElemName("//Language/AnimationForm/Label5");
					toolStripProgressBar1.Style = ProgressBarStyle.Marquee;
					if (!toolStripProgressBar1.Visible)
					{
						toolStripProgressBar1.Visible = true;
					}
					_cName = fileDialog.FileName;
					// The extension alone picks the decoder, compared in lower case, so .GIF and
					// .gif are treated alike.
					switch (Path.GetExtension(_cName).ToLower())
					{
					case ".gif":
						_cType = 1;
						ResolveGif();
						break;
					case ".avi":
						_cType = 3;
						ResolveAvi();
						break;
					case ".swf":
						_cType = 2;
						ResolveSwf();
						break;
					default:
						titleStr = myCulture.GetElemName("//Language/Disarray/MessageTip/Tip1");
						inforStr = myCulture.GetElemName("//Language/Disarray/MessageTip/Tip15");
						MessageBox.Show(inforStr, titleStr, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						_iserror = true;
						break;
					}
					if (_iserror)
					{
						// The failed load left no animation, so nothing is left to lay out or play.
						groupBox1.Enabled = false;
						groupBox2.Enabled = false;
						toolStripButton2.Enabled = false;
						toolStripButton3.Enabled = false;
						toolStripButton4.Enabled = false;
						toolStripButton1.Enabled = true;
						toolStripStatusLabel1.Text = myCulture.GetElemName("//Language/AnimationForm/Label6");
						toolStripProgressBar1.Style = ProgressBarStyle.Blocks;
						myCulture.Close();
					}
					else
					{
						// The speed box shows the first frame's delay times 10, so a delay of 5
						// ticks shows 50.
						numericUpDown1.Value = _CartFrDelay[0] * 10;
						panel3.Enabled = true;
						groupBox1.Enabled = true;
						groupBox2.Enabled = true;
						toolStripButton2.Enabled = true;
						toolStripButton3.Enabled = true;
						toolStripButton4.Enabled = true;
						// Playback of the new file starts from its first frame.
						_CartPlayFrame = 0;
						_CartRepeatNum = 0;
						// 0 selects the full reset, with the start point at the origin.
						AfreshLoadObj(0);
						toolStripStatusLabel1.Text = myCulture.GetElemName("//Language/AnimationForm/Label7");
						toolStripProgressBar1.Style = ProgressBarStyle.Blocks;
						toolStripProgressBar1.Visible = false;
					}
				}
				else
				{
					// Cancelled: the animation loaded before stays, and so does dragging on it.
					panel3.Enabled = groupBox1.Enabled;
				}
				toolStripButton1.Enabled = true;
			}
		}

		/// <summary>
		/// Starts the preview: timer2 calls RefreshCartFrame every 10 ms tick, and loading stays
		/// disabled until the preview is stopped.
		/// </summary>
		private void toolStripButton2_Click(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				toolStripButton1.Enabled = false;
				toolStripButton2.Enabled = false;
				toolStripButton3.Enabled = true;
				timer2.Interval = 10;
				timer2.Enabled = true;
			}
		}

		/// <summary>
		/// Stops the preview; the frame position is kept, so playing again continues from it.
		/// </summary>
		private void toolStripButton3_Click(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				toolStripButton3.Enabled = false;
				toolStripButton2.Enabled = true;
				toolStripButton1.Enabled = true;
				timer2.Enabled = false;
			}
		}

		/// <summary>
		/// Writes the edit back: the delays, one rendered image of the stored first frame at the
		/// element's size, the animation object and the contrast. If any step throws, a fixed
		/// message is shown; the form closes in both cases.
		/// </summary>
		private void toolStripButton4_Click(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				try
				{
					// The new delays replace the element's delays, one a frame.
					ConstPara.SubEntity.StopTime.Clear();
					ConstPara.SubEntity.StopTime.AddRange(_CartFrDelay);
					// The target has the element's full size and is filled black.
					Bitmap sourBitmap = new Bitmap(ConstPara.SubEntity.Width, ConstPara.SubEntity.Height);
					Graphics sourGraphics = Graphics.FromImage(sourBitmap);
					sourGraphics.Clear(Color.Black);
					// The body runs once, for frame 0 only, drawn at y = 0 × height.
					for (int i = 0; i < 1; i++)
					{
						if (_OldPicBuf != null)
						{
							_OldPicBuf.Dispose();
						}
						Bitmap loadBmp = _Animation.Data[i];
						_OldPicBuf = new Bitmap(loadBmp.Width, loadBmp.Height);
						Graphics oldGraphics = Graphics.FromImage(_OldPicBuf);
						oldGraphics.Clear(Color.Black);
						oldGraphics.DrawImage(loadBmp, new Point(0, 0));
						// The rotation and the scaled buffer are rebuilt from the stored frame, as
						// RefreshCartFrame does for a played one, so the LED image below is that frame.
						OldPicToRotatePic();
						// Drawn into the existing _TurnPicBuf at its current size.
						Graphics turnGraphics = Graphics.FromImage(_TurnPicBuf);
						turnGraphics.DrawImage(_RotPicBuf, new Rectangle(0, 0, _RotPicBuf.Width, _RotPicBuf.Height), new Rectangle(0, 0, _TurnPicBuf.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
						turnGraphics.Dispose();
						// Same placement as in DrawLedPic, without its channel copy.
						Bitmap movPicBmp = new Bitmap(_PicLedRec.Width, _PicLedRec.Height, PixelFormat.Format32bppRgb);
						Graphics movGraphics = Graphics.FromImage(movPicBmp);
						switch (_Animation.ImageLayout)
						{
						case 0:
							movGraphics.DrawImage(_TurnPicBuf, _PicLedRec, _PicSelCutRect, GraphicsUnit.Pixel);
							break;
						case 1:
							using (TextureBrush pic_brush = new TextureBrush(_TurnPicBuf))
							{
								pic_brush.WrapMode = WrapMode.Tile;
								movGraphics.FillRectangle(pic_brush, new Rectangle(0, 0, _PicLedRec.Width - 1, _PicLedRec.Height - 1));
							}
							break;
						case 2:
						{
							int x = 0;
							int y = 0;
							if (_PicLedRec.Width >= _TurnPicBuf.Width && _PicLedRec.Height >= _TurnPicBuf.Height)
							{
								x = (_PicLedRec.Width - _TurnPicBuf.Width) / 2;
								y = (_PicLedRec.Height - _TurnPicBuf.Height) / 2;
								movGraphics.DrawImage(_TurnPicBuf, new Rectangle(x, y, _TurnPicBuf.Width, _TurnPicBuf.Height), new Rectangle(0, 0, _TurnPicBuf.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
							}
							else if (_PicLedRec.Width < _TurnPicBuf.Width && _PicLedRec.Height < _TurnPicBuf.Height)
							{
								x = (_TurnPicBuf.Width - _PicLedRec.Width) / 2;
								y = (_TurnPicBuf.Height - _PicLedRec.Height) / 2;
								movGraphics.DrawImage(_TurnPicBuf, new Rectangle(0, 0, _PicLedRec.Width, _PicLedRec.Height), new Rectangle(x, y, _PicLedRec.Width, _PicLedRec.Height), GraphicsUnit.Pixel);
							}
							else if (_PicLedRec.Width >= _TurnPicBuf.Width && _PicLedRec.Height < _TurnPicBuf.Height)
							{
								x = (_PicLedRec.Width - _TurnPicBuf.Width) / 2;
								y = (_TurnPicBuf.Height - _PicLedRec.Height) / 2;
								movGraphics.DrawImage(_TurnPicBuf, new Rectangle(x, 0, _TurnPicBuf.Width, _PicLedRec.Height), new Rectangle(0, y, _TurnPicBuf.Width, _PicLedRec.Height), GraphicsUnit.Pixel);
							}
							else if (_PicLedRec.Width < _TurnPicBuf.Width && _PicLedRec.Height >= _TurnPicBuf.Height)
							{
								x = (_TurnPicBuf.Width - _PicLedRec.Width) / 2;
								y = (_PicLedRec.Height - _TurnPicBuf.Height) / 2;
								movGraphics.DrawImage(_TurnPicBuf, new Rectangle(0, y, _PicLedRec.Width, _TurnPicBuf.Height), new Rectangle(x, 0, _PicLedRec.Width, _TurnPicBuf.Height), GraphicsUnit.Pixel);
							}
							break;
						}
						case 3:
							movGraphics.DrawImage(_TurnPicBuf, _PicLedRec, _PicZoomCutRect, GraphicsUnit.Pixel);
							break;
						case 4:
						{
							RectangleF stretch_rect = default(Rectangle);
							float xzoom = _PicLedRec.Width / (float)_PicZoomCutRect.Width;
							float yzoom = _PicLedRec.Height / (float)_PicZoomCutRect.Height;
							if (xzoom > yzoom)
							{
								stretch_rect = new RectangleF((_PicLedRec.Width - _PicZoomCutRect.Width * yzoom) / 2f, 0f, _PicZoomCutRect.Width * yzoom, _PicZoomCutRect.Height * yzoom);
							}
							else
							{
								stretch_rect = new RectangleF(0f, (_PicLedRec.Height - _PicZoomCutRect.Height * xzoom) / 2f, _PicZoomCutRect.Width * xzoom, _PicZoomCutRect.Height * xzoom);
							}
							movGraphics.DrawImage(_TurnPicBuf, stretch_rect, _PicZoomCutRect, GraphicsUnit.Pixel);
							break;
						}
						}
						movGraphics.Dispose();
						sourGraphics.DrawImage(movPicBmp, new Point(0, i * ConstPara.SubEntity.Height));
					}
					sourGraphics.Dispose();
					// The element keeps a single source bitmap.
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(sourBitmap);
					ConstPara.SubEntity.Data = _Animation;
					ConstPara.SubEntity.Contrast = (short)trackBar1.Value;
					timer2.Enabled = false;
				}
				catch
				{
					MessageBox.Show("文件太大");
				}
				Close();
			}
		}

		/// <summary>
		/// Closes without writing anything to the element.
		/// </summary>
		private void toolStripButton5_Click(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				Close();
			}
		}

		/// <summary>
		/// Toggles auto zoom and rebuilds the zoom and layout without redoing the turn.
		/// </summary>
		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				_Animation.IsZoom = checkBox1.Checked;
				_PicAutoZoom = _Animation.IsZoom;
				AfreshLoadObj(2);
			}
		}

		/// <summary>
		/// The combo index is stored as the turn, and the image is rebuilt from the turn on.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				_Animation.RotateAngle = comboBox1.SelectedIndex;
				_PicRotateType = _Animation.RotateAngle;
				AfreshLoadObj(1);
			}
		}

		/// <summary>
		/// Only stores PlaySpeed; preview timing uses _CartFrDelay.
		/// </summary>
		private void numericUpDown1_ValueChanged(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				_Animation.PlaySpeed = (int)numericUpDown1.Value;
			}
		}

		/// <summary>
		/// The trackbar and the numeric box mirror each other. _isUserChange is cleared while one sets
		/// the other, so the second change event does not echo back.
		/// </summary>
		private void trackBar1_Scroll(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				_isUserChange = false;
				numericUpDown2.Value = trackBar1.Value;
				_isUserChange = true;
			}
		}

		private void numericUpDown2_ValueChanged(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				_isUserChange = false;
				trackBar1.Value = (int)numericUpDown2.Value;
				_isUserChange = true;
			}
		}

		/// <summary>
		/// Keeps panel3 fitted and centered in panel2 when the dialog is resized.
		/// </summary>
		private void panel2_Resize(object sender, EventArgs e)
		{
			PicViewPanelSizeCh();
		}

		/// <summary>
		/// Each size change recomputes the zoom, derives the crop again, redraws the LED image and
		/// repaints; a null _PicView means ReDrawForm has not run yet.
		/// </summary>
		private void panel3_Resize(object sender, EventArgs e)
		{
			if (_PicView != null)
			{
				CompPicZoomCoe();
				ChangePicCutRec();
				DrawLedPic();
				RefreshViewPic();
			}
		}

		/// <summary>
		/// Dragging works only with layout 0 and auto zoom off, the only case where the crop
		/// follows the selection.
		/// </summary>
		private void panel3_MouseDown(object sender, MouseEventArgs e)
		{
			if (_Animation.ImageLayout == 0 && !_PicAutoZoom && e.Button == MouseButtons.Left)
			{
				_MoveBeforePos = new Point(e.X, e.Y);
				if (_PicSelRec.Contains(_MoveBeforePos))
				{
					_HaveSelRec = true;
				}
			}
		}

		/// <summary>
		/// A drag inside the selection moves the selection; outside it, it pans the image by moving
		/// the window against the mouse.
		/// </summary>
		private void panel3_MouseMove(object sender, MouseEventArgs e)
		{
			if (_Animation.ImageLayout == 0 && !_PicAutoZoom && e.Button == MouseButtons.Left)
			{
				int offsetx = e.X - _MoveBeforePos.X;
				int offsety = e.Y - _MoveBeforePos.Y;
				if (_MoveBeforePos.X != e.X)
				{
					_MoveBeforePos.X = e.X;
				}
				if (_MoveBeforePos.Y != e.Y)
				{
					_MoveBeforePos.Y = e.Y;
				}
				if (_HaveSelRec)
				{
					bool outoArea = true;
					RectangleF newRec = _PicSelRec;
					newRec.Offset(offsetx, offsety);
					// The selection must stay wholly inside the view, and touching its right or
					// bottom edge counts as outside.
					if (!(newRec.Left >= 0f) || !(newRec.Top >= 0f))
					{
						outoArea = false;
					}
					if (_PicView.Width <= newRec.Right || _PicView.Height <= newRec.Bottom)
					{
						outoArea = false;
					}
					if (outoArea)
					{
						if (timer1.Enabled)
						{
							timer1.Enabled = false;
						}
						if (!_PicSelRec.Equals(newRec))
						{
							_PicSelRec = newRec;
							ChangePicCutRec();
							DrawLedPic();
							RefreshViewPic();
						}
					}
					else
					{
						// Reaching an edge starts timer1, which keeps scrolling the window 10
						// pixels a tick in the drag's direction until the button is released or
						// the window reaches its limit.
						if (offsetx > 0)
						{
							offsetx = 10;
						}
						else if (offsetx < 0)
						{
							offsetx = -10;
						}
						if (offsety > 0)
						{
							offsety = 10;
						}
						else if (offsety < 0)
						{
							offsety = -10;
						}
						_OffsetMoveXY.X = offsetx;
						_OffsetMoveXY.Y = offsety;
						timer1.Enabled = true;
					}
				}
				else
				{
					RectangleF newCutRec = _PicCutRec;
					newCutRec.Offset(-offsetx, -offsety);
					// The window may reach at most one selection size beyond the image on each
					// side; a move that would cross that limit is dropped.
					if (newCutRec.Left > 0f - _PicSelRec.Width && newCutRec.Top > 0f - _PicSelRec.Height && newCutRec.Right < _TurnPicBuf.Width + _PicSelRec.Width && newCutRec.Bottom < _TurnPicBuf.Height + _PicSelRec.Height && !_PicCutRec.Equals(newCutRec))
					{
						_PicCutRec = newCutRec;
						ChangePicCutRec();
						DrawLedPic();
						RefreshViewPic();
					}
				}
			}
		}

		/// <summary>
		/// Ends a selection drag and stops any auto scroll.
		/// </summary>
		private void panel3_MouseUp(object sender, MouseEventArgs e)
		{
			if (_Animation.ImageLayout == 0 && !_PicAutoZoom)
			{
				if (_HaveSelRec)
				{
					_HaveSelRec = false;
				}
				if (timer1.Enabled)
				{
					timer1.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Repaints from the buffer; nothing is drawn before the first RefreshViewPic.
		/// </summary>
		private void panel3_Paint(object sender, PaintEventArgs e)
		{
			if (_ViewPicBuf != null)
			{
				e.Graphics.DrawImage(_ViewPicBuf, 0, 0);
			}
		}

		/// <summary>
		/// Moves the window by _OffsetMoveXY within the same limits as panning; at a limit the
		/// timer stops itself.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			RectangleF newCutRec = _PicCutRec;
			newCutRec.Offset(_OffsetMoveXY);
			if (newCutRec.Left > 0f - _PicSelRec.Width && newCutRec.Top > 0f - _PicSelRec.Height && newCutRec.Right < _TurnPicBuf.Width + _PicSelRec.Width && newCutRec.Bottom < _TurnPicBuf.Height + _PicSelRec.Height)
			{
				if (!_PicCutRec.Equals(newCutRec))
				{
					_PicCutRec = newCutRec;
					ChangePicCutRec();
					DrawLedPic();
					RefreshViewPic();
				}
			}
			else
			{
				timer1.Enabled = false;
			}
		}

		/// <summary>
		/// Shows the current frame and then counts down its delay. With a delay of 3, the first
		/// tick loads 3 and drops to 2, and the second drops to 1. The third sees 1, advances the
		/// frame and drops to 0, so the frame stays for 3 ticks and the next tick reads the new
		/// frame's delay.
		/// </summary>
		private void timer2_Tick(object sender, EventArgs e)
		{
			RefreshCartFrame();
			// Adds the set interval on each tick, so it counts nominal time, not measured time.
			counttime += timer2.Interval;
			if (_CartRepeatNum == 0)
			{
				_CartRepeatNum = Math.Max(_CartFrDelay[_CartPlayFrame] / 1, 1);
			}
			if (_CartRepeatNum == 1)
			{
				_CartPlayFrame++;
			}
			if (_CartRepeatNum > 0)
			{
				_CartRepeatNum--;
			}
			if (_CartPlayFrame >= _AllFrmNum)
			{
				_CartPlayFrame = 0;
				_CartRepeatNum = 0;
			}
			toolStripStatusLabel1.Text = "Play:" + _CartPlayFrame.ToString() + " Time:" + counttime.ToString();
		}

		/// <summary>
		/// Layout 4 needs auto zoom, so it turns it on; layouts 0 to 3 turn it off. Either way the
		/// zoom and layout are rebuilt without redoing the turn.
		/// </summary>
		private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isUserChange)
			{
				_Animation.ImageLayout = comboBox3.SelectedIndex;
				switch (comboBox3.SelectedIndex)
				{
				default:
					break;
				case 4:
					_Animation.IsZoom = true;
					_PicAutoZoom = _Animation.IsZoom;
					AfreshLoadObj(2);
					break;
				case 0:
				case 1:
				case 2:
				case 3:
					_Animation.IsZoom = false;
					_PicAutoZoom = _Animation.IsZoom;
					AfreshLoadObj(2);
					break;
				}
			}
		}

		/// <summary>
		/// Stops both timers first, so no tick draws from decoders that are released below.
		/// </summary>
		private void AnimationForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			timer1.Enabled = false;
			timer2.Enabled = false;
			if (_GifFrameDim != null)
			{
				_GifFrameDim = null;
			}
			if (_GifFile != null)
			{
				_GifFile.Dispose();
			}
			if (_SwfFile != null)
			{
				_SwfFile = null;
			}
			if (_AviFile != null)
			{
				_AviFile.Dispose();
			}
		}

		/// <summary>
		/// Builds the controls: panel3 sits inside panel2, which fills the left side of the split.
		/// Buttons 2 to 4 start disabled, and checkBox1 is hidden, so auto zoom changes only
		/// through comboBox3. comboBox1's six entries follow the order that OldPicToRotatePic
		/// expects. timer1 keeps the default interval of 100 ms, and timer2's is set when play
		/// starts.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LEDShowCX.UserForms.AnimationForm));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			this.comboBox3 = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.faceTitlePanel1 = new LEDShowCX.FaceTitlePanel(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.timer2 = new System.Windows.Forms.Timer(this.components);
			this.toolStrip1.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.splitContainer1).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.numericUpDown2).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.trackBar1).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.numericUpDown1).BeginInit();
			this.SuspendLayout();
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[7]
			{
				this.toolStripButton1,
				this.toolStripSeparator1,
				this.toolStripButton2,
				this.toolStripButton3,
				this.toolStripSeparator2,
				this.toolStripButton4,
				this.toolStripButton5
			});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(731, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			this.toolStripButton1.Image = (System.Drawing.Image)resources.GetObject("toolStripButton1.Image");
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(49, 22);
			this.toolStripButton1.Text = "加载";
			this.toolStripButton1.Click += new System.EventHandler(toolStripButton1_Click);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			this.toolStripButton2.Enabled = false;
			this.toolStripButton2.Image = (System.Drawing.Image)resources.GetObject("toolStripButton2.Image");
			this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton2.Name = "toolStripButton2";
			this.toolStripButton2.Size = new System.Drawing.Size(49, 22);
			this.toolStripButton2.Text = "预览";
			this.toolStripButton2.Click += new System.EventHandler(toolStripButton2_Click);
			this.toolStripButton3.Enabled = false;
			this.toolStripButton3.Image = (System.Drawing.Image)resources.GetObject("toolStripButton3.Image");
			this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton3.Name = "toolStripButton3";
			this.toolStripButton3.Size = new System.Drawing.Size(49, 22);
			this.toolStripButton3.Text = "停止";
			this.toolStripButton3.Click += new System.EventHandler(toolStripButton3_Click);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			this.toolStripButton4.Enabled = false;
			this.toolStripButton4.Image = (System.Drawing.Image)resources.GetObject("toolStripButton4.Image");
			this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton4.Name = "toolStripButton4";
			this.toolStripButton4.Size = new System.Drawing.Size(49, 22);
			this.toolStripButton4.Text = "确认";
			this.toolStripButton4.Click += new System.EventHandler(toolStripButton4_Click);
			this.toolStripButton5.Image = (System.Drawing.Image)resources.GetObject("toolStripButton5.Image");
			this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton5.Name = "toolStripButton5";
			this.toolStripButton5.Size = new System.Drawing.Size(49, 22);
			this.toolStripButton5.Text = "取消";
			this.toolStripButton5.Click += new System.EventHandler(toolStripButton5_Click);
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[2]
			{
				this.toolStripStatusLabel1,
				this.toolStripProgressBar1
			});
			this.statusStrip1.Location = new System.Drawing.Point(0, 408);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(731, 22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(29, 17);
			this.toolStripStatusLabel1.Text = "位置";
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
			this.panel1.Controls.Add(this.splitContainer1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 25);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(731, 383);
			this.panel1.TabIndex = 2;
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.splitContainer1.Panel1.Controls.Add(this.panel2);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
			this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
			this.splitContainer1.Panel2.Controls.Add(this.faceTitlePanel1);
			this.splitContainer1.Size = new System.Drawing.Size(731, 383);
			this.splitContainer1.SplitterDistance = 512;
			this.splitContainer1.TabIndex = 0;
			this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(512, 383);
			this.panel2.TabIndex = 0;
			this.panel2.Resize += new System.EventHandler(panel2_Resize);
			this.panel3.Location = new System.Drawing.Point(130, 125);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(263, 186);
			this.panel3.TabIndex = 0;
			this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(panel3_Paint);
			this.panel3.MouseDown += new System.Windows.Forms.MouseEventHandler(panel3_MouseDown);
			this.panel3.MouseMove += new System.Windows.Forms.MouseEventHandler(panel3_MouseMove);
			this.panel3.MouseUp += new System.Windows.Forms.MouseEventHandler(panel3_MouseUp);
			this.panel3.Resize += new System.EventHandler(panel3_Resize);
			this.groupBox2.Controls.Add(this.numericUpDown2);
			this.groupBox2.Controls.Add(this.trackBar1);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Location = new System.Drawing.Point(3, 212);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(209, 100);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "颜色值";
			this.numericUpDown2.Location = new System.Drawing.Point(88, 20);
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new System.Drawing.Size(99, 21);
			this.numericUpDown2.TabIndex = 9;
			this.numericUpDown2.ValueChanged += new System.EventHandler(numericUpDown2_ValueChanged);
			this.trackBar1.Location = new System.Drawing.Point(24, 47);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(175, 45);
			this.trackBar1.TabIndex = 8;
			this.trackBar1.Scroll += new System.EventHandler(trackBar1_Scroll);
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(22, 26);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(41, 12);
			this.label4.TabIndex = 7;
			this.label4.Text = "对比度";
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.comboBox3);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.numericUpDown1);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.comboBox1);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.checkBox1);
			this.groupBox1.Location = new System.Drawing.Point(3, 36);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(209, 170);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "大小形状";
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(22, 20);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(53, 12);
			this.label5.TabIndex = 32;
			this.label5.Text = "显示方式";
			this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox3.FormattingEnabled = true;
			this.comboBox3.Items.AddRange(new object[5]
			{
				"无",
				"平铺",
				"居中",
				"拉伸",
				"缩放"
			});
			this.comboBox3.Location = new System.Drawing.Point(21, 37);
			this.comboBox3.Name = "comboBox3";
			this.comboBox3.Size = new System.Drawing.Size(107, 20);
			this.comboBox3.TabIndex = 31;
			this.comboBox3.SelectedIndexChanged += new System.EventHandler(comboBox3_SelectedIndexChanged);
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(22, 116);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 12);
			this.label3.TabIndex = 6;
			this.label3.Text = "播放速度";
			this.numericUpDown1.Maximum = new decimal(new int[4] { 10000, 0, 0, 0 });
			this.numericUpDown1.Location = new System.Drawing.Point(21, 134);
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(120, 21);
			this.numericUpDown1.TabIndex = 5;
			this.numericUpDown1.ValueChanged += new System.EventHandler(numericUpDown1_ValueChanged);
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(134, 84);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 12);
			this.label2.TabIndex = 4;
			this.label2.Text = "度(顺时针)";
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Items.AddRange(new object[6]
			{
				"0",
				"90",
				"180",
				"270",
				"水平翻转",
				"垂直翻转"
			});
			this.comboBox1.Location = new System.Drawing.Point(21, 80);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(107, 20);
			this.comboBox1.TabIndex = 2;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(comboBox1_SelectedIndexChanged);
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(21, 63);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 12);
			this.label1.TabIndex = 1;
			this.label1.Text = "旋转角度";
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point(104, 112);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(72, 16);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "自动缩放";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.Visible = false;
			this.checkBox1.CheckedChanged += new System.EventHandler(checkBox1_CheckedChanged);
			this.faceTitlePanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.faceTitlePanel1.FaceBackColor = System.Drawing.SystemColors.GrayText;
			this.faceTitlePanel1.Location = new System.Drawing.Point(0, 0);
			this.faceTitlePanel1.Name = "faceTitlePanel1";
			this.faceTitlePanel1.Size = new System.Drawing.Size(215, 30);
			this.faceTitlePanel1.TabIndex = 0;
			this.faceTitlePanel1.TitleDirection = LEDShowCX.FaceTitlePanel.TitlePanelDirection.Horizontal;
			this.faceTitlePanel1.TitleStr = "参数调整";
			this.timer1.Tick += new System.EventHandler(timer1_Tick);
			this.timer2.Tick += new System.EventHandler(timer2_Tick);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(731, 430);
			base.Controls.Add(this.panel1);
			base.Controls.Add(this.statusStrip1);
			base.Controls.Add(this.toolStrip1);
			base.MinimizeBox = false;
			base.Name = "AnimationForm";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "加载动画";
			base.FormClosed += new System.Windows.Forms.FormClosedEventHandler(AnimationForm_FormClosed);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.splitContainer1).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.numericUpDown2).EndInit();
			((System.ComponentModel.ISupportInitialize)this.trackBar1).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.numericUpDown1).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
