/*
 * Part of the main window: it declares the menus, toolbars, screen/program/element tree and editor
 * panels, and holds the logic that draws the selected display element into preview bitmaps and
 * opens the matching edit dialog. State is shared through the static ConstPara: SubScreen,
 * CurScreen, SubProgram, SubEntity and CurNodeLevel name the current selection, and tree node keys
 * are built from their Index values. Editing dialogs hook AttrChangeEvent to ShowViewForm, which
 * rebuilds SubEntity.SourBitmap with the Init* renderer chosen by entity type and then refreshes
 * and shows UserDisplayForm. Init* methods give a one-page preview, or a named placeholder for
 * empty text. Get* methods give every page, and for single-line text can restack a wide strip into
 * rows.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Drawing.Imaging;
using System.Windows.Forms;
using Microsoft.Win32;
using PelvoMex;
using LEDShowCX.UserComponets;
using LEDShowCX.UserForms;
using LEDShowCX.UserClass;
using LEDShowCX.UserControls;

namespace LEDShowCX
{
	public partial class MainForm : Form
	{
		private StatusStrip statusStrip1;

		private MenuStripEx menuStripEx1;

		private ToolStripEx toolStripEx1;

		private ToolStripButton Programtsb;

		private ToolStripSeparator toolStripSeparator5;

		private ToolStripButton SLinetsb;

		private ToolStripButton MLinetsb;

		private ToolStripButton Tabletsb;

		private ToolStripButton Picttsb;

		private ToolStripButton Carttsb;

		private ToolStripButton Flashtsb;

		private ToolStripSeparator toolStripSeparator6;

		private ToolStripButton Timetsb;

		private ToolStripButton Dialtsb;

		private ToolStripButton Timertsb;

		private ToolStripSeparator toolStripSeparator7;

		private ToolStripButton Tempurtsb;

		private ToolStripButton Humitsb;

		private ToolStripSeparator toolStripSeparator8;

		private ToolStripButton Deletsb;

		private ToolStripEx toolStripEx2;

		private SplitContainer splitContainer1;

		/// <summary>
		/// Three-level tree: screen nodes keyed by a screen Index, program nodes under them keyed
		/// by a program Index, and element nodes at level 2 under each program.
		/// </summary>
		private TreeView treeView1;

		private Panel panel1;

        private FaceTitlePanel faceTitlePanel1;

		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;

		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;

		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
		private ToolStripMenuItem Filemni;

		private ToolStripMenuItem FileNewmni;

		private ToolStripMenuItem FileOpenmni;

		private ToolStripMenuItem FileSavemni;

		private ToolStripMenuItem FileSaveAsmni;

		private ToolStripSeparator toolStripSeparator1;

		private ToolStripMenuItem SystemExitmni;

		private ToolStripMenuItem Setupmni;

		private ToolStripMenuItem SetupScrmni;

		private ToolStripMenuItem SetupRestartmni;

		private ToolStripMenuItem SetupUpmni;

		private ToolStripSeparator toolStripSeparator2;

		private ToolStripMenuItem SetupEffmni;

		private ToolStripMenuItem Editmni;

		private ToolStripMenuItem EditProgrammni;

		private ToolStripSeparator toolStripSeparator10;

		private ToolStripMenuItem EditSLinemni;

		private ToolStripMenuItem EditMLinemni;

		private ToolStripMenuItem EditTablemni;

		private ToolStripMenuItem EditPictmni;

		private ToolStripMenuItem EditCartMni;

		private ToolStripMenuItem EditFlashmni;

		private ToolStripSeparator toolStripSeparator11;

		private ToolStripMenuItem EditTimemni;

		private ToolStripMenuItem EditDialmni;

		private ToolStripMenuItem EditTimermni;

		private ToolStripSeparator toolStripSeparator12;

		private ToolStripMenuItem Edittempurmni;

		private ToolStripMenuItem EditHumimni;

		private ToolStripSeparator toolStripSeparator13;

		private ToolStripMenuItem EditDelmni;

		private ToolStripMenuItem Sendmni;

		private ToolStripMenuItem SendSocketmni;

		private ToolStripMenuItem SendExportmni;

		private ToolStripSeparator toolStripSeparator3;

		private ToolStripMenuItem CorrTimemni;

		private ToolStripMenuItem Brightmni;

		private ToolStripSeparator toolStripSeparator4;

		private ToolStripMenuItem TurnOnmni;

		private ToolStripMenuItem TurnOffmni;

		private ToolStripMenuItem FixedTimemni;

		private ToolStripSeparator toolStripSeparator15;

		private ToolStripMenuItem ClearProgmni;

		private ToolStripMenuItem Languagemni;

		private ToolStripMenuItem zhCNmni;

		private ToolStripMenuItem zhTWmni;

		private ToolStripMenuItem enUSmni;

		private ToolStripMenuItem esESmni;

		private ToolStripMenuItem Aboutmni;

		private ToolStripMenuItem Hardwaremni;

		private ToolStripSeparator toolStripSeparator14;

		private ToolStripMenuItem Vermni;

		private ToolStripMenuItem Notemni;

		private ToolStripMenuItem Questionmni;

		private ToolStripButton Sendtsb;

		private ToolStripButton Exporttsb;

		private Splitter splitter1;

        private Panel panel4;

        private Panel panel8;

        private TimerControl timerControl1;

        private ClockControl clockControl1;

        private DigitalControl digitalControl1;

        private TextControl textControl1;

        private ProgControl progControl1;

        private ScreenControl screenControl1;

        private FaceTitlePanel faceTitlePanel3;

        private Panel panel2;

        private Panel panel5;

        private Panel panel9;

        /// <summary>
        /// The location of this panel, offset by 10 px, sets where the preview window first
        /// appears.
        /// </summary>
        private Panel panel7;

        private FaceTitlePanel faceTitlePanel2;

        private Panel panel3;

        private ToolStripStatusLabel toolStripStatusLabel4;

        private ToolStripButton Querytsb;

        private ToolStripSeparator toolStripSeparator16;

        private ToolStripSeparator toolStripSeparator17;

        private ToolStripButton Playtsb;

        private ToolStripSeparator toolStripSeparator18;

        private Panel panel6;

        private ToolStripButton Cleartsb;

        private ToolStripButton CorrTimetsb;

        private ToolStripButton Brighttsb; 

        private ToolStripMenuItem BadBlockmni;

        private ToolStripButton AVItab;

        /// <summary>
        /// Refreshed after the animation dialog closes so it shows the edited data.
        /// </summary>
        private VideoControl videoControl1;

        private ContextMenuStrip Scrcms;

        private ToolStripMenuItem ScrtoProcsmi;

        private ToolStripSeparator toolStripSeparator19;

        private ToolStripMenuItem ScrtoMoveUpcsmi;

        private ToolStripMenuItem ScrtoMoveDowncsmi;

        private ToolStripSeparator toolStripSeparator20;

        private ToolStripMenuItem ScrtoSendcsmi;

        private ToolStripMenuItem ScrtoExportcsmi;

        private ContextMenuStrip Procms;

        private ToolStripMenuItem ProtoMoveupcsmi;

        private ToolStripMenuItem ProtoMovedowncsmi;

        private ToolStripSeparator toolStripSeparator21;

        private ToolStripMenuItem ProtoCopycsmi;

        private ToolStripMenuItem ProtoPastecsmi;

        private ToolStripSeparator toolStripSeparator22;

        private ToolStripMenuItem ProtoDelcsmi;

        private ContextMenuStrip Elecms;

        private ToolStripMenuItem ElemtoEditcsmi;

        private ToolStripSeparator toolStripSeparator23;

        private ToolStripMenuItem ElemtoMoveupcsmi;

        private ToolStripMenuItem ElemtoMovedowncsmi;

        private ToolStripSeparator toolStripSeparator24;

        private ToolStripMenuItem ElemtoCopycsmi;

        private ToolStripMenuItem ElemtoPastecsmi;

        private ToolStripSeparator toolStripSeparator25;

        private ToolStripMenuItem ElemtoDelcsmi;

        private ToolStripSeparator toolStripSeparator9;

        private ToolStripMenuItem AddBgrmni;

        private PictControl pictControl1;
		private ToolStripMenuItem trTRmni;

		/// <summary>
		/// Rebuilds the preview for the selected element, then refreshes and shows the preview
		/// window; with no element selected, only the refresh and show happen.
		/// </summary>
		private void ShowViewForm()
		{
			if (ConstPara.SubEntity != null)
			{
				// The type value chooses the renderer below. A value with no case, such as 3,
				// leaves SourBitmap unchanged.
				byte entityType = (byte)ConstPara.SubEntity.EntityType;
				switch (entityType)
				{
				// Each case clears SourBitmap and adds exactly one new bitmap, so the preview
				// holds one image sized from the element's current Width and Height.
				case 1:
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(InitSTextBitmap(ConstPara.SubEntity));
					break;
				case 2:
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(InitMTextBitmap(ConstPara.SubEntity));
					break;
				case 4:
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(InitPict(ConstPara.SubEntity));
					break;
				// Types 5, 6 and 12 share the video renderer, and each casts Data to Animation,
				// which throws if Data holds another type.
				case 5:
				case 6:
				case 12:
					PelvoMex.BaseEntity.Animation animation = (PelvoMex.BaseEntity.Animation)ConstPara.SubEntity.Data;
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(InitVideo(ConstPara.SubEntity));
					break;
				case 7:
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(InitDigital(ConstPara.SubEntity));
					break;
				case 8:
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(InitClock(ConstPara.SubEntity));
					break;
				case 9:
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(InitTimer(ConstPara.SubEntity));
					break;
				// Types 10 and 11 share one environment renderer.
				case 10:
				case 11:
					ConstPara.SubEntity.SourBitmap.Clear();
					ConstPara.SubEntity.SourBitmap.Add(InitEnvir(ConstPara.SubEntity));
					break;
				}
			}
			// Runs for every call, including when SubEntity is null.
			this.UserDisplayForm.uRefresh();
			// A window that is already visible is only restored with ShowWindow command 9. A first
			// showing, once the main window is shown, positions it 10 px inside panel9, in screen
			// coordinates.
			if (this.UserDisplayForm.Visible)
			{
				SystemAPI.ShowWindow(this.UserDisplayForm.Handle, 9);
			}
			else if (this.Visible)
			{
				System.Drawing.Point point = this.splitContainer1.Panel2.PointToScreen(new System.Drawing.Point(this.panel9.Location.X + 10, this.panel9.Location.Y + 10));
				this.UserDisplayForm.Location = point;
				this.UserDisplayForm.Show(this);
			}
			
		}

		/// <summary>
		/// Opens the text editor modally. Every attribute change it raises calls ShowViewForm, so
		/// the preview is redrawn while the dialog stays open.
		/// </summary>
		private void ShowEditTextForm()
		{

			EditTextForm editTextForm = new EditTextForm();
			editTextForm.LoadLanguage();
			// The handler is attached to a form created fresh on each call, so handlers do not
			// pile up across openings.
			editTextForm.AttrChangeEvent += new LEDShowCX.UserForms.EditTextForm.AttrEventHandler(this.ShowViewForm);
			editTextForm.ReDrawForm();
			// Left edge is 5 px right of UserLocation.X and top edge sits just under the preview
			// window: a preview at Y=200 with height 96 puts the dialog at Y=296.
			editTextForm.Location = new System.Drawing.Point(this.UserLocation.X + 5, this.UserDisplayForm.Location.Y + this.UserDisplayForm.Height);
			editTextForm.ShowDialog(this);
		}

		/// <summary>
		/// Opens the picture dialog modally with no attribute event hooked up; ShowSelForm
		/// refreshes the preview after it closes.
		/// </summary>
		private void ShowPictureForm()
		{
			PictForm pictForm = new PictForm();
			pictForm.LoadLanguage();
			pictForm.ReDrawForm();
			pictForm.ShowDialog(this);
		}

		/// <summary>
		/// Opens the animation dialog modally and refreshes the video control once it closes.
		/// </summary>
		private void ShowCartForm()
		{
			AnimationForm animationForm = new AnimationForm();
			animationForm.LoadLanguage();
			animationForm.ReDrawForm();
			animationForm.ShowDialog(this);
			this.videoControl1.ControlRefresh();
		}

		private void ShowFlashForm()
		{
		}
        /// <summary>
        /// Opens the AVI dialog modally.
        /// </summary>
        private void ShowAVIForm()
        {
            LEDShowCX.UserForms.AVIForm f = new LEDShowCX.UserForms.AVIForm();
            f.ReDrawForm();
            f.ShowDialog();
        }
		

		/// <summary>
		/// An empty name selects the current program node. A non-empty name either loads that
		/// element directly, when it is already the selected level-2 node, or selects its node
		/// under the current screen and program. Example: screen Index 0, program Index 1, name "3"
		/// selects Nodes["0"].Nodes["1"].Nodes["3"].
		/// </summary>
		private void ChangeSeleDataEntity(string name)
		{
			if (name != string.Empty)
			{
				// SelectedNode must be non-null here, or a NullReferenceException is thrown.
				if (this.treeView1.SelectedNode.Name == name && this.treeView1.SelectedNode.Level == 2)
				{
					ConstPara.SubEntity = ConstPara.SubProgram.GetElem(name);
				}
				else
				{
					// Each key lookup returns null when absent, so a missing screen or program key
					// throws on the next .Nodes access.
					this.treeView1.SelectedNode = this.treeView1.Nodes[ConstPara.SubScreen.Index.ToString()].Nodes[ConstPara.SubProgram.Index.ToString()].Nodes[name];
				}
			}
			else
			{
				this.treeView1.SelectedNode = this.treeView1.Nodes[ConstPara.SubScreen.Index.ToString()].Nodes[ConstPara.SubProgram.Index.ToString()];
			}
		}

		/// <summary>
		/// Picks the dialog from the selected element's type. Type 0 counts as text. A type with no
		/// case opens nothing but still refreshes the preview.
		/// </summary>
		private void ShowSelForm(string para)
		{
			switch (ConstPara.SubEntity.EntityType)
			{
			case 0:
			case (ushort)BaseEntity.ENTITYTYPE.SINGLETEXT:
			case (ushort)BaseEntity.ENTITYTYPE.MULTITEXT:
			case (ushort)BaseEntity.ENTITYTYPE.TABLETEXT:
				this.ShowEditTextForm();
				break;
			case (ushort)BaseEntity.ENTITYTYPE.IMAGE:
				this.ShowPictureForm();
				break;
			case (ushort)BaseEntity.ENTITYTYPE.TEXTEFF:
				this.ShowCartForm();
				break;
			case (ushort)BaseEntity.ENTITYTYPE.PICTEFF:
				this.ShowFlashForm();
				break;
            case (ushort)BaseEntity.ENTITYTYPE.AVIANIMA:
                this.ShowAVIForm();
                break;
			}
            this.UserDisplayForm.uRefresh();
		}

		/// <summary>
		/// Writes the new geometry first so that ShowViewForm's renderers, which size bitmaps from
		/// Width and Height, draw at the new size; SelShowAttr then runs with the updated values.
		/// </summary>
		private void ChangeElemSize(System.Drawing.Rectangle psize)
		{
			if (ConstPara.SubEntity != null)
			{
				ConstPara.SubEntity.X = (ushort)psize.X;
				ConstPara.SubEntity.Y = (ushort)psize.Y;
				ConstPara.SubEntity.Width = (ushort)psize.Width;
				ConstPara.SubEntity.Height = (ushort)psize.Height;
				this.ShowViewForm();
				this.SelShowAttr();
			}
		}

		private void UserChangeSize()
		{
		}

		/// <summary>
		/// Deletion goes through DelTreeElem, which works from the current tree selection.
		/// </summary>
		private void DelElemData(string pname)
		{
			this.DelTreeElem();
		}

		/// <summary>
		/// Removal acts only at tree level 2. The node, keyed by the item's Index, is removed
		/// under the current screen and program, as DelTreeElem finds them.
		/// </summary>
		private void DelObjData()
		{
			byte curNodeLevel = ConstPara.CurNodeLevel;
			if (curNodeLevel == 2)
			{
				// The element is removed from the program's data first, then its node is removed
				// from the tree under CurScreen and SubProgram.
				ConstPara.SubProgram.RemoveData(ConstPara.SubEntity);
				this.treeView1.Nodes[ConstPara.CurScreen.Index.ToString()].Nodes[ConstPara.SubProgram.Index.ToString()].Nodes.RemoveByKey(ConstPara.SubEntity.Index.ToString());
			}
		}

		/// <summary>
		/// One-page preview of a single-line text element, sized to the element; returns null for
		/// null input. RTF is laid out with the element's Scattered and Offset settings and the
		/// EditText002 flag. Empty text gives a placeholder: a dark green (0,100,0) fill with the
		/// element name in red at (2,2), in a 14 px font. A bordered element is laid out again by a
		/// stroke pager whose first page replaces the blank bitmap.
		/// </summary>
		private Bitmap InitSTextBitmap(BaseEntity pbe)
		{
			Bitmap result=null;

			if (pbe != null)
			{
				result = new Bitmap(pbe.Width, pbe.Height);
				PelvoMex.BaseEntity.Text text = (PelvoMex.BaseEntity.Text)pbe.Data;
				RichTextEdit.RtfPaging rtfPaging = new RichTextEdit.RtfPaging();
				rtfPaging.Scattered = text.Scattered;
				rtfPaging.VertOff = text.Offset;
                rtfPaging.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
				if (rtfPaging.ElemEmpty)
				{
					// The literal default is overwritten by the font name read from the language
					// file at //Language/Disarray/Font/FontName.
					string familyName = "宋体";
					CustomCultureInfo customCultureInfo = new CustomCultureInfo(ConstPara.AppLanguageFile);
					familyName = customCultureInfo.GetElemName("//Language/Disarray/Font/FontName");
					customCultureInfo.Close();
					System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 100, 0));
					System.Drawing.Font font = new System.Drawing.Font(familyName, 14f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
					System.Drawing.Brush brush2 = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
					System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(result);
					// Fill covers the whole bitmap, from (0,0) to the element's full size.
					graphics.FillRectangle(brush, new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), result.Size));
					graphics.DrawString(pbe.Name, font, brush2, 2f, 2f);
					graphics.Dispose();
					brush.Dispose();
					brush2.Dispose();
					font.Dispose();
				}
				else
				{
					// Bordered text uses its own pager with a pen built from BorderColor and
					// BorderWidth; the plain pager loaded above still serves the emptiness test.
					if (text.IsBorder)
					{
						RichTextEdit.RtfStrokePag rtfStrokePag = new RichTextEdit.RtfStrokePag();
						rtfStrokePag.StrokPen = new System.Drawing.Pen(text.BorderColor, text.BorderWidth);
						rtfStrokePag.Scattered = text.Scattered;
						rtfStrokePag.VertOff = text.Offset;
                        rtfStrokePag.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
						result = rtfStrokePag.GetFirstPage();
					}
					else
					{
						result = rtfPaging.GetFirstPage();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Every page of a single-line text element, used for output rather than preview. A first
		/// load with EditText002 only tests for empty text; empty text returns a blank bitmap of
		/// the element's size. The layout flag depends on the effect: s_value 2 uses EditText001,
		/// anything else uses EditText002.
		/// </summary>
		private Bitmap GetSTextBitmap(BaseEntity pbe)
		{
			Bitmap result = null;
			if (pbe != null)
			{
				result = new Bitmap(pbe.Width, pbe.Height);
				PelvoMex.BaseEntity.Text text = (PelvoMex.BaseEntity.Text)pbe.Data;
				RichTextEdit.RtfPaging rtfPaging = new RichTextEdit.RtfPaging();
				rtfPaging.Scattered = text.Scattered;
				rtfPaging.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
				if (!rtfPaging.ElemEmpty)
				{
					uint prcf = 0u;
					ushort s_value = pbe.Eff.s_value;
					if (s_value != 2)
					{
						prcf = ConstPara.EditText002;
					}
					else
					{
						prcf = ConstPara.EditText001;
					}
					System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
					string[] array = new string[1];
					if (text.IsBorder)
					{
						RichTextEdit.RtfStrokePag rtfStrokePag = new RichTextEdit.RtfStrokePag();
						rtfStrokePag.Scattered = text.Scattered;
						rtfStrokePag.StrokPen = new System.Drawing.Pen(text.BorderColor, text.BorderWidth);
						rtfStrokePag.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, prcf);
						// GetAllPage returns the page image through result; the list and array
						// filled beside it are not read afterwards.
						rtfStrokePag.GetAllPage(ref result, ref arrayList, ref array);
					}
					else
					{
						rtfPaging.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, prcf);
						rtfPaging.GetAllPage(ref result, ref arrayList, ref array);
					}
					// For s_value 2 the result is one wide strip. Its size is stored as
					// SourceWidth/SourceHeight, then it is cut into element-width pieces stacked
					// top to bottom.
					if (pbe.Eff.s_value == 2)
					{
						pbe.SourceWidth = (ushort)result.Width;
						pbe.SourceHeight = (ushort)result.Height;
						
						// Ceiling division. Strip width 200 and element width 64 give 200/64 = 3
						// with remainder 8, so num = 4 and the new bitmap is 64 wide and 4 ×
						// height tall.
						int num = result.Width / pbe.Width;
						if (result.Width % pbe.Width != 0)
						{
							num++;
						}
						Bitmap bitmap = new Bitmap(pbe.Width, num * pbe.Height);
						System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
						
						// The black clear fills any area the strip does not reach, such as the
						// right part of the last piece.
						graphics.Clear(System.Drawing.Color.Black);
						for (int i = 0; i < num; i++)
						{
							// Piece i is taken from x = i × Width of the strip and drawn at y = i
							// × Height; with height 16, piece 2 is taken from x=128 and drawn at
							// y=32.
							graphics.DrawImage(result, new System.Drawing.Rectangle(0, i * pbe.Height, pbe.Width, pbe.Height), new System.Drawing.Rectangle(i * pbe.Width, 0, pbe.Width, pbe.Height), System.Drawing.GraphicsUnit.Pixel);
						}
						graphics.Dispose();
						// The strip is disposed and the stacked bitmap is returned in its place.
						result.Dispose();
						return bitmap;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Every page of a multi-line text element. A first load with EditText002 only tests for
		/// empty text, and empty text returns a blank element-sized bitmap. s_value 3 lays out with
		/// EditText003 and records the result size as SourceWidth/SourceHeight without restacking;
		/// any other value uses EditText004.
		/// </summary>
		private Bitmap GetMTextBitmap(BaseEntity pbe)
		{
			Bitmap result = null;
			if (pbe != null)
			{
				result = new Bitmap(pbe.Width, pbe.Height);
				PelvoMex.BaseEntity.Text text = (PelvoMex.BaseEntity.Text)pbe.Data;
				RichTextEdit.RtfPaging rtfPaging = new RichTextEdit.RtfPaging();
				rtfPaging.Scattered = text.Scattered;
				rtfPaging.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
				if (!rtfPaging.ElemEmpty)
				{
					uint prcf = 0u;
					ushort s_value = pbe.Eff.s_value;
					if (s_value != 3)
					{
						prcf = ConstPara.EditText004;
					}
					else
					{
						prcf = ConstPara.EditText003;
					}
					System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
					string[] array = new string[1];
					if (text.IsBorder)
					{
						RichTextEdit.RtfStrokePag rtfStrokePag = new RichTextEdit.RtfStrokePag();
						rtfStrokePag.StrokPen = new System.Drawing.Pen(text.BorderColor, text.BorderWidth);
						rtfStrokePag.Scattered = text.Scattered;
						rtfStrokePag.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, prcf);
						rtfStrokePag.GetAllPage(ref result, ref arrayList, ref array);
					}
					else
					{
						rtfPaging.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, prcf);
						rtfPaging.GetAllPage(ref result, ref arrayList, ref array);
					}
					if (pbe.Eff.s_value == 3)
					{
						pbe.SourceWidth = (ushort)result.Width;
						pbe.SourceHeight = (ushort)result.Height;
						
					}
				}
			}
			return result;
		}

		/// <summary>
		/// One-page preview of a multi-line text element, laid out with the EditText004 flag and
		/// the element's Offset. Empty text gives the same dark-green, red-name placeholder as the
		/// single-line preview, and a bordered element's first page comes from a stroke pager.
		/// </summary>
		private Bitmap InitMTextBitmap(BaseEntity pbe)
		{
			Bitmap result = null;
			if (pbe != null)
			{
				result = new Bitmap(pbe.Width, pbe.Height);
				PelvoMex.BaseEntity.Text text = (PelvoMex.BaseEntity.Text)pbe.Data;
				RichTextEdit.RtfPaging rtfPaging = new RichTextEdit.RtfPaging();
				rtfPaging.VertOff = text.Offset;
                rtfPaging.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, ConstPara.EditText004);
				if (rtfPaging.ElemEmpty)
				{
					// Replaced by the font name from the language file before the font is created.
					string familyName = "宋体";
					System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 100, 0));
					CustomCultureInfo customCultureInfo = new CustomCultureInfo(ConstPara.AppLanguageFile);
					familyName = customCultureInfo.GetElemName("//Language/Disarray/Font/FontName");
					customCultureInfo.Close();
					System.Drawing.Font font = new System.Drawing.Font(familyName, 14f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
					System.Drawing.Brush brush2 = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
					System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(result);
					graphics.FillRectangle(brush, new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), result.Size));
					graphics.DrawString(pbe.Name, font, brush2, 2f, 2f);
					graphics.Dispose();
					brush.Dispose();
					brush2.Dispose();
					font.Dispose();
				}
				else
				{
					if (text.IsBorder)
					{
						RichTextEdit.RtfStrokePag rtfStrokePag = new RichTextEdit.RtfStrokePag();
						rtfStrokePag.VertOff = text.Offset;
						rtfStrokePag.StrokPen = new System.Drawing.Pen(text.BorderColor, text.BorderWidth);
						rtfStrokePag.LoadRtfPar(text.RTF, pbe.Width, pbe.Height, ConstPara.EditText004);
						result = rtfStrokePag.GetFirstPage();
					}
					else
					{
						result = rtfPaging.GetFirstPage();
					}
				}
			}
			return result;
		}
	}
}
