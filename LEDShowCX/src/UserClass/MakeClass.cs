/*
 * Turns every element of the current screen's programs into a binary file for the LED controller.
 * MakeOutData caches the screen's data polarity and colour order in fields, walks each program's
 * elements and hands each to a Make method chosen by entity type. Each Make method renders the
 * element into a bitmap and passes it through ContrastBitmap for brightness. It then writes a
 * header of sizes, frame count and per-frame hold times, followed by six bit-plane streams that
 * GetBitmapBytes builds from 6-bit channel samples. Text and picture files may append a background
 * block, while video frames are streamed into six temporary plane files that
 * UserFileSystem.ReadWriteFile merges with the header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;     //文件流类
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using RichTextEdit;
using PelvoMex;
using SWFToImage;

namespace LEDShowCX.UserClass
{
    /// <summary>
    /// 把显示屏环境中的编辑数据存成为用户文件的类
    /// </summary>
    public class MakeClass
    {
        /// <summary>
        /// Byte offsets, 0 to 3, of the red, green and blue output channels inside one 4-byte pixel
        /// of a locked Format32bppRgb bitmap, whose memory order is blue, green, red, unused. For
        /// example {2, 1, 0} reads R, G, B in that order. MakeOutData sets it before any encoding,
        /// and every GetBitmapBytes overload indexes pixels with it.
        /// </summary>
        private int[] _colorsort;//发送数据的色彩顺序
        /// <summary>
        /// Chooses whether a set plane bit means a lit LED (High) or whether every plane bit is
        /// inverted (Low). MakeOutData sets it from the screen's Datapol at the start of each run:
        /// 0 maps to Low, any other value to High.
        /// </summary>
        private UnitDataMode _datapol;            //单元板数据极性（低0/高1）
        /// <summary>
        /// The GIF, AVI and SWF handles are opened by MakeVideo for one animation entity according
        /// to its Type, read frame by frame through GetSourceFrameBmp, and released at the end of
        /// that MakeVideo call. GetSourceFrameBmp must only be called while the handle for the
        /// current Type is open.
        /// </summary>
        private Image _GifFile;                       //当前动画bmp句柄
        private AviFile _AviFile;                     //AVI对象句柄
        /// <summary>
        /// Frame dimension taken from the first entry of the GIF's FrameDimensionsList;
        /// SelectActiveFrame indexes frames within it.
        /// </summary>
        private FrameDimension _GifFrameDim;
        private SWFToImageObjectClass _SwfFile;

        //判断是否是系统自带的背景
        private bool ExistsEff(string peffname)
        {
            // Reports whether a background name belongs to the backgrounds kept in
            // ConstPara.AppBackDIR by scanning every file and subdirectory there and stopping at
            // the first match. The Make methods use true to load the matching .hwtj file and false
            // to fall back to a solid background colour.
            bool resultvalue = false;
            string appbackdir = ConstPara.AppBackDIR;

            DirectoryInfo tdir = new DirectoryInfo(appbackdir);
            foreach (FileSystemInfo tfileinfo in tdir.GetFileSystemInfos())
            {
                // Only the first seven characters of each entry name are compared, so a match
                // needs peffname to be exactly seven characters long; files such as
                // <name>_256_64.hwtj match through that prefix. Every entry name in the folder
                // must be long enough for Remove(7), or it throws.
                if (tfileinfo.Name.Remove(7) == peffname)
                { resultvalue = true; break; }
            }
            return resultvalue;
        }

        /// <summary>
        /// 方静态文本对象创建的位图
        /// </summary>
        /// <param name="pbe"></param>
        /// <returns></returns>
        private Bitmap GetSTextBitmap(BaseEntity pbe)
        {
            // Renders a static text element and returns a bitmap that the caller owns. A null
            // entity gives null, and empty text gives the blank ew x eh bitmap created below;
            // otherwise the bitmap comes from GetAllPage, and for effect 2 it is repacked into
            // vertically stacked pages.
            Bitmap bmp = null;

            if (null != pbe)
            {
                int ew = pbe.Width;
                int eh = pbe.Height;
                // This blank bitmap is the result when the text is empty; otherwise GetAllPage
                // replaces it through its ref parameter.
                bmp = new Bitmap(ew, eh); //初始化一个空的bmp

                BaseEntity.Text bet = (BaseEntity.Text)pbe.Data;

                // The first LoadRtfPar call only determines ElemEmpty. Empty text returns the
                // blank ew x eh bitmap.
                RtfPaging rpage = new RtfPaging();
                rpage.Scattered = bet.Scattered;
                rpage.VertOff = bet.Offset;
                rpage.LoadRtfPar(bet.RTF, ew, eh, ConstPara.EditText002);

                if (!rpage.ElemEmpty)
                {
                    // snum is the last argument to LoadRtfPar for the real render: effect value 2
                    // selects ConstPara.EditText001 and every other value EditText002, the same
                    // constant the emptiness probe above used.
                    uint snum = 0;
                    ArrayList ar;      //无效
                    string[] somestr;    //无效

                    // s_value is read once here; value 2 both picks the render constant and
                    // triggers the page repack further down.
                    ushort typeindex = pbe.Eff.s_value;
                    if (typeindex == 2) //普通文本－下进上出
                        { snum = ConstPara.EditText001; }
                    else
                        { snum = ConstPara.EditText002; }

                    // ar and somestr exist only because GetAllPage takes them by ref; their
                    // contents are not read afterwards in this method.
                    ar = new ArrayList();               //无效
                    somestr = new string[1];            //无效

                    // With a border the text is rendered by a separate RtfStrokePag, given the
                    // same scatter and offset settings plus a pen of the border colour and width.
                    // Without a border the probe pager rpage is loaded again and reused. Either
                    // way bmp is replaced by GetAllPage.
                    if (bet.IsBorder)
                    {
                        RtfStrokePag strokepag = new RtfStrokePag();
                        strokepag.Scattered = bet.Scattered;
                        strokepag.VertOff = bet.Offset;
                        strokepag.StrokPen = new Pen(bet.BorderColor, bet.BorderWidth);
                        strokepag.LoadRtfPar(bet.RTF, ew, eh, snum);
                        strokepag.GetAllPage(ref bmp, ref ar, ref somestr);  //获取带边框的控间位图
                    }
                    else
                    {
                        // LoadRtfPar runs again here because the probe was loaded with
                        // EditText002, which differs from snum whenever the effect is 2.
                        rpage.LoadRtfPar(bet.RTF, ew, eh, snum);
                        rpage.GetAllPage(ref bmp, ref ar, ref somestr);      //获取带边框的控间位图
                    }

                    // The renderer lays pages out horizontally. Here each ew-wide slice is moved
                    // below the previous one so that the file format's "frames = height / element
                    // height" holds. For example, a width of 300 with ew = 128 gives 3 pages and a
                    // 128 x 3*eh bitmap.
                    if (typeindex == 2)//如果文本是下进上出特技，那么就转换成左右移动的特技
                    {
                        // The source size is recorded before the repack, so the header keeps the
                        // unsliced dimensions.
                        pbe.SourceWidth = (ushort)bmp.Width;
                        pbe.SourceHeight = (ushort)bmp.Height;

                        // Page count is the width divided by ew, rounded up: 256 / 128 gives
                        // exactly 2, while 300 / 128 gives 2 remainder 44 and so 3.
                        int allpag = bmp.Width / ew;
                        if (bmp.Width % ew != 0) allpag++;
                        Bitmap newbmp = new Bitmap(ew, allpag * eh);
                        Graphics tgp = System.Drawing.Graphics.FromImage(newbmp);
                        tgp.Clear(Color.Black);
                        for (int f = 0; f < allpag; f++)
                        {
                            // Page f is the source strip starting at x = f * ew, drawn at y = f *
                            // eh in the new bitmap. For width 300 and ew 128 the last strip starts
                            // at x = 256 and only 44 columns of it exist, so the rest of that page
                            // keeps the black from Clear.
                            tgp.DrawImage(bmp, new Rectangle(0, f * eh, ew, eh), new Rectangle(f * ew, 0, ew, eh), GraphicsUnit.Pixel);
                        }
                        tgp.Dispose();
                        // The wide page bitmap is disposed here, so only the repacked one leaves
                        // the method.
                        bmp.Dispose();
                        return newbmp;
                    }

                }
            }

            // For effects other than 2 the bitmap is returned in GetAllPage's own layout, and
            // SourceWidth and SourceHeight keep whatever values the entity already held when
            // MakeSText writes them.
            return bmp;
        }

        /// <summary>
        /// 方流动文本对象创建的位图
        /// </summary>
        /// <param name="pbe"></param>
        /// <returns></returns>
        private Bitmap GetMTextBitmap(BaseEntity pbe)
        {
            // Renders a scrolling text element like GetSTextBitmap, with two differences: effect
            // value 3 selects ConstPara.EditText003 and any other value EditText004, and the pages
            // are never repacked. A null entity gives null; empty text gives the blank ew x eh
            // bitmap.
            Bitmap bmp = null;

            if (null != pbe)
            {
                int ew = pbe.Width;
                int eh = pbe.Height;
                bmp = new Bitmap(ew, eh); //初始化一个空的bmp

                // The entity's Data must be a BaseEntity.Text; the cast throws for any other
                // payload.
                BaseEntity.Text bet = (BaseEntity.Text)pbe.Data;

                RtfPaging rpage = new RtfPaging();
                rpage.Scattered = bet.Scattered;
                rpage.VertOff = bet.Offset;
                rpage.LoadRtfPar(bet.RTF, ew, eh, ConstPara.EditText002);

                if (!rpage.ElemEmpty)
                {
                    uint snum = 0;
                    ArrayList ar;      //无效
                    string[] somestr;    //无效

                    ushort typeindex = pbe.Eff.s_value;
                    if (typeindex == 3) //普通文本－下进上出
                    { snum = ConstPara.EditText003; }
                    else
                    { snum = ConstPara.EditText004; }

                    ar = new ArrayList();               //无效
                    somestr = new string[1];            //无效

                    if (bet.IsBorder)
                    {
                        RtfStrokePag strokepag  = new RtfStrokePag();
                        strokepag.StrokPen      = new Pen(bet.BorderColor, bet.BorderWidth);
                        strokepag.Scattered     = bet.Scattered;
                        strokepag.VertOff       = bet.Offset;
                        strokepag.LoadRtfPar(bet.RTF, ew, eh, snum);
                        strokepag.GetAllPage(ref bmp, ref ar, ref somestr);  //获取带边框的控间位图
                    }
                    else
                    {
                        rpage.LoadRtfPar(bet.RTF, ew, eh, snum);
                        rpage.GetAllPage(ref bmp, ref ar, ref somestr);      //获取带边框的控间位图
                    }

                    // Only for effect 3 is the rendered size stored as the source size; the test
                    // re-reads the same s_value that chose snum.
                    if (pbe.Eff.s_value == 3)
                    {
                        pbe.SourceWidth = (ushort)bmp.Width;
                        pbe.SourceHeight = (ushort)bmp.Height;
                    }
                }
            }

            return bmp;
        }

        /// <summary>
        /// 取得指定的源素材的位图CBitmap
        /// </summary>
        /// <param name="ppara"></param>
        /// <param name="pnum"></param>
        /// <returns></returns>
        private Bitmap GetSourceFrameBmp(BaseEntity.Animation ppara, int pnum)
        {
            // Returns one frame of the open source as a new bitmap that the caller owns and must
            // dispose; MakeVideo disposes it after drawing. Types 1, 2 and 3 read the GIF, SWF and
            // AVI handles opened by MakeVideo, and any other Type returns null.
            Bitmap dbmp = null;
            BaseEntity.Animation animt = ppara;
            MemoryStream ms = new MemoryStream();

            switch (animt.Type)
            {
                case 1:
                    // GIF frames are selected on the shared image and then copied through a PNG
                    // stream, so the returned bitmap does not depend on the active frame changing
                    // later.
                    _GifFile.SelectActiveFrame(_GifFrameDim, pnum);
                    // Save writes the frame selected just before as a single PNG image into ms.
                    _GifFile.Save(ms, ImageFormat.Png);
                    Image gifFrame = Bitmap.FromStream(ms);
                    // An image made by FromStream depends on its stream staying open, so copying
                    // it into a new Bitmap lets the stream be closed at the end of the method
                    // without affecting the returned frame.
                    dbmp = new Bitmap(gifFrame);
                    gifFrame.Dispose();
                    break;
                case 2:
                    // For each frame the SWF object is driven in this order: begin, choose the
                    // frame index, render, save to disk, end.
                    _SwfFile.Execute_Begin();
                    _SwfFile.FrameIndex = pnum;
                    _SwfFile.Execute_GetImage();
                    // SWF frames go through a fixed jpg file in the current directory. It is
                    // reopened each call, and disposing tmpimg releases the file for the next
                    // frame.
                    _SwfFile.SaveToFile("swftoimg.jpg");
                    _SwfFile.Execute_End();
                    Image tmpimg = Image.FromFile("swftoimg.jpg");
                    tmpimg.Save(ms, ImageFormat.Png);
                    tmpimg.Dispose();
                    Image swfFrame = Bitmap.FromStream(ms);
                    dbmp = new Bitmap(swfFrame);
                    swfFrame.Dispose();
                    break;
                case 3:
                    // The AVI frame is returned as GetFrame hands it over, without the stream copy
                    // used for the other two types.
                    dbmp = _AviFile.GetFrame(pnum);
                    break;
            }
            // The stream is closed on every path, including the AVI and unknown-type cases where
            // nothing was written to it.
            ms.Close(); ms.Dispose(); ms = null;

            return dbmp;
        }

        /// <summary>
        /// 按照比例调整bmp的亮度
        /// </summary>
        /// <param name="psourbmp">源位图</param>
        /// <param name="pcontrast">亮度对比度比例［－100～100］</param>
        /// <returns></returns>
        private unsafe Bitmap ContrastBitmap(Bitmap psourbmp, short pcontrast)
        {
            // Moves each channel away from 128 when pcontrast is positive and toward 128 when it
            // is negative, by the distance from 128 times pcontrast / 128, using integer division.
            // For example, with pcontrast 50 a value of 192 becomes 192 + 64*50/128 = 217 and 64
            // becomes 39; with -50, 192 becomes 167; with -100 it becomes 142, half way to 128.
            // Zero leaves every value unchanged.
            int _comparevalue = 128;        //对比基准值
            int width = psourbmp.Width;
            int height = psourbmp.Height;

            // The result is always a new Format32bppRgb bitmap of the same size, whatever the
            // source format; only its blue, green and red bytes are written and the fourth byte of
            // each pixel is left as allocated.
            Bitmap newbm = new Bitmap(width, height, PixelFormat.Format32bppRgb);

            // Locking the source as Format32bppRgb makes GDI+ present its pixels in that format,
            // so the fixed offsets 0, 1 and 2 read blue, green and red whatever the source's own
            // pixel format is.
            BitmapData sourbitmapdata = psourbmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
            BitmapData destbitmapdata = newbm.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);

            byte* psourrgb;
            byte* pdestrgb;
            int y, x;
            byte r, g, b, newr, newg, newb;

            // Get a pointer to the beginning of the bitmap
            IntPtr ptr = sourbitmapdata.Scan0;
            psourrgb = (byte*)ptr.ToPointer();

            pdestrgb = (byte*)destbitmapdata.Scan0.ToPointer();
            // For each pixel
            for (y = 0; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    r = *(psourrgb + 2);
                    g = *(psourrgb + 1);
                    b = *(psourrgb);
                    newr = 0;
                    newg = 0;
                    newb = 0;

                    // The clamps differ by sign. Boosting clamps to 0..255, while reducing clamps
                    // at 128, so a value never crosses the midpoint. The pointers step 4 bytes per
                    // pixel with no per-row stride adjustment; this relies on 32bpp rows having no
                    // padding.
                    if (pcontrast >= 0)
                    {
                        if (r >= _comparevalue)
                            { newr = (byte)Math.Min(255, r + (Math.Abs(_comparevalue - r) * pcontrast) / _comparevalue); }
                        else
                            { newr = (byte)Math.Max(0, r - (Math.Abs(_comparevalue - r) * pcontrast) / _comparevalue); }

                        if (g >= _comparevalue)
                            { newg = (byte)Math.Min(255, g + (Math.Abs(_comparevalue - g) * pcontrast) / _comparevalue); }
                        else
                            { newg = (byte)Math.Max(0, g - (Math.Abs(_comparevalue - g) * pcontrast) / _comparevalue); }

                        if (b >= _comparevalue)
                            { newb = (byte)Math.Min(255, b + (Math.Abs(_comparevalue - b) * pcontrast) / _comparevalue); }
                        else
                            { newb = (byte)Math.Max(0, b - (Math.Abs(_comparevalue - b) * pcontrast) / _comparevalue); }
                    }
                    else
                    {
                        if (r >= _comparevalue)
                            { newr = (byte)Math.Max(_comparevalue, r + (Math.Abs(_comparevalue - r) * pcontrast) / _comparevalue); }
                        else
                            { newr = (byte)Math.Min(_comparevalue, r - (Math.Abs(_comparevalue - r) * pcontrast) / _comparevalue); }

                        if (g >= _comparevalue)
                            { newg = (byte)Math.Max(_comparevalue, g + (Math.Abs(_comparevalue - g) * pcontrast) / _comparevalue); }
                        else
                            { newg = (byte)Math.Min(_comparevalue, g - (Math.Abs(_comparevalue - g) * pcontrast) / _comparevalue); }

                        if (b >= _comparevalue)
                            { newb = (byte)Math.Max(_comparevalue, b + (Math.Abs(_comparevalue - b) * pcontrast) / _comparevalue); }
                        else
                            { newb = (byte)Math.Min(_comparevalue, b - (Math.Abs(_comparevalue - b) * pcontrast) / _comparevalue); }
                    }

                    *(pdestrgb + 2) = newr;
                    *(pdestrgb + 1) = newg;
                    *pdestrgb = newb;
                    pdestrgb += 4;   // 4 bytes per pixel/one point in picture
                    psourrgb += 4;   // 4 bytes per pixel/one point in picture
                }
            }

            // Unlock the bits.
            newbm.UnlockBits(destbitmapdata);
            psourbmp.UnlockBits(sourbitmapdata);

            // The source bitmap is disposed here, so callers give up the bitmap they pass in and
            // must only use the returned one.
            psourbmp.Dispose();
            psourbmp = null;

            return newbm;
        }

        /// <summary>
        /// 8个字节16进制矩阵转置，返回转换后的结果；
        /// 程序流程：首先交换16进制拆分成两个4字节的DWORD32双字，接着对每个双字的高数据和地数据再交换，最后再逐个调换2bit的数据；
        /// 最后输出转换后的16个16进制数据；
        /// </summary>
        /// <param name="pbytes"></param>
        /// <returns></returns>
        private byte[] ConvertToBytes(byte[] pbytes)
        {
            // Transposes 8 bytes as an 8x8 bit matrix: bit i of result[k] equals bit k of
            // pbytes[i]. For example, pbytes[0] = 5 (bits 0 and 2) with all others 0 gives
            // result[0] = 1 and result[2] = 1, and pbytes[3] = 1 alone gives result[0] = 8. pbytes
            // must hold at least 8 bytes; the result is always a new 8-byte array.
            byte[] result = new byte[8];
            long hv, lv, tm;
            // Packs bytes 4..7 into hv and bytes 0..3 into lv, with the higher index in the higher
            // bits, so the 8 bytes form an 8x8 bit matrix held in two 32-bit words.
            hv = (pbytes[7] << 24) | (pbytes[6] << 16) | (pbytes[5] << 8) | pbytes[4];
            lv = (pbytes[3] << 24) | (pbytes[2] << 16) | (pbytes[1] << 8) | pbytes[0];
            // These three swap stages (4-bit nibbles between the words, then 2-bit pairs at
            // distance 14, then single bits at distance 7) transpose the 8x8 bit matrix. Byte k of
            // the result collects bit k of every input byte. That is the same plane layout the
            // bit-by-bit overload of GetBitmapBytes builds, so the mask and shift pairs must stay
            // matched.
            tm = (hv & 0xf0f0f0f0) | ((lv >> 4) & 0x0f0f0f0f);
            lv = (hv << 4) & 0xf0f0f0f0 | (lv & 0x0f0f0f0f);
            hv = tm;
            tm = ((hv ^ (hv >> 14)) & 0x0000cccc);
            hv = hv ^ tm ^ (tm << 14);
            tm = ((lv ^ (lv >> 14)) & 0x0000cccc);
            lv = lv ^ tm ^ (tm << 14);
            tm = ((hv ^ (hv >> 7)) & 0x00aa00aa);
            hv = hv ^ tm ^ (tm << 7);
            tm = ((lv ^ (lv >> 7)) & 0x00aa00aa);
            lv = lv ^ tm ^ (tm << 7);
            // result[6] and result[7] hold bits 6 and 7 of the inputs; for samples of at most 63
            // they are always 0, which is why callers keep only bytes 0 to 5.
            result[7] = (byte)(hv >> 24);
            result[6] = (byte)(hv >> 16);
            result[5] = (byte)(hv >> 8);
            result[4] = (byte)(hv);
            result[3] = (byte)(lv >> 24);
            result[2] = (byte)(lv >> 16);
            result[1] = (byte)(lv >> 8);
            result[0] = (byte)(lv);
            return result;
        }

        /// <summary>
        /// 得到Bitmap的64级彩色数据（R、G、B数据：13、12、13）bytes
        /// </summary>
        /// <param name="pbmp"></param>
        /// <returns></returns>
        private unsafe byte[] GetBitmapBytes(Bitmap pbmp)
        {
            // Encodes a whole bitmap into six bit planes and returns them concatenated. Each
            // channel value is cut to 6 bits, and bit n of every sample goes into plane n, eight
            // samples per byte with the first sample in bit 0. The six lists hold planes 0 to 5 of
            // the 6-bit value in order, whatever colour the samples came from. A null bitmap gives
            // an empty array.
            List<byte> bin = new List<byte>();
            List<byte> rchr = new List<byte>();  //保存R0位的字节数据
            List<byte> rchg = new List<byte>();  //保存R1位的字节数据
            List<byte> rchb = new List<byte>();  //保存R2位的字节数据
            List<byte> gchr = new List<byte>();  //保存G0位的字节数据
            List<byte> gchg = new List<byte>();  //保存G1位的字节数据
            List<byte> gchb = new List<byte>();  //保存G2位的字节数据

            if (null != pbmp)
            {
                int j = 0;  //BIT数据块
                byte tempr = 0, tempg = 0, tempb = 0; //移位寄存器
                byte ocr = 0, ocg = 0, ocb = 0;   //输出原子数据寄存器
                byte ogr = 0, ogg = 0, ogb = 0;   //输出原子数据寄存器

                // As in ContrastBitmap, p advances four bytes per pixel and never uses the row
                // stride, so rows are read back to back from Scan0.
                BitmapData I = pbmp.LockBits(new Rectangle(0, 0, pbmp.Width, pbmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);

                byte* p = (byte*)I.Scan0.ToPointer();
                // The row buffers are sized once for the width and every slot is overwritten for
                // each row before it is read.
                byte[] colorr = new byte[pbmp.Width];
                byte[] colorg = new byte[pbmp.Width];
                byte[] colorb = new byte[pbmp.Width];
                for (int y = 0; y < pbmp.Height; y++)
                {
                    // DoEvents lets the window handle pending messages once per row while the
                    // encode runs on the UI thread.
                    Application.DoEvents();

                    //初始化临时数据区
                    colorr.Initialize();                    //RGB初始化为RGB，根据数据顺序排序
                    colorg.Initialize();
                    colorb.Initialize();
                    for (int x = 0; x < pbmp.Width; x++)    //32位色列的填充（格式化数据）的字节数
                    {
                        // _colorsort supplies the byte offsets inside each BGRA pixel to read for
                        // the three output channels, so the screen's colour order is applied here
                        // and not in the pixel data itself.
                        colorr[x] = p[_colorsort[0]];
                        colorg[x] = p[_colorsort[1]];
                        colorb[x] = p[_colorsort[2]];
                        p += 4;
                    }

                    //逐行扫描色彩数据(64级灰度)
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        // The division keeps the top 6 bits, giving 64 levels. For example 200 / 4
                        // = 50 = 0b110010, which sets planes 1, 4 and 5.
                        tempr = (byte)(colorr[x] / 4);
                        // With High a set bit lights the LED. Otherwise every bit is inverted,
                        // so a zero sample sets all six planes.
                        if (_datapol == UnitDataMode.High)//255为高有效
                        #region 高点亮
                        {
                            if ((tempr & 0x01) != 0)
                            { ocr |= (byte)(1 << j); }
                            if ((tempr & 0x02) != 0)
                            { ocg |= (byte)(1 << j); }
                            if ((tempr & 0x04) != 0)
                            { ocb |= (byte)(1 << j); }
                            if ((tempr & 0x08) != 0)
                            { ogr |= (byte)(1 << j); }
                            if ((tempr & 0x10) != 0)
                            { ogg |= (byte)(1 << j); }
                            if ((tempr & 0x20) != 0)
                            { ogb |= (byte)(1 << j); }
                        }
                        #endregion
                        else //低有效
                        #region 低点亮
                        {
                            // In the Low branch a plane bit is set when the sample bit is clear.
                            // For example sample 50 (0b110010) sets planes 0, 2 and 3 instead of
                            // 1, 4 and 5, and a zero sample sets all six.
                            if ((tempr & 0x01) != 0x01)
                            { ocr |= (byte)(1 << j); }
                            if ((tempr & 0x02) != 0x02)
                            { ocg |= (byte)(1 << j); }
                            if ((tempr & 0x04) != 0x04)
                            { ocb |= (byte)(1 << j); }
                            if ((tempr & 0x08) != 0x08)
                            { ogr |= (byte)(1 << j); }
                            if ((tempr & 0x10) != 0x10)
                            { ogg |= (byte)(1 << j); }
                            if ((tempr & 0x20) != 0x20)
                            { ogb |= (byte)(1 << j); }
                        }
                        #endregion
                        j += 1;
                        // Eight samples fill one byte of each plane. Samples continue across
                        // channel and row boundaries, so a width that is not a multiple of 8 makes
                        // a byte straddle two channels or rows.
                        if (j == 8)
                        {
                            rchr.Add(ocr);
                            rchg.Add(ocg);
                            rchb.Add(ocb);
                            gchr.Add(ogr);
                            gchg.Add(ogg);
                            gchb.Add(ogb);
                            ocr = 0;
                            ocg = 0;
                            ocb = 0;
                            ogr = 0;
                            ogg = 0;
                            ogb = 0;
                            j = 0;
                        }
                    }
                    // Green samples continue the same bit counter j as red, so the stream order
                    // per row is every red sample, then every green, then every blue, never
                    // interleaved by pixel.
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        tempg = (byte)(colorg[x] / 4);
                        if (_datapol == UnitDataMode.High)//255为高有效
                        #region 高点亮
                        {
                            if ((tempg & 0x01) != 0)
                            { ocr |= (byte)(1 << j); }
                            if ((tempg & 0x02) != 0)
                            { ocg |= (byte)(1 << j); }
                            if ((tempg & 0x04) != 0)
                            { ocb |= (byte)(1 << j); }
                            if ((tempg & 0x08) != 0)
                            { ogr |= (byte)(1 << j); }
                            if ((tempg & 0x10) != 0)
                            { ogg |= (byte)(1 << j); }
                            if ((tempg & 0x20) != 0)
                            { ogb |= (byte)(1 << j); }
                        }
                        #endregion
                        else//低有效
                        #region 低点亮
                        {
                            if ((tempg & 0x01) != 1)
                            { ocr |= (byte)(1 << j); }
                            if ((tempg & 0x02) != 2)
                            { ocg |= (byte)(1 << j); }
                            if ((tempg & 0x04) != 4)
                            { ocb |= (byte)(1 << j); }
                            if ((tempg & 0x08) != 8)
                            { ogr |= (byte)(1 << j); }
                            if ((tempg & 0x10) != 16)
                            { ogg |= (byte)(1 << j); }
                            if ((tempg & 0x20) != 32)
                            { ogb |= (byte)(1 << j); }
                        }
                        #endregion
                        j += 1;
                        if (j == 8)
                        {
                            rchr.Add(ocr);
                            rchg.Add(ocg);
                            rchb.Add(ocb);
                            gchr.Add(ogr);
                            gchg.Add(ogg);
                            gchb.Add(ogb);
                            ocr = 0;
                            ocg = 0;
                            ocb = 0;
                            ogr = 0;
                            ogg = 0;
                            ogb = 0;
                            j = 0;
                        }
                    }
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        tempb = (byte)(colorb[x] / 4);
                        if (_datapol == UnitDataMode.High)//255为高有效
                        #region 高点亮
                        {
                            if ((tempb & 0x01) != 0)
                            { ocr |= (byte)(1 << j); }
                            if ((tempb & 0x02) != 0)
                            { ocg |= (byte)(1 << j); }
                            if ((tempb & 0x04) != 0)
                            { ocb |= (byte)(1 << j); }
                            if ((tempb & 0x08) != 0)
                            { ogr |= (byte)(1 << j); }
                            if ((tempb & 0x10) != 0)
                            { ogg |= (byte)(1 << j); }
                            if ((tempb & 0x20) != 0)
                            { ogb |= (byte)(1 << j); }
                        }
                        #endregion
                        else//低有效
                        #region 低点亮
                        {
                            if ((tempb & 0x01) != 1)
                            { ocr |= (byte)(1 << j); }
                            if ((tempb & 0x02) != 2)
                            { ocg |= (byte)(1 << j); }
                            if ((tempb & 0x04) != 4)
                            { ocb |= (byte)(1 << j); }
                            if ((tempb & 0x08) != 8)
                            { ogr |= (byte)(1 << j); }
                            if ((tempb & 0x10) != 16)
                            { ogg |= (byte)(1 << j); }
                            if ((tempb & 0x20) != 32)
                            { ogb |= (byte)(1 << j); }
                        }
                        #endregion
                        j += 1;
                        if (j == 8)
                        {
                            rchr.Add(ocr);
                            rchg.Add(ocg);
                            rchb.Add(ocb);
                            gchr.Add(ogr);
                            gchg.Add(ogg);
                            gchb.Add(ogb);
                            ocr = 0;
                            ocg = 0;
                            ocb = 0;
                            ogr = 0;
                            ogg = 0;
                            ogb = 0;
                            j = 0;
                        }
                    }
                }
                // Flushes a final partial byte. Its unused high bits stay 0, so with inverted
                // polarity those padding bits still read as lit. Total length is ceil(3 * W * H /
                // 8) bytes per plane; for example 3 * 10 * 2 = 60 samples gives 8 bytes per plane.
                if (j != 0)
                {
                    rchr.Add(ocr);
                    rchg.Add(ocg);
                    rchb.Add(ocb);
                    gchr.Add(ogr);
                    gchg.Add(ogg);
                    gchb.Add(ogb);
                }
                // pbmp is unlocked and then disposed here, so callers hand over ownership of the
                // bitmap they pass.
                pbmp.UnlockBits(I); //解锁
                pbmp.Dispose();
                pbmp = null;

                // Output is plane 0 in full, then plane 1, up to plane 5. For example a 2x1 bitmap
                // gives 6 samples (R0, R1, G0, G1, B0, B1 at bits 0 to 5), so each plane has one
                // byte and the result is 6 bytes; with High polarity and a first red sample of
                // 200, bit 0 is set in planes 1, 4 and 5.
                bin.AddRange(rchr);
                bin.AddRange(rchg);
                bin.AddRange(rchb);
                bin.AddRange(gchr);
                bin.AddRange(gchg);
                bin.AddRange(gchb);

                rchr.Clear();
                rchg.Clear();
                rchb.Clear();
                gchr.Clear();
                gchg.Clear();
                gchb.Clear();
            }
            return bin.ToArray();
        }

        /// <summary>
        /// 得到Bitmap的64级彩色数据（R、G、B数据：13、12、13）bytes
        /// </summary>
        /// <param name="pbmp"></param>
        /// <returns></returns>
        private unsafe void GetBitmapBytes(Bitmap pbmp, out ArrayList arraycollist, ref byte[] pibyte, ref int piindex)
        {
            // Same encoding as the first overload, but the six plane bytes being assembled live in
            // the caller's pibyte, indexes 0 to 5, and the bit position in piindex, so an
            // unfinished byte carries over to the next call. Each completed byte is appended to
            // its plane list, and arraycollist receives the six lists in plane order. pibyte must
            // hold at least six bytes; a null bitmap leaves arraycollist empty.
            List<byte> bin = new List<byte>();    //非必须参数方便调用本方法
            arraycollist = new ArrayList();       //输出实际采样数据内容

            List<byte> rchr = new List<byte>();  //保存R0位的字节数据
            List<byte> rchg = new List<byte>();  //保存R1位的字节数据
            List<byte> rchb = new List<byte>();  //保存R2位的字节数据
            List<byte> gchr = new List<byte>();  //保存G0位的字节数据
            List<byte> gchg = new List<byte>();  //保存G1位的字节数据
            List<byte> gchb = new List<byte>();  //保存G2位的字节数据

            if (null != pbmp)
            {
                byte tempr = 0, tempg = 0, tempb = 0; //移位寄存器

                BitmapData I = pbmp.LockBits(new Rectangle(0, 0, pbmp.Width, pbmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
                byte* p = (byte*)I.Scan0.ToPointer();
                byte[] colorr = new byte[pbmp.Width];
                byte[] colorg = new byte[pbmp.Width];
                byte[] colorb = new byte[pbmp.Width];
                for (int y = 0; y < pbmp.Height; y++)
                {
                    Application.DoEvents();

                    //初始化临时数据区
                    colorr.Initialize();                    //RGB初始化为RGB，根据数据顺序排序
                    colorg.Initialize();
                    colorb.Initialize();
                    for (int x = 0; x < pbmp.Width; x++)    //32位色列的填充（格式化数据）的字节数
                    {
                        colorr[x] = p[_colorsort[0]];
                        colorg[x] = p[_colorsort[1]];
                        colorb[x] = p[_colorsort[2]];
                        p += 4;
                    }

                    //逐行扫描色彩数据(64级灰度)
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        tempr = (byte)(colorr[x] / 4);
                        if (_datapol == UnitDataMode.High)//255为高有效
                        #region 高点亮
                        {
                            // Plane n of the current sample is ORed into pibyte[n] at bit piindex,
                            // so pibyte must start at zero for a fresh stream.
                            if ((tempr & 0x01) != 0)
                            { pibyte[0] |= (byte)(1 << piindex); }
                            if ((tempr & 0x02) != 0)
                            { pibyte[1] |= (byte)(1 << piindex); }
                            if ((tempr & 0x04) != 0)
                            { pibyte[2] |= (byte)(1 << piindex); }
                            if ((tempr & 0x08) != 0)
                            { pibyte[3] |= (byte)(1 << piindex); }
                            if ((tempr & 0x10) != 0)
                            { pibyte[4] |= (byte)(1 << piindex); }
                            if ((tempr & 0x20) != 0)
                            { pibyte[5] |= (byte)(1 << piindex); }
                        }
                        #endregion
                        else //低有效
                        #region 低点亮
                        {
                            if ((tempr & 0x01) != 0x01)
                            { pibyte[0] |= (byte)(1 << piindex); }
                            if ((tempr & 0x02) != 0x02)
                            { pibyte[1] |= (byte)(1 << piindex); }
                            if ((tempr & 0x04) != 0x04)
                            { pibyte[2] |= (byte)(1 << piindex); }
                            if ((tempr & 0x08) != 0x08)
                            { pibyte[3] |= (byte)(1 << piindex); }
                            if ((tempr & 0x10) != 0x10)
                            { pibyte[4] |= (byte)(1 << piindex); }
                            if ((tempr & 0x20) != 0x20)
                            { pibyte[5] |= (byte)(1 << piindex); }
                        }
                        #endregion
                        piindex += 1;
                        // A full byte of each plane is copied out and the six slots are cleared in
                        // place, so the caller's array object stays the same.
                        if (piindex == 8)
                        {
                            rchr.Add(pibyte[0]);
                            rchg.Add(pibyte[1]);
                            rchb.Add(pibyte[2]);
                            gchr.Add(pibyte[3]);
                            gchg.Add(pibyte[4]);
                            gchb.Add(pibyte[5]);
                            pibyte[0] = 0;
                            pibyte[1] = 0;
                            pibyte[2] = 0;
                            pibyte[3] = 0;
                            pibyte[4] = 0;
                            pibyte[5] = 0;
                            piindex = 0;
                        }
                    }
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        tempg = (byte)(colorg[x] / 4);
                        if (_datapol == UnitDataMode.High)//255为高有效
                        #region 高点亮
                        {
                            if ((tempg & 0x01) != 0)
                            { pibyte[0] |= (byte)(1 << piindex); }
                            if ((tempg & 0x02) != 0)
                            { pibyte[1] |= (byte)(1 << piindex); }
                            if ((tempg & 0x04) != 0)
                            { pibyte[2] |= (byte)(1 << piindex); }
                            if ((tempg & 0x08) != 0)
                            { pibyte[3] |= (byte)(1 << piindex); }
                            if ((tempg & 0x10) != 0)
                            { pibyte[4] |= (byte)(1 << piindex); }
                            if ((tempg & 0x20) != 0)
                            { pibyte[5] |= (byte)(1 << piindex); }
                        }
                        #endregion
                        else//低有效
                        #region 低点亮
                        {
                            if ((tempg & 0x01) != 1)
                            { pibyte[0] |= (byte)(1 << piindex); }
                            if ((tempg & 0x02) != 2)
                            { pibyte[1] |= (byte)(1 << piindex); }
                            if ((tempg & 0x04) != 4)
                            { pibyte[2] |= (byte)(1 << piindex); }
                            if ((tempg & 0x08) != 8)
                            { pibyte[3] |= (byte)(1 << piindex); }
                            if ((tempg & 0x10) != 16)
                            { pibyte[4] |= (byte)(1 << piindex); }
                            if ((tempg & 0x20) != 32)
                            { pibyte[5] |= (byte)(1 << piindex); }
                        }
                        #endregion
                        piindex += 1;
                        if (piindex == 8)
                        {
                            rchr.Add(pibyte[0]);
                            rchg.Add(pibyte[1]);
                            rchb.Add(pibyte[2]);
                            gchr.Add(pibyte[3]);
                            gchg.Add(pibyte[4]);
                            gchb.Add(pibyte[5]);
                            pibyte[0] = 0;
                            pibyte[1] = 0;
                            pibyte[2] = 0;
                            pibyte[3] = 0;
                            pibyte[4] = 0;
                            pibyte[5] = 0;
                            piindex = 0;
                        }
                    }
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        tempb = (byte)(colorb[x] / 4);
                        if (_datapol == UnitDataMode.High)//255为高有效
                        #region 高点亮
                        {
                            if ((tempb & 0x01) != 0)
                            { pibyte[0] |= (byte)(1 << piindex); }
                            if ((tempb & 0x02) != 0)
                            { pibyte[1] |= (byte)(1 << piindex); }
                            if ((tempb & 0x04) != 0)
                            { pibyte[2] |= (byte)(1 << piindex); }
                            if ((tempb & 0x08) != 0)
                            { pibyte[3] |= (byte)(1 << piindex); }
                            if ((tempb & 0x10) != 0)
                            { pibyte[4] |= (byte)(1 << piindex); }
                            if ((tempb & 0x20) != 0)
                            { pibyte[5] |= (byte)(1 << piindex); }
                        }
                        #endregion
                        else//低有效
                        #region 低点亮
                        {
                            if ((tempb & 0x01) != 1)
                            { pibyte[0] |= (byte)(1 << piindex); }
                            if ((tempb & 0x02) != 2)
                            { pibyte[1] |= (byte)(1 << piindex); }
                            if ((tempb & 0x04) != 4)
                            { pibyte[2] |= (byte)(1 << piindex); }
                            if ((tempb & 0x08) != 8)
                            { pibyte[3] |= (byte)(1 << piindex); }
                            if ((tempb & 0x10) != 16)
                            { pibyte[4] |= (byte)(1 << piindex); }
                            if ((tempb & 0x20) != 32)
                            { pibyte[5] |= (byte)(1 << piindex); }
                        }
                        #endregion
                        piindex += 1;
                        if (piindex == 8)
                        {
                            rchr.Add(pibyte[0]);
                            rchg.Add(pibyte[1]);
                            rchb.Add(pibyte[2]);
                            gchr.Add(pibyte[3]);
                            gchg.Add(pibyte[4]);
                            gchb.Add(pibyte[5]);
                            pibyte[0] = 0;
                            pibyte[1] = 0;
                            pibyte[2] = 0;
                            pibyte[3] = 0;
                            pibyte[4] = 0;
                            pibyte[5] = 0;
                            piindex = 0;
                        }
                    }
                }

                // No final flush is made here: samples past the last full byte stay in pibyte and
                // piindex for the caller to continue or flush.
                pbmp.UnlockBits(I); //解锁
                pbmp.Dispose();
                pbmp = null;

                //选择预定义的字节数据
                arraycollist.Add(rchr);
                arraycollist.Add(rchg);
                arraycollist.Add(rchb);
                arraycollist.Add(gchr);
                arraycollist.Add(gchg);
                arraycollist.Add(gchb);
            }
        }

        /// <summary>
        /// 得到Bitmap的64级彩色数据（R、G、B数据：13、12、13）bytes
        /// </summary>
        /// <param name="pbmp"></param>
        /// <returns></returns>
        private unsafe void GetBitmapBytes(Bitmap pbmp, out ArrayList arraycollist, ref byte[] pibyte, ref int piindex, int psimp)
        {
            // Produces the same six planes as the other overloads by another route: each 6-bit
            // sample is stored whole in pibyte[piindex], and every eight samples are transposed by
            // ConvertToBytes into one byte per plane. psimp is not read. pibyte must hold eight
            // bytes, and an unfinished group of samples stays in pibyte and piindex for the next
            // call.
            List<byte> bin = new List<byte>();    //非必须参数方便调用本方法
            arraycollist = new ArrayList();       //输出实际采样数据内容

            List<byte> rchr = new List<byte>();  //保存R0位的字节数据
            List<byte> rchg = new List<byte>();  //保存R1位的字节数据
            List<byte> rchb = new List<byte>();  //保存R2位的字节数据
            List<byte> gchr = new List<byte>();  //保存G0位的字节数据
            List<byte> gchg = new List<byte>();  //保存G1位的字节数据
            List<byte> gchb = new List<byte>();  //保存G2位的字节数据

            if (null != pbmp)
            {
                byte tempr = 0, tempg = 0, tempb = 0; //移位寄存器

                BitmapData I = pbmp.LockBits(new Rectangle(0, 0, pbmp.Width, pbmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
                byte* p = (byte*)I.Scan0.ToPointer();
                byte[] colorr = new byte[pbmp.Width];
                byte[] colorg = new byte[pbmp.Width];
                byte[] colorb = new byte[pbmp.Width];
                for (int y = 0; y < pbmp.Height; y++)
                {
                    Application.DoEvents();

                    //初始化临时数据区
                    colorr.Initialize();                    //RGB初始化为RGB，根据数据顺序排序
                    colorg.Initialize();
                    colorb.Initialize();
                    for (int x = 0; x < pbmp.Width; x++)    //32位色列的填充（格式化数据）的字节数
                    {
                        colorr[x] = p[_colorsort[0]];
                        colorg[x] = p[_colorsort[1]];
                        colorb[x] = p[_colorsort[2]];
                        p += 4;
                    }

                    //逐行扫描色彩数据(64级灰度)
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        tempr = (byte)(colorr[x] / 4);
                        // Polarity is not applied in this overload. MakeVideo passes the polarity
                        // on to the final file merge.
                        pibyte[piindex] = tempr;
                        piindex += 1;
                        if (piindex == 8)
                        {
                            // Bytes 0 to 5 of the transpose are the planes for bits 0 to 5; bytes
                            // 6 and 7 are always zero for 6-bit samples and are dropped.
                            byte[] ssbytes = ConvertToBytes(pibyte);
                            rchr.Add(ssbytes[0]);
                            rchg.Add(ssbytes[1]);
                            rchb.Add(ssbytes[2]);
                            gchr.Add(ssbytes[3]);
                            gchg.Add(ssbytes[4]);
                            gchb.Add(ssbytes[5]);

                            // A fresh zeroed array replaces pibyte, and because it is passed by
                            // ref the caller's variable now refers to the new array, so callers
                            // must reach the buffer only through that variable.
                            pibyte = new byte[8];
                            piindex = 0;
                        }
                    }
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        tempg = (byte)(colorg[x] / 4);
                        pibyte[piindex] = tempg;
                        piindex += 1;
                        if (piindex == 8)
                        {
                            byte[] ssbytes = ConvertToBytes(pibyte);
                            rchr.Add(ssbytes[0]);
                            rchg.Add(ssbytes[1]);
                            rchb.Add(ssbytes[2]);
                            gchr.Add(ssbytes[3]);
                            gchg.Add(ssbytes[4]);
                            gchb.Add(ssbytes[5]);

                            pibyte = new byte[8];
                            piindex = 0;
                        }
                    }
                    for (int x = 0; x < pbmp.Width; x++)
                    {
                        tempb = (byte)(colorb[x] / 4);
                        pibyte[piindex] = tempb;
                        piindex += 1;
                        if (piindex == 8)
                        {
                            byte[] ssbytes = ConvertToBytes(pibyte);
                            rchr.Add(ssbytes[0]);
                            rchg.Add(ssbytes[1]);
                            rchb.Add(ssbytes[2]);
                            gchr.Add(ssbytes[3]);
                            gchg.Add(ssbytes[4]);
                            gchb.Add(ssbytes[5]);

                            pibyte = new byte[8];
                            piindex = 0;
                        }
                    }
                }

                pbmp.UnlockBits(I); //解锁
                pbmp.Dispose();
                pbmp = null;

                //选择预定义的字节数据
                arraycollist.Add(rchr);
                arraycollist.Add(rchg);
                arraycollist.Add(rchb);
                arraycollist.Add(gchr);
                arraycollist.Add(gchg);
                arraycollist.Add(gchb);
            }
        }

        /// <summary>
        /// 生成静态文本数据
        /// </summary>
        /// <param name="be"></param>
        private void MakeSText(BaseEntity be)
        {
            // Writes a static text element's file at SourBitmapName: the text block, then, when a
            // background exists, a background block of the same layout. FileMode.Create replaces
            // any existing file.
            FileStream fs = new FileStream(be.SourBitmapName, FileMode.Create);
            // The rendered bitmap goes straight into ContrastBitmap, which disposes it and returns
            // the adjusted copy; GetBitmapBytes later disposes that copy.
            Bitmap tmpbmp;

            //保存文本对象
            tmpbmp = ContrastBitmap(GetSTextBitmap(be), be.Contrast);       //生成当前设置（亮度）的文本位图数据
            // Header layout: 16-bit little-endian values, low byte first, for bitmap width, bitmap
            // height, source width and source height, then a 16-bit frame count and one 16-bit
            // hold time per frame, then the plane data. The same order is repeated for the
            // background block and in every other Make method.
            fs.WriteByte((byte)(tmpbmp.Width));                             //文本宽度
            fs.WriteByte((byte)(tmpbmp.Width >> 8));
            fs.WriteByte((byte)(tmpbmp.Height));                            //文本长度
            fs.WriteByte((byte)(tmpbmp.Height >> 8));
            fs.WriteByte((byte)(be.SourceWidth));                           //源素材的宽度
            fs.WriteByte((byte)(be.SourceWidth >> 8));
            fs.WriteByte((byte)(be.SourceHeight));                          //源素材的宽度
            fs.WriteByte((byte)(be.SourceHeight >> 8));
            // Frame count is the rounded-up number of element-height slices. For example, height
            // 80 with element height 32 gives 2 remainder 16, so 3 frames.
            int presentfram = tmpbmp.Height / be.Height;                    //显示屏显示帧数(注意当文本内容为单行时，帧数位0，而播放时需要把单行文本移出显示屏区域，为此必须把帧数＋1)
            if (tmpbmp.Height % be.Height != 0) presentfram++;  //放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）

            fs.WriteByte((byte)(presentfram));                              //帧数
            fs.WriteByte((byte)(presentfram >> 8));                         //帧数

            //写入单独帧停留时间
            for (int j = 0; j < presentfram; j++)
            {
                // Per-frame times from StopTime are used only when it has at least one entry per
                // frame. Otherwise every frame gets s_stop * 100. Only the low 16 bits of either
                // value are kept.
                if (be.StopTime.Count < presentfram)
                {
                    fs.WriteByte((byte)(be.Eff.s_stop * 100));
                    fs.WriteByte((byte)((be.Eff.s_stop * 100) >> 8));
                }
                else
                {
                    fs.WriteByte((byte)(be.StopTime[j]));
                    fs.WriteByte((byte)((be.StopTime[j]) >> 8));
                }
            }

            // The plane data follows the hold times directly; its length follows from the header
            // sizes, ceil(3 * width * height / 8) bytes for each of the six planes.
            byte[] ceos = GetBitmapBytes(tmpbmp);
            fs.Write(ceos, 0, ceos.Length);

            if (tmpbmp != null)
            {
                tmpbmp.Dispose();
                tmpbmp = null;
            }


            //保存文本背景位图对象，并及时销毁资源
            be.BackStop.Clear();
            // BackStop is emptied first, so it holds only this call's background times. A name
            // found among the stored backgrounds loads a .hwtj file; any other name uses the solid
            // colour.
            if (!ExistsEff(be.Back.s_name))
            {
                // A plain black background writes no block at all. Readers must treat a file that
                // ends after the text data as "no background".
                if (be.BackGroundColor != Color.Black) //只有在背景颜色不是黑色的情况下才生成数据，否则显示控制卡会自动清除
                {
                    Bitmap backbmp= new Bitmap(be.Width, be.Height);
                    Graphics backgraphics = System.Drawing.Graphics.FromImage(backbmp);
                    backgraphics.Clear(be.BackGroundColor);
                    backgraphics.Dispose();
                    be.BackImage = backbmp;
                    // A solid background is a single be.Width x be.Height frame, so the frame
                    // count below is 1 and BackStop's one entry is enough; 100 is written as its
                    // time.
                    be.BackStop.Add(100);  //增加合理的停留时间
                    be.BackGroundExist = true;
                }
                else
                    be.BackGroundExist = false;
            }
            else
            {
                // fsizeistrue records whether the exact-size file exists and decides below whether
                // frames are scaled from the fallback file.
                bool fsizeistrue= true;    //是否能找到尺寸匹配的背景
                // Looks first for a background file made for this exact element size, named
                // <name>_<width>_<height>.hwtj. Failing that, it falls back to the 256x64 file,
                // whose frames are then scaled.
                string fn = ConstPara.AppBackDIR + be.Back.s_name + "_" + be.Width.ToString() + "_" + be.Height.ToString() + ".hwtj";
                if (!File.Exists(fn))
                {
                    fn = ConstPara.AppBackDIR + be.Back.s_name + "_256_64.hwtj";//切换到兼容模式
                    fsizeistrue = false;              //设置不能找到尺寸匹配的背景
                }

                // If neither the exact-size nor the fallback file exists, FileStream throws here
                // and the background block is not written.
                FileStream fs2 = new FileStream(fn, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs2);
                // Background file layout: a 128-byte prefix, then 16-bit frame width, frame height
                // and frame count, then one 16-bit time per frame (stored in tenths, divided by 10
                // here), then a 32-bit value. File length minus that value is the number of image
                // bytes that follow.
                br.ReadBytes(128);
                // spindenum and elemheight are the width and height of one frame in the file and
                // matter only for scaling in fallback mode; allnum is the frame count.
                int spindenum = br.ReadByte();
                spindenum += br.ReadByte() << 8;
                int elemheight = br.ReadByte();
                elemheight += br.ReadByte() << 8;
                int allnum = br.ReadByte();
                allnum += br.ReadByte() << 8;
                for (int j = 0; j < allnum; j++)
                {
                    ushort m = br.ReadByte();
                    m += (ushort)(br.ReadByte() << 8);
                    // Stored times are divided by 10 with integer division, so 55 becomes 5 and
                    // any value under 10 becomes 0.
                    m /= 10;
                    be.BackStop.Add(m);//设置每帧停留的时间
                }

                int somelen = br.ReadByte();
                somelen += br.ReadByte() << 8;
                somelen += br.ReadByte() << 16;
                somelen += br.ReadByte() << 24;
                somelen = (int)(fs2.Length - somelen);
                MemoryStream ms = new MemoryStream(br.ReadBytes(somelen));

                // The target holds allnum element-sized frames stacked vertically, so the frame
                // count written later equals allnum and BackStop supplies one time per frame.
                Bitmap bigImg = new Bitmap(be.Width, be.Height * allnum);
                Graphics bigGraphics = System.Drawing.Graphics.FromImage(bigImg);
                bigGraphics.Clear(Color.Black);

                // The background is decoded once, for every frame, and released after.
                System.Drawing.Image backImage = System.Drawing.Image.FromStream(ms);
                // For example, with 256x64 frames in the fallback file and a 128x32 element, each
                // frame is scaled to 128x32 and frame h lands at y = 32 * h.
                if (!fsizeistrue) //如果是兼容模式，则需要从大背景图检索我们需要的帧
                {
                    for (int h = 0; h < allnum; h++)
                    {
                        // In fallback mode each spindenum x elemheight frame of the tall source
                        // image is scaled into one be.Width x be.Height slot. In the exact-size
                        // mode the image is drawn unscaled at the origin.
                        bigGraphics.DrawImage(backImage, new Rectangle(0, h * be.Height, be.Width, be.Height), new Rectangle(0, h * elemheight, spindenum, elemheight), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    // An exact-size file is drawn once at the origin rather than frame by frame.
                    bigGraphics.DrawImage(backImage, new Point(0, 0));
                }
                backImage.Dispose();

                bigGraphics.Dispose();
                // Brightness is applied to the background too, so text and background share one
                // contrast setting.
                be.BackImage = ContrastBitmap(bigImg, be.Contrast);
                // The reader and streams are closed only after the image has been decoded, drawn
                // and disposed, because FromStream reads from ms while the image is alive.
                br.Close();
                ms.Close();
                fs2.Close();//需要关闭资源
                be.BackGroundExist = true;
            }

            if (be.BackGroundExist)
            {
                fs.WriteByte((byte)(be.BackImage.Width));       //文本背景的宽度
                fs.WriteByte((byte)(be.BackImage.Width >> 8));
                fs.WriteByte((byte)(be.BackImage.Height));      //文本背景的长度
                fs.WriteByte((byte)(be.BackImage.Height >> 8));
                // The source size fields repeat the background's own size, because it has no
                // separate source material.
                fs.WriteByte((byte)(be.BackImage.Width));       //源素材的宽度
                fs.WriteByte((byte)(be.BackImage.Width >> 8));
                fs.WriteByte((byte)(be.BackImage.Height));      //源素材的宽度
                fs.WriteByte((byte)(be.BackImage.Height >> 8));
                // The background is be.Height * allnum tall for files and be.Height for a solid
                // colour, so the count is allnum or 1 and never rounds up here.
                presentfram = be.BackImage.Height / be.Height;  //显示屏显示帧数
                if (be.BackImage.Height % be.Height != 0)
                {//放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）
                    presentfram++;
                }
                fs.WriteByte((byte)(presentfram));              //帧数
                fs.WriteByte((byte)(presentfram >> 8));         //帧数
                //写入单独帧停留时间
                for (int j = 0; j < presentfram; j++)
                {
                    // Both branches above put one time per frame into BackStop, so it is normally
                    // used; s_stop, the fallback, is a byte here because WriteByte takes it
                    // directly, so its high byte is always written as 0.
                    if (be.BackStop.Count < presentfram)
                    {
                        // s_stop is written without the *100 scaling used for text frames.
                        fs.WriteByte(be.Back.s_stop);
                        fs.WriteByte((byte)((be.Back.s_stop) >> 8));
                    }
                    else
                    {
                        //存储单独帧停留数据
                        fs.WriteByte((byte)(be.BackStop[j]));
                        fs.WriteByte((byte)((be.BackStop[j]) >> 8));
                    }
                }

                //保存背景色彩数据
                ceos = GetBitmapBytes(be.BackImage); //如果是模式连续变换的背景
                // The background planes use the same polarity and colour order as the text planes.
                fs.Write(ceos, 0, ceos.Length);

                if (be.BackImage != null)
                {
                    be.BackImage.Dispose();
                    be.BackImage = null;
                }
            }
            // fs is closed only here, after the optional background block.
            fs.Close();
        }

        /// <summary>
        /// 生成流动文本数据
        /// </summary>
        /// <param name="be"></param>
        private void MakeMText(BaseEntity be)
        {
            // Writes a scrolling text element's file with the same layout as MakeSText, taking the
            // text bitmap from GetMTextBitmap instead.
            FileStream fs = new FileStream(be.SourBitmapName, FileMode.Create);
            // The bitmap is rendered once here and reused for header and data, so both describe
            // the same image.
            Bitmap tmpbmp = ContrastBitmap(GetMTextBitmap(be), be.Contrast); //生成当前设置（亮度）的文本位图数据——把这个bitmap抽取成本方法的参数（避免连续的文本移动产生的偏差）

            //保存文本对象
            fs.WriteByte((byte)(tmpbmp.Width));                               //文本宽度
            fs.WriteByte((byte)(tmpbmp.Width >> 8));
            fs.WriteByte((byte)(tmpbmp.Height));                              //文本长度
            fs.WriteByte((byte)(tmpbmp.Height >> 8));
            fs.WriteByte((byte)(be.SourceWidth));                           //源素材的宽度
            fs.WriteByte((byte)(be.SourceWidth >> 8));
            fs.WriteByte((byte)(be.SourceHeight));                          //源素材的宽度
            fs.WriteByte((byte)(be.SourceHeight >> 8));
            // Frame count rounds up as in MakeSText. Hold times use s_stop * 100 unless StopTime
            // covers every frame; for example s_stop 3 gives 300, written as the bytes 0x2C then
            // 0x01.
            int presentfram = tmpbmp.Height / be.Height;                      //显示屏显示帧数(注意当文本内容为单行时，帧数位0，而播放时需要把单行文本移出显示屏区域，为此必须把帧数＋1)
            if (tmpbmp.Height % be.Height != 0) presentfram++;  //放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）
            
            fs.WriteByte((byte)(presentfram));                                //帧数
            fs.WriteByte((byte)(presentfram >> 8));                           //帧数

            //..................................................写入单独帧停留时间................................................................//
            for (int j = 0; j < presentfram; j++)
            {
                if (be.StopTime.Count < presentfram)
                {
                    fs.WriteByte((byte)(be.Eff.s_stop * 100));
                    fs.WriteByte((byte)((be.Eff.s_stop * 100) >> 8));
                }
                else
                {
                    //存储单独帧停留数据
                    fs.WriteByte((byte)(be.StopTime[j]));
                    fs.WriteByte((byte)((be.StopTime[j]) >> 8));
                }
            }

            byte[] ceos = GetBitmapBytes(tmpbmp);
            fs.Write(ceos, 0, ceos.Length);

            if (tmpbmp != null)
            {
                tmpbmp.Dispose();
                tmpbmp = null;
            }


            //保存文本背景位图对象，并及时销毁资源
            be.BackStop.Clear();
            // The background here is built exactly as in MakeSText: a solid colour unless the name
            // is a stored background, otherwise the exact-size or the 256x64 fallback .hwtj file.
            if (!ExistsEff(be.Back.s_name))
            {
                if (be.BackGroundColor != Color.Black) //只有在背景颜色不是黑色的情况下才生成数据，否则显示控制卡会自动清除
                {
                    Bitmap backbmp = new Bitmap(be.Width, be.Height);
                    Graphics backgraphics = System.Drawing.Graphics.FromImage(backbmp);
                    backgraphics.Clear(be.BackGroundColor);
                    backgraphics.Dispose();
                    be.BackImage = backbmp;
                    be.BackStop.Add(100);  //增加合理的停留时间
                    be.BackGroundExist = true;
                }
                else
                    be.BackGroundExist = false;
            }
            else
            {
                bool fsizeistrue = true;    //是否能找到尺寸匹配的背景
                string fn = ConstPara.AppBackDIR + be.Back.s_name + "_" + be.Width.ToString() + "_" + be.Height.ToString() + ".hwtj";
                if (!File.Exists(fn))
                {
                    fn = ConstPara.AppBackDIR + be.Back.s_name + "_256_64.hwtj";//切换到兼容模式
                    fsizeistrue = false;              //设置不能找到尺寸匹配的背景
                }

                FileStream fs2 = new FileStream(fn, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs2);
                br.ReadBytes(128);
                int spindenum = br.ReadByte();
                spindenum += br.ReadByte() << 8;
                int elemheight = br.ReadByte();
                elemheight += br.ReadByte() << 8;
                int allnum = br.ReadByte();
                allnum += br.ReadByte() << 8;
                for (int j = 0; j < allnum; j++)
                {
                    ushort m = br.ReadByte();
                    m += (ushort)(br.ReadByte() << 8);
                    m /= 10;
                    be.BackStop.Add(m);//设置每帧停留的时间
                }

                int somelen = br.ReadByte();
                somelen += br.ReadByte() << 8;
                somelen += br.ReadByte() << 16;
                somelen += br.ReadByte() << 24;
                somelen = (int)(fs2.Length - somelen);
                MemoryStream ms = new MemoryStream(br.ReadBytes(somelen));

                Bitmap bigImg = new Bitmap(be.Width, be.Height * allnum);
                Graphics bigGraphics = System.Drawing.Graphics.FromImage(bigImg);
                bigGraphics.Clear(Color.Black);

                System.Drawing.Image backImage = System.Drawing.Image.FromStream(ms);
                if (!fsizeistrue) //如果是兼容模式，则需要从大背景图检索我们需要的帧
                {
                    for (int h = 0; h < allnum; h++)
                    {
                        bigGraphics.DrawImage(backImage, new Rectangle(0, h * be.Height, be.Width, be.Height), new Rectangle(0, h * elemheight, spindenum, elemheight), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    bigGraphics.DrawImage(backImage, new Point(0, 0));
                }
                backImage.Dispose();

                bigGraphics.Dispose();
                be.BackImage = ContrastBitmap(bigImg, be.Contrast);
                br.Close();
                ms.Close();
                fs2.Close();//需要关闭资源
                be.BackGroundExist = true;
            }

            if (be.BackGroundExist)
            {
                fs.WriteByte((byte)(be.BackImage.Width));       //文本背景的宽度
                fs.WriteByte((byte)(be.BackImage.Width >> 8));
                fs.WriteByte((byte)(be.BackImage.Height));      //文本背景的长度
                fs.WriteByte((byte)(be.BackImage.Height >> 8));
                fs.WriteByte((byte)(be.BackImage.Width));       //源素材的宽度
                fs.WriteByte((byte)(be.BackImage.Width >> 8));
                fs.WriteByte((byte)(be.BackImage.Height));      //源素材的宽度
                fs.WriteByte((byte)(be.BackImage.Height >> 8));
                presentfram = be.BackImage.Height / be.Height;  //显示屏显示帧数
                if (be.BackImage.Height % be.Height != 0)
                {//放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）
                    presentfram++;
                }
                fs.WriteByte((byte)(presentfram));              //帧数
                fs.WriteByte((byte)(presentfram >> 8));         //帧数

                //写入单独帧停留时间
                for (int j = 0; j < presentfram; j++)
                {
                    if (be.BackStop.Count < presentfram)
                    {
                        fs.WriteByte(be.Back.s_stop);
                        fs.WriteByte((byte)((be.Back.s_stop) >> 8));
                    }
                    else
                    {
                        //存储单独帧停留数据
                        fs.WriteByte((byte)(be.BackStop[j]));
                        fs.WriteByte((byte)((be.BackStop[j]) >> 8));
                    }
                }

                //保存背景色彩数据
                ceos = GetBitmapBytes(be.BackImage); //如果是模式连续变换的背景
                fs.Write(ceos, 0, ceos.Length);

                if (be.BackImage != null)
                {
                    be.BackImage.Dispose();
                    be.BackImage = null;
                }
            }

            fs.Close();
        }

        /// <summary>
        /// 生成图片数据
        /// </summary>
        /// <param name="be"></param>
        private void MakePict(BaseEntity be)
        {
            // Writes a picture element's file. The picture is laid out once into an element-sized
            // black bitmap, so the text block always has one frame, optionally followed by a
            // background block. The cast requires Data to be a BaseEntity.Picture.
            BaseEntity.Picture pe = (BaseEntity.Picture)be.Data;
            // With no picture data the method returns before creating the file, so no .bin is
            // written for this element.
            if (pe.Data == null) return; //没有数据，则直接返回

            Bitmap newbmp = new Bitmap(be.Width, be.Height);
            Graphics tGraphics = System.Drawing.Graphics.FromImage(newbmp);
            tGraphics.Clear(Color.Black); //先清空

            Bitmap tBitmap = new Bitmap(pe.Data);

            // The copy is turned, so the stored picture keeps its orientation after export.
            switch (pe.RotateAngle) //先根据旋转值来旋转原图
            {
                // Rotation values: 1, 2 and 3 turn the copy 90, 180 and 270 degrees clockwise, 4
                // mirrors it left to right, and 5 (180 degrees then a horizontal flip) mirrors it
                // top to bottom. Any other value leaves it unchanged. The layout below uses the
                // turned size.
                case 1:
                    tBitmap.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                case 2:
                    tBitmap.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 3:
                    tBitmap.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                case 4:
                    tBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
                case 5:
                    tBitmap.RotateFlip(RotateFlipType.Rotate180FlipX); break;
            }


            switch (pe.ImageLayout)
            {
                // ImageLayout 0 crops, 1 tiles, 2 centres, 3 stretches without keeping the aspect
                // ratio, and 4 fits uniformly; any other value leaves the bitmap black.
                case 0://截屏
                    // Crop mode copies the element-sized area starting at StartPoint. Parts
                    // outside the source stay black.
                    tGraphics.DrawImage(tBitmap, new Rectangle(0, 0, be.Width, be.Height), new Rectangle(pe.StartPoint, new Size(be.Width, be.Height)), GraphicsUnit.Pixel);
                    break;
                case 1://平铺
                    // The texture brush tiles from the target's origin, so the picture's top-left
                    // corner sits at (0, 0) and repeats right and down.
                    TextureBrush brsh = new TextureBrush(tBitmap);
                    try
                    {
                        brsh.WrapMode = WrapMode.Tile;
                        // The fill stops one pixel short of the right and bottom edges, which stay
                        // black.
                        tGraphics.FillRectangle(brsh, new Rectangle(0, 0, be.Width - 1, be.Height - 1));
                    }
                    finally
                    {
                        if (brsh != null)
                            brsh.Dispose();
                    }
                    break;
                case 2://居中
                    // Centring handles each axis separately. An axis that is smaller than the
                    // element is padded by half the difference, and a larger one is cropped by
                    // half the difference. For example, a 100-wide picture in a 128 element starts
                    // at x = 14.
                    int stx = 0, sty = 0;
                    if (be.Width >= tBitmap.Width && be.Height >= tBitmap.Height)
                    {
                        stx = (be.Width - tBitmap.Width) / 2;
                        sty = (be.Height - tBitmap.Height) / 2;
                        tGraphics.DrawImage(tBitmap, new Rectangle(stx, sty, tBitmap.Width, tBitmap.Height), new Rectangle(0, 0, tBitmap.Width, tBitmap.Height), GraphicsUnit.Pixel);
                    }
                    else if (be.Width < tBitmap.Width && be.Height < tBitmap.Height)
                    {
                        stx = (tBitmap.Width - be.Width) / 2;
                        sty = (tBitmap.Height - be.Height) / 2;
                        tGraphics.DrawImage(tBitmap, new Rectangle(0, 0, be.Width, be.Height), new Rectangle(stx, sty, be.Width, be.Height), GraphicsUnit.Pixel);
                    }
                    else if (be.Width >= tBitmap.Width && be.Height < tBitmap.Height)
                    {
                        stx = (be.Width - tBitmap.Width) / 2;
                        sty = (tBitmap.Height - be.Height) / 2;
                        tGraphics.DrawImage(tBitmap, new Rectangle(stx, 0, tBitmap.Width, be.Height), new Rectangle(0, sty, tBitmap.Width, be.Height), GraphicsUnit.Pixel);
                    }
                    else if (be.Width < tBitmap.Width && be.Height >= tBitmap.Height)
                    {
                        stx = (tBitmap.Width - be.Width) / 2;
                        sty = (be.Height - tBitmap.Height) / 2;
                        tGraphics.DrawImage(tBitmap, new Rectangle(0, sty, be.Width, tBitmap.Height), new Rectangle(stx, 0, be.Width, tBitmap.Height), GraphicsUnit.Pixel);
                    }
                    break;
                case 3:  //伸展原图到输出界面
                    // Both axes scale independently; for example a 64x64 picture in a 128x32
                    // element doubles in width and halves in height.
                    tGraphics.DrawImage(tBitmap, new Rectangle(0, 0, be.Width, be.Height), new Rectangle(0, 0, tBitmap.Width, tBitmap.Height), GraphicsUnit.Pixel);
                    break;
                case 4:  //方等比伸展
                    RectangleF tret = new Rectangle();
                    // Uniform fit uses the smaller ratio and centres along the other axis. For
                    // example, 256x64 into 128x64 gives hs 0.5 and vs 1, so the picture is 128x32
                    // at y = 16.
                    float hs = be.Width / (float)tBitmap.Width; //水平比例偏移量
                    float vs = be.Height / (float)tBitmap.Height;//垂直比例偏移量
                    // hs greater than vs means the width has spare room, so the picture is scaled
                    // by vs and centred horizontally; otherwise it is scaled by hs and centred
                    // vertically. Equal ratios fill the element exactly.
                    if (hs > vs)
                    {
                        tret = new RectangleF((be.Width - tBitmap.Width * vs) / 2, 0, tBitmap.Width * vs, tBitmap.Height * vs);
                    }
                    else
                    {
                        tret = new RectangleF(0, (be.Height - tBitmap.Height * hs) / 2, tBitmap.Width * hs, tBitmap.Height * hs);
                    }
                    tGraphics.DrawImage(tBitmap, tret, new Rectangle(0, 0, tBitmap.Width, tBitmap.Height), GraphicsUnit.Pixel);
                    break;
            }

            tGraphics.Dispose();
            tBitmap.Dispose();

            // The output file is created only after drawing is finished.
            FileStream fs = new FileStream(be.SourBitmapName, FileMode.Create);

            // newbmp is handed to ContrastBitmap, which disposes it; tmpbmp is the bitmap encoded
            // below.
            Bitmap tmpbmp = ContrastBitmap(newbmp, be.Contrast); //生成当前设置（亮度）的文本位图数据
            if (newbmp != null)
            {
                newbmp.Dispose();
                newbmp = null;
            }

            fs.WriteByte((byte)(tmpbmp.Width)); //文本宽度
            fs.WriteByte((byte)(tmpbmp.Width >> 8));
            fs.WriteByte((byte)(tmpbmp.Height)); //文本长度
            fs.WriteByte((byte)(tmpbmp.Height >> 8));
            // Unlike the text writers, the source size fields repeat the final bitmap's size,
            // because the picture has already been fitted to the element.
            fs.WriteByte((byte)(tmpbmp.Width));                             //源素材的宽度
            fs.WriteByte((byte)(tmpbmp.Width >> 8));
            fs.WriteByte((byte)(tmpbmp.Height));                            //源素材的宽度
            fs.WriteByte((byte)(tmpbmp.Height >> 8));
            // tmpbmp is exactly be.Width x be.Height here, so the frame count is always 1 and a
            // single hold time follows.
            int presentfram = tmpbmp.Height / be.Height;                    //显示屏显示帧数(注意当文本内容为单行时，帧数位0，而播放时需要把单行文本移出显示屏区域，为此必须把帧数＋1)
            if (tmpbmp.Height % be.Height != 0) presentfram++;  //放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）

            fs.WriteByte((byte)(presentfram));                              //帧数
            fs.WriteByte((byte)(presentfram >> 8));                         //帧数

            //..................................................写入单独帧停留时间................................................................//
            for (int j = 0; j < presentfram; j++)
            {
                if (be.StopTime.Count < presentfram)
                {
                    fs.WriteByte((byte)(be.Eff.s_stop * 100));
                    fs.WriteByte((byte)((be.Eff.s_stop * 100) >> 8));
                }
                else
                {
                    //存储单独帧停留数据
                    fs.WriteByte((byte)(be.StopTime[j]));
                    fs.WriteByte((byte)((be.StopTime[j]) >> 8));
                }
            }

            byte[] ceos = GetBitmapBytes(tmpbmp); //所有颜色表对这个背景的数据都是无效的,便于创建最终点亮的显示效果
            fs.Write(ceos, 0, ceos.Length);

            if (tmpbmp != null)
            {
                tmpbmp.Dispose();
                tmpbmp = null;
            }

            ///////////////////////////////////////////////////////////////////
            //保存文本背景位图对象，并及时销毁资源
            if (!ExistsEff(be.Back.s_name))
            {
                // Unlike the text writers, this path neither clears BackStop nor sets
                // BackGroundExist; the block below is written whenever BackImage is non-null at
                // that point.
                if (be.BackGroundColor != Color.Black) //只有在背景颜色不是黑色的情况下才生成数据，否则显示控制卡会自动清除
                {
                    Bitmap backbmp = new Bitmap(be.Width, be.Height);
                    Graphics backgraphics = System.Drawing.Graphics.FromImage(backbmp);
                    backgraphics.Clear(be.BackGroundColor);
                    backgraphics.Dispose();
                    be.BackImage = backbmp; //按要求产生的背景图给予颜色
                    be.BackStop.Add(100);  //增加合理的停留时间
                }
            }
            else
            {
                bool fsizeistrue = true;    //是否能找到尺寸匹配的背景
                string fn = ConstPara.AppBackDIR + be.Back.s_name + "_" + be.Width.ToString() + "_" + be.Height.ToString() + ".hwtj";
                if (!File.Exists(fn))
                {
                    fn = ConstPara.AppBackDIR + be.Back.s_name + "_256_64.hwtj";//切换到兼容模式
                    fsizeistrue = false;              //设置不能找到尺寸匹配的背景
                }

                FileStream fs2 = new FileStream(fn, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs2);
                br.ReadBytes(128);
                int spindenum = br.ReadByte();
                spindenum += br.ReadByte() << 8;
                int elemheight = br.ReadByte();
                elemheight += br.ReadByte() << 8;
                int allnum = br.ReadByte();
                allnum += br.ReadByte() << 8;
                for (int j = 0; j < allnum; j++)
                {
                    ushort m = br.ReadByte();
                    m += (ushort)(br.ReadByte() << 8);
                    m /= 10;
                    be.BackStop.Add(m);//设置每帧停留的时间
                }

                int somelen = br.ReadByte();
                somelen += br.ReadByte() << 8;
                somelen += br.ReadByte() << 16;
                somelen += br.ReadByte() << 24;
                somelen = (int)(fs2.Length - somelen);
                MemoryStream ms = new MemoryStream(br.ReadBytes(somelen));

                Bitmap bigImg = new Bitmap(be.Width, be.Height * allnum);
                Graphics bigGraphics = System.Drawing.Graphics.FromImage(bigImg);
                bigGraphics.Clear(Color.Black);

                System.Drawing.Image backImage = System.Drawing.Image.FromStream(ms);
                if (!fsizeistrue) //如果是兼容模式，则需要从大背景图检索我们需要的帧
                {
                    for (int h = 0; h < allnum; h++)
                    {
                        bigGraphics.DrawImage(backImage, new Rectangle(0, h * be.Height, be.Width, be.Height), new Rectangle(0, h * elemheight, spindenum, elemheight), GraphicsUnit.Pixel);
                    }
                }
                else
                {
                    bigGraphics.DrawImage(backImage, new Point(0, 0));
                }
                backImage.Dispose();

                bigGraphics.Dispose();
                be.BackImage = ContrastBitmap(bigImg, be.Contrast);
                br.Close();
                ms.Close();
                fs2.Close();//需要关闭资源
            }

            if (be.BackImage != null)
            {
                fs.WriteByte((byte)(be.BackImage.Width));       //文本背景的宽度
                fs.WriteByte((byte)(be.BackImage.Width >> 8));
                fs.WriteByte((byte)(be.BackImage.Height));      //文本背景的长度
                fs.WriteByte((byte)(be.BackImage.Height >> 8));
                fs.WriteByte((byte)(be.BackImage.Width));       //源素材的宽度
                fs.WriteByte((byte)(be.BackImage.Width >> 8));
                fs.WriteByte((byte)(be.BackImage.Height));      //源素材的宽度
                fs.WriteByte((byte)(be.BackImage.Height >> 8));
                presentfram = be.BackImage.Height / be.Height;  //显示屏显示帧数
                if (be.BackImage.Height % be.Height != 0)
                {//放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）
                    presentfram++;
                }
                fs.WriteByte((byte)(presentfram));              //帧数
                fs.WriteByte((byte)(presentfram >> 8));         //帧数
                //写入单独帧停留时间
                for (int j = 0; j < presentfram; j++)
                {
                    if (be.BackStop.Count < presentfram)
                    {
                        fs.WriteByte(be.Back.s_stop);
                        fs.WriteByte((byte)((be.Back.s_stop) >> 8));
                    }
                    else
                    {
                        //存储单独帧停留数据
                        fs.WriteByte((byte)(be.BackStop[j]));
                        fs.WriteByte((byte)((be.BackStop[j]) >> 8));
                    }
                }

                //保存背景色彩数据
                ceos = GetBitmapBytes(be.BackImage);
                fs.Write(ceos, 0, ceos.Length);

                if (be.BackImage != null)
                {
                    be.BackImage.Dispose();
                    be.BackImage = null;
                }
            }

            fs.Close();
        }

        /// <summary>
        /// 生成视频数据
        /// </summary>
        /// <param name="be"></param>
        private void MakeVideo(BaseEntity be)
        {
            // Writes an animation, Flash or video element. Every frame is fetched from the source,
            // then turned and laid out as in MakePict. Each frame is brightness-adjusted and
            // encoded through the per-sample GetBitmapBytes overload, whose six planes are
            // appended to six temporary files. The header is collected in memory, and everything
            // is merged into SourBitmapName at the end.
            int allsourcewidth = 0;
            int allsourcehight = 0;
            // changeflag is the sample position within the current group of eight, carried across
            // frames together with newdotdeco.
            int changeflag = 0;
            byte[] newdotdeco = new byte[6]; //用于保存可能的上个周期的剩余的数据
            // newdotdeco must hold 8 bytes, because the per-sample overload fills indexes 0..7
            // before transposing.
            newdotdeco = new byte[8];
            
            string binfilename = be.SourBitmapName;
            // The six temporary files hold planes 0 to 5 in order and are recreated under the same
            // fixed names in AppProjPath for every video element.
            string[] tempbinfilename = new string[6];
            tempbinfilename[0] = ConstPara.AppProjPath + "v0.bin";
            tempbinfilename[1] = ConstPara.AppProjPath + "v1.bin";
            tempbinfilename[2] = ConstPara.AppProjPath + "v2.bin";
            tempbinfilename[3] = ConstPara.AppProjPath + "v3.bin";
            tempbinfilename[4] = ConstPara.AppProjPath + "v4.bin";
            tempbinfilename[5] = ConstPara.AppProjPath + "v5.bin";

            // The header follows the same layout as the other writers, but it is kept in memory
            // and handed to the merge, which receives the plane files separately.
            List<byte> headerbytes = new List<byte>();
            BaseEntity.Animation ate = (BaseEntity.Animation)be.Data;
            allsourcewidth = be.Width;
            // Total height is frames times element height, since every frame is drawn at exactly
            // the element size.
            allsourcehight = be.Height * ate.Allnum;

            //初始化不同类型源素材
            FileStream itfst = new FileStream(tempbinfilename[0], FileMode.Create);
            FileStream otfst = new FileStream(tempbinfilename[1], FileMode.Create);
            FileStream srfst = new FileStream(tempbinfilename[2], FileMode.Create);
            FileStream rgfst = new FileStream(tempbinfilename[3], FileMode.Create);
            FileStream rgfsb = new FileStream(tempbinfilename[4], FileMode.Create);
            FileStream rgfsr = new FileStream(tempbinfilename[5], FileMode.Create);

            headerbytes.Add((byte)(allsourcewidth));              //源素材视频的宽度
            headerbytes.Add((byte)(allsourcewidth >> 8));
            headerbytes.Add((byte)(allsourcehight));              //源素材视频的长度 
            headerbytes.Add((byte)(allsourcehight >> 8));
            headerbytes.Add((byte)(be.SourceWidth));              //源文件的宽度
            headerbytes.Add((byte)(be.SourceWidth >> 8));
            headerbytes.Add((byte)(be.SourceHeight));             //源文件的宽度
            headerbytes.Add((byte)(be.SourceHeight >> 8));
            // Frame count is Allnum as given, not derived from a bitmap height, and Allnum also
            // bounds the frame loop below.
            int presentfram = ate.Allnum;                           //显示屏显示帧数
            headerbytes.Add((byte)(presentfram));                 //帧数
            headerbytes.Add((byte)(presentfram >> 8));            //帧数

            for (int j = 0; j < presentfram; j++) //写入单独帧停留时间
            {
                if (be.StopTime.Count < presentfram)
                {
                    headerbytes.Add((byte)(be.Eff.s_stop * 100));
                    headerbytes.Add((byte)((be.Eff.s_stop * 100) >> 8));
                }
                else
                {
                    //存储单独帧停留数据
                    headerbytes.Add((byte)(be.StopTime[j]));
                    headerbytes.Add((byte)((be.StopTime[j]) >> 8));
                }
            }

            // Only the handle for this element's Type is opened; GetSourceFrameBmp relies on it
            // being set before the loop.
            switch (ate.Type) 
            {
                case 1:
                    // Only the first frame dimension of the GIF is used for selecting frames.
                    _GifFile = Image.FromFile(ate.FileName);
                    _GifFrameDim = new FrameDimension(_GifFile.FrameDimensionsList[0]); //只使用第一帧
                    break;
                case 2:
                    _SwfFile = new SWFToImageObjectClass();
                    _SwfFile.InitLibrary("demo", "demo");
                    _SwfFile.InputSWFFileName = ate.FileName;
                    _SwfFile.ImageOutputType = (TImageOutputType)1;
                    break;
                case 3:
                    _AviFile = new AviFile(ate.FileName);//产生一个新的对象
                    break;
            }

            int wn = 0;
            new Bitmap(1,1);
            // Each frame gets its own element-sized black bitmap, so frames never carry drawing
            // over from the previous one.
            for (int h = 0; h < ate.Allnum; h++)//视频转换为图像序列 
            {
                Application.DoEvents();

                Bitmap bigImg = new Bitmap(be.Width, be.Height);//生成新的连续空间,以便程序能在此区域内生成动画并进行编码
                Graphics bigGraphics = System.Drawing.Graphics.FromImage(bigImg);
                bigGraphics.Clear(Color.Black);//在开始产生素材时清空素材数据

                // apicBitmap belongs to this loop iteration and is disposed once it has been drawn
                // into bigImg.
                Bitmap apicBitmap = GetSourceFrameBmp(ate, h);

                switch (ate.RotateAngle) //先根据旋转值来旋转原图
                {
                    case 1:
                        apicBitmap.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                    case 2:
                        apicBitmap.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                    case 3:
                        apicBitmap.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                    case 4:
                        apicBitmap.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
                    case 5:
                        apicBitmap.RotateFlip(RotateFlipType.Rotate180FlipX); break;
                }


                // Layout modes match MakePict: 0 crops from StartPoint, 1 tiles, 2 centres, 3
                // stretches, 4 fits uniformly.
                switch (ate.ImageLayout)
                {
                    case 0://截屏
                        bigGraphics.DrawImage(apicBitmap, new Rectangle(0, 0, be.Width, be.Height), new Rectangle(ate.StartPoint, new Size(be.Width, be.Height)), GraphicsUnit.Pixel);
                        break;
                    case 1://平铺
                        TextureBrush brsh = new TextureBrush(apicBitmap);
                        try
                        {
                            brsh.WrapMode = WrapMode.Tile;
                            bigGraphics.FillRectangle(brsh, new Rectangle(0, 0, be.Width - 1, be.Height - 1));
                        }
                        finally
                        {
                            if (brsh != null)
                                brsh.Dispose();
                        }
                        break;
                    case 2://居中
                        int stx = 0, sty = 0;
                        if ((be.Width >= apicBitmap.Width) && (be.Height >= apicBitmap.Height))
                        {
                            stx = (be.Width - apicBitmap.Width) / 2;
                            sty = (be.Height - apicBitmap.Height) / 2;
                            bigGraphics.DrawImage(apicBitmap, new Rectangle(stx, sty, apicBitmap.Width, apicBitmap.Height), new Rectangle(0, 0, apicBitmap.Width, apicBitmap.Height), GraphicsUnit.Pixel);
                        }
                        else if ((be.Width < apicBitmap.Width) && (be.Height < apicBitmap.Height))
                        {
                            stx = (apicBitmap.Width - be.Width) / 2;
                            sty = (apicBitmap.Height - be.Height) / 2;
                            bigGraphics.DrawImage(apicBitmap, new Rectangle(0, 0, be.Width, be.Height), new Rectangle(stx, sty, be.Width, be.Height), GraphicsUnit.Pixel);
                        }
                        else if ((be.Width >= apicBitmap.Width) && (be.Height < apicBitmap.Height))
                        {
                            stx = (be.Width - apicBitmap.Width) / 2;
                            sty = (apicBitmap.Height - be.Height) / 2;
                            bigGraphics.DrawImage(apicBitmap, new Rectangle(stx, 0, apicBitmap.Width, be.Height), new Rectangle(0, sty, apicBitmap.Width, be.Height), GraphicsUnit.Pixel);
                        }
                        else if ((be.Width < apicBitmap.Width) && (be.Height >= apicBitmap.Height))
                        {
                            stx = (apicBitmap.Width - be.Width) / 2;
                            sty = (be.Height - apicBitmap.Height) / 2;
                            bigGraphics.DrawImage(apicBitmap, new Rectangle(0, sty, be.Width, apicBitmap.Height), new Rectangle(stx, 0, be.Width, apicBitmap.Height), GraphicsUnit.Pixel);
                        }
                        break;
                    case 3://伸展原图到输出界面
                        bigGraphics.DrawImage(apicBitmap, new Rectangle(0, 0, be.Width, be.Height), new Rectangle(0, 0, apicBitmap.Width, apicBitmap.Height), GraphicsUnit.Pixel);
                        break;
                    case 4://方等比伸展
                        RectangleF itret = new Rectangle();
                        float hs = be.Width / (float)apicBitmap.Width; //水平比例偏移量
                        float vs = be.Height / (float)apicBitmap.Height;//垂直比例偏移量
                        if (hs > vs)
                        {
                            itret = new RectangleF((be.Width - apicBitmap.Width * vs) / 2, 0, apicBitmap.Width * vs, apicBitmap.Height * vs);
                        }
                        else
                        {
                            itret = new RectangleF(0, (be.Height - apicBitmap.Height * hs) / 2, apicBitmap.Width * hs, apicBitmap.Height * hs);
                        }
                        bigGraphics.DrawImage(apicBitmap, itret, new Rectangle(0, 0, apicBitmap.Width, apicBitmap.Height), GraphicsUnit.Pixel);
                        break;
                }
                bigGraphics.Dispose();
                apicBitmap.Dispose();

                wn += 1;

                ArrayList cs = new ArrayList();
                // ContrastBitmap disposes bigImg and returns tmpbmp, which GetBitmapBytes in turn
                // disposes.
                Bitmap tmpbmp = ContrastBitmap(bigImg, be.Contrast);
                // newdotdeco and changeflag carry the incomplete group of samples into the next
                // frame, so the plane streams stay continuous over the whole video.
                GetBitmapBytes(tmpbmp, out cs, ref newdotdeco, ref changeflag, 0);//确保各种缓存和控制正确；针对单帧样本
                // cs holds the six plane lists in order, and each goes to the temporary file with
                // the same index.
                byte[] somebyte = ((List<byte>)cs[0]).ToArray();
                itfst.Write(somebyte, 0, somebyte.Length);
                somebyte = ((List<byte>)cs[1]).ToArray();
                otfst.Write(somebyte, 0, somebyte.Length);
                somebyte = ((List<byte>)cs[2]).ToArray();
                srfst.Write(somebyte, 0, somebyte.Length);
                somebyte = ((List<byte>)cs[3]).ToArray();
                rgfst.Write(somebyte, 0, somebyte.Length);
                somebyte = ((List<byte>)cs[4]).ToArray();
                rgfsb.Write(somebyte, 0, somebyte.Length);
                somebyte = ((List<byte>)cs[5]).ToArray();
                rgfsr.Write(somebyte, 0, somebyte.Length);
                cs.Clear();

                if (bigImg != null)
                {
                    bigImg.Dispose();
                    bigImg = null;
                }

                if (tmpbmp != null)
                {
                    tmpbmp.Dispose();
                    tmpbmp = null;
                }
            }


            //进行逻辑收尾工作
            if (changeflag != 0)//当逻辑运算的结果影响到最后的一个单元板的时候多出来6位点数据的时候
            {
                // The leftover group is transposed with its unused slots still zero, so the
                // padding samples have value 0, and one byte is written to each plane file.
                byte[] somedata = ConvertToBytes(newdotdeco);
                itfst.WriteByte(somedata[0]);
                otfst.WriteByte(somedata[1]);
                srfst.WriteByte(somedata[2]);
                rgfst.WriteByte(somedata[3]);
                rgfsb.WriteByte(somedata[4]);
                rgfsr.WriteByte(somedata[5]);
            }


            // All six streams are disposed before the merge, so their data is flushed and the
            // files are no longer held open when ReadWriteFile reads them.
            itfst.Dispose(); otfst.Dispose(); srfst.Dispose(); rgfst.Dispose(); rgfsr.Dispose(); rgfsb.Dispose();
            itfst = null; otfst = null; srfst = null; rgfst = null; rgfsr = null; rgfsb = null;

            //——把源数据整合成为可执行的媒体数据（文件拷贝挪移方式，解除文件对象占用，提高速度）
            bool plr = (_datapol == UnitDataMode.High) ? false : true;
            UserFileSystem.ReadWriteFile(tempbinfilename, binfilename, headerbytes.ToArray(), plr);
            headerbytes.Clear();

            //——销毁临时的仅仅是环环相扣的临时文件
            if (File.Exists(tempbinfilename[0])) File.Delete(tempbinfilename[0]);
            if (File.Exists(tempbinfilename[1])) File.Delete(tempbinfilename[1]);
            if (File.Exists(tempbinfilename[2])) File.Delete(tempbinfilename[2]);
            if (File.Exists(tempbinfilename[3])) File.Delete(tempbinfilename[3]);
            if (File.Exists(tempbinfilename[4])) File.Delete(tempbinfilename[4]);
            if (File.Exists(tempbinfilename[5])) File.Delete(tempbinfilename[5]);

            // The source handles are released after the merge, so each MakeVideo call opens its
            // own source.
            if (null != _GifFrameDim)
            {
                // _GifFile and _AviFile are disposed but keep their references; _GifFrameDim and
                // _SwfFile are only set to null.
                _GifFrameDim = null;
            }
            if (null != _GifFile)
            {
                _GifFile.Dispose();
            }
            if (null != _SwfFile)
            {
                _SwfFile = null;
            }
            if (null != _AviFile)
            {
                _AviFile.Dispose();
            }
        }

        /// <summary>
        /// 生成数码管数据
        /// </summary>
        /// <param name="be"></param>
        private void MakeDiaitall(BaseEntity be)
        {
            // Writes a digit display element. Destbmp is cleared and refilled with the date, week
            // and time part bitmaps, in that order, before the combined bitmap from
            // GetdiaitallBitmap is encoded. The file holds only the text block, with no background
            // block.
            BaseEntity.Diaitall bclk = (BaseEntity.Diaitall)be.Data;
            bclk.Destbmp.Clear();
            bclk.Destbmp.Add(bclk.GetDateNumBitmap(be.Width, be.Height));
            bclk.Destbmp.Add(bclk.GetWeekNumBitmap(be.Width, be.Height));
            bclk.Destbmp.Add(bclk.GetTimeNumBitmap(be.Width, be.Height));

            FileStream fs = new FileStream(be.SourBitmapName, FileMode.Create);

            // The combined bitmap goes through ContrastBitmap like every other writer's, which
            // disposes it after copying.
            Bitmap tmpbmp = ContrastBitmap(bclk.GetdiaitallBitmap(be.Width, be.Height), be.Contrast);
            fs.WriteByte((byte)(tmpbmp.Width)); //文本宽度
            fs.WriteByte((byte)(tmpbmp.Width >> 8));
            fs.WriteByte((byte)(tmpbmp.Height)); //文本长度
            fs.WriteByte((byte)(tmpbmp.Height >> 8));
            fs.WriteByte((byte)(be.SourceWidth)); //文本宽度
            fs.WriteByte((byte)(be.SourceWidth >> 8));
            fs.WriteByte((byte)(be.SourceHeight)); //文本长度
            fs.WriteByte((byte)(be.SourceHeight >> 8));
            // Frame count rounds the bitmap height up to whole element heights; hold times follow
            // the same StopTime or s_stop * 100 rule as the text writers.
            int presentfram = tmpbmp.Height / be.Height;//显示屏显示帧数(注意当文本内容为单行时，帧数位0，而播放时需要把单行文本移出显示屏区域，为此必须把帧数＋1)
            if (tmpbmp.Height % be.Height != 0) presentfram++;  //放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）
            fs.WriteByte((byte)(presentfram));                       //显示屏帧数
            fs.WriteByte((byte)(presentfram >> 8));

            //..................................................写入单独帧停留时间................................................................//
            for (int j = 0; j < presentfram; j++)
            {
                if (be.StopTime.Count < presentfram)
                {
                    fs.WriteByte((byte)(be.Eff.s_stop * 100));
                    fs.WriteByte((byte)((be.Eff.s_stop * 100) >> 8));
                }
                else
                {
                    fs.WriteByte((byte)(be.StopTime[j]));
                    fs.WriteByte((byte)((be.StopTime[j]) >> 8));
                }
            }

            byte[] ceos = GetBitmapBytes(tmpbmp);
            fs.Write(ceos, 0, ceos.Length);

            if (tmpbmp != null)
            {
                tmpbmp.Dispose();
                tmpbmp = null;
            }
            fs.Close();
            fs = null;
        }

        /// <summary>
        /// 生成数码时钟数据
        /// </summary>
        /// <param name="be"></param>
        private void MakeClock(BaseEntity be)
        {
            // Writes a clock element. Destbmp is cleared and refilled with five part bitmaps, from
            // GetNumBitmap, GetWeekBitmap, GetHPinBitmap, GetMPinBitmap and GetSPinBitmap in that
            // order; then the bitmap from GetHflag is encoded. Only the text block is written.
            BaseEntity.Clock bclk = (BaseEntity.Clock)be.Data;
            bclk.Destbmp.Clear();
            bclk.Destbmp.Add(bclk.GetNumBitmap());
            bclk.Destbmp.Add(bclk.GetWeekBitmap());
            bclk.Destbmp.Add(bclk.GetHPinBitmap(be.Width, be.Height));
            bclk.Destbmp.Add(bclk.GetMPinBitmap(be.Width, be.Height));
            bclk.Destbmp.Add(bclk.GetSPinBitmap(be.Width, be.Height));

            FileStream fs = new FileStream(be.SourBitmapName, FileMode.Create);
            
            Bitmap tmpbmp = ContrastBitmap(bclk.GetHflag(be.Width, be.Height), be.Contrast);
            fs.WriteByte((byte)(tmpbmp.Width)); //文本宽度
            fs.WriteByte((byte)(tmpbmp.Width >> 8));
            fs.WriteByte((byte)(tmpbmp.Height)); //文本长度
            fs.WriteByte((byte)(tmpbmp.Height >> 8));
            fs.WriteByte((byte)(be.SourceWidth)); //文本宽度
            fs.WriteByte((byte)(be.SourceWidth >> 8));
            fs.WriteByte((byte)(be.SourceHeight)); //文本长度
            fs.WriteByte((byte)(be.SourceHeight >> 8));
            int presentfram = tmpbmp.Height / be.Height;//显示屏显示帧数(注意当文本内容为单行时，帧数位0，而播放时需要把单行文本移出显示屏区域，为此必须把帧数＋1)
            if (tmpbmp.Height % be.Height != 0) presentfram++;  //放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）
            fs.WriteByte((byte)(presentfram));                       //显示屏帧数
            fs.WriteByte((byte)(presentfram >> 8));

            //..................................................写入单独帧停留时间................................................................//
            for (int j = 0; j < presentfram; j++)
            {
                if (be.StopTime.Count < presentfram)
                {
                    fs.WriteByte((byte)(be.Eff.s_stop * 100));
                    fs.WriteByte((byte)((be.Eff.s_stop * 100) >> 8));
                }
                else
                {
                    fs.WriteByte((byte)(be.StopTime[j]));
                    fs.WriteByte((byte)((be.StopTime[j]) >> 8));
                }
            }

            byte[] ceos = GetBitmapBytes(tmpbmp);
            fs.Write(ceos, 0, ceos.Length);

            if (tmpbmp != null)
            {
                tmpbmp.Dispose();
                tmpbmp = null;
            }
            fs.Close();
            fs = null;
        }

        /// <summary>
        /// 生成计时器数据
        /// </summary>
        /// <param name="be"></param>
        private void MakeTimer(BaseEntity be)
        {
            // Writes a timer element from GetTextBitmap with the same single-block layout as
            // MakeClock; no parts list is refreshed and no background block follows.
            BaseEntity.Timer bclk = (BaseEntity.Timer)be.Data;

            FileStream fs = new FileStream(be.SourBitmapName, FileMode.Create);
            
            Bitmap tmpbmp = ContrastBitmap(bclk.GetTextBitmap(be.Width, be.Height), be.Contrast);
            fs.WriteByte((byte)(tmpbmp.Width)); //文本宽度
            fs.WriteByte((byte)(tmpbmp.Width >> 8));
            fs.WriteByte((byte)(tmpbmp.Height)); //文本长度
            fs.WriteByte((byte)(tmpbmp.Height >> 8));
            fs.WriteByte((byte)(be.SourceWidth)); //文本宽度
            fs.WriteByte((byte)(be.SourceWidth >> 8));
            fs.WriteByte((byte)(be.SourceHeight)); //文本长度
            fs.WriteByte((byte)(be.SourceHeight >> 8));
            int presentfram = tmpbmp.Height / be.Height;//显示屏显示帧数(注意当文本内容为单行时，帧数位0，而播放时需要把单行文本移出显示屏区域，为此必须把帧数＋1)
            if (tmpbmp.Height % be.Height != 0) presentfram++;  //放外来的文件，有可能大小不能整除单元（可能有3个象素的宽度）
            fs.WriteByte((byte)(presentfram));                       //显示屏帧数
            fs.WriteByte((byte)(presentfram >> 8));

            //..................................................写入单独帧停留时间................................................................//
            for (int j = 0; j < presentfram; j++)
            {
                if (be.StopTime.Count < presentfram)
                {
                    fs.WriteByte((byte)(be.Eff.s_stop * 100));
                    fs.WriteByte((byte)((be.Eff.s_stop * 100) >> 8));
                }
                else
                {
                    fs.WriteByte((byte)(be.StopTime[j]));
                    fs.WriteByte((byte)((be.StopTime[j]) >> 8));
                }
            }

            byte[] ceos = GetBitmapBytes(tmpbmp);
            fs.Write(ceos, 0, ceos.Length);

            if (tmpbmp != null)
            {
                tmpbmp.Dispose();
                tmpbmp = null;
            }
            fs.Close();
            fs = null;
        }

        /// <summary>
        /// 把显示屏的节目数据转换成可发送的8通道编码数据结构
        /// </summary>
        public bool MakeOutData()
        {
            // Builds the output file of every element on the current screen and reports success.
            // It returns false, after a message box, when the screen has no programs or no program
            // with elements; otherwise it returns true, even if some element types get no file.
            bool success = false;
            bool nodata = false;
            bool failerr = false;
            string mbuf = string.Empty;
            string mcptit = string.Empty;
            // tc reads message texts from the language file and is closed on both return paths.
            CustomCultureInfo tc = new CustomCultureInfo(ConstPara.AppLanguageFile);

            // Polarity and colour order are cached in fields before any encoding, because every
            // GetBitmapBytes call reads them.
            _datapol = (ConstPara.CurScreen.Scr.Datapol == 0) ? UnitDataMode.Low : UnitDataMode.High;
            _colorsort = ConstPara.CurScreen.Scr.ColorSort;       //发送数据的色彩顺序

            // With zero or fewer programs nodata is set and the loop below does not run.
            int allpro = ConstPara.CurScreen.Pronum;

            if (allpro <= 0)
            { nodata = true; }

            for (int gs = 0; gs < allpro; gs++)
            {
                // A null program is skipped and changes neither flag. For example, programs with 0
                // and then 3 elements end with nodata false, while a screen whose programs are all
                // empty ends with nodata true.
                BaseProgram pro = ConstPara.CurScreen.GetProg(gs);

                if (pro != null)
                {
                    int someelenum = pro.ElemNum;
                    // Once any program has elements, failerr stays true, so a later empty program
                    // no longer marks the screen as empty.
                    if ((someelenum <= 0) && (!failerr))
                    { nodata = true; }
                    else
                    {
                        // failerr here only records that some program had elements; later programs
                        // then skip the empty test.
                        failerr = true;
                        nodata = false;

                        for (int by = 0; by < someelenum; by++)
                        {
                            BaseEntity be = pro.GetElem(by);
                            if (be != null)
                            {
                                // The program and element indexes are joined with no separator, so
                                // program 1 element 2 writes 12.bin and gets the background name
                                // 12b.bin.
                                be.SourBitmapName = ConstPara.AppProjPath + gs.ToString() + by.ToString() + ".bin";
                                be.BackImageName = ConstPara.AppProjPath + gs.ToString() + by.ToString() + "b" + ".bin";

                                // Entity types 1, 2, 4, 5/6/12, 7, 8 and 9 map to static text,
                                // scrolling text, picture, video/animation, digit display, clock
                                // and timer. Other types get no file.
                                switch (be.EntityType)
                                {
                                    case (ushort)BaseEntity.EntityStyle.SinText:
                                        this.MakeSText(be);
                                        break;
                                    case (ushort)BaseEntity.EntityStyle.ModText:
                                        this.MakeMText(be);
                                        break;
                                    case (ushort)BaseEntity.EntityStyle.Picture:
                                        this.MakePict(be);
                                        break;
                                    case (ushort)BaseEntity.EntityStyle.Animation:
                                    case (ushort)BaseEntity.EntityStyle.Flash:
                                    case (ushort)BaseEntity.EntityStyle.Video:
                                        this.MakeVideo(be);
                                        break;
                                    case (ushort)BaseEntity.EntityStyle.Diaitall:
                                        this.MakeDiaitall(be);
                                        break;
                                    case (ushort)BaseEntity.EntityStyle.Clock:
                                        this.MakeClock(be);
                                        break;
                                    case (ushort)BaseEntity.EntityStyle.Timer:
                                        this.MakeTimer(be);
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // MessageBox.Show takes the text first, so Tip16 is shown as the message and Tip1 as
            // the caption.
            if (nodata)
            {
                success = false;
                mbuf = tc.GetElemName("//Language/Disarray/MessageTip/Tip1");
                mcptit = tc.GetElemName("//Language/Disarray/MessageTip/Tip16");

                MessageBox.Show(mcptit, mbuf, MessageBoxButtons.OK, MessageBoxIcon.Information);
                tc.Close();
                return success;
            }
            tc.Close();

            success = true;
            return success;
        }


    }
}
