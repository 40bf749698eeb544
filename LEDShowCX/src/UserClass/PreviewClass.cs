using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections;


using PelvoMex;
using EidtTextLibrary;
using RichTextEdit;
using System.Runtime.InteropServices.ComTypes;
using SWFToImage;

namespace LEDShowCX.UserClass
{
    /// <summary>
    /// Per-element results are stored on the BaseEntity objects of the program, not in this class;
    /// the only working state kept here is the screen size, the effect renderer and the animation
    /// source fields.
    /// </summary>
    public class PreviewClass
    {
        private int _longtime;
        /// <summary>
        /// Screen width and height size the composed frame in GetFrameBitmap, while every
        /// per-element bitmap uses that element's own Width and Height.
        /// </summary>
        private int _scrwidth;
        private int _scrheight;
        //图片，动画可能会用到
        private Image _GifFile;
        /// <summary>
        /// The animation source fields are set by the type switch in BuildAnimation or
        /// AnimationFrameBitmap, read by GetSourceFrameBmp once per frame, and released at the end
        /// of that same call: the GIF image and frame dimension for Type 1, the SWF object for Type
        /// 2, the AVI for Type 3.
        /// </summary>
        private AviFile _AviFile;
        private FrameDimension _GifFrameDim;
        private SWFToImageObjectClass _SwfFile;

        public int LongTime
        {
            get { return _longtime; }
        }

        /// <summary>
        /// The program whose elements are built and drawn; null results from its GetElem are
        /// skipped by both loops.
        /// </summary>
        private BaseProgram _curprog;
        /// <summary>
        /// One effect renderer, reused for every text and picture frame that TextFrameBitmap
        /// produces.
        /// </summary>
        private PreviewEffectClass _cureffc;
        /// <summary>
        /// Stores the program and screen size only; no bitmap is built until BuildData is called.
        /// </summary>
        public PreviewClass(BaseProgram pprog, int pwid, int phei)
        {
            _curprog = pprog;
            _scrwidth = pwid;
            _scrheight = phei;
            _cureffc = new PreviewEffectClass();
            
        }

        //是否存在背景特效

        private bool ExistsEff(string peffname)
        {
            // Scans every entry of AppBackDIR, files and subfolders alike, comparing the first
            // seven characters of each name with peffname and stopping at the first match; an
            // empty folder gives false. Because the prefix is exactly seven characters, only a
            // seven-character peffname can match. GetFrameBitmap calls this for every text or
            // picture element on every frame, so the folder is read that often.
            bool re = false;
            DirectoryInfo info = new DirectoryInfo(ConstPara.AppBackDIR); ;
            FileSystemInfo[] files = info.GetFileSystemInfos();
            foreach (FileSystemInfo file in files)
            {
                if (file.Name.Remove(7) == peffname)
                {
                    re = true;
                    break;
                }
            }
            return re;
        }
        //创建背景
        private void BuildBackground(BaseEntity pbe)
        {
            // Both are reset first so a rebuild never keeps frames from a previous background
            // setting. With no effect file and a black colour they stay empty, and GetFrameBitmap
            // then draws no background for the element, since it applies the same two tests.
            pbe.BackStop.Clear();
            pbe.BackImage = null;
            if (!ExistsEff(pbe.Back.s_name))
            {
                if (pbe.BackGroundColor == Color.Black)
                {
                    return;
                }
                // A plain colour becomes a single frame with a single stop of 100; BackFrameBitmap
                // multiplies stops by 10, so the cycle is 1000 time units and frame 0 is always
                // chosen.
                Bitmap backbmp = new Bitmap(pbe.Width, pbe.Height);
                Graphics g = Graphics.FromImage(backbmp);
                g.Clear(pbe.BackGroundColor);
                g.Dispose();
                pbe.BackImage = backbmp;
                pbe.BackStop.Add(100);
                return;
            }

            // hei stays true when a file made for exactly this element size exists; otherwise the
            // 256x64 file is opened and hei=false makes each frame be scaled into the element size
            // below.
            bool hei = true;
            string strfile = ConstPara.AppBackDIR + pbe.Back.s_name + "_" + pbe.Width + "_" + pbe.Height + ".hwtj";
            if (!File.Exists(strfile))
            {
                strfile = ConstPara.AppBackDIR + pbe.Back.s_name + "_256_64.hwtj";
                hei = false;
            }
            FileStream fh = new FileStream(strfile, FileMode.Open, FileAccess.Read);
            BinaryReader bh = new BinaryReader(fh);
            // After a 0x80-byte header come three little-endian 16-bit values, each assembled from
            // two single bytes: source frame width, source frame height and the number of frames.
            bh.ReadBytes(0x80);
            int tmpwi = bh.ReadByte();
            tmpwi = tmpwi + (bh.ReadByte() << 8);
            int tmphe = bh.ReadByte();
            tmphe = tmphe + (bh.ReadByte() << 8);
            int tmpst = bh.ReadByte();
            tmpst = tmpst + (bh.ReadByte() << 8);
            for (int n = 0; n < tmpst; n++)
            {
                // One stop per frame is read, so BackStop.Count ends up equal to tmpst. Each raw
                // value is divided by 10 with integer division, e.g. 1505 becomes 150, which
                // BackFrameBitmap scales back by 10 to 1500.
                ushort kk = bh.ReadByte();
                kk = (ushort)(kk + (bh.ReadByte() << 8));
                kk = (ushort)(kk / 10);
                pbe.BackStop.Add(kk);
            }
            // A little-endian 32-bit value follows; the image byte count is the file length minus
            // that value, and that many bytes are read from the current position and decoded as
            // one image holding all frames stacked top to bottom.
            int allba = bh.ReadByte();
            allba = allba + (bh.ReadByte() << 8);
            allba = allba + (bh.ReadByte() << 16);
            allba = allba + (bh.ReadByte() << 24);
            allba = (int)(fh.Length - allba);
            MemoryStream backms = new MemoryStream(bh.ReadBytes(allba));
            Image backimg = Image.FromStream(backms);
            // The strip holds one element-sized frame per stop, top to bottom, so BackFrameBitmap
            // can cut frame n at y = n*Height.
            Bitmap backstrip = new Bitmap(pbe.Width, pbe.Height * tmpst);
            Graphics backstripgr = Graphics.FromImage(backstrip);

            backstripgr.Clear(Color.Black);
            if (!hei)
            {
                // Fallback file: each tmpwi x tmphe frame is scaled into its element-sized slot.
                // E.g. for a 128x32 element and the 256x64 file, frame 2 is taken from source rows
                // 128 to 191 and drawn into strip rows 64 to 95.
                for (int js = 0; js < tmpst; js++)
                {
                    backstripgr.DrawImage(backimg, new Rectangle(0, js * pbe.Height, pbe.Width, pbe.Height), new Rectangle(0, js * tmphe, tmpwi, tmphe), GraphicsUnit.Pixel);
                }
            }
            else
            {
                // A size-matched file is already laid out as the strip, so it is copied unscaled
                // from the origin.
                backstripgr.DrawImage(backimg, new Point(0, 0));
            }
            backstripgr.Dispose();
            pbe.BackImage = backstrip;
            // The reader is disposed before the stream it wraps, and backms is disposed after
            // Image.FromStream. backstrip is a separate copy drawn through Graphics, so it does
            // not depend on backms.
            bh.Dispose();
            backms.Dispose();
            fh.Dispose();
        }

        //绘制单行文本图形
        private Bitmap STextRTF(BaseEntity pbe)
        {
            // Renders single-line text through RtfPaging. A first load only tests ElemEmpty and
            // returns null for empty text; the text is then loaded again in a mode chosen by the
            // effect, and GetAllPage writes the paged result into Destbmp. Effect value 2 uses
            // EditText001 and every other effect EditText002. paglist and lastpag receive page
            // data from GetAllPage, but only Destbmp is returned.
            Bitmap Destbmp = null;
            ArrayList paglist = new ArrayList();              //用于存储所有的分页字符串
            string[] lastpag = new string[1];           //用于存储所有的分页字符串
            BaseEntity.Text typ = (BaseEntity.Text)(pbe.Data);
            RichTextEdit.RtfPaging rpage = new RtfPaging();
            rpage.Scattered = typ.Scattered;
            rpage.VertOff = typ.Offset;

            //生成第一次分页图片
            rpage.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
            if (rpage.ElemEmpty)
            {
                return Destbmp;
            }
            if (pbe.Eff.s_value == 2)
            {
                rpage.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText001);
                rpage.GetAllPage(ref Destbmp, ref paglist, ref lastpag);
            }
            ///端对端显示
            else
            {
                rpage.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
                rpage.GetAllPage(ref Destbmp, ref paglist, ref lastpag);
            }

            return Destbmp;
        }
        /// <summary>
        /// Same flow as STextRTF, drawn by RtfStrokePag with a pen of BorderColor and BorderWidth
        /// for the outline. Its emptiness check loads with EditText003, and the final load uses
        /// EditText001 for effect 2 and EditText002 otherwise.
        /// </summary>
        private Bitmap STextBorderRTF(BaseEntity pbe)
        {
            Bitmap Destbmp = null;
            ArrayList paglist = new ArrayList();              //用于存储所有的分页字符串
            string[] lastpag = new string[1];           //用于存储所有的分页字符串
            BaseEntity.Text typ = (BaseEntity.Text)(pbe.Data);
            RtfStrokePag strokepag = new RtfStrokePag();
            strokepag.Scattered = typ.Scattered;
            strokepag.VertOff = typ.Offset;
            strokepag.StrokPen = new Pen(typ.BorderColor, typ.BorderWidth);

            //生成第一次分页图片
            strokepag.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText003);
            if (strokepag.ElemEmpty)
            {
                return Destbmp;
            }
            if (pbe.Eff.s_value == 2)
            {
                strokepag.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText001);
                strokepag.GetAllPage(ref Destbmp, ref paglist, ref lastpag);
            }
            ///端对端显示
            else
            {
                strokepag.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
                strokepag.GetAllPage(ref Destbmp, ref paglist, ref lastpag);
            }



            return Destbmp;


        }
        //创建单行文本图形
        private void BuildSText(BaseEntity pbe)
        {
            if (pbe == null)
            {
                return;
            }
            // Data must be a BaseEntity.Text or the cast throws InvalidCastException; IsBorder
            // picks the outlined or the plain renderer.
            BaseEntity.Text typ = (BaseEntity.Text)(pbe.Data);
            Bitmap srcRTFbmp = null;
            if (typ.IsBorder)
            {
                srcRTFbmp = STextBorderRTF(pbe);
            }
            else
            {
                srcRTFbmp = STextRTF(pbe);
            }
            // Clear then Add leaves exactly one entry, at index 0 where TextFrameBitmap reads it.
            // The entry is null for empty text, which TextFrameBitmap turns into a black frame.
            pbe.SourBitmap.Clear();
            pbe.SourBitmap.Add(srcRTFbmp);

        }

        //绘制多行文本图形
        private Bitmap MTextRTF(BaseEntity pbe)
        {
            // Multi-line counterpart of STextRTF; the emptiness check loads with EditText002.
            // Effect value 3 renders with EditText003 and records the rendered size in SourceWidth
            // and SourceHeight. Those casts to ushort wrap for sizes above 65535. Other effects
            // render with EditText004 and leave those sizes as they were.
            Bitmap Destbmp = null;
            ArrayList paglist = new ArrayList();              //用于存储所有的分页字符串
            string[] lastpag = new string[1];           //用于存储所有的分页字符串
            BaseEntity.Text typ = (BaseEntity.Text)(pbe.Data);
            RichTextEdit.RtfPaging rpage = new RtfPaging();
            rpage.Scattered = typ.Scattered;
            rpage.VertOff = typ.Offset;

            //生成第一次分页图片
            rpage.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
            if (rpage.ElemEmpty)
            {
                return Destbmp;
            }
            if (pbe.Eff.s_value == 3)
            {
                rpage.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText003);
                rpage.GetAllPage(ref Destbmp, ref paglist, ref lastpag);
                // Destbmp is read here, so this branch relies on GetAllPage having produced a
                // bitmap once ElemEmpty was false.
                pbe.SourceWidth = (ushort)(Destbmp.Width);
                pbe.SourceHeight = (ushort)(Destbmp.Height);
            }
                  //端对端显示
            else
            {
                rpage.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText004);
                rpage.GetAllPage(ref Destbmp, ref paglist, ref lastpag);
            }

            return Destbmp;
        }

        //绘制描边的多行文本图形
        private Bitmap MTextBorderRTF(BaseEntity pbe)
        {
            // Outlined multi-line text: same load modes and size recording as MTextRTF, drawn by
            // RtfStrokePag with the border pen.
            Bitmap Destbmp = null;
            ArrayList paglist = new ArrayList();              //用于存储所有的分页字符串
            string[] lastpag = new string[1];           //用于存储所有的分页字符串
            BaseEntity.Text typ = (BaseEntity.Text)(pbe.Data);
            RichTextEdit.RtfStrokePag strokepag = new RtfStrokePag();
            strokepag.Scattered = typ.Scattered;
            strokepag.VertOff = typ.Offset;
            strokepag.StrokPen = new Pen(typ.BorderColor, typ.BorderWidth);

            //生成第一次分页图片
            strokepag.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText002);
            if (strokepag.ElemEmpty)
            {
                return Destbmp;
            }
            if (pbe.Eff.s_value == 3)
            {
                strokepag.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText003);
                strokepag.GetAllPage(ref Destbmp, ref paglist, ref lastpag);
                pbe.SourceWidth = (ushort)(Destbmp.Width);
                pbe.SourceHeight = (ushort)(Destbmp.Height);
            }
                 //端对端显示
            else
            {
                strokepag.LoadRtfPar(typ.RTF, pbe.Width, pbe.Height, ConstPara.EditText004);
                strokepag.GetAllPage(ref Destbmp, ref paglist, ref lastpag);
            }
            return Destbmp;
        }

        //创建多行文本图形
        private void BuildMText(BaseEntity pbe)
        {
            if (pbe == null)
            {
                return;
            }
            BaseEntity.Text typ = (BaseEntity.Text)(pbe.Data);
            Bitmap srcRTFbmp = null;
            if (typ.IsBorder)
            {
                srcRTFbmp = MTextBorderRTF(pbe);
            }
            else
            {
                srcRTFbmp = MTextRTF(pbe);
            }
            // As in BuildSText, the rendered text, possibly null, becomes the only SourBitmap
            // entry.
            pbe.SourBitmap.Clear();
            pbe.SourBitmap.Add(srcRTFbmp);




        }

        //创建图片
        private void BuildPicture(BaseEntity pbe)
        {
            // Returns without touching SourBitmap when the entity or its picture data is null, so
            // any bitmap an earlier build stored is kept.
            if (pbe == null)
            {
                return;
            }
            BaseEntity.Picture pic = (BaseEntity.Picture)(pbe.Data);
            if (pic.Data == null)
            {
                return;
            }
            // The element-sized canvas starts black, so any area a layout leaves uncovered shows
            // black; this canvas, not the source image, becomes SourBitmap[0].
            Bitmap bmpsour = new Bitmap(pbe.Width, pbe.Height);
            Graphics tmpgrp = Graphics.FromImage(bmpsour);
            tmpgrp.Clear(Color.Black);
            // srcbmp is a new Bitmap made from pic.Data, and rotation and layout act on it.
            // RotateAngle 1 to 3 turn it clockwise by 90, 180 and 270 degrees, 4 mirrors it
            // horizontally, 5 applies Rotate180FlipX, and any other value leaves it as loaded. A
            // 90 or 270 turn swaps the width and height that the layouts below compare.
            Bitmap srcbmp = new Bitmap(pic.Data);
            //矩形平铺可能会用到
            //重新获取scrbmp
            //先进行旋转
            switch (pic.RotateAngle)
            {
                //顺时针
                case 1: srcbmp.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                case 2: srcbmp.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 3: srcbmp.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                //镜像
                case 4: srcbmp.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
                case 5: srcbmp.RotateFlip(RotateFlipType.Rotate180FlipX); break;
                default: break;
            }
            // ImageLayout picks how the rotated source fills the canvas; a value matching no case
            // leaves the canvas black.
            switch (pic.ImageLayout)
            {
                //[直接显示]目标长宽小于源长宽部分裁剪，大于源长宽部分黑色
                case (Int32)ProgEnum.PicLayoutType.原始:
                    // Copies at 1:1 scale starting at StartPoint in the source; source pixels
                    // beyond the element are cut off and element area beyond the source stays
                    // black.
                    tmpgrp.DrawImage(srcbmp, new Rectangle(0, 0, pbe.Width, pbe.Height), new Rectangle(pic.StartPoint, new Size(pbe.Width, pbe.Height)), GraphicsUnit.Pixel);
                    break;
                //[矩形平铺]
                case (Int32)ProgEnum.PicLayoutType.矩形平铺:
                    // The texture brush repeats the source from the canvas origin across the
                    // filled rectangle.
                    using (TextureBrush backbrush = new TextureBrush(srcbmp))
                    {
                        backbrush.WrapMode = WrapMode.Tile;
                        tmpgrp.FillRectangle(backbrush, new Rectangle(0, 0, pbe.Width - 1, pbe.Height - 1));
                    }
                    break;
                //[居中剪裁]
                case (int)ProgEnum.PicLayoutType.居中裁剪:
                    // Each axis is treated on its own: where the element is at least as large the
                    // image is centred with a margin, and where it is smaller the middle of the
                    // image is cut out. E.g. element 128x32, image 200x20: the last branch takes
                    // source columns 36 to 163 at full height and draws them at y=6.
                    int xstart = 0; int ystart = 0;
                    //目标大于图片
                    if (pbe.Width >= srcbmp.Width && pbe.Height >= srcbmp.Height)
                    {
                        xstart = (pbe.Width - srcbmp.Width) / 2; ystart = (pbe.Height - srcbmp.Height) / 2;
                        tmpgrp.DrawImage(srcbmp, new Rectangle(xstart, ystart, srcbmp.Width, srcbmp.Height), new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                    }
                    //目标小于图片
                    else if (pbe.Width < srcbmp.Width && pbe.Height < srcbmp.Height)
                    {
                        xstart = (srcbmp.Width - pbe.Width) / 2; ystart = (srcbmp.Height - pbe.Height) / 2;
                        tmpgrp.DrawImage(srcbmp, new Rectangle(0, 0, pbe.Width, pbe.Height), new Rectangle(xstart, ystart, pbe.Width, pbe.Height), GraphicsUnit.Pixel);
                    }
                    //目标宽大于图片宽，高度小于图片高
                    else if (pbe.Width >= srcbmp.Width && pbe.Height < srcbmp.Height)
                    {
                        xstart = (pbe.Width - srcbmp.Width) / 2; ystart = (srcbmp.Height - pbe.Height) / 2;
                        tmpgrp.DrawImage(srcbmp, new Rectangle(xstart, 0, srcbmp.Width, pbe.Height), new Rectangle(0, ystart, srcbmp.Width, pbe.Height), GraphicsUnit.Pixel);
                    }
                    //目标宽小于图片宽，高度大于图片高
                    else if (pbe.Width < srcbmp.Width && pbe.Height >= srcbmp.Height)
                    {
                        xstart = (srcbmp.Width - pbe.Width) / 2; ystart = (pbe.Height - srcbmp.Height) / 2;
                        tmpgrp.DrawImage(srcbmp, new Rectangle(0, ystart, pbe.Width, srcbmp.Height), new Rectangle(xstart, 0, pbe.Width, srcbmp.Height), GraphicsUnit.Pixel);
                    }

                    break;
                //[拉长填充]
                case (int)ProgEnum.PicLayoutType.拉长填充:
                    // Maps the whole source onto the whole element, ignoring aspect ratio.
                    tmpgrp.DrawImage(srcbmp, new Rectangle(0, 0, pbe.Width, pbe.Height), new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                    break;
                //[等比填充]
                case (int)ProgEnum.PicLayoutType.等比填充:
                    // Scales by the smaller of the two ratios so the whole image fits, centring it
                    // on the other axis. E.g. element 128x32, image 64x64: rator=2 and rator1=0.5,
                    // so the image is drawn 32x32 at x=48; equal ratios take the else branch with
                    // the same result.
                    RectangleF newrect = new Rectangle();
                    float rator = 0; float rator1 = 0;
                    rator = pbe.Width / (float)srcbmp.Width; rator1 = pbe.Height / (float)srcbmp.Height;
                    if (rator > rator1)
                    {
                        newrect = new RectangleF((pbe.Width - srcbmp.Width * rator1) / 2, 0, srcbmp.Width * rator1, srcbmp.Height * rator1);
                    }
                    else
                    {
                        newrect = new RectangleF(0, (pbe.Height - srcbmp.Height * rator) / 2, srcbmp.Width * rator, srcbmp.Height * rator);
                    }
                    tmpgrp.DrawImage(srcbmp, newrect, new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                    break;
                default: break;
            }
            // The Graphics and the working copy are released; bmpsour is kept as the single
            // SourBitmap entry.
            tmpgrp.Dispose();
            srcbmp.Dispose();
            pbe.SourBitmap.Clear();
            pbe.SourBitmap.Add(bmpsour);
        }
        //获取动画播放帧
        private Bitmap GetSourceFrameBmp(BaseEntity.Animation ppara, int pnum)
        {
            // Returns a new bitmap for frame pnum of the source already opened in the shared
            // fields for itt.Type, so the caller must open that source first; Type values other
            // than 1 to 3 give null.
            Bitmap resultbmp = null;
            BaseEntity.Animation itt = ppara;
            MemoryStream mss = new MemoryStream();
            switch (itt.Type)
            {
                //GIF动画
                case 1:
                    // GIF: the frame is selected in the first frame dimension captured at open
                    // time, round-tripped through PNG in memory, and copied into a new Bitmap so
                    // the result no longer needs gifFrame or mss, which are released here.
                    _GifFile.SelectActiveFrame(_GifFrameDim, pnum);
                    _GifFile.Save(mss, ImageFormat.Png);
                    Image gifFrame = Image.FromStream(mss);
                    resultbmp = new Bitmap(gifFrame);
                    gifFrame.Dispose();
                    break;
                //SWF针动画
                case 2:
                    // SWF: each frame is rendered between Execute_Begin and Execute_End, written
                    // to swftoimg.jpg in the current working directory, loaded, and re-encoded to
                    // PNG in mss. Disposing tmpimg releases the file so the next frame can
                    // overwrite it.
                    _SwfFile.Execute_Begin();
                    _SwfFile.FrameIndex = pnum;
                    _SwfFile.Execute_GetImage();
                    _SwfFile.SaveToFile("swftoimg.jpg");
                    _SwfFile.Execute_End();
                    Image tmpimg = Image.FromFile("swftoimg.jpg");
                    tmpimg.Save(mss, ImageFormat.Png); tmpimg.Dispose();
                    Image swfFrame = Image.FromStream(mss);
                    resultbmp = new Bitmap(swfFrame);
                    swfFrame.Dispose();
                    break;
                //AVI动画
                case 3:
                    // AVI: the bitmap from GetFrame is returned directly.
                    resultbmp = _AviFile.GetFrame(pnum);
                    break;
                default: break;
            }
            mss.Close(); mss.Dispose();
            return resultbmp;
        }

        //创建动画图形
        private void BuildAnimation(BaseEntity pbe)
        {
            // Pre-renders every animation frame into one strip of Allnum element-sized rows, frame
            // i at y = i*Height, and stores the strip as SourBitmap[0]. Allnum of zero or less
            // leaves SourBitmap unchanged.
            if (pbe == null)
            {
                return;
            }
            BaseEntity.Animation nm = (BaseEntity.Animation)(pbe.Data);
            int numpag = nm.Allnum;
            if (numpag <= 0)
            {
                return;
            }
            Bitmap mybmp = new Bitmap(pbe.Width, pbe.Height * numpag);
            Graphics mygraph = Graphics.FromImage(mybmp);
            mygraph.Clear(Color.Black);
            //初始化播放源相关数据
            switch (nm.Type)
            {
                // Opens the source into the shared fields that GetSourceFrameBmp reads; the SWF
                // object is set to output JPG images, which GetSourceFrameBmp then loads from
                // disk.
                case 1: _GifFile = Image.FromFile(nm.FileName); _GifFrameDim = new FrameDimension(_GifFile.FrameDimensionsList[0]); break;
                case 2: _SwfFile = new SWFToImageObjectClass(); _SwfFile.InitLibrary("demo", "demo"); _SwfFile.InputSWFFileName = nm.FileName; _SwfFile.ImageOutputType = TImageOutputType.iotJPG; break;
                case 3: _AviFile = new AviFile(nm.FileName); break;
                default: break;
            }
            // Each frame gets its own black element-sized canvas and the same rotation and layout
            // rules as BuildPicture before it is copied into its row of the strip.
            for (int i = 0; i < numpag; i++)
            {
                Bitmap curbmp = new Bitmap(pbe.Width, pbe.Height);
                Graphics cuGraph = Graphics.FromImage(curbmp);
                cuGraph.Clear(Color.Black);
                Bitmap srcbmp = GetSourceFrameBmp(nm, i);
                //重新获取scrbmp
                //先进行旋转
                switch (nm.RotateAngle)
                {
                    //顺时针
                    case 1: srcbmp.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                    case 2: srcbmp.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                    case 3: srcbmp.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                    //镜像
                    case 4: srcbmp.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
                    case 5: srcbmp.RotateFlip(RotateFlipType.Rotate180FlipX); break;
                    default: break;
                }
                switch (nm.ImageLayout)
                {
                    //[直接显示]目标长宽小于源长宽部分裁剪，大于源长宽部分黑色
                    case (Int32)ProgEnum.PicLayoutType.原始:
                        cuGraph.DrawImage(srcbmp, new Rectangle(0, 0, pbe.Width, pbe.Height), new Rectangle(nm.StartPoint, new Size(pbe.Width, pbe.Height)), GraphicsUnit.Pixel);
                        break;
                    //[矩形平铺]
                    case (Int32)ProgEnum.PicLayoutType.矩形平铺:
                        using (TextureBrush backbrush = new TextureBrush(srcbmp))
                        {
                            backbrush.WrapMode = WrapMode.Tile;
                            cuGraph.FillRectangle(backbrush, new Rectangle(0, 0, pbe.Width - 1, pbe.Height - 1));
                        }
                        break;
                    //[居中剪裁]
                    case (int)ProgEnum.PicLayoutType.居中裁剪:
                        int xstart = 0; int ystart = 0;
                        //目标大于图片
                        if (pbe.Width >= srcbmp.Width && pbe.Height >= srcbmp.Height)
                        {
                            xstart = (pbe.Width - srcbmp.Width) / 2; ystart = (pbe.Height - srcbmp.Height) / 2;
                            cuGraph.DrawImage(srcbmp, new Rectangle(xstart, ystart, srcbmp.Width, srcbmp.Height), new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                        }
                        //目标小于图片
                        else if (pbe.Width < srcbmp.Width && pbe.Height < srcbmp.Height)
                        {
                            xstart = (srcbmp.Width - pbe.Width) / 2; ystart = (srcbmp.Height - pbe.Height) / 2;
                            cuGraph.DrawImage(srcbmp, new Rectangle(0, 0, pbe.Width, pbe.Height), new Rectangle(xstart, ystart, pbe.Width, pbe.Height), GraphicsUnit.Pixel);
                        }
                        //目标宽大于图片宽，高度小于图片高
                        else if (pbe.Width >= srcbmp.Width && pbe.Height < srcbmp.Height)
                        {
                            xstart = (pbe.Width - srcbmp.Width) / 2; ystart = (srcbmp.Height - pbe.Height) / 2;
                            cuGraph.DrawImage(srcbmp, new Rectangle(xstart, 0, srcbmp.Width, pbe.Height), new Rectangle(0, ystart, srcbmp.Width, pbe.Height), GraphicsUnit.Pixel);
                        }
                        //目标宽小于图片宽，高度大于图片高
                        else if (pbe.Width < srcbmp.Width && pbe.Height >= srcbmp.Height)
                        {
                            xstart = (srcbmp.Width - pbe.Width) / 2; ystart = (pbe.Height - srcbmp.Height) / 2;
                            cuGraph.DrawImage(srcbmp, new Rectangle(0, ystart, pbe.Width, srcbmp.Height), new Rectangle(xstart, 0, pbe.Width, srcbmp.Height), GraphicsUnit.Pixel);
                        }

                        break;
                    //[拉长填充]
                    case (int)ProgEnum.PicLayoutType.拉长填充:
                        cuGraph.DrawImage(srcbmp, new Rectangle(0, 0, pbe.Width, pbe.Height), new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                        break;
                    //[等比填充]
                    case (int)ProgEnum.PicLayoutType.等比填充:
                        RectangleF newrect = new Rectangle();
                        float rator = 0; float rator1 = 0;
                        rator = pbe.Width / (float)srcbmp.Width; rator1 = pbe.Height / (float)srcbmp.Height;
                        if (rator > rator1)
                        {
                            newrect = new RectangleF((pbe.Width - srcbmp.Width * rator1) / 2, 0, srcbmp.Width * rator1, srcbmp.Height * rator1);
                        }
                        else
                        {
                            newrect = new RectangleF(0, (pbe.Height - srcbmp.Height * rator) / 2, srcbmp.Width * rator, srcbmp.Height * rator);
                        }
                        cuGraph.DrawImage(srcbmp, newrect, new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                        break;
                    default: break;
                }
                cuGraph.Dispose();
                mygraph.DrawImage(curbmp, new Point(0, i * pbe.Height));
            }
            //清理格式工厂创建的一些东东
            if (_GifFrameDim != null)
            {
                // After the last frame the opened source is let go: the GIF image and the AVI are
                // disposed, and the frame dimension and SWF references are dropped.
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
            mygraph.Dispose();
            pbe.SourBitmap.Clear();
            pbe.SourBitmap.Add(mybmp);


        }

        //创建数字时钟图形
        private void BuildDigital(BaseEntity pbe)
        {
            if (pbe == null)
            {
                return;
            }
            // Destbmp is cleared and refilled with the date, week and time images in that order,
            // so a rebuild does not append duplicates; SourBitmap then gets the image from
            // GetdiaitallBitmap, all at the element size.
            BaseEntity.Diaitall dig = (BaseEntity.Diaitall)(pbe.Data);
            dig.Destbmp.Clear();
            dig.Destbmp.Add(dig.GetDateNumBitmap(pbe.Width, pbe.Height));
            dig.Destbmp.Add(dig.GetWeekNumBitmap(pbe.Width, pbe.Height));
            dig.Destbmp.Add(dig.GetTimeNumBitmap(pbe.Width, pbe.Height));
            pbe.SourBitmap.Clear();
            pbe.SourBitmap.Add(dig.GetdiaitallBitmap(pbe.Width, pbe.Height));

        }

        //创建模拟时钟图形
        private void BuildClock(BaseEntity pbe)
        {
            if (pbe == null)
            {
                return;
            }
            // Destbmp is cleared and refilled with the results of GetNumBitmap, GetWeekBitmap and
            // the three hand bitmaps for hour, minute and second, in that order, the hands sized
            // to the element; SourBitmap receives the GetHflag image.
            BaseEntity.Clock cl = (BaseEntity.Clock)(pbe.Data);
            cl.Destbmp.Clear();
            cl.Destbmp.Add(cl.GetNumBitmap());
            cl.Destbmp.Add(cl.GetWeekBitmap());
            cl.Destbmp.Add(cl.GetHPinBitmap(pbe.Width, pbe.Height));
            cl.Destbmp.Add(cl.GetMPinBitmap(pbe.Width, pbe.Height));
            cl.Destbmp.Add(cl.GetSPinBitmap(pbe.Width, pbe.Height));
            pbe.SourBitmap.Clear();
            pbe.SourBitmap.Add(cl.GetHflag(pbe.Width, pbe.Height));

        }

        //创建计时器
        private void BuildTimer(BaseEntity pbe)
        {
            // pbe is dereferenced directly, so a null entity throws NullReferenceException; the
            // timer's GetTextBitmap image becomes the single source.
            BaseEntity.Timer dig = (BaseEntity.Timer)pbe.Data;
            pbe.SourBitmap.Clear();
            pbe.SourBitmap.Add(dig.GetTextBitmap(pbe.Width, pbe.Height));
        }

        //创建文本特效当前帧
        private Bitmap TextFrameBitmap(BaseEntity pden, int pcurtime)
        {
            // This 1x1 bitmap is what comes back for an effect value outside 1 to 18; it is not
            // null, so GetFrameBitmap still draws it at the element's position.
            Bitmap resultbmp = new Bitmap(1, 1);
            // SourBitmap must already hold an entry, so BuildData has to have run for the element;
            // a null entry from empty text yields a black element-sized frame.
            if (pden.SourBitmap[0] == null)
            {

                resultbmp = new Bitmap(pden.Width, pden.Height);
                Graphics graph = Graphics.FromImage(resultbmp);
                graph.Clear(Color.Black);
                graph.Dispose();
                return resultbmp;
            }
            // Values 1 to 18 map one to one onto EffFunction0x01 to EffFunction0x12, the hex of
            // the value. Each gets the cached source, the element size, the effect speed and stop
            // setting and the current time, and returns the frame for that time.
            switch (pden.Eff.s_value)
            {
                case 1:
                    resultbmp = _cureffc.EffFunction0x01(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 2:
                    resultbmp = _cureffc.EffFunction0x02(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 3:
                    resultbmp = _cureffc.EffFunction0x03(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 4:
                    resultbmp = _cureffc.EffFunction0x04(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 5:
                    resultbmp = _cureffc.EffFunction0x05(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 6:
                    resultbmp = _cureffc.EffFunction0x06(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 7:
                    resultbmp = _cureffc.EffFunction0x07(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 8:
                    resultbmp = _cureffc.EffFunction0x08(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 9:
                    resultbmp = _cureffc.EffFunction0x09(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 10:
                    resultbmp = _cureffc.EffFunction0x0A(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 11:
                    resultbmp = _cureffc.EffFunction0x0B(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 12:
                    resultbmp = _cureffc.EffFunction0x0C(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 13:
                    resultbmp = _cureffc.EffFunction0x0D(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 14:
                    resultbmp = _cureffc.EffFunction0x0E(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 15:
                    resultbmp = _cureffc.EffFunction0x0F(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 16:
                    resultbmp = _cureffc.EffFunction0x10(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 17:
                    resultbmp = _cureffc.EffFunction0x11(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                case 18:
                    resultbmp = _cureffc.EffFunction0x12(pden.SourBitmap[0], new Size(pden.Width, pden.Height), pden.Eff.s_speed, pden.Eff.s_stop, pcurtime);
                    break;
                default: break;

            }
            return resultbmp;
        }

        //创建动画当前帧
        private Bitmap AnimationFrameBitmap(BaseEntity pden, int pcurtime)
        {
            //动画播放数据
            BaseEntity.Animation itt = (BaseEntity.Animation)(pden.Data);
            // With no frames, null is returned and GetFrameBitmap skips the element.
            if (itt.Allnum <= 0)
            {
                return null;
            }
            //初始化播放源相关数据
            switch (itt.Type)
            {
                // The source file is opened on every call and released before returning, so each
                // preview frame reads it again.
                case 1: _GifFile = Image.FromFile(itt.FileName); _GifFrameDim = new FrameDimension(_GifFile.FrameDimensionsList[0]); break;
                case 2: _SwfFile = new SWFToImageObjectClass(); _SwfFile.InitLibrary("demo", "demo"); _SwfFile.InputSWFFileName = itt.FileName; _SwfFile.ImageOutputType = TImageOutputType.iotJPG; break;
                case 3: _AviFile = new AviFile(itt.FileName); break;
                default: break;
            }
            // allnum is the cycle length, each StopTime entry times 10. curnum becomes the first
            // frame whose cumulative end lies after pcurtime modulo the cycle. E.g. StopTime 5,
            // 10, 5 gives a cycle of 200; at time 330 the position is 130, the ends are 50 and
            // 150, so frame 1 is shown.
            int curnum = 0; int curtal = 0; int allnum = 0;
            // An empty or all-zero StopTime leaves allnum at zero and the modulo then throws
            // DivideByZeroException. The StopTime index is used as the source frame index, so
            // entry i times frame i.
            int stopcount = pden.StopTime.Count;
            for (int i = 0; i < stopcount; i++)
            {
                allnum += pden.StopTime[i] * 10;
            }
            for (int i = 0; i < stopcount; i++)
            {
                curtal += pden.StopTime[i] * 10;
                if (curtal - pcurtime % allnum > 0)
                {
                    curnum = i;
                    break;
                }
            }
            // Rotation and layout below repeat BuildPicture's rules for the single chosen frame.
            Bitmap curbmp = new Bitmap(pden.Width, pden.Height);
            Graphics cuGraph = Graphics.FromImage(curbmp);
            cuGraph.Clear(Color.Black);
            Bitmap srcbmp = GetSourceFrameBmp(itt, curnum);

            //重新获取scrbmp
            //先进行旋转
            switch (itt.RotateAngle)
            {
                //顺时针
                case 1: srcbmp.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                case 2: srcbmp.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 3: srcbmp.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
                //镜像
                case 4: srcbmp.RotateFlip(RotateFlipType.RotateNoneFlipX); break;
                case 5: srcbmp.RotateFlip(RotateFlipType.Rotate180FlipX); break;
                default: break;
            }
            switch (itt.ImageLayout)
            {
                //[直接显示]目标长宽小于源长宽部分裁剪，大于源长宽部分黑色
                case (Int32)ProgEnum.PicLayoutType.原始:
                    cuGraph.DrawImage(srcbmp, new Rectangle(0, 0, pden.Width, pden.Height), new Rectangle(itt.StartPoint, new Size(pden.Width, pden.Height)), GraphicsUnit.Pixel);
                    break;
                //[矩形平铺]
                case (Int32)ProgEnum.PicLayoutType.矩形平铺:
                    using (TextureBrush backbrush = new TextureBrush(srcbmp))
                    {
                        backbrush.WrapMode = WrapMode.Tile;
                        cuGraph.FillRectangle(backbrush, new Rectangle(0, 0, pden.Width - 1, pden.Height - 1));
                    }
                    break;
                //[居中剪裁]
                case (int)ProgEnum.PicLayoutType.居中裁剪:
                    int xstart = 0; int ystart = 0;
                    //目标大于图片
                    if (pden.Width >= srcbmp.Width && pden.Height >= srcbmp.Height)
                    {
                        xstart = (pden.Width - srcbmp.Width) / 2; ystart = (pden.Height - srcbmp.Height) / 2;
                        cuGraph.DrawImage(srcbmp, new Rectangle(xstart, ystart, srcbmp.Width, srcbmp.Height), new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                    }
                    //目标小于图片
                    else if (pden.Width < srcbmp.Width && pden.Height < srcbmp.Height)
                    {
                        xstart = (srcbmp.Width - pden.Width) / 2; ystart = (srcbmp.Height - pden.Height) / 2;
                        cuGraph.DrawImage(srcbmp, new Rectangle(0, 0, pden.Width, pden.Height), new Rectangle(xstart, ystart, pden.Width, pden.Height), GraphicsUnit.Pixel);
                    }
                    //目标宽大于图片宽，高度小于图片高
                    else if (pden.Width >= srcbmp.Width && pden.Height < srcbmp.Height)
                    {
                        xstart = (pden.Width - srcbmp.Width) / 2; ystart = (srcbmp.Height - pden.Height) / 2;
                        cuGraph.DrawImage(srcbmp, new Rectangle(xstart, 0, srcbmp.Width, pden.Height), new Rectangle(0, ystart, srcbmp.Width, pden.Height), GraphicsUnit.Pixel);
                    }
                    //目标宽小于图片宽，高度大于图片高
                    else if (pden.Width < srcbmp.Width && pden.Height >= srcbmp.Height)
                    {
                        xstart = (srcbmp.Width - pden.Width) / 2; ystart = (pden.Height - srcbmp.Height) / 2;
                        cuGraph.DrawImage(srcbmp, new Rectangle(0, ystart, pden.Width, srcbmp.Height), new Rectangle(xstart, 0, pden.Width, srcbmp.Height), GraphicsUnit.Pixel);
                    }

                    break;
                //[拉长填充]
                case (int)ProgEnum.PicLayoutType.拉长填充:
                    cuGraph.DrawImage(srcbmp, new Rectangle(0, 0, pden.Width, pden.Height), new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                    break;
                //[等比填充]
                case (int)ProgEnum.PicLayoutType.等比填充:
                    RectangleF newrect = new Rectangle();
                    float rator = 0; float rator1 = 0;
                    rator = pden.Width / (float)srcbmp.Width; rator1 = pden.Height / (float)srcbmp.Height;
                    if (rator > rator1)
                    {
                        newrect = new RectangleF((pden.Width - srcbmp.Width * rator1) / 2, 0, srcbmp.Width * rator1, srcbmp.Height * rator1);
                    }
                    else
                    {
                        newrect = new RectangleF(0, (pden.Height - srcbmp.Height * rator) / 2, srcbmp.Width * rator, srcbmp.Height * rator);
                    }
                    cuGraph.DrawImage(srcbmp, newrect, new Rectangle(0, 0, srcbmp.Width, srcbmp.Height), GraphicsUnit.Pixel);
                    break;
                default: break;
            }
            cuGraph.Dispose();
            // The source frame is disposed here; curbmp goes to the caller, and GetFrameBitmap
            // disposes it after drawing.
            srcbmp.Dispose();
            //清理格式工厂创建的一些东东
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
            return curbmp;
        }

        //创建数字时钟当前帧
        private Bitmap DigiFrameBitmap(BaseEntity pden, int pcurtime)
        {
            // The frame comes from GetdiaitallBitmap on the entity's data at the element size.
            BaseEntity.Diaitall dte = (BaseEntity.Diaitall)(pden.Data);
            return dte.GetdiaitallBitmap(pden.Width, pden.Height);
        }
        private Bitmap ClockFrameBitmap(BaseEntity pden, int pcurtime)
        {
            // The frame comes from GetClockBitmap on the clock data at the element size.
            BaseEntity.Clock dte = (BaseEntity.Clock)(pden.Data);
            return dte.GetClockBitmap(pden.Width, pden.Height);
        }
        private Bitmap TimerFrameBitmap(BaseEntity pden, int pcurtime)
        {
            // The frame comes from GetTimerBitmap on the timer data at the element size.
            BaseEntity.Timer dte = (BaseEntity.Timer)(pden.Data);
            return dte.GetTimerBitmap(pden.Width, pden.Height);
        }
        private Bitmap BackFrameBitmap(BaseEntity pden, int pcurtime)
        {
            // Returns the element-sized background frame for pcurtime, cut from the strip
            // BuildBackground made; with no BackImage the frame stays plain black.
            Bitmap curbmp = new Bitmap(pden.Width, pden.Height);
            Graphics cuGraph = Graphics.FromImage(curbmp);
            cuGraph.Clear(Color.Black);
            int curnum = 0; int curtal = 0; int allnum = 0;
            // allnum here is the frame count and stoptime the cycle length, stops times 10. E.g.
            // BackStop 100, 50 gives a cycle of 1500; at time 2700 the position is 1200, at or
            // past the start of frame 1 (1000), so frame 1 is drawn.
            allnum = pden.BackStop.Count;
            int stoptime = 0;
            // An empty BackStop skips both loops, so no modulo is taken and frame 0 is used;
            // entries that are all zero make stoptime zero and the modulo throws
            // DivideByZeroException.
            for (int i = 0; i < allnum; i++)
            {
                stoptime += pden.BackStop[i] * 10;
            }


            for (int i = 0; i < allnum; i++)
            {
                // curtal is the start of stop i: frame i shows from there for its own stop.
                if (((pcurtime) % (stoptime)) >= curtal)
                {
                    curnum = i;
                }
                curtal += pden.BackStop[i] * 10;
            }
            if (pden.BackImage != null)
            {
                // Row curnum*Height of the strip is copied 1:1 into the frame.
                cuGraph.DrawImage(pden.BackImage, new Rectangle(0, 0, pden.Width, pden.Height), new Rectangle(0, curnum * pden.Height, pden.Width, pden.Height), GraphicsUnit.Pixel);
            }
            cuGraph.Dispose();
            return curbmp;
        }

        //创建Bitmap
        public void BuildData()
        {
            // Without a program nothing is built.
            if (_curprog == null)
            {
                return;
            }
            // The loop bound is ConstPara.SubProgram.ElemNum; null results from GetElem are
            // skipped.
            int numele = ConstPara.SubProgram.ElemNum;
            for (int i = 0; i < numele; i++)
            {
                BaseEntity itt = _curprog.GetElem(i);
                if (itt != null)
                {
                    // Stext, Dtext, type 3 and Pict get a source bitmap and then a background
                    // strip; type 3 shares the Dtext path. Data, Time and Tmer get images from
                    // BuildDigital, BuildClock and BuildTimer. Play, Ctrl, Dtim and all other
                    // types, the animation types 5, 6 and 12 included, are left alone here;
                    // animation frames are made on demand by AnimationFrameBitmap.
                    switch (itt.EntityType)
                    {
                        case (int)(BaseProgram.SubUnit.Play): break;
                        case (int)(BaseProgram.SubUnit.Ctrl): break;
                        case (int)(BaseProgram.SubUnit.Dtim): break;
                        case (int)(BaseProgram.SubUnit.Stext): BuildSText(itt); BuildBackground(itt); break;
                        case 3:
                        case (int)(BaseProgram.SubUnit.Dtext): BuildMText(itt); BuildBackground(itt); break;
                        case (int)(BaseProgram.SubUnit.Pict): BuildPicture(itt); BuildBackground(itt); break;
                        case (int)(BaseProgram.SubUnit.Data): BuildDigital(itt); break;
                        case (int)(BaseProgram.SubUnit.Time): BuildClock(itt); break;
                        case (int)(BaseProgram.SubUnit.Tmer): BuildTimer(itt); break;
                        default: break;
                    }
                }
            }
        }
        //绘制当前帧图片
        public Bitmap GetFrameBitmap(int pcurtime)
        {
            // The frame starts black at the screen size given to the constructor. Elements are
            // drawn in index order, so later ones cover earlier ones where they overlap, and the
            // caller owns the returned bitmap.
            Bitmap curbmp = new Bitmap(_scrwidth, _scrheight);
            Graphics hg = Graphics.FromImage(curbmp);
            hg.Clear(Color.Black);
            int numele = _curprog.ElemNum;
            for (int i = 0; i < numele; i++)
            {
                BaseEntity pdent = _curprog.GetElem(i);
                if (pdent != null)
                {
                    Bitmap resultbmp = null; Bitmap curbackbmp = null;
                    switch (pdent.EntityType)
                    {
                        case (int)(BaseProgram.SubUnit.Play): break;
                        case (int)(BaseProgram.SubUnit.Ctrl): break;
                        case (int)(BaseProgram.SubUnit.Dtim): break;
                        //文本显示，且包含一次特效或多次特效
                        case 0:
                        case (int)(BaseProgram.SubUnit.Stext):
                        case (int)(BaseProgram.SubUnit.Dtext):
                        case 3:
                        case (int)(BaseProgram.SubUnit.Pict):
                            // Text and picture types, 0 and 3 included, go through the effect path
                            // over SourBitmap[0]. A background frame is made only when an effect
                            // file exists or the background colour is not black, the same two
                            // tests BuildBackground applies.
                            resultbmp = TextFrameBitmap(pdent, pcurtime); 
                            if (ExistsEff(pdent.Back.s_name) || pdent.BackGroundColor != System.Drawing.Color.Black)
                            {
                                curbackbmp = BackFrameBitmap(pdent, pcurtime); 
                            }
                            break;
                        case 5:
                        case 6:
                        // Types 5, 6 and 12 pick the animation frame for pcurtime from the
                        // element's StopTime list.
                        case 12: resultbmp = AnimationFrameBitmap(pdent, pcurtime); break;
                        case (int)(BaseProgram.SubUnit.Data): resultbmp = DigiFrameBitmap(pdent, pcurtime); break;
                        case (int)(BaseProgram.SubUnit.Time): resultbmp = ClockFrameBitmap(pdent, pcurtime); break;
                        case (int)(BaseProgram.SubUnit.Tmer): resultbmp = TimerFrameBitmap(pdent, pcurtime); break;
                        default: break;
                    }
                    // A null frame, from an animation with no frames, skips the element,
                    // background included.
                    if (resultbmp == null)
                    {
                        continue;
                    }
                    //加上透明的
                    if (pdent.AdditionEff == BaseEntity.ADDITIONEFF.TRANSPARENT)
                    {
                        // Pure black pixels of the content become transparent, so the background
                        // frame or earlier elements show through; the background frame itself is
                        // not treated this way.
                        resultbmp.MakeTransparent(Color.Black);
                    }
                    //按照原程序，对文字叠加背量图片
                    if (curbackbmp != null)
                    {
                        // The background goes down first at the element's X and Y, then the
                        // content over it; each is disposed right after it is drawn.
                        hg.DrawImage(curbackbmp, new Point(pdent.X, pdent.Y));
                        curbackbmp.Dispose();
                    }
                    hg.DrawImage(resultbmp, new Point(pdent.X, pdent.Y));
                    resultbmp.Dispose();
                }
            }
            hg.Dispose();
            return curbmp;
        }


    }
}
