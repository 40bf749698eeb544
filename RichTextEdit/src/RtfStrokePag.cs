/*
 * Renders RTF text into bitmaps of outlined, filled glyphs on black, and can also return one
 * rectangle per character and the text of each line. LoadRtfPar loads the RTF into one hidden
 * RichTextBox and copies each wrapped line into a second box. There it measures width, height and
 * character positions through edit-control messages. It then lays the lines out according to flag
 * bits in the draw type and draws every glyph into AllPageBit. GetFirstPage, GetOnePage and
 * GetAllPage only crop or retile AllPageBit and read the per-line arrays, so LoadRtfPar must run
 * before them. Heights are kept in fifteenths of a pixel until a division by 15 or 30 turns them
 * into pixels.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;


namespace RichTextEdit
{
	/// <summary>
	/// Lays rich text out into page bitmaps as RtfPaging does, drawing each glyph as a path
	/// outlined with U_StrokPen.
	/// </summary>
	public class RtfStrokePag
	{		
		/// <summary>
		/// Puts a minimal RTF document into both boxes, sets a two-pixel white outline pen and
		/// turns even spacing off.
		/// </summary>
		public RtfStrokePag()
		{
			TempRicha.Rtf = "{\\rtf1\\rtlch}";
			TempRichb.Rtf = "{\\rtf1\\rtlch}";
			// The handles are created here, before any colour is set: Mono's RichTextBox drops the
			// formatting of its text when its handle is created after a colour change.
			TempRicha.CreateControl();
			TempRichb.CreateControl();
			// cbSize must hold the marshalled size of PARAFORMAT2 before the struct is sent with
			// EM_GETPARAFORMAT; the mask is set once here and pf is reused for every later query.
			pf.cbSize = Marshal.SizeOf(pf);
			// The query fills dySpaceAfter, dyLineSpacing and bLineSpacingRule.
			pf.dwMask = pf.dwMask | PFM_SPACEAFTER | PFM_LINESPACING;

			U_StrokPen = new Pen(Color.White, 2);

			U_Scattered = false;
		}
		// Clean up any resources being used.
		public void Dispose()
		{
			// Bitmaps already returned by GetFirstPage, GetOnePage or GetAllPage are new objects
			// the caller owns, so they are not released here.
			TempRicha.Dispose();
			TempRichb.Dispose();

			if (AllPageBit != null)
			{
				AllPageBit.Dispose();
			}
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
		#region USER32.DLL 引入
		/// <summary>
		/// Receives a character's client coordinates from EM_POSFROMCHAR; the sequential layout of
		/// two ints matches the native point.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct POINT
		{
			public POINT(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
			public int x, y;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct CHARRANGE
		{
			// 一開始的字符.
			public int cpMin;     
			// 結束的字符.   
			public int cpMax;      
		}
		[StructLayout(LayoutKind.Sequential)]
		private struct FORMATRANGE
		{
			// HDC of device to render onto
			public IntPtr hdc;        
			// HDC for information on the device
			public IntPtr hdcTarget;  
			// Region of device to use for rendering
			public RECT rc;           
			// Entire region of device
			public RECT rcPage;       
			// Range of text to format
			public CHARRANGE chrg;    
		}

		/// <summary>
		/// RichText 段落格式
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct PARAFORMAT2
		{
			// Size of structure 
			public int cbSize;           
			// Mask
			public uint dwMask;          
//			PFM_SPACEAFTER -> 行距
//			PFM_LINESPACING -> 文本行的间距
			public short wNumbering;     
			public short wReserved;      
			public int dxStartIndent;    
			public int dxRightIndent;    
			public int dxOffset;    
			public short wAlignment;     
			public short cTabCount;      
			/// <summary>
			/// Fixed at 32 entries so the marshalled size and the offsets of every later field
			/// match the native struct; changing it would shift dySpaceAfter and the line-spacing
			/// fields read by LoadRtfPar.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=32)]
			public int[] rgxTabs;
			public int dySpaceBefore;    
			public int dySpaceAfter;     
			/// <summary>
			/// In twips for the at-least and exactly rules; for the multiple rule LoadRtfPar treats
			/// it as twentieths of a line, so 40 means double spacing.
			/// </summary>
			public int dyLineSpacing;    
			public short  sStyle;        
			// 0: single、1: One-and-a-half、2: Double、3: At-least、4: Exactly、5: multiple
			public byte bLineSpacingRule;
			public byte bOutlineLevel;   
			public short wShadingWeight; 
			public short wShadingStyle;  
			public short wNumberingStart;
			public short wNumberingStyle;
			public short wNumberingTab;  
			public short wBorderSpace;   
			public short wBorderWidth;   
			public short  wBorders;      
		}
		[StructLayout(LayoutKind.Sequential)]
		private struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}
		[StructLayout(LayoutKind.Sequential)]
		private struct TEXTRANGE
		{
			public CHARRANGE chrg;
			public string lpstrText;
		}
		private const int WM_USER = 0x400;
		private const int EM_DISPLAYBAND            = (WM_USER + 51);
		private const int EM_FORMATRANGE            = (WM_USER + 57);
		private const int EM_SETTARGETDEVICE        = (WM_USER + 72);
		private const int EM_GETTEXTRANGE           = (WM_USER + 75);
		// 取得行數
		private const int EM_GETLINECOUNT           = 186;
		// 取得第 N 行首字符的索引
		private const int EM_LINEINDEX              = 187;
		// 取得該行字長度
		private const int EM_LINELENGTH             = 193;
		// 取得該字字的座標位置
		private const int EM_POSFROMCHAR            = WM_USER + 38;

		private const int EM_GETPARAFORMAT			= WM_USER + 61;
		public const int PFM_SPACEAFTER = 0x00000080;
		public const int PFM_LINESPACING = 0x00000100;

		/// <summary>
		/// The overloads differ only in how wParam and lParam are marshalled: plain ints for the
		/// line queries, a POINT by reference that EM_POSFROMCHAR fills, and a PARAFORMAT2 by
		/// reference for EM_GETPARAFORMAT.
		/// </summary>
		[DllImport("USER32.DLL")]
		private static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

		[DllImport("USER32.DLL")]
		private static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, IntPtr lParam);

		[DllImport("USER32.DLL")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, ref TEXTRANGE TR);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, ref POINT wParam, int lParam);

		[DllImport("user32", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam,  ref PARAFORMAT2 lParam);

		[DllImport("User32.dll")]
		private static extern IntPtr GetDC(IntPtr Hwnd);
		#endregion
		/// <summary>
		/// Scratch point reused by every EM_POSFROMCHAR call; it is read right after each call,
		/// before the next one overwrites it.
		/// </summary>
		private POINT TParam = new POINT();
		private PARAFORMAT2 pf = new PARAFORMAT2();

		/// <summary>
		/// The per-line arrays start with ten entries and LoadRtfPar reallocates them to the line
		/// count. LineTH holds heights in fifteenths of a pixel and is cut down to the line spacing
		/// when the spacing is tighter than the measured height.
		/// </summary>
		private int[] LineTH = new int[10]; // 行高
		private int[] LineJH = new int[10]; // 行间距離
		/// <summary>
		/// Positive means how much height tighter spacing cut away, negative means minus the extra
		/// gap after the line, and zero means spacing equals height.
		/// </summary>
		private int[] LineSH = new int[10]; // 起始行波高
		/// <summary>
		/// Page p covers lines PageNu[p-1]+1 through PageNu[p], or 0 through PageNu[0] for the
		/// first page.
		/// </summary>
		private int[] PageNu = new int[10]; // 每頁最後一行的行號
		/// <summary>
		/// Pixel width of the line's text, taken from the position just past its last character.
		/// </summary>
		private int[] LineTW = new int[10]; // 行寬
		/// <summary>
		/// HorizontalAlignment of the line stored as int, used by the rectangle code instead of
		/// reselecting text.
		/// </summary>
		private int[] LineAL = new int[10]; // 行對齊方式

		private int LineNu;					// 總行數
		/// <summary>
		/// GetOnePage rejects any page index at or above this count.
		/// </summary>
		private int ScreenNu;               // 總螢幕頁數
		private string[] LineStr;			// 每行的文本

		/// <summary>
		/// Every rendered page: stacked vertically in the paged modes, one tall image when all
		/// lines are stacked, one wide strip in continuous mode.
		/// </summary>
		private Bitmap AllPageBit = null; //整份文件的位圖
		private Bitmap PageBuff = null;   // 單位元圖緩沖

		/// <summary>
		/// Character indexes in this box are stepped through while drawing, so each glyph's font,
		/// style and colour come from a one-character selection here.
		/// </summary>
		private RichTextBox TempRicha = new RichTextBox(); //載入全文的文本框
		/// <summary>
		/// Holds one line at a time for measuring, so the positions kept in PageTPot are relative
		/// to that line alone.
		/// </summary>
		private RichTextBox TempRichb = new RichTextBox(); //逐行處理的文本框

		/// <summary>
		/// One Point[] per line and one point per character, each one pixel up and left of the
		/// position EM_POSFROMCHAR reports.
		/// </summary>
		ArrayList PageTPot = new ArrayList(); //每行的文字字塊坐标

		int U_drawWidth;		//給定圖片寬度
		int U_drawHeight;		//給定圖片高度
		/// <summary>
		/// Bit flags tested with masks: 0x80000000 and 0x20000000 together give one continuous
		/// line, 0x20000000 alone stacks all lines in one image, 0x80000000 alone gives one line
		/// per page, and neither packs lines into pages by height. 0x10000000 asks for character
		/// rectangles, and 0x40000000 asks GetAllPage to retile the image.
		/// </summary>
		uint U_drawType;		//給定圖片模式
		/// <summary>
		/// Pixels added to every computed top coordinate; changing it after LoadRtfPar moves the
		/// rectangles returned later but not glyphs already drawn.
		/// </summary>
		int U_VertOff = 0;      //垂直偏移（增加到字位上去）

		bool U_ElemEmpty;		//文檔是否為空
		Pen  U_StrokPen;		//畫筆


		/// <summary>
		/// When set, the width a line leaves unused is spread evenly between its characters instead
		/// of aligning the line.
		/// </summary>
		bool U_Scattered;		//每行文本間隔分布
		/// <summary>
		/// When set, glyphs are only outlined in their own colour; otherwise the fixed pen outline
		/// is drawn and then filled with the glyph colour.
		/// </summary>
		bool U_EmptyText;		//只畫空心字

		/// <summary>
		/// 文檔是否為空
		/// </summary>
		public bool ElemEmpty 
		{
			get 
			{
				return U_ElemEmpty;
			}
		}
		/// <summary>
		/// 屏幕頁數
		/// </summary>
		public int PageNum 
		{
			get 
			{
				return ScreenNu;
			}
		}
		/// <summary>
		/// 每頁最後一行的行號
		/// </summary>
		public int[] ScrPagNum 
		{
			get 
			{
				// Returns the stored array itself rather than a copy, so changes by a caller alter
				// the page ends used by later calls.
				return PageNu;
			}
		}
		
		/// <summary>
		/// 每行文本間隔分布
		/// </summary>
		public bool Scattered 
		{
			set 
			{
				U_Scattered = value;
			}
		}
		/// <summary>
		/// 畫筆
		/// </summary>
		public System.Drawing.Pen StrokPen
		{
			set 
			{
				// Only colour and width are copied into a new pen, so the caller may dispose its
				// own pen; other pen settings are not carried over.
				U_StrokPen = new Pen(value.Color,value.Width);
			}
		}
		/// <summary>
		/// 垂直偏移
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
		/// 設置文本是否為空文本，以決定其筆畫方式
		/// </summary>
		public bool EmptyText
		{
			set 
			{
				U_EmptyText = value;
			}
		}

		/// <summary>
		/// 讀取 RTF 文件編碼
		/// </summary>
		/// <param name="rtf">RTF文檔編寫</param>
		/// <param name="dw">行顯示文本的長度</param>
		/// <param name="dh">行顯示文本的高度</param>
		/// <param name="typ">顯示方式</param>
		/// <returns>0:成功</returns>
		public int LoadRtfPar(string rtf,int dw,int dh,uint typ)
		{
			// Always returns 0. It measures every line, picks a layout from the draw type and
			// renders into AllPageBit, replacing any earlier image.
			U_drawWidth  = dw;
			U_drawHeight = dh;
			U_drawType   = typ;

			TempRicha.Clear();
			TempRicha.Rtf = "{\\rtf1\\rtlch}";
			// The box is 50 pixels wider than the draw width and twice its height, while
			// RightMargin wraps text at the draw width, so lines break where they fit the target
			// image.
			TempRicha.Size = new Size(U_drawWidth + 50,U_drawHeight * 2);
			TempRicha.RightMargin = U_drawWidth;
			TempRicha.BackColor = Color.Black;
			
			
			TempRichb.Clear();
			TempRichb.Rtf = "{\\rtf1\\rtlch}";
			TempRichb.Size = new Size(U_drawWidth + 50,U_drawHeight * 2);
			TempRichb.RightMargin = U_drawWidth;
			TempRichb.BackColor = Color.Black;
		
			TempRicha.Rtf = rtf;
			if (TempRicha.TextLength == 0)
			{
				U_ElemEmpty = true;
			}
			else
			{
				U_ElemEmpty = false;
			}
			// EM_GETLINECOUNT counts wrapped lines, so this count depends on the draw width set
			// just above.
			LineNu =  SendMessage(TempRicha.Handle, EM_GETLINECOUNT, 0, 0);
			if ((U_drawType & 0xA0000000) == 0xA0000000)
			{// 連排方式下，加寬文本框以免自動折行
				// Example: draw width 200 and 3 wrapped lines give boxes 800 wide with no wrapping
				// margin; the count is then taken again at that width.
				TempRicha.Size = new Size(U_drawWidth * (LineNu + 1),U_drawHeight * 2);
				TempRicha.RightMargin = 0;
				
				TempRichb.Size = new Size(U_drawWidth * (LineNu + 1),U_drawHeight * 2);
				TempRichb.RightMargin = 0;
				LineNu =  SendMessage(TempRicha.Handle, EM_GETLINECOUNT, 0, 0);
			}
			/////////////////////////////////
			LineTH = new int[LineNu];
			LineJH = new int[LineNu];
			LineSH = new int[LineNu];
			PageNu = new int[LineNu];
			
			LineTW = new int[LineNu];
			LineAL = new int[LineNu];
			LineStr= new string[LineNu];

			PageTPot.Clear();

			int i,j,p,q;
			float kw,ox;
			int n;
			Point[] TPot;


			TempRicha.SelectionStart = 0;
			if ((U_drawType & 0xA0000000) == 0xA0000000)
			{// 永連排列下只需要列印第一行
				// 抓取一行
				ScreenNu = 1;

				// In continuous mode the whole text is copied into TempRichb and measured as a
				// single line, and ScreenNu stays 1.
				TempRicha.SelectAll();// 選擇所有字符

				TempRichb.Clear();
				TempRichb.Rtf = "{\\rtf1\\rtlch}";
				TempRichb.Rtf = TempRicha.SelectedRtf;
				
				n = TempRichb.TextLength;
				LineStr[0] = TempRichb.Text;

				LineAL[0] = (int)TempRicha.SelectionAlignment;
		
				// 抓取本行該行各點的新坐標
				TPot = new Point[n];//一個字符一個點
				for(i=0;i<n;i++)
				{
					// Each character's position comes from the one-line copy, so x values run
					// along the whole strip.
					SendMessage(TempRichb.Handle, EM_POSFROMCHAR,ref TParam,i);// 取得座標
					TPot[i] = new Point(TParam.x-1,TParam.y-1);
				}	
				PageTPot.Add(TPot);
				// The trailing newline gives positions just past the last character, n, and at
				// the start of the next line, n + 1. The first gives the text width; the
				// second gives the line height as a y offset.
				TempRichb.AppendText("\n");//每行字符末端加一個換行符
			
				TempRichb.SelectionStart = 0;//文本框內容由絕對位置0開始(便於精確打印)
			
				// 取得字符串長度
				SendMessage(TempRichb.Handle, EM_POSFROMCHAR,ref TParam,n);
				// i is the text width in pixels, taken just past the last character.
				i = TParam.x - 1 ;
			
				// 取得行高
				SendMessage(TempRichb.Handle, EM_POSFROMCHAR,ref TParam,n + 1);
				// The y of the next line's start, minus one, is the line height in pixels; times
				// 15 gives fifteenths of a pixel, so y 21 gives 300.
				LineTH[0] = (TParam.y - 1)*15;
				//取得間距
				SendMessage(TempRicha.Handle, EM_GETPARAFORMAT,0,ref pf);
				// Rule 3 takes the larger of the set spacing and the measured height, rule 4 the
				// set spacing alone, rule 5 scales the height by dyLineSpacing / 20 (30 gives 1.5
				// times), and any other rule keeps the measured height.
				if (pf.bLineSpacingRule == 3)
				{ // At Last
					LineJH[0] =pf.dyLineSpacing;
					LineJH[0] = Math.Max(LineJH[0],LineTH[0]);
				}
				else if (pf.bLineSpacingRule == 4)
				{ // Exactly
					LineJH[0] = pf.dyLineSpacing;
				}
				else if (pf.bLineSpacingRule == 5)
				{ // Multiple
					LineJH[0] = pf.dyLineSpacing * LineTH[0]/20;
				}
				else
				{
					LineJH[0] = LineTH[0];
				}
				// Splits spacing into height and gap: height 300 with spacing 400 gives gap 100
				// and LineSH -100; spacing 240 gives LineSH 60, height 240 and gap 0.
				if (LineJH[0] > LineTH[0])
				{
					LineJH[0] -= LineTH[0];
					LineSH[0] = - LineJH[0];
				}
				else
				{
					LineSH[0] = LineTH[0] - LineJH[0];
					LineTH[0] = LineJH[0];
					LineJH[0] = 0;
				}

			
				///////////////////////// 做成影片
				// 取得行起始波高
				if (LineSH[0] > 0)
				{
					p = LineSH[0] + U_drawHeight * 15 - LineTH[0];
				}
				else
				{
					p = U_drawHeight * 15 - LineTH[0];
				}
				p = p / 30 ;
				p +=U_VertOff;

				if (AllPageBit != null)
				{
					AllPageBit.Dispose();
				}

				// Text narrower than the draw width widens the strip to the draw width and is
				// spread or aligned; wider text keeps its own width and starts at 0.
				if (i < U_drawWidth)
				{
					if (U_Scattered)
					{// 每行文本間隔分布
						// 重新確定文字起始X坐標
						ox = 0;
						// Example: width 200, text 120 and 4 characters give kw 20, so the
						// characters move right by 10, 30, 50 and 70; with one character nothing
						// moves.
						kw = U_drawWidth - i;
						if (TempRicha.TextLength > 1)
						{
							kw = kw / TempRicha.TextLength;
							ox += kw/2;
						}
					}
					else 
					{// 非每行文本間隔分布
						// 重新確定文字起始X坐標
						kw = 0;
						if (TempRicha.SelectionAlignment == HorizontalAlignment.Center)
						{// 中間對齊
							ox = (U_drawWidth - i)/ 2 ;
						}
						else if (TempRicha.SelectionAlignment == HorizontalAlignment.Right)
						{// 右對齊
							ox = U_drawWidth - i;
						}
						else
						{// 左對齊
							ox = 0;
						}
					}
					i = U_drawWidth;

				}
				else
				{
					ox = 0;
					kw = 0;
				}
				// 產生位圖緩沖
				AllPageBit = new Bitmap(i, U_drawHeight);
				Graphics AGraphics =  Graphics.FromImage(AllPageBit);
				AGraphics.Clear(Color.Black);

				AGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				AGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

				// 定義筆畫
				GraphicsPath gp = new GraphicsPath();
				StringFormat strFormat = StringFormat.GenericTypographic;

				// The same index j steps through TempRicha's selections and TPot, since TempRichb
				// holds a copy of the same text.
				for(j=0;j<TempRicha.TextLength;j++)
				{
					/////////////
					TempRicha.Select(j,1);// 先選中該字
					
					gp.Reset();
					
					int th;
					th = ( LineTH[0] - TextRenderer.MeasureText(TempRicha.SelectedText,TempRicha.SelectionFont).Height * 15 ) / 30;
					// The glyph goes at its measured x plus the spread or alignment offset and at
					// the line top plus th; the em size is the font's point size scaled by a fixed
					// factor.
					gp.AddString(TempRicha.SelectedText, 
						TempRicha.SelectionFont.FontFamily, (int)TempRicha.SelectionFont.Style, 
						TempRicha.SelectionFont.SizeInPoints * 1.374F,
						new Point(TPot[j].X + (int)ox, p + th), 
						strFormat);

					// The outline is drawn before the fill, so the fill covers the inner half of
					// the stroke.
					if (!U_EmptyText)
					{
						AGraphics.DrawPath(U_StrokPen,gp);
						AGraphics.FillPath(new SolidBrush(TempRicha.SelectionColor),gp);
					}
					else
					{
						AGraphics.DrawPath(new Pen(TempRicha.SelectionColor,U_StrokPen.Width),gp);
					}

					ox += kw;

				}
			
				AGraphics.Dispose();
			}
			else  
			{// 非永連排列方式
			
				// For each wrapped line, EM_LINEINDEX gives its first character and EM_LINELENGTH
				// its length without the line break; its RTF is copied into TempRichb so positions
				// are relative to that line.
				for (p=0;p<LineNu;p++)
				{

					// 抓取本行
					j = SendMessage(TempRicha.Handle, EM_LINEINDEX,p,0);// 取該行的起始坐標
					i = SendMessage(TempRicha.Handle, EM_LINELENGTH,j,0);// 該行的長度
					if (i > 0)
					{// 非空行
						TempRicha.Select(j,i);// 選中
					}
					else
					{
						// An empty line selects one character instead, so the selection is not
						// empty.
						TempRicha.Select(j,1);// 選中
					}

					LineAL[p] = (int)TempRicha.SelectionAlignment;
			
					TempRichb.Clear();
					TempRichb.Rtf = "{\\rtf1\\rtlch}";
					TempRichb.Rtf = TempRicha.SelectedRtf;
					LineStr[p] = TempRichb.Text;
					TempRichb.AppendText("\n");//每行字符末端加一個換行符
			
					TempRichb.SelectionStart = 0;//文本框內容由絕對位置0開始(便於精確打印)
			
					// 取得字符串長度
					SendMessage(TempRichb.Handle, EM_POSFROMCHAR,ref TParam,i);
					LineTW[p] = TParam.x - 1;
			
					// 取得行高
					SendMessage(TempRichb.Handle, EM_POSFROMCHAR,ref TParam,i + 1);
					LineTH[p] = (TParam.y - 1)*15;
					//取得間距
					SendMessage(TempRicha.Handle, EM_GETPARAFORMAT,p,ref pf);
					if (pf.bLineSpacingRule == 3)
					{ // At Last
						LineJH[p] =pf.dyLineSpacing;
						LineJH[p] = Math.Max(LineJH[p],LineTH[p]);
					}
					else if (pf.bLineSpacingRule == 4)
					{ // Exactly
						LineJH[p] = pf.dyLineSpacing;
					}
					else if (pf.bLineSpacingRule == 5)
					{ // Multiple
						LineJH[p] = pf.dyLineSpacing * LineTH[p]/20;
					}
					else
					{
						LineJH[p] = LineTH[p];
					}
					// Same split as in continuous mode: LineSH records either trimmed height or
					// minus the extra gap.
					if (LineJH[p] > LineTH[p])
					{
						LineJH[p] -= LineTH[p];
						LineSH[p] = - LineJH[p];
					}
					else
					{
						LineSH[p] = LineTH[p] - LineJH[p];
						LineTH[p] = LineJH[p];
						LineJH[p] = 0;
					}
		
					// 抓取本行該行各點的新坐標
					TPot = new Point[i];//一個字符一個點
					for(j=0;j<i;j++)
					{
						SendMessage(TempRichb.Handle, EM_POSFROMCHAR,ref TParam,j);// 取得座標
						TPot[j] = new Point(TParam.x-1,TParam.y-1);
					}	
					PageTPot.Add(TPot);
				}	

				if ((U_drawType & 0x20000000) != 0)
				{// 多頁重疊，確定為1頁
					ScreenNu = 1;
					// 計算出總影片高度
					i = 0;
					// Total height adds each line's height and following gap except for the last
					// line, whose gap is left out; after the loop p is LineNu - 1.
					for (p=0;p<LineNu-1;p++)
					{
						i += LineJH[p] + LineTH[p];
					}
					i += LineTH[p];
					// 轉換到15分之一點
					i += (15 - (LineTH[p] %15)) % 15;
					/////////////////////////

					if (AllPageBit != null)
					{
						AllPageBit.Dispose();
					}

					AllPageBit = new Bitmap(U_drawWidth, i/15);
					Graphics AGraphics =  Graphics.FromImage(AllPageBit);
					AGraphics.Clear(Color.Black);

					AGraphics.SmoothingMode = SmoothingMode.AntiAlias;
					AGraphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

					// 各行各字符
					j = 0; // 目前的字符位置
					// Lines stack from the top; only a positive trim on the first line, in pixels
					// after /30, moves the block down.
					if (LineSH[0]> 0)
					{
						n = LineSH[0]/30;
					}
					else
					{
						n = 0;
					}
					n +=U_VertOff;

					// 定義筆畫
					GraphicsPath gp = new GraphicsPath();
					StringFormat strFormat = StringFormat.GenericTypographic;

					for(p=0;p<LineNu;p++)
					{
						TPot = (Point[])PageTPot[p];
						if (LineTW[p] < U_drawWidth)
						{
							if (U_Scattered)
							{// 每行文本間隔分布
								// 重新確定文字起始X坐標
								ox = 0;
								kw = U_drawWidth - LineTW[p];
								if (TPot.Length > 1)
								{
									kw = kw / TPot.Length;
									ox += kw/2;
								}
 							}
							else 
							{// 非每行文本間隔分布
								// 重新確定文字起始X坐標
								kw = 0;
								// Alignment is read from the character one past the line's current
								// start index in TempRicha.
								TempRicha.Select(j + 1 ,1);
								if (TempRicha.SelectionAlignment == HorizontalAlignment.Center)
								{// 中間對齊
									ox = (U_drawWidth - LineTW[p])/ 2 ;
								}
								else if (TempRicha.SelectionAlignment == HorizontalAlignment.Right)
								{// 右對齊
									ox = U_drawWidth - LineTW[p];
								}
								else
								{// 左對齊
									ox = 0;
								}
							}
						}
						else 
						{
							ox = 0;
							kw = 0;
						}
						
						// 由起始行波高決定坐標值
						for (i=0;i<TPot.Length;i++)
						{
							// Advances j through TempRicha, skipping newline characters that
							// EM_LINELENGTH left out of the line, so j lands on the glyph that
							// TPot[i] measured.
							do
							{
								TempRicha.Select(j,1);
								j++;
							} while(TempRicha.SelectedText =="\n");

							/////////////
							
							
							gp.Reset();
							
							int th;
							th = ( LineTH[p] - TextRenderer.MeasureText(TempRicha.SelectedText,TempRicha.SelectionFont).Height * 15 ) / 30;
							gp.AddString(TempRicha.SelectedText, 
								TempRicha.SelectionFont.FontFamily, (int)TempRicha.SelectionFont.Style, 
								TempRicha.SelectionFont.SizeInPoints * 1.374F,
								new Point(TPot[i].X + (int)ox,n + th), 
								strFormat);
							
							if (!U_EmptyText)
							{
								AGraphics.DrawPath(U_StrokPen,gp);
								AGraphics.FillPath(new SolidBrush(TempRicha.SelectionColor),gp);
							}
							else
							{
								AGraphics.DrawPath(new Pen(TempRicha.SelectionColor,U_StrokPen.Width),gp);
							}
							ox += kw;
						}
						// The next line starts its height plus gap lower, in pixels.
						n += (LineTH[p] + LineJH[p]) / 15;
					}
					AGraphics.Dispose();
				}
				else 
				{
					if ((U_drawType & 0x80000000) != 0)
					{// 一行一頁
						// Here ScreenNu equals LineNu and page p holds only line p.
						j = LineNu;
						for (p=0;p<LineNu;p++)
						{// 一行一幕影片
							PageNu[p] = p;
						}
					}
					else
					{// 單行重疊 ,每頁的行高不能超過一個影片高（考慮傳統影片的折行習慣）
						j = 0; // 目前進入的行向量
						i = LineTH[0];
						for (p=0;p<LineNu-1;p++)
						{
							if (i + LineJH[p] + LineTH[p+1] > U_drawHeight*15)
							{// 開始新的一頁
								PageNu[j] = p;
								j++;
								i = LineTH[p+1];
							}
							else 
							{// 繼續積累高度
								i += (LineJH[p] + LineTH[p+1]);
							}
						}

						// The last page always ends at the last line, so j becomes the page count.
						PageNu[j] = LineNu - 1;
						j++;
					}
					ScreenNu = j;//總螢幕影片數

					/////////////////////////

					///////////////////////// 做成影片gp
					q = 0; // 目前的字符位置
				
					// 定義筆畫
					GraphicsPath gp;
					StringFormat strFormat;

					int w,h;

				
					if (AllPageBit != null)
					{
						AllPageBit.Dispose();
					}

					// One drawHeight band per page, top to bottom, each filled from PageBuff
					// below.
					AllPageBit = new Bitmap(U_drawWidth, ScreenNu * U_drawHeight);
					Graphics AGraphics =  Graphics.FromImage(AllPageBit);
					AGraphics.Clear(Color.Black);
				
					for (p=0;p<ScreenNu;p++)
					{
					
						if ((U_drawType & 0x80000000) != 0)
						{
							// In this mode p is both page and line index, so the single line is
							// centred like the continuous line.
							n = U_drawHeight * 15 - LineTH[p];
						}
						else
						{
							// 取得本頁第一行的影片起止坐標(0-29,0-29,0-29)
							w = PageNu[p];
							// 尚未加上起始點波高前的坐標值
							h = w;
							// j sums height and gap for each line on the page, from its last line
							// down to its first line, n.
							j = 0;
							if (p == 0)
							{// 第一頁
								n = 0;
							}
							else
							{
								n = PageNu[p - 1] + 1;
							}
							for (;h>=n;h--)
							{
								j += LineJH[h] + LineTH[h];
							}
					
							// A positive first-line LineSH adds the trim back; a negative one
							// takes the last line's trailing gap out of the total. Example: two
							// lines of height 300 and gap 100, draw height 100: j = 800, n = 1500
							// - 700 = 800, and 800/30 gives 26.
							if (LineSH[n] > 0)
							{
								n = LineSH[n] + U_drawHeight * 15 - j;
							}
							else
							{
								if (LineSH[n] < 0)
								{
									n = U_drawHeight * 15 - ( j - LineJH[w] );
								}
								else
								{
									n = U_drawHeight * 15 - j;
								}
							}
						}
						n = n / 30 ;
						n +=U_VertOff;

						// 繪畫影片buff

						if (PageBuff != null)
						{
							PageBuff.Dispose();
						}

						// Each page is drawn in its own buffer so glyphs crossing the page edge
						// are clipped, then copied into its band of AllPageBit.
						PageBuff = new Bitmap(U_drawWidth, U_drawHeight);
						Graphics Guff =  Graphics.FromImage(PageBuff);
						Guff.Clear(Color.Black);
						Guff.SmoothingMode = SmoothingMode.AntiAlias;
						Guff.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

						gp = new GraphicsPath();
						strFormat = StringFormat.GenericTypographic;

						if (p == 0)
						{// 第一頁
							w = 0;
						}
						else
						{
							w = PageNu[p-1] + 1;
						}

						for (;w<=PageNu[p];w++)
						{// 本頁內容
							TPot = (Point[])PageTPot[w];
							
							if (LineTW[w] < U_drawWidth)
							{
								if (U_Scattered)
								{// 每行文本間隔分布
									// 重新確定文字起始X坐標
									ox = 0;
									kw = U_drawWidth - LineTW[w];
									if (TPot.Length > 1)
									{
										kw = kw / TPot.Length;
										ox += kw/2;
									}
								}
								else 
								{// 非每行文本間隔分布
									// 重新確定文字起始X坐標
									kw = 0;
									// q is the running character index in TempRicha and carries
									// over from page to page.
									TempRicha.Select(q + 1 ,1);
									if (TempRicha.SelectionAlignment == HorizontalAlignment.Center)
									{// 中間對齊
										ox = (U_drawWidth - LineTW[w])/ 2 ;
									}
									else if (TempRicha.SelectionAlignment == HorizontalAlignment.Right)
									{// 右對齊
										ox = U_drawWidth - LineTW[w];
									}
									else
									{// 左對齊
										ox = 0;
									}
								}
							}
							else 
							{// 行寬已滿
								ox = 0;
								kw = 0;
							}
						
							// 由起始行波高決定坐標值
							for (i=0;i<TPot.Length;i++)
							{
								// Skips newline characters so q matches TPot[i], as in the stacked
								// mode.
								do
								{
									TempRicha.Select(q,1);
									q++;
								} while(TempRicha.SelectedText == "\n");

								gp.Reset();
							
								int th;
								th = ( LineTH[w] - TextRenderer.MeasureText(TempRicha.SelectedText,TempRicha.SelectionFont).Height * 15 ) / 30;
								gp.AddString(TempRicha.SelectedText, 
									TempRicha.SelectionFont.FontFamily, (int)TempRicha.SelectionFont.Style, 
									TempRicha.SelectionFont.SizeInPoints * 1.374F,
									new Point(TPot[i].X + (int)ox,n + th), 
									strFormat);
							
								if (!U_EmptyText)
								{
									Guff.DrawPath(U_StrokPen,gp);
									Guff.FillPath(new SolidBrush(TempRicha.SelectionColor),gp);
								}
								else
								{
									Guff.DrawPath(new Pen(TempRicha.SelectionColor,U_StrokPen.Width),gp);
								}

								ox += kw;
							}
							// 本行高
							n += (LineTH[w] + LineJH[w]) / 15;
						}						
						// Copies the finished page into band p of AllPageBit.
						AGraphics.DrawImage(PageBuff,new Rectangle(0,p*U_drawHeight,U_drawWidth,U_drawHeight),new Rectangle(0,0,U_drawWidth,U_drawHeight),GraphicsUnit.Pixel);
						PageBuff.Dispose();

					}
					AGraphics.Dispose();
				}
			}
			return 0;
		}
		/// <summary>
		/// 取第一頁
		/// </summary>
		/// <returns>影片</returns>
		public Bitmap GetFirstPage()
		{
			// Copies the top-left page area of AllPageBit into a new bitmap the caller owns;
			// PageBuff is set to null before returning so a later Dispose or LoadRtfPar does not
			// dispose the returned bitmap.
			Bitmap Bp;
			
			if (PageBuff != null)
			{
				PageBuff.Dispose();
			}	
			PageBuff = new Bitmap(U_drawWidth, U_drawHeight);
			Graphics Guff =  Graphics.FromImage(PageBuff);
			Guff.Clear(Color.Black);


			Guff.DrawImage(AllPageBit,new Rectangle(0,0,U_drawWidth,U_drawHeight),new Rectangle(0,0,U_drawWidth,U_drawHeight),GraphicsUnit.Pixel);
			Guff.Dispose();

			Bp = PageBuff;
			PageBuff = null;

			return Bp;
		}
		/// <summary>
		/// 得到一張螢幕委的影片,文本塊
		/// </summary>
		/// <param name="pn">當前影片碼(起始值為0)</param>
		/// <param name="bp">需要的影片</param>
		/// <param name="pt">文字塊信息(ArrayList 類型,每個為一個Rectangle陣列代表一行文本) NUll 則不取</param>
		/// <param name="st">行文本   (String陣列,每個為一行文本) NUll 則不取</param>
		/// <returns>0 取影片成功,1 取影片失敗</returns>
		public int GetOnePage(int pn,ref Bitmap bp,ref ArrayList pt,ref string[] st)
		{
			// Returns 1 for a page index at or above the page count, else 0 with bp set to a new
			// bitmap. pt and st are filled only when rectangles are requested and lines are not
			// all stacked in one image.
			if (pn >= ScreenNu)
			{
				return 1;
			}
			
			// Continuous mode crops horizontally at pn*drawWidth; with ScreenNu 1 there, only page
			// 0 passes the check above.
			if ((U_drawType & 0xA0000000) == 0xA0000000)
			{
				// 直接剪裁
				bp = new Bitmap(U_drawWidth, U_drawHeight);
				Graphics Guff =  Graphics.FromImage(bp);
				Guff.Clear(Color.Black);


				Guff.DrawImage(AllPageBit,new Rectangle(0,0,U_drawWidth,U_drawHeight),new Rectangle(pn*U_drawWidth,0,U_drawWidth,U_drawHeight),GraphicsUnit.Pixel);
				Guff.Dispose();
			}
			else 
			{
				if ((U_drawType & 0x10000000) != 0)
				{// 得到行文字塊
					if ((U_drawType & 0x20000000) == 0)
					{
						if ((U_drawType & 0x80000000) != 0)
						{// 得到單行文字塊
							if (pt != null)
							{
								pt.Clear();
							}
							if (st != null)
							{
								// st is sized to the page count, and only the entry for this
								// page's line is filled.
								st = new string[ScreenNu];
							}

							int i,j,k,h,top,TempH,TempW;

							Point[] TPot;
							Rectangle[] TRct;

							float kw,ox;

							k = pn;
							// j is the centred line top as in LoadRtfPar, and i is the line height
							// in pixels.
							j = U_drawHeight * 15 - LineTH[k];
							j = j / 30;
							i = LineTH[k]/15;
							j +=U_VertOff;

							TPot = (Point[])PageTPot[k];
							h = TPot.Length - 1;
					
							TRct = new Rectangle[h+1];
						
							ox = 0;
							kw = 0;
							// Spreading matches the drawing code; otherwise the alignment stored
							// at load time is used instead of reselecting text.
							if (U_Scattered && LineTW[k] < U_drawWidth)
							{// 每行文本間隔分布
								// 重新確定文字起始X坐標
								ox = 0;
								kw = U_drawWidth - LineTW[k];
								if (TPot.Length > 1)
								{
									kw = kw / TPot.Length;
									ox += kw/2;
								}
 							}
							else 
							{
								if (LineAL[k] == (int)HorizontalAlignment.Right)
								{
									ox = U_drawWidth - LineTW[k];
								}
								else if (LineAL[k] == (int)HorizontalAlignment.Center)
								{
									ox = (U_drawWidth - LineTW[k])/2;
								}
							}

							// Tops are clamped to 0 and heights clipped to the page: top 90 with a
							// 20-pixel line on a 100-pixel page gives height 10.
							top = Math.Max(j,0);
							TempH = Math.Min(i + top,U_drawHeight) - top;

							for (j=0;j<h;j++)
							{
								// Width is the distance to the next character, capped at the line
								// height, so a 30-pixel step on a 20-pixel line gives 20.
								TempW = Math.Min(TPot[j+1].X - TPot[j].X,i);
								TRct[j] = new Rectangle(TPot[j].X + (int)ox,top, TempW,TempH);
								ox += kw;
							}
						
							if (h >= 0)
							{
								// The last character runs to the line's text width, also capped at
								// the line height.
								TempW = Math.Min(LineTW[k] - TPot[h].X,i);
								TRct[h] = new Rectangle(TPot[h].X + (int)ox,top, TempW,TempH);
							}

							if (pt != null)
							{
								pt.Add(TRct);
							}
							if (st != null)
							{
								st[k] = LineStr[k];
							}		
						}
						else
						{// 得到本頁各行文字塊
							// st is sized to the total line count, and only this page's lines are
							// filled, indexed by line number.
							int k = PageTPot.Count;

							if (pt != null)
							{
								pt.Clear();
							}
							if (st != null)
							{
								st = new string[k];
							}

							int i,j,h,q,n,w,top,TempHH,TempW;

							Point[] TPot;
							Rectangle[] TRct;

							float kw,ox;

							// 取得本頁第一行的影片起止坐標
							h = PageNu[pn];
							q = h;
							j = 0;
							if (pn == 0)
							{// 第一頁
								i = 0;
							}
							else
							{
								i = PageNu[pn-1] + 1;
							}
							for (;h>=i;h--)
							{
								j += LineJH[h] + LineTH[h];
							}
					
							if (LineSH[i] > 0)
							{
								i = LineSH[i] + U_drawHeight * 15 - j;
							}
							else
							{
								if (LineSH[i] < 0)
								{
									i = U_drawHeight * 15 - ( j - LineJH[q] );
								}
								else
								{
									i = U_drawHeight * 15 - j;
								}
							}

							i = i / 30 ;
							i +=U_VertOff;

							// The height loop leaves h one below the page's first line, so h++
							// restarts there.
							for (h++;h<=q;h++)
							{
								TPot = (Point[])PageTPot[h];

								// Rectangle 準備
								n = TPot.Length - 1;

								// 取得行高
								w = LineTH[h]/ 15;

								TRct = new Rectangle[n+1];

								ox = 0;
								kw = 0;
								if (U_Scattered && LineTW[h] < U_drawWidth)
								{// 每行文本間隔分布
									// 重新確定文字起始X坐標
									ox = 0;
									kw = U_drawWidth - LineTW[h];
									if (TPot.Length > 1)
									{
										kw = kw / TPot.Length;
										ox += kw/2;
									}
								}
								else 
								{
									if (LineAL[h] == (int)HorizontalAlignment.Right)
									{
										ox = U_drawWidth - LineTW[h];
									}
									else if (LineAL[h] == (int)HorizontalAlignment.Center)
									{
										ox = (U_drawWidth - LineTW[h])/2;
									}
								}
								top = Math.Max(i,0);
								TempHH = Math.Min(w + top,U_drawHeight) - top;

								// 由起始行波高決定坐標值
								for (j=0;j<n;j++)
								{	 
									TempW = Math.Min(TPot[j+1].X - TPot[j].X,w);
									TRct[j] = new Rectangle(TPot[j].X + (int)ox, top, TempW,TempHH);
									ox += kw;
								}
								if (n >= 0)
								{
									TempW = Math.Min(LineTW[h] - TPot[n].X,w);
									TRct[n] = new Rectangle(TPot[n].X + (int)ox, top, TempW,TempHH);
								}

								if (pt != null)
								{
									pt.Add(TRct);
								}
								if (st != null)
								{
									st[h] = LineStr[h];
								}						
								i += (LineTH[h] + LineJH[h]) / 15;
							}
						}
					}
				} // 行文字塊處理

				/////////////////////////// 取文件影片
				bp = new Bitmap(U_drawWidth, U_drawHeight);
				Graphics Guff =  Graphics.FromImage(bp);
				Guff.Clear(Color.Black);
			
				Guff.DrawImage(AllPageBit,new Rectangle(0,0,U_drawWidth,U_drawHeight),new Rectangle(0,pn*U_drawHeight,U_drawWidth,U_drawHeight),GraphicsUnit.Pixel);
				Guff.Dispose();
			}
			return 0;
		}
		/// <summary>
		/// 取得完整頁面影片
		/// </summary>
		/// <param name="bp">影片</param>
		/// <param name="pt">對編影片點(array 類型,每頁一個陣列表示文字塊坐標)NULL 則不取</param>
		/// <param name="st">行文本(array 類型,每頁一個陣列表示行文本)NULL 則不取</param>
		/// <returns>0 取影片成功</returns>
		public int GetAllPage(ref Bitmap bp,ref ArrayList pt,ref string[] st)
		{
			// Always returns 0 with bp set to a new bitmap; rectangles and line strings are filled
			// for every line when 0x10000000 is set.
			if ((U_drawType & 0xA0000000) == 0xA0000000)
			{
				// 只有一行長行
				if ((U_drawType & 0x10000000) != 0)
				{// 得到行文字塊
					int i,j,k,h,TempH,TempW;
					Rectangle[] TRct;
					float kw,ox;

					if (LineSH[0] > 0)
					{
						j = LineSH[0] + U_drawHeight * 15 - LineTH[0] ;
					}
					else
					{
						j = U_drawHeight * 15 - LineTH[0];
					}

					// Here a negative start is clamped to 0 before conversion, unlike the other
					// modes.
					if (j < 0)
					{
						j = 0;
					}
					else
					{
						j = j / 30 ;
					}


					j +=U_VertOff;

					// Line height in pixels, capped at the draw height.
					i = Math.Min(LineTH[0]/15,U_drawHeight);

					Point[] TPot = (Point[])PageTPot[0];
				
					k = TPot.Length - 1;
					
					TRct = new Rectangle[k+1];

					ox = 0;
					kw = 0;
					if (U_Scattered && LineTW[0] < U_drawWidth)
					{// 每行文本間隔分布
						// 重新確定文字起始X坐標
						ox = 0;
						kw = U_drawWidth - LineTW[0];
						if (TPot.Length > 1)
						{
							kw = kw / TPot.Length;
							ox += kw/2;
						}
 					}
					else 
					{
						if (LineAL[0] == (int)HorizontalAlignment.Right)
						{
							ox = U_drawWidth - LineTW[0];
						}
						else if (LineAL[0] == (int)HorizontalAlignment.Center)
						{
							ox = (U_drawWidth - LineTW[0])/2;
						}
					}
					h = Math.Max(j,0);
					TempH = Math.Min(i + h,U_drawHeight) - h;
					for (j=0;j<k;j++)
					{
						TempW = Math.Min(TPot[j+1].X - TPot[j].X,i);
						TRct[j] = new Rectangle(TPot[j].X + (int)ox, h, TempW,TempH);
						ox += kw;
					}
					if (k >= 0)
					{
						TempW = Math.Min(LineTW[0] - TPot[k].X,i);
						TRct[k] = new Rectangle(TPot[k].X + (int)ox,h, TempW,TempH);
					}

					if (pt != null)
					{
						pt.Clear();
						pt.Add(TRct);
					}
					if (st != null)
					{
						st = new string[1];
						st[0] = LineStr[0];
					}
				}

				// Without 0x40000000 the whole strip is copied; with it the strip is cut into
				// drawWidth slices stacked top to bottom, so a 250-pixel strip at width 100 gives
				// 3 slices and a 300-high image at height 100.
				if ((U_drawType & 0x40000000) == 0)
				{
					bp = new Bitmap(AllPageBit.Width, AllPageBit.Height);
					Graphics Guff =  Graphics.FromImage(bp);
					Guff.Clear(Color.Black);

					Guff.DrawImage(AllPageBit,new Rectangle(0,0,AllPageBit.Width,AllPageBit.Height),new Rectangle(0,0,AllPageBit.Width,AllPageBit.Height),GraphicsUnit.Pixel);
					Guff.Dispose();
				}
				else
				{// 組合圖片
					int i = (AllPageBit.Width + U_drawWidth - 1)/U_drawWidth;
					bp = new Bitmap(U_drawWidth, i * U_drawHeight);
					Graphics Guff =  Graphics.FromImage(bp);

					Guff.Clear(Color.Black);

					int k;
					for (k=0;k<i;k++)
					{
						Guff.DrawImage(AllPageBit,new Rectangle(0,k * U_drawHeight,U_drawWidth,U_drawHeight),new Rectangle(k*U_drawWidth,0,U_drawWidth,U_drawHeight),GraphicsUnit.Pixel);
					}
				
					Guff.Dispose();
				}
			}
			/////////
			else
			{
				if ((U_drawType & 0x10000000) != 0)
				{// 得到行文字塊
					if ((U_drawType & 0x20000000) != 0)
					{// 多頁重疊 ，全部行在一張影片中
						int i,j,k,n,top,TempH,TempW;

						Point[] TPot;
						Rectangle[] TRct;

						float kw,ox;

						// In the stacked mode rectangle tops are measured from the top of the
						// whole image, and heights are clipped to AllPageBit's height.
						if (LineSH[0] > 0)
						{
							j = LineSH[0] / 30;
						}
						else
						{
							j = 0;
						}
						j +=U_VertOff;

						k = PageTPot.Count;

						if (pt != null)
						{
							pt.Clear();
						}
						if (st != null)
						{
							st = new string[k];
						}

						int p;
						for(p=0;p<k;p++)
						{
							TPot = (Point[])PageTPot[p];
						
							n = TPot.Length - 1;
					
							TRct = new Rectangle[n+1];

							i = LineTH[p] / 15;
							ox = 0;
							kw = 0;
							if (U_Scattered && LineTW[p] < U_drawWidth)
							{// 每行文本間隔分布
								// 重新確定文字起始X坐標
								ox = 0;
								kw = U_drawWidth - LineTW[p];
								if (TPot.Length > 1)
								{
									kw = kw / TPot.Length;
									ox += kw/2;
								}
							}
							else 
							{
								if (LineAL[p] == (int)HorizontalAlignment.Right)
								{
									ox = U_drawWidth - LineTW[p];
								}
								else if (LineAL[p] == (int)HorizontalAlignment.Center)
								{
									ox = (U_drawWidth - LineTW[p])/2;
								}
							}
							top = Math.Max(j,0);
							TempH = Math.Min(i + top,AllPageBit.Height) - top;
							int q;
							for (q=0;q<n;q++)
							{
								TempW = Math.Min(TPot[q+1].X - TPot[q].X,i);
								TRct[q] = new Rectangle(TPot[q].X + (int)ox, top, TempW,TempH);
								ox += kw;
							}
							if (n >= 0)
							{
								TempW = Math.Min(LineTW[p] - TPot[n].X,i);
								TRct[n] = new Rectangle(TPot[n].X + (int)ox,top, TempW,TempH);
							}

							// 本行高
							j += (LineTH[p] + LineJH[p]) / 15;

							if (pt != null)
							{
								pt.Add(TRct);
							}
							if (st != null)
							{
								st[p] = LineStr[p];
							}
						}
					}
					else if ((U_drawType & 0x80000000) != 0)
					{// 一行一頁

						// Rectangle tops here are within each page, not offsets into the combined
						// image.
						if (pt != null)
						{
							pt.Clear();
						}
						if (st != null)
						{
							st = new string[ScreenNu];
						}

						int j;

						Point[] TPot;
						Rectangle[] TRct;
						int i,n,top,TempH;

						float kw,ox;
						for(j=0;j<ScreenNu;j++)
						{
							int k = U_drawHeight * 15 - LineTH[j];
							k = k / 30 ;
							i = LineTH[j] / 15;
							k +=U_VertOff;

							// Rectangle 準備
							TPot = (Point[])PageTPot[j];
					
							n = TPot.Length - 1;
					
							TRct = new Rectangle[n+1];
							ox = 0;
							kw = 0;
							if (U_Scattered && LineTW[j] < U_drawWidth)
							{// 每行文本間隔分布
								// 重新確定文字起始X坐標
								ox = 0;
								kw = U_drawWidth - LineTW[j];
								if (TPot.Length > 1)
								{
									kw = kw / TPot.Length;
									ox += kw/2;
								}
 							}
							else 
							{
								if (LineAL[j] == (int)HorizontalAlignment.Right)
								{
									ox = U_drawWidth - LineTW[j];
								}
								else if (LineAL[j] == (int)HorizontalAlignment.Center)
								{
									ox = (U_drawWidth - LineTW[j])/2;
								}
							}
							top = Math.Max(k,0);
							TempH = Math.Min(i + top,U_drawHeight) - top;

							for (k=0;k<n;k++)
							{
								int TempR = Math.Min(TPot[k+1].X - TPot[k].X,i);
								TRct[k] = new Rectangle(TPot[k].X + (int)ox,top, TempR,TempH);

								ox += kw;
							}

							if (n >= 0)
							{
								int TempW = Math.Min(LineTW[j] - TPot[n].X,i);
								TRct[n] = new Rectangle(TPot[n].X + (int)ox,top,TempW, TempH);
							}

							if (pt != null)
							{
								pt.Add(TRct);
							}
							if (st != null)
							{
								st[j] = LineStr[j];
							}

						}
					}
					else
					{
						// Walks pages as LoadRtfPar did, so each line's tops are relative to its
						// own page.
						int k = PageTPot.Count;

						if (pt != null)
						{
							pt.Clear();
						}
						if (st != null)
						{
							st = new string[k];
						}

						int j,h,q,w;


						Point[] TPot;
						Rectangle[] TRct;
						int i;

						float kw, ox;

						for(j=0;j<ScreenNu;j++)
						{
							// 取得本頁第一行的影片起止坐標(0-29,0-29,0-29)
							h = PageNu[j];
							// 尚未加上起始點波高前的坐標值
							k = h;
							i = 0;
							if (j == 0)
							{// 第一頁
								q =  0;
							}
							else
							{
								q = PageNu[j-1] + 1;
							}
							for (;h>=q;h--)
							{
								i += LineJH[h] + LineTH[h];
							}	

							if (LineSH[q] > 0)
							{
								i = LineSH[q] + U_drawHeight * 15 - i;
							}
							else
							{
								if (LineSH[q] < 0)
								{
									i = U_drawHeight * 15 - ( i - LineJH[k] );
								}
								else
								{
									i = U_drawHeight * 15 - i;
								}
							}

							i = i / 30 ;
							i +=U_VertOff;

							// h was left one below the page's first line by the height loop.
							h ++;

							for (;h<=k;h++)
							{
								TPot = (Point[])PageTPot[h];
					
								q = TPot.Length - 1;
					
								TRct = new Rectangle[q+1];

								w = LineTH[h] / 15;
								ox = 0;
								kw = 0;
								if (U_Scattered && LineTW[h] < U_drawWidth)
								{// 每行文本間隔分布
									// 重新確定文字起始X坐標
									ox = 0;
									kw = U_drawWidth - LineTW[h];
									if (TPot.Length > 1)
									{
										kw = kw / TPot.Length;
										ox += kw/2;
									}
 								}
								else 
								{
									if (LineAL[h] == (int)HorizontalAlignment.Right)
									{
										ox = U_drawWidth - LineTW[h];
									}
									else if (LineAL[h] == (int)HorizontalAlignment.Center)
									{
										ox = (U_drawWidth - LineTW[h])/2;
									}
								}
								int n;
								n = Math.Max(i,0);
								int TempH = Math.Min(w + n,U_drawHeight) - n;
								for (q=0;q<TPot.Length - 1;q++)
								{
									int TempW = Math.Min(TPot[q+1].X - TPot[q].X,w);
									TRct[q] = new Rectangle(TPot[q].X + (int)ox, n,TempW, TempH); 
									ox += kw;
								}

								int TempR;
								if (TPot.Length > 0)
								{
									TempR = Math.Min(LineTW[h] - TPot[q].X,w);
									TRct[q] = new Rectangle(TPot[q].X + (int)ox,n, TempR,TempH);
								}

								if (pt != null)
								{
									pt.Add(TRct);
								}
								if (st != null)
								{
									st[h] = LineStr[h];
								}						
								i += (LineTH[h] + LineJH[h]) / 15;
							}		

						}
					}
				}
				// Only when 0x40000000 is set and neither 0x80000000 nor 0x20000000 are pages
				// placed side by side, ceil(height/drawHeight) of them; otherwise AllPageBit is
				// copied whole, at least drawHeight rows tall, with any rows beyond it left black.
				if ((U_drawType & 0xE0000000) == 0x40000000)
				{// 單頁拼接圖
					int i = (AllPageBit.Height + U_drawHeight - 1)/U_drawHeight;
					bp = new Bitmap(i* U_drawWidth, U_drawHeight);
					Graphics Guff =  Graphics.FromImage(bp);

					Guff.Clear(Color.Black);

					int k;
					for (k=0;k<i;k++)
					{
						Guff.DrawImage(AllPageBit,new Rectangle(k * U_drawWidth,0,U_drawWidth,U_drawHeight),new Rectangle(0,k*U_drawHeight,U_drawWidth,U_drawHeight),GraphicsUnit.Pixel);
					}
					
					Guff.Dispose();

				}
				else
				{
					int i = Math.Max(AllPageBit.Height,U_drawHeight);
					bp = new Bitmap(AllPageBit.Width, i);
					Graphics Guff =  Graphics.FromImage(bp);
			
					Guff.Clear(Color.Black);

					Guff.DrawImage(AllPageBit,new Rectangle(0,0,AllPageBit.Width,i),new Rectangle(0,0,AllPageBit.Width,i),GraphicsUnit.Pixel);
					Guff.Dispose();
				}
			}
			return 0;
		}
	}
}
