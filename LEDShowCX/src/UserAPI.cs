/*
 * Static helpers for drawing and for driving pixel images. They measure character cells of a font,
 * build a rounded-rectangle outline, and rework 32-bit bitmaps pixel by pixel: enlarging them into
 * a dotted grid, stretching or flattening contrast, thresholding channels to on/off, and finding
 * or cutting out lit rows. GetSubBitmap, the largest, splits a picture into bands of lit rows and
 * stacks them again, either packed or cut into screen-high pages with top, middle or bottom
 * alignment. The class keeps no state; in some cases (a zoom of 1, a contrast of 0, nothing to
 * crop) the bitmap methods hand back the very bitmap passed in rather than a copy. Two further
 * helpers wait while pumping window messages and compare the local network segment with a given
 * number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Management;
using System.Net;
using System.Windows.Forms;

namespace LEDShowCX
{
	/// <summary>
	/// 用户通用API。
	/// </summary>
	[System.Security.SuppressUnmanagedCodeSecurity]
	internal class UserAPI
	{
		/// <summary>
		/// 桌面的hDC值
		/// </summary>
		private const int HWND_DESKTOP = 0;

		/// <summary>
		/// 屏幕X方向上的每英寸象素数
		/// </summary>
		private const int LOGPIXELSX = 88;
		/// <summary>
		/// 屏幕Y方向上的每英寸象素数
		/// </summary>
		private const int LOGPIXELSY = 90;

		/// <summary>
		/// 获取用twips表示的一个像素的宽度
		/// </summary>
		/// <returns>用twips表示的一个像素的宽度</returns>
		public static float TwipsPerPixelX()
		{
			// 获取桌面DC
			int lDeskDC = SystemAPI.GetDC((IntPtr)HWND_DESKTOP);

			// 计算X方向上的twips数
			int lResult = (1440 / SystemAPI.GetDeviceCaps(lDeskDC, LOGPIXELSX));

			// 释放DC
			SystemAPI.ReleaseDC(IntPtr.Zero, lDeskDC);

			// 返回结果
			return lResult;
		}

		/// <summary>
		/// 获取用twips表示的一个像素的高度
		/// </summary>
		/// <returns>用twips表示的一个像素的高度</returns>
		public static float TwipsPerPixelY()
		{
			// 获取桌面DC
			int lDeskDC = SystemAPI.GetDC((IntPtr)HWND_DESKTOP);

			// 计算Y方向上的twips数
			int lResult = (1440 / SystemAPI.GetDeviceCaps(lDeskDC, LOGPIXELSY));

			// 释放DC
			SystemAPI.ReleaseDC(IntPtr.Zero, lDeskDC);

			// 返回结果
			return lResult;
		}
		
		
		/// 创建圆角矩形，支持Point或Size为结束点

		/// 存储为System.Drawing.Drawing2D.GraphicsPath对象
		/// 使用了Graphics.FillPath(brush,path)或GraphicsRoundRectangle.DrawPath(pen, path)
		internal static System.Drawing.Drawing2D.GraphicsPath CreateRoundedRectanglePath(Rectangle rect, int cornerRadius) 
		{ 
			// Each corner is a quarter ellipse inside a square 2 × cornerRadius wide, swept
			// clockwise from the left (180°) through top, right and bottom; GraphicsPath joins
			// each added segment to the end of the previous one, so arcs and lines form one
			// connected outline. Example: rect (0,0,100,40) with radius 8 puts the top-left arc in
			// the square (0,0,16,16).
			System.Drawing.Drawing2D.GraphicsPath roundedRect = new System.Drawing.Drawing2D.GraphicsPath(); 
			roundedRect.AddArc(rect.X,rect.Y, cornerRadius * 2, cornerRadius * 2, 180, 90); 
			roundedRect.AddLine(rect.X + cornerRadius, rect.Y, rect.Right - cornerRadius * 2, rect.Y); 
			roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y, cornerRadius * 2, cornerRadius * 2, 270, 90); 
			roundedRect.AddLine(rect.Right, rect.Y + cornerRadius * 2, rect.Right, rect.Y + rect.Height - cornerRadius * 2); 
			roundedRect.AddArc(rect.X + rect.Width - cornerRadius * 2, rect.Y + rect.Height - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 0, 90); 
			roundedRect.AddLine(rect.Right - cornerRadius * 2, rect.Bottom, rect.X + cornerRadius * 2, rect.Bottom); 
			roundedRect.AddArc(rect.X, rect.Bottom - cornerRadius * 2, cornerRadius * 2, cornerRadius * 2, 90, 90); 
			roundedRect.AddLine(rect.X, rect.Bottom - cornerRadius * 2, rect.X, rect.Y + cornerRadius * 2); 
			// CloseFigure joins the last point back to the first so the path can be filled.
			roundedRect.CloseFigure(); 
			return roundedRect; 
		} 


		/// <summary>
		/// Measures six sample characters (a CJK ideograph, '8', '/', '-', '.', ':') plus the line
		/// height, each width widened by a tenth for letter spacing; slot order is 0 height, 1
		/// ideograph, 2 digit, 3 slash, 4 hyphen, 5 period, 6 colon, the same as GetSizeByFont.
		/// </summary>
		internal static int[] GetSpacedSizeByFont(Font StrType)   //StrType为字体类型
		{
			int[] CalRes = new int[7];
			float[] lResult = new float[7];
			// The 1×1 bitmap only supplies a Graphics for measuring; nothing is drawn on it.
			Bitmap lBitmap = new Bitmap(1, 1);
			Graphics lGraphics = Graphics.FromImage(lBitmap);

			///为保证准确性，测量两个字的宽度并做差,返回的(结果值/2)为单宽度
			SizeF lCharSizeSingle8 = lGraphics.MeasureString("汉", StrType);        //获取测试字符的尺寸
			// MeasureString adds a fixed padding once per call, so the width of two characters
			// minus the width of one leaves the per-character advance.
			SizeF lCharSizeDouble8 = lGraphics.MeasureString("汉汉", StrType);      //获取测试字符的尺寸

			// The height comes from TextRenderer rather than from the GDI+ Graphics, and is kept
			// as a float only to share the rounding loop below.
			lResult[0] = TextRenderer.MeasureText("汉", StrType).Height;                         //单位：像素
			lResult[1] = lCharSizeDouble8.Width - lCharSizeSingle8.Width;  //单位：像素
			// Ten percent is added as spacing; for example a 14.5 px advance becomes 15.95, which
			// the loop below rounds up to 16.
			lResult[1] += (lResult[1] * 0.1f);//字间距。

			lCharSizeSingle8 = lGraphics.MeasureString("8", StrType);        //获取测试字符的尺寸
			lCharSizeDouble8 = lGraphics.MeasureString("88", StrType);      //获取测试字符的尺寸
			lResult[2] = lCharSizeDouble8.Width - lCharSizeSingle8.Width;  //单位：像素
			lResult[2] += (lResult[2] * 0.1f);//字间距。

			lCharSizeSingle8 = lGraphics.MeasureString("/", StrType);        //获取测试字符的尺寸
			lCharSizeDouble8 = lGraphics.MeasureString("//", StrType);      //获取测试字符的尺寸
			lResult[3] = lCharSizeDouble8.Width - lCharSizeSingle8.Width;  //单位：像素
			lResult[3] += (lResult[3] * 0.1f);//字间距。

			lCharSizeSingle8 = lGraphics.MeasureString("-", StrType);        //获取测试字符的尺寸
			lCharSizeDouble8 = lGraphics.MeasureString("--", StrType);      //获取测试字符的尺寸
			lResult[4] = lCharSizeDouble8.Width - lCharSizeSingle8.Width;  //单位：像素
			lResult[4] += (lResult[4] * 0.1f);//字间距。

			lCharSizeSingle8 = lGraphics.MeasureString(".", StrType);        //获取测试字符的尺寸
			lCharSizeDouble8 = lGraphics.MeasureString("..", StrType);      //获取测试字符的尺寸
			lResult[5] = lCharSizeDouble8.Width - lCharSizeSingle8.Width;  //单位：像素
			lResult[5] += (lResult[5] * 0.1f);//字间距。

			lCharSizeSingle8 = lGraphics.MeasureString(":", StrType);        //获取测试字符的尺寸
			lCharSizeDouble8 = lGraphics.MeasureString("::", StrType);      //获取测试字符的尺寸
			lResult[6] = lCharSizeDouble8.Width - lCharSizeSingle8.Width;  //单位：像素
			lResult[6] += (lResult[6] * 0.1f);//字间距。

			lGraphics.Dispose();
			lBitmap.Dispose();

			// Ceiling rounds up, so a fractional pixel never shrinks a cell: 15.95 gives 16 and an
			// exact 16.0 stays 16.
			for (int i = 0; i < 7; i++)
			{
				CalRes[i] = (int)Math.Ceiling(lResult[i]);    //显示宽度。
			}
			return CalRes;
		}

		/// <summary>
		/// 获得指定的字体的宽度及高度。
		/// </summary>
		/// <param name="StrType"></param>
		/// <returns></returns>
		internal static int[] GetSizeByFont(Font StrType)   //StrType为字体类型
		{
			// Same seven slots as GetSpacedSizeByFont, but taken directly: slot 0 is the font's em
			// height in pixels, and slots 1–6 are single-character widths without padding or added
			// spacing.
			int[] CalRes = new int[7];
			Bitmap lBitmap = new Bitmap(1, 1);
			Graphics lGraphics = Graphics.FromImage(lBitmap);

			// GDI+ measured widths depend on the rendering hint, so measurements are taken under
			// one-bit, grid-fitted rendering with zero contrast.
			lGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
			lGraphics.TextContrast = 0;

			// Points to pixels at 72 points per inch: a 12 pt font at 96 DPI gives 12 × 96 / 72 =
			// 16. The horizontal DPI is used for this height as well.
			CalRes[0] = Convert.ToInt32((StrType.SizeInPoints * lGraphics.DpiX )/ 72);
			// GenericTypographic drops MeasureString's padding, and a layout width of
			// Int32.MaxValue keeps the text from wrapping; Convert.ToInt32 rounds to the nearest
			// integer, with halves going to even.
			CalRes[1] = Convert.ToInt32(lGraphics.MeasureString("汉", StrType, Int32.MaxValue, StringFormat.GenericTypographic).Width);
			CalRes[2] = Convert.ToInt32(lGraphics.MeasureString("8", StrType, Int32.MaxValue, StringFormat.GenericTypographic).Width);
			CalRes[3] = Convert.ToInt32(lGraphics.MeasureString("/", StrType, Int32.MaxValue, StringFormat.GenericTypographic).Width);
			CalRes[4] = Convert.ToInt32(lGraphics.MeasureString("-", StrType, Int32.MaxValue, StringFormat.GenericTypographic).Width);
			CalRes[5] = Convert.ToInt32(lGraphics.MeasureString(".", StrType, Int32.MaxValue, StringFormat.GenericTypographic).Width);
			CalRes[6] = Convert.ToInt32(lGraphics.MeasureString(":", StrType, Int32.MaxValue, StringFormat.GenericTypographic).Width);
			
			lGraphics.Dispose();
			lBitmap.Dispose();
			return CalRes;
		}

		#region Bitmap函数

		/// <summary>
		/// 放大缩小位图
		/// </summary>
		/// <param name="psourbmp">指定要处理的源位图</param>
		/// <param name="pzoomnum">放大缩小系数</param>
		/// <returns>返回处理后的位图</returns>
		internal unsafe static Bitmap ZoomBitmap(Bitmap psourbmp, int pzoomnum)
		{
			// A factor of 1 returns the caller's own bitmap rather than a copy.
			if (pzoomnum == 1)
			{
				return psourbmp;
			}

			int TempWidth = psourbmp.Width;
			int TempHeight = psourbmp.Height;

			// Drawing the source over black into a 32bpp RGB copy fixes the byte layout read below
			// (blue, green, red, unused) and turns transparent pixels black.
			Bitmap TempBitmap = new Bitmap(TempWidth, TempHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			// The result is pzoomnum times larger in both directions; for example, a 64×32 source
			// at factor 3 gives 192×96.
			Bitmap newbmp = new Bitmap(TempWidth * pzoomnum, TempHeight * pzoomnum, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			Graphics TempGraph = Graphics.FromImage(TempBitmap);
			TempGraph.Clear(Color.Black);
			TempGraph.DrawImage(psourbmp, new Point(0, 0));
			TempGraph.Dispose();

			// The black clear matters because the copy loop below fills only part of each cell.
			Graphics graph = Graphics.FromImage(newbmp);
			graph.Clear(Color.Black);
			graph.Dispose();        //将背影清空为黑

			//使用位图数据进行操作
			System.Drawing.Imaging.BitmapData TempBmpData = TempBitmap.LockBits(new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			// With 4 bytes per pixel the stride equals width × 4, so rows follow each other
			// without padding, and a destination row is TempWidth × 4 × pzoomnum bytes in the
			// pointer arithmetic below.
			System.Drawing.Imaging.BitmapData newBmpData = newbmp.LockBits(new Rectangle(0, 0, TempWidth * pzoomnum, TempHeight * pzoomnum),
				System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			//指针操作
			byte* srcbits = (byte*)TempBmpData.Scan0.ToPointer();
			byte* dstbits = (byte*)newBmpData.Scan0.ToPointer();

			// Each source pixel owns an n×n cell (n = pzoomnum) whose top-left (n−1)×(n−1) square
			// gets its colour, leaving a black column on the right and a black row at the bottom.
			// Traced for n = 3: the cell's row 0 gets columns 0 and 1, row 1 gets columns 0 and 1,
			// and row 2 and column 2 stay black. For n = 2 only the top-left pixel is set.
			for (int i = 0; i < TempHeight; i++)     //循环现行
			{
				for (int j = 0; j < TempWidth; j++)//向量循环
				{

					// Writes n−1 pixels along the cell's first row; only blue, green and red are
					// copied, and the fourth byte is left alone.
					for (int m = 1; m < pzoomnum; m++)//横方向复制
					{
						*(dstbits + 2) = *(srcbits + 2);
						*(dstbits + 1) = *(srcbits + 1);
						*(dstbits) = *(srcbits);
						dstbits += 4;
					}
					// Steps back so the pointer is again at the cell's top-left corner.
					dstbits -= (pzoomnum - 1) * 4;//回退到原来位置


					// Cell rows 1 to n−2: each pass moves the pointer one more destination row
					// down and fills columns 0 to n−2 there.
					for (int k = 2; k < pzoomnum; k++)//纵方向复制
					{
						dstbits += TempWidth * 4 * pzoomnum;//临到下一行
						*(dstbits + 2) = *(srcbits + 2);
						*(dstbits + 1) = *(srcbits + 1);
						*(dstbits) = *(srcbits);
						for (int p = 2; p < pzoomnum; p++)
						{
							// Column p−1 of the current cell row; the offset is undone right after
							// so the pointer stays on column 0.
							dstbits += (p - 1) * 4;
							*(dstbits + 2) = *(srcbits + 2);
							*(dstbits + 1) = *(srcbits + 1);
							*(dstbits) = *(srcbits);
							dstbits -= (p - 1) * 4;
						}
					}
					// Climbs back the n−2 rows walked down, returning to the cell's first row; for
					// n = 2 the vertical loop never ran, so there is nothing to undo.
					if (pzoomnum > 2)
					{
						dstbits -= (pzoomnum - 2) * TempWidth * 4 * pzoomnum;//回退到原来位置的下边一行
					}

					srcbits += 4;
					// Next cell to the right, n pixels on.
					dstbits += pzoomnum * 4;
				}
				// After a source row the pointer sits at the start of the second row of this band
				// of cells; skipping n−1 more rows lands on the first row of the next band.
				dstbits += (pzoomnum - 1) * TempWidth * 4 * pzoomnum;//这一行处理完毕，后面还有m-1行相同的处理。
			}

			newbmp.UnlockBits(newBmpData);
			TempBitmap.UnlockBits(TempBmpData);
			return newbmp;

		}

		/// <summary>
		/// 调整位图的色相位
		/// </summary>
		/// <param name="psourbmp">指定要处理的源位图</param>
		/// <param name="pcontrast">色相系数</param>
		/// <returns>返回处理后的位图</returns>
		internal unsafe static Bitmap ContrastBitmap(Bitmap psourbmp, Int16 pcontrast)
		{
			// A contrast of 0 returns the caller's bitmap itself.
			if (pcontrast == 0)
			{
				return psourbmp;
			}

			// Each channel is moved relative to the midpoint 128 by (its distance from 128) ×
			// pcontrast / 128, with integer division truncating toward zero.
			int mid = 128;
			int TempWidth = psourbmp.Width;
			int TempHeight = psourbmp.Height;
			Bitmap newbmp = new Bitmap(TempWidth, TempHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			//使用位图数据进行操作
			System.Drawing.Imaging.BitmapData TempBmpData = psourbmp.LockBits(
				new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			// The source is locked directly, without a black-backed copy, and is converted to
			// 32bpp RGB while locked.
			System.Drawing.Imaging.BitmapData newBmpData = newbmp.LockBits(
				new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			//使用指针操作
			byte* srcbits = (byte*)TempBmpData.Scan0.ToPointer();
			byte* dstbits = (byte*)newBmpData.Scan0.ToPointer();

			for (int i = 0; i < TempHeight; i++)     //控制行

				for (int j = 0; j < TempWidth; j++)//向量循环
				{
					byte r1 = *(srcbits + 2);
					byte g1 = *(srcbits + 1);
					byte b1 = *(srcbits);

					byte r = 0;
					byte g = 0;
					byte b = 0;


					// Positive values push each channel away from 128, clamped to 0..255: with
					// pcontrast 64, red 200 becomes 200 + 72 × 64 / 128 = 236 and red 50 becomes
					// 50 − 78 × 64 / 128 = 11. Min and Max run on int before the byte cast, so
					// out-of-range results are clamped rather than wrapped.
					if (pcontrast >= 0)
					{
						if (r1 >= mid) r = (byte)Math.Min(255, r1 + Math.Abs(mid - r1) * pcontrast / mid);
						else r = (byte)Math.Max(0, r1 - Math.Abs(mid - r1) * pcontrast / mid);

						if (g1 >= mid) g = (byte)Math.Min(255, g1 + Math.Abs(mid - g1) * pcontrast / mid);
						else g = (byte)Math.Max(0, g1 - Math.Abs(mid - g1) * pcontrast / mid);

						if (b1 >= mid) b = (byte)Math.Min(255, b1 + Math.Abs(mid - b1) * pcontrast / mid);
						else b = (byte)Math.Max(0, b1 - Math.Abs(mid - b1) * pcontrast / mid);
					}
					else
					{
						// Negative values pull each channel toward 128 and stop there: with
						// pcontrast −64, red 200 becomes 164 and red 50 becomes 89; with −256, red
						// 200 would reach 56 but is held at 128.
						if (r1 >= mid) r = (byte)Math.Max(mid, r1 + Math.Abs(mid - r1) * pcontrast / mid);
						else r = (byte)Math.Min(mid, r1 - Math.Abs(mid - r1) * pcontrast / mid);

						if (g1 >= mid) g = (byte)Math.Max(mid, g1 + Math.Abs(mid - g1) * pcontrast / mid);
						else g = (byte)Math.Min(mid, g1 - Math.Abs(mid - g1) * pcontrast / mid);

						if (b1 >= mid) b = (byte)Math.Max(mid, b1 + Math.Abs(mid - b1) * pcontrast / mid);
						else b = (byte)Math.Min(mid, b1 - Math.Abs(mid - b1) * pcontrast / mid);
					}


					*(dstbits + 2) = r;
					*(dstbits + 1) = g;
					*(dstbits) = b;

					// Both pointers advance one 4-byte pixel; the unused byte of the result is not
					// written.
					dstbits += 4;
					srcbits += 4;
				}

			newbmp.UnlockBits(newBmpData);
			psourbmp.UnlockBits(TempBmpData);
			return newbmp;
		}

		/// <summary>
		/// 过滤位图指定红色分量及以上为为全亮，否则为0。
		/// </summary>
		/// <param name="psourbmp">指定要处理的源位图</param>
		/// <param name="pred">指定要过滤的红色分量。</param>
		/// <returns>返回处理后的位图</returns>
		internal unsafe static Bitmap FilterBitmap(Bitmap psourbmp, int pred)
		{

			int TempWidth = psourbmp.Width;
			int TempHeight = psourbmp.Height;

			Bitmap newbmp = new Bitmap(TempWidth, TempHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);//结果图片

			// The source is first drawn over black into a 32bpp RGB copy, so transparent areas
			// read as red 0 and the byte layout is fixed.
			Bitmap TempBitmap = new Bitmap(TempWidth, TempHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			Graphics TempGraph = Graphics.FromImage(TempBitmap);
			TempGraph.Clear(Color.Black);
			TempGraph.DrawImage(psourbmp, new Point(0, 0));
			TempGraph.Dispose();

			//使用位图数据进行操作
			System.Drawing.Imaging.BitmapData TempBmpData = TempBitmap.LockBits(
				new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			System.Drawing.Imaging.BitmapData newBmpData = newbmp.LockBits(
				new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			//使用指针操作
			byte* srcbits = (byte*)TempBmpData.Scan0.ToPointer();
			byte* dstbits = (byte*)newBmpData.Scan0.ToPointer();

			for (int i = 0; i < TempHeight; i++)     //控制行
				for (int j = 0; j < TempWidth; j++)
				{
					// The comparison is strict: with pred 128, red 129 turns fully on and red 128
					// turns off. Only the red byte of the result is written here.
					if (*(srcbits + 2) > pred)
					{
						*(dstbits + 2) = 255;
					}
					else
					{
						*(dstbits + 2) = 0;
					}
					srcbits += 4;
					dstbits += 4;
				}

			newbmp.UnlockBits(newBmpData);
			TempBitmap.UnlockBits(TempBmpData);

			return newbmp;
		}

		/// <summary>
		/// Applies the same red threshold as the one-threshold overload plus an independent strict
		/// threshold on green; the blue byte of the result is not written.
		/// </summary>
		internal unsafe static Bitmap FilterBitmap(Bitmap psourbmp, int pred, int pgreen)
		{

			int TempWidth = psourbmp.Width;
			int TempHeight = psourbmp.Height;

			Bitmap newbmp = new Bitmap(TempWidth, TempHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);//结果图片

			Bitmap TempBitmap = new Bitmap(TempWidth, TempHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			Graphics TempGraph = Graphics.FromImage(TempBitmap);
			TempGraph.Clear(Color.Black);
			TempGraph.DrawImage(psourbmp, new Point(0, 0));
			TempGraph.Dispose();



			//使用位图数据进行操作
			System.Drawing.Imaging.BitmapData TempBmpData = TempBitmap.LockBits(
				new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			System.Drawing.Imaging.BitmapData newBmpData = newbmp.LockBits(
				new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			//使用指针操作
			byte* srcbits = (byte*)TempBmpData.Scan0.ToPointer();
			byte* dstbits = (byte*)newBmpData.Scan0.ToPointer();

			for (int i = 0; i < TempHeight; i++)     //控制行

				for (int j = 0; j < TempWidth; j++)//向量循环
				{
					if (*(srcbits + 2) > pred)
					{
						*(dstbits + 2) = 255;
					}
					else
					{
						*(dstbits + 2) = 0;
					}

					if (*(srcbits + 1) > pgreen)
					{
						*(dstbits + 1) = 255;
					}
					else
					{
						*(dstbits + 1) = 0;
					}



					srcbits += 4;
					dstbits += 4;
				}

			newbmp.UnlockBits(newBmpData);
			TempBitmap.UnlockBits(TempBmpData);
			return newbmp;
		}

		/// <summary>
		/// Thresholds all three channels independently by strict comparison, so each written
		/// channel ends up 0 or 255.
		/// </summary>
		internal unsafe static Bitmap FilterBitmap(Bitmap psourbmp, int pred, int pgreen, int pblue)
		{
			int TempWidth = psourbmp.Width;
			int TempHeight = psourbmp.Height;

			Bitmap newbmp = new Bitmap(TempWidth, TempHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);//结果图片

			Bitmap TempBitmap = new Bitmap(TempWidth, TempHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			Graphics TempGraph = Graphics.FromImage(TempBitmap);
			TempGraph.Clear(Color.Black);
			TempGraph.DrawImage(psourbmp, new Point(0, 0));
			TempGraph.Dispose();



			//使用位图数据进行操作
			System.Drawing.Imaging.BitmapData TempBmpData = TempBitmap.LockBits(
				new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
			System.Drawing.Imaging.BitmapData newBmpData = newbmp.LockBits(
				new Rectangle(0, 0, TempWidth, TempHeight),
				System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

			//使用指针操作
			byte* srcbits = (byte*)TempBmpData.Scan0.ToPointer();
			byte* dstbits = (byte*)newBmpData.Scan0.ToPointer();

			for (int i = 0; i < TempHeight; i++)     //控制行
			{
				for (int j = 0; j < TempWidth; j++)//向量循环
				{
					if (*(srcbits + 2) > pred)
					{
						*(dstbits + 2) = 255;
					}
					else
					{
						*(dstbits + 2) = 0;
					}

					if (*(srcbits + 1) > pgreen)
					{
						*(dstbits + 1) = 255;
					}
					else
					{
						*(dstbits + 1) = 0;
					}

					if (*(srcbits) > pblue)
					{
						*(dstbits) = 255;
					}
					else
					{
						*(dstbits) = 0;
					}
					srcbits += 4;
					dstbits += 4;
				}
			}

			newbmp.UnlockBits(newBmpData);
			TempBitmap.UnlockBits(TempBmpData);
			return newbmp;
		}

		/// <summary>
		/// 判断有效的位图大小
		/// </summary>
		/// <param name="psourbmp">指定要处理的源位图</param>
		/// <returns>返回处理后的位图</returns>
		internal static Size ValidBitmapSize(Bitmap psourbmp)
		{
			// Starts from the full size and cuts each side at the first fully transparent pixel
			// found along the top row (for width) and along the left column (for height).
			Size OutValidSize = new Size(psourbmp.Width, psourbmp.Height);

			int TempWidth = psourbmp.Width;
			int TempHeight = psourbmp.Height;

			// Example: for a 64×32 bitmap whose row 0 turns transparent at x = 40 and whose column
			// 0 is opaque throughout, the result is 40×32. A transparent pixel at (0, 0) gives
			// 0×0.
			for (int i = 0; i < TempWidth; i++)
			{
				// GetPixel on a format without alpha reports A = 255, so such a bitmap keeps its
				// full size.
				Color pixel = psourbmp.GetPixel(i, 0);
				if (pixel.A == 0)
				{
					OutValidSize = new Size(i, OutValidSize.Height);
					break;
				}
			}

			for (int j = 0; j < TempHeight; j++)
			{
				if (psourbmp.GetPixel(0, j).A == 0)
				{
					OutValidSize = new Size(OutValidSize.Width, j);
					break;
				}
			}
			return OutValidSize;
		}

		/// <summary>
		/// Cuts out the first horizontal band of lit rows, from the first row holding any non-black
		/// pixel down to the row before the next fully black row, at full width. Alpha is ignored;
		/// only R, G and B decide whether a pixel is lit.
		/// </summary>
		internal static Bitmap GetValidBitmap(Bitmap psourbmp)
		{
			if (psourbmp == null)
			{
				// A null bitmap passes straight through.
				return psourbmp;
			}

			int up = 0;
			int down = 0;
			int height = 0;
			bool falseflag = true;

			// Finds the first lit row. down stays 0 when nothing is lit, and also when row 0
			// itself is lit, because the search stops there at j = 0.
			for (int j = 0; j < psourbmp.Height; j++)
			{
				// DoEvents on each row keeps the window responsive during the slow GetPixel scan,
				// but it also lets other event handlers run before this method returns.
				Application.DoEvents();
				falseflag = false;
				for (int i = 0; i < psourbmp.Width; i++)
				{
					Color color = psourbmp.GetPixel(i, j);
					if (color.R != 0 || color.G != 0 || color.B != 0)
					{
						down = j;
						falseflag = true;
						break;
					}
				}
				if (falseflag)
				{
					break;
				}
			}

			// A down of 0 means either no lit row or a band starting at the top; in both cases the
			// source is returned uncut.
			if (down == 0)
			{
				return psourbmp;
			}

			// Finds the first completely black row below the band's start; up stays 0 if the band
			// runs to the bottom edge, and the source is then returned uncut.
			for (int j = down; j < psourbmp.Height; j++)
			{
				Application.DoEvents();
				falseflag = true;
				for (int i = 0; i < psourbmp.Width; i++)
				{
					Color color = psourbmp.GetPixel(i, j);
					if (color.R != 0 || color.G != 0 || color.B != 0)
					{
						falseflag = false;
						break;
					}
				}
				if (falseflag)
				{
					up = j;
					break;
				}
			}

			if (up == 0)
			{
				return psourbmp;
			}

			// Example: height 32, rows 5 to 12 lit and row 13 black gives down 5, up 13 and a cut
			// 8 rows high taken from rows 5..12.
			height = up - down;

			// Only this first band is copied; lit rows further down are left out.
			Bitmap bmp = new Bitmap(psourbmp.Width, height);
			Graphics g = Graphics.FromImage(bmp);
			g.Clear(Color.Black);
			g.DrawImage(psourbmp, new Rectangle(0, 0, bmp.Width, bmp.Height), new Rectangle(0, down, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
			g.Dispose();

			return bmp;
		}

		/// <summary>
		/// 获取一个子位图。
		/// </summary>
		/// <param name="psourbmp">原始位图</param>
		/// <param name="plinewidth">指定行宽度</param>
		/// <param name="palign">指定对齐方式：0：顶部对齐，1：剧中对齐，2：底部对齐。</param>
		/// <returns></returns>
		internal static Bitmap GetSubBitmap(Bitmap psourbmp, int plinewidth, int palign, Size psize)
		{
			// Splits the source into bands of lit rows and pads each with one row above and below
			// plus plinewidth rows below, then stacks the bands into one bitmap of the same width.
			// With an empty psize the bands are packed one after another; otherwise they are laid
			// out in pages psize.Height tall, moved to the next page where they would reach a page
			// edge, and aligned within each page by palign.
			int TempWidth = psourbmp.Width;			//原始图片宽
			int TempHeight = psourbmp.Height;		//原始图片高		

			// yoff is the one-row margin taken above and below each band.
			int yoff = 1;
			int up = 0;			//起始高
			int down = 0;		//结尾高
			bool falseflag = true;
			bool lastLinehasprint = false;

			IList<Bitmap> TempBitmaplist = new List<Bitmap>();    //子位图列表
			// heightArr[0] is a 0 placeholder, so heightArr[k] holds the padded height of band k−1
			// and lines up with the position array built later.
			ArrayList heightArr = new ArrayList();		//高度及其它数值记录集。

			//初始化高度数据库
			heightArr.Clear();
			heightArr.Add(0);

			// Each pass finds one band, first its start row (down) and then the first black row
			// after it (up); the next pass resumes its search at up.
			while (falseflag)
			{
				// A down of 0 doubles as "not found", so the search stops only at a lit row below
				// row 0. Reaching the last row clears falseflag, which ends the whole loop after
				// this search, even when that last row was lit.
				for (int j = up; j < TempHeight; j++)
				{
					for (int i = 0; i < TempWidth; i++)
					{
						Color color = psourbmp.GetPixel(i, j);
						if (color.R != 0 || color.G != 0 || color.B != 0)
						{
							down = j;
							break;
						}
					}
					if (j == TempHeight - 1)
					{
						falseflag = false;
					}
					if (down != 0)
					{
						break;
					}
				}

				if (!falseflag)
				{
					break;
				}

				// up becomes the first fully black row at or after down; if there is none, up
				// keeps its previous value.
				for (int j = down; j < TempHeight; j++)
				{
					lastLinehasprint = true;
					for (int i = 0; i < TempWidth; i++)
					{
						Color color = psourbmp.GetPixel(i, j);
						if (color.R != 0 || color.G != 0 || color.B != 0)
						{
							lastLinehasprint = false;
							break;
						}
					}
					if (lastLinehasprint)
					{
						up = j;
						lastLinehasprint = false;
						break;
					}
				}

				int realheight = up - down;			//实际要截取的高
				// A non-positive height means no closing black row was found (up is 0 or an
				// earlier band's end), and band collection stops there.
				if (realheight <= 0)
				{
					break;
				}
				// Example: a band on rows 10..19 with row 20 black gives 10, plus 2 margin rows =
				// 12, plus plinewidth 4 = 16 rows.
				realheight += yoff * 2;		//单行顶部与底部的修正值为2个像素，即各个1个像素
				realheight += plinewidth;

				heightArr.Add(realheight);	//添加

				Bitmap newBmp = new Bitmap(TempWidth, realheight);
				Graphics newgraph = Graphics.FromImage(newBmp);

				// Copies source rows from down−1 onward (rows 9..20 in the example) into the top
				// of the band bitmap, leaving the plinewidth rows at the bottom undrawn. down is
				// at least 1 here, so down−1 never goes above the image.
				newgraph.DrawImage(psourbmp, new Rectangle(0, 0, TempWidth, realheight - plinewidth),
								new Rectangle(0, (down - yoff), TempWidth, realheight - plinewidth), System.Drawing.GraphicsUnit.Pixel);
				newgraph.Dispose();

				////构成新的位图
				TempBitmaplist.Add(newBmp);
				// Reset so the next search can again tell "not found" by 0.
				down = 0;
			}
			///至此子行高数据完毕。接下来拼接总位图。
			int oldRecheight = 0;		//单屏处理内记录的临时高度数据
			int resheight = 0;			//顶部修正数据。
			int pagenum = 1;			//页面数
			// upArr[i] becomes the top row of band i in the final bitmap; upArr[0] stays 0, and
			// the last entry marks where the stack ends.
			int[] upArr = new int[heightArr.Count];

			//**1、计算每行的绝对位置高度数值——由于平滑移动的需要**//
			for (int i = 1; i < heightArr.Count; i++)
			{
				if (psize.IsEmpty)
				{
					// Packed layout: each band starts where the previous one ended, so heights 12,
					// 12, 12 give tops 0, 12, 24 and an end of 36.
					upArr[i] = upArr[i - 1] + (int)heightArr[i];
				}

				else
				{
					// oldRecheight reaches the bottom of band i−1, where band i would start, and
					// resheight is band i's own height (0 past the last band).
					oldRecheight += Convert.ToInt32(heightArr[i]);
					if ((i + 1) < heightArr.Count)
					{
						resheight = Convert.ToInt32(heightArr[i + 1]);
					}
					else
					{
						resheight = 0;
					}

					// If band i would reach or cross the bottom of the current page, it is moved
					// to the start of the next page. Example with psize.Height 32 and heights 12,
					// 12, 12: tops 0 and 12 fit, but 24 + 12 = 36 ≥ 32 moves band 2 to 32, the end
					// becomes 44 and pagenum ends at 2. Because the test is ≥, a band ending
					// exactly on the edge also moves.
					if ((oldRecheight + resheight) >= (pagenum * psize.Height))
					{
						// oldRecheight jumps to the page start so that later bands count from
						// there.
						oldRecheight = pagenum * psize.Height;
						upArr[i] = oldRecheight;
						pagenum++;
					}
					else
					{
						upArr[i] = upArr[i - 1] + Convert.ToInt32(heightArr[i]);
					}
				}
			}

			///**2、如果设置了屏幕宽度则进行对齐修正**///
			if (!psize.IsEmpty)
			{
				// Alignment applies only when pages are used; palign values other than 0, 1 and 2
				// leave the positions as laid out.
				switch (palign)
				{
					case 0://上对齐。即无须修正——前面已知
						break;

					case 1://中对齐
						int onpageline = 0;
						int oldstart = 0;
						int oldend = 0;	//上一屏的起始位置和结束位置。
						// pagenum is recounted from 1 here, and the total height in step 3 uses
						// this recount.
						pagenum = 1;
						for (int i = 0; i < upArr.Length; i++)
						{
							// An entry at or past the current page end marks the first band of the
							// next page; the bands from oldstart up to this index are the ones on
							// the finished page.
							if (upArr[i] >= pagenum * psize.Height)//修正屏尾数据
							{
								oldend = i;					//此时i指向的是下一屏的起始位置

								onpageline = 0;
								// Adds heightArr[oldstart+1 .. oldend], which are the heights of
								// bands oldstart .. oldend−1.
								for (int j = oldend; j > oldstart; j--)
								{
									onpageline += Convert.ToInt32(heightArr[j]);
								}

								// Half the free page height, minus how far the page's first band
								// already sits below the page top, floored at 0. Example: page
								// height 32, bands totalling 24, first band at the page top: (32 −
								// 24) / 2 − 0 = 4 rows down.
								int fixdata = (psize.Height - onpageline) / 2 - (upArr[oldstart] - (pagenum - 1) * psize.Height);
								if (fixdata < 0)
								{
									fixdata = 0;
								}
								// Shifts positions oldstart .. oldend−1 by the same amount so the
								// bands keep their spacing.
								for (int j = oldend; j > oldstart; j--)
								{
									upArr[j - 1] = upArr[j - 1] + fixdata;
								}
								oldstart = i;	//重新设定屏起始位置为当前行
								pagenum++;
							}
							else//屏首数据
							{
								if ((i + 1) < upArr.Length)
								{
									upArr[i] = (psize.Height - upArr[i + 1]) / 2;
								}
							}
						}

						break;

					case 2://下对齐。
						int onpageline1 = 0;
						int oldstart1 = 0;
						int oldend1 = 0;	//上一屏的起始位置和结束位置。
						pagenum = 1;
						for (int i = 0; i < upArr.Length; i++)
						{
							if (upArr[i] >= pagenum * psize.Height)//修正屏尾数据
							{
								oldend1 = i;					//此时i指向的是下一屏的起始位置

								onpageline1 = 0;
								for (int j = oldend1; j > oldstart1; j--)
								{
									onpageline1 += Convert.ToInt32(heightArr[j]);
								}

								// Like the middle case, but with all free space placed above the
								// bands: 32 − 24 − 0 = 8 moves the block down to end on the page
								// bottom.
								int fixdata1 = psize.Height - onpageline1 - (upArr[oldstart1] - (pagenum - 1) * psize.Height);
								if (fixdata1 < 0)
								{
									fixdata1 = 0;
								}
								for (int j = oldend1; j > oldstart1; j--)
								{
									upArr[j - 1] = upArr[j - 1] + fixdata1;
								}
								oldstart1 = i;	//重新设定屏起始位置为当前行
								pagenum++;
							}
							else//屏首数据
							{
								if ((i + 1) < upArr.Length)
								{
									upArr[i] = (psize.Height - upArr[i + 1]);
								}
							}
						}
						break;
				}
			}

			///**3、构成总位图**///
			// A source with no lit line still gives a bitmap, one black row high.
			int realTotalHeight = Math.Max(upArr[upArr.Length - 1], 1);
			if (!psize.IsEmpty)
			{
				// With pages, the bitmap spans whole pages, pagenum × psize.Height rows, whether
				// or not the last page is filled.
				realTotalHeight = pagenum * psize.Height;
			}

			Bitmap totalBmp = new Bitmap(TempWidth, realTotalHeight);			//构成新位图
			Graphics totalgraph = Graphics.FromImage(totalBmp);
			// The black clear fills the gaps between bands and the page areas they leave free.
			totalgraph.Clear(Color.Black);
			// TempBitmaplist has one entry fewer than upArr, so the end entry is used only for the
			// height.
			for (int i = 0; i < TempBitmaplist.Count; i++)						//绘图处理
			{
				totalgraph.DrawImage(TempBitmaplist[i], new Point(0, upArr[i]));
			}
			totalgraph.Dispose();

			return totalBmp;
		}

		#endregion

		/// <summary>
		/// 指定毫秒之下不触发事件
		/// </summary>
		/// <param name="pmillisecond">指定的毫秒计数</param>
		public static void DelayMillisecond(int pmillisecond)
		{
			// Waits at least pmillisecond ms while processing window messages; zero or a negative
			// value returns at once. The loop spins without sleeping.
			int StartTick = Environment.TickCount;
			int TestTick = 0;
			while (TestTick < pmillisecond)
			{
				// DoEvents lets input and timers run during the wait, including handlers that
				// re-enter the calling code.
				Application.DoEvents();
				// Under unchecked arithmetic, int subtraction of TickCount gives the right elapsed
				// time across its wraparound.
				TestTick = Environment.TickCount - StartTick;
			}
		}


		///这是我用到的判别IP网段的方法。
		/// <summary>
		/// 判断网段是否正确的方法。
		/// </summary>
		/// <param name="ppara">要判定的本机网段</param>
		/// <returns>是否判定成功，成功则返回true</returns>
		public static bool DecisionIP(long ppara)
		{
			// Checks the first IP-enabled adapter reported by WMI: its first address ANDed with
			// its first subnet mask must equal ppara. Later adapters are not examined, and with no
			// enabled adapter the result is false.
			bool bRes = false;
			ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
			ManagementObjectCollection moc = mc.GetInstances();
			foreach (ManagementObject mo in moc)
			{
				if (Convert.ToBoolean(mo["ipEnabled"]))
				{
					IPAddress ip = IPAddress.Parse((mo["IPAddress"] as string[])[0]);
					IPAddress Mask = IPAddress.Parse((mo["IPSubnet"] as string[])[0]);

					long bnb = ip.Address & Mask.Address;
					
					if (bnb == ppara)
					{
						bRes = true;
					}
					else
					{
						bRes = false;
					}
					// Leaves after the first enabled adapter, whatever the comparison gave.
					break;
				}
			}
			return bRes;
		}

	}
}
