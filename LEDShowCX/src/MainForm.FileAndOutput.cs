/*
 * Builds the bitmaps that output needs from the project's programs, and handles the File menu's
 * new, open and save commands. MakeOutData walks every program of ConstPara.CurScreen and each of
 * its elements. It renders each text, picture, animation, Diaitall, clock and timer area into the
 * element's own lists, SourBitmap and Destbmp, and builds a background strip with stop times in
 * BackImage and BackStop for text areas. GetSourceFrameBmp supplies single animation frames to it.
 * Results are stored on the elements rather than returned, so MakeOutData must run before anything
 * reads those lists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.IO.Ports;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using PelvoMex;
using LEDShowCX.UserClass;
using LEDShowCX.UserForms;
using EidtTextLibrary;
using System.Runtime.InteropServices;
using System.Management;

namespace LEDShowCX
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// 用户浮动窗口
        /// </summary>
        private DisplayForm UserDisplayForm = new DisplayForm();

        /// <summary>
        /// 保存子窗口弹出的位置
        /// </summary>
        private Point UserLocation = new Point(0, 0);

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainForm()
        {
            // 初始化组件
            InitializeComponent();

            // 初始化变量
            InitUseVar();

            // 加载事件
            LoadFormEvent();

            // 初始化并加载工程文件
            LoadProjFile();
        }

        #region 特技背景

        /// <summary>
        /// 读取特技背景
        /// </summary>
        /// <param name="be"></param>
        private void GetBackEff(BaseEntity be)
        {
            // istj stays true only when an effect file named for this exact area size exists; with
            // the shared fallback file it turns false and the frames are scaled instead.
            bool istj = true;

            // The file name joins the effect name with the area size, e.g. an effect "Wave" on a
            // 128 x 32 area gives AppBackDIR + "Wave_128_32.hwtj".
            string path = ConstPara.AppBackDIR + be.Back.s_name + "_" + be.Width.ToString() + "_" + be.Height.ToString() + ".hwtj";
            // The fallback path is not checked, so when it is missing too the FileStream
            // constructor throws FileNotFoundException.
            if (!File.Exists(path))
            {
                path = ConstPara.AppBackDIR + be.Back.s_name + "_256_64.hwtj";
                istj = false;
            }
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            // The file begins with a 128-byte header that is skipped here.
            br.ReadBytes(128);
            // These two 16-bit fields are the frame width and height that MakeOutData reads; this
            // method skips them and assumes 256 x 64 for the fallback file.
            br.ReadBytes(2);
            br.ReadBytes(2);
            // Frame count, low byte first: bytes 3 and 0 give 3 frames.
            int StopFrameNum = br.ReadByte();
            StopFrameNum = StopFrameNum + br.ReadByte() * 256;
            for (int i = 0; i < StopFrameNum; i++)
            {
                ushort us;
                // Each stop time is 16 bits, low byte first, then integer-divided by 10: bytes 237
                // and 3 give 237 + 768 = 1005, stored as 100.
                us = br.ReadByte();
                us += (ushort)(br.ReadByte() * 256);
                us = (ushort)(us / 10);
                // Stop times are appended to be.BackStop without clearing it, so entries left from
                // an earlier call stay ahead of the new ones unless the caller clears the list
                // first.
                be.BackStop.Add(us);
            }
            // A 4-byte little-endian value follows the stop-time table.
            int Offset = br.ReadByte();
            Offset = Offset + br.ReadByte() * 256;
            Offset = Offset + br.ReadByte() * 256 * 256 ;
            Offset = Offset + br.ReadByte() * 256 * 256 * 256;
            // The value is subtracted from the file length to get how many bytes to read as image
            // data: a 20000-byte file with value 4000 asks for 16000 bytes. BinaryReader.ReadBytes
            // returns fewer bytes if fewer remain.
            Offset = (int)(fs.Length - Offset);
            // The image data starts right after the table; with 3 frames that is byte 128 + 6 +
            // 3*2 + 4 = 144.
            MemoryStream ms = new MemoryStream(br.ReadBytes(Offset));
            // The strip stacks one area-sized frame per stop time: a 128 x 32 area with 3 frames
            // gives a 128 x 96 bitmap.
            Bitmap bmp = new Bitmap(be.Width, be.Height * StopFrameNum);
            Graphics g = Graphics.FromImage(bmp);
            // Cleared to black so anything the source image does not cover shows as black.
            g.Clear(Color.Black);
            if (!istj)
            {
                // With the fallback file, its 256-wide source region of 64 rows per frame is
                // stretched onto the whole strip. A size-matched file is drawn unscaled at its
                // natural size.
                g.DrawImage(Image.FromStream(ms), new Rectangle(0, 0, bmp.Width, bmp.Height), new Rectangle(0, 0, 256 , 64 * StopFrameNum), GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(Image.FromStream(ms), new Point(0,0));
            }
            g.Dispose();
            // The bitmap is handed to the entity as its background; only the drawing objects and
            // streams are disposed here.
            be.BackImage = bmp;
            br.Dispose();
            ms.Dispose();
            fs.Dispose();
        }

        #endregion 特技背景

        /// <summary>
        /// 选择框中的各种操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileNewmni_Click(object sender, EventArgs e)
        {
            // The dialog title is looked up in the language file, which is closed right after that
            // single read.
            string w_str = string.Empty;
            CustomCultureInfo w_class = new CustomCultureInfo(ConstPara.AppLanguageFile);
            w_str = w_class.GetElemName("//Language/Disarray/Dialog/Dialog1/Title");
            w_class.Close();
            // A save dialog lets the user type the name of a project file that does not exist yet;
            // cancelling leaves the current project untouched.
            SaveFileDialog w_dialog = new SaveFileDialog();
            w_dialog.Title = w_str;
            w_dialog.Filter = "Project File|*.ufpj";
            if (w_dialog.ShowDialog(this) == DialogResult.OK)
            {
                // New and open both end in InitProj with the chosen path, so they differ only in
                // the dialog and its title key.
                InitProj(w_dialog.FileName);
            }
        }

        /// <summary>
        /// Same flow as the new-project handler, but with an open dialog, so only an existing .ufpj
        /// file can be picked.
        /// </summary>
        private void FileOpenmni_Click(object sender, EventArgs e)
        {
            string w_str = string.Empty;
            CustomCultureInfo w_class = new CustomCultureInfo(ConstPara.AppLanguageFile);
            w_str = w_class.GetElemName("//Language/Disarray/Dialog/Dialog2/Title");
            w_class.Close();
            OpenFileDialog w_dialog = new OpenFileDialog();
            w_dialog.Title = w_str;
            w_dialog.Filter = "Project File|*.ufpj";
            if (w_dialog.ShowDialog(this) == DialogResult.OK)
            {
                InitProj(w_dialog.FileName);
            }
        }

        private void FileSavemni_Click(object sender, EventArgs e)
        {
            // Saves to the path held in ConstPara.AppProjFile at that moment; no dialog is shown.
            ConstPara.CurProject.SaveFile(ConstPara.AppProjFile);
        }

        #region 取星期几

        /// <summary>
        /// 二增加中文形式的星期几
        /// </summary>
        /// <param name="pweek"></param>
        /// <param name="pch"></param>
        /// <returns></returns>
        private string GetWeekStr(DayOfWeek pweek, bool pch)
        {
            // Stays empty when pweek is outside the seven named days, e.g. (DayOfWeek)7.
            string w_str = "";
            // pch selects the form: Wednesday gives "三" when pch is true and "Wed" when it is
            // false.
            switch (pweek)
            {
                case DayOfWeek.Monday:
                    if (pch)
                    {
                        w_str = "一";
                    }
                    else
                    {
                        w_str = "Mon";
                    }
                    break;
                case DayOfWeek.Tuesday:
                    if (pch)
                    {
                        w_str = "二";
                    }
                    else
                    {
                        w_str = "Tue";
                    }
                    break;
                case DayOfWeek.Wednesday:
                    if (pch)
                    {
                        w_str = "三";
                    }
                    else
                    {
                        w_str = "Wed";
                    }
                    break;
                case DayOfWeek.Thursday:
                    if (pch)
                    {
                        w_str = "四";
                    }
                    else
                    {
                        w_str = "Thu";
                    }
                    break;
                case DayOfWeek.Friday:
                    if (pch)
                    {
                        w_str = "五";
                    }
                    else
                    {
                        w_str = "Fri";
                    }
                    break;
                case DayOfWeek.Saturday:
                    if (pch)
                    {
                        w_str = "六";
                    }
                    else
                    {
                        w_str = "Sat";
                    }
                    break;
                case DayOfWeek.Sunday:
                    if (pch)
                    {
                        w_str = "日";
                    }
                    else
                    {
                        w_str = "Sun";
                    }
                    break;
            }
            return w_str;
        }

        #endregion 取星期几

        #region 读取动画中的某帧

        /// <summary>
        /// 读取动画中的某帧
        /// </summary>
        /// <param name="ppara"></param>
        /// <param name="pnum"></param>
        /// <returns></returns>
        private Bitmap GetSourceFrameBmp(BaseEntity.Animation ppara, int pnum)
        {
            // Stays null when Type is not 1, 2 or 3, so callers get null for any other animation
            // type.
            Bitmap w_result = null;
            BaseEntity.Animation w_para = ppara;
            // Memory stream shared by the GIF and Flash branches for a PNG round-trip; it is
            // closed at the end for every type.
            MemoryStream ms = new MemoryStream();
            switch (w_para.Type)
            {
                case 1://显示GIF动画:
                    Image mmage = Image.FromFile(w_para.FileName);
                    // Frames are counted in the image's first frame dimension, and pnum selects
                    // the frame within it.
                    System.Drawing.Imaging.FrameDimension objDimension = new System.Drawing.Imaging.FrameDimension(mmage.FrameDimensionsList[0]);
                    mmage.SelectActiveFrame(objDimension, pnum);
                    // The selected frame is re-encoded as PNG in memory, so only that frame is
                    // kept once the file is released.
                    mmage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    // The file and the decoded frame are released, so the GIF is not left locked.
                    mmage.Dispose();
                    Image gifFrame = System.Drawing.Image.FromStream(ms);
                    // Copying into a new Bitmap frees the result from ms. A GDI+ image loaded from
                    // a stream needs that stream open, and ms is closed before returning.
                    w_result = new Bitmap(gifFrame);
                    gifFrame.Dispose();
                    break;
                case 2://显示FLASH动画
                    // The Flash frame is produced by an external converter object in a fixed
                    // sequence: init, set input and output type, begin, set frame index, get
                    // image, save, end.
                    SWFToImage.SWFToImageObjectClass w_object = new SWFToImage.SWFToImageObjectClass();
                    w_object.InitLibrary("demo", "demo");
                    w_object.InputSWFFileName = w_para.FileName;
                    w_object.ImageOutputType = (SWFToImage.TImageOutputType)1;
                    w_object.Execute_Begin();
                    w_object.FrameIndex = pnum;
                    w_object.Execute_GetImage();
                    // The frame goes to the relative file "swftoimg.jpg" in the current working
                    // directory, which is overwritten on every call.
                    w_object.SaveToFile("swftoimg.jpg");
                    w_object.Execute_End();
                    // The temporary JPEG is loaded, re-encoded into ms and disposed, so the file
                    // is not held open for the next call.
                    Image img = Image.FromFile("swftoimg.jpg");
                    img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    img.Dispose();
                    Image swfFrame = System.Drawing.Image.FromStream(ms);
                    w_result = new Bitmap(swfFrame);
                    swfFrame.Dispose();
                    break;
                case 3://显示视频动画
                    // A video file is opened for each requested frame. GetFrame's bitmap is
                    // returned directly, and the reader is disposed in finally even if GetFrame
                    // throws.
                    AviFile w_avi = new AviFile(w_para.FileName);
                    try
                    {
                        w_result = w_avi.GetFrame(pnum);
                    }
                    finally
                    {
                        if (w_avi != null) ((IDisposable)w_avi).Dispose();
                    }
                    break;
            }
            // Reached for every type; the branches above have already copied what they need out of
            // ms.
            ms.Close();
            ms.Dispose();
            return w_result;
        }

        #endregion 读取动画中的某帧

        #region 生成下载数据

        /// <summary>
        /// 生成Bitmap资料
        /// </summary>
        /// <returns></returns>
        private bool MakeOutData()
        {
            //建立返回值
            bool w_result = false;
            //是否错误
            bool w_iserr = false;
            //检查节目是否为空
            bool w_noempty = false;
            //提示标题和内容
            string w_title = string.Empty;
            string w_tip = string.Empty;
            //载入语言包
            CustomCultureInfo w_class = new CustomCultureInfo(ConstPara.AppLanguageFile);
            //获得节目数
            int w_pronum = ConstPara.CurScreen.Pronum;
            //检查节目是否为0
            if (w_pronum <= 0)
            {
                // With no programs at all the method shows the warning and returns false.
                w_iserr = true;
            }
            // A program without elements raises the error flag only until the first program with
            // elements is met, which clears it. So [empty, filled] and [filled, empty] both pass.
            // Null programs are skipped and change nothing, so when every program is null the
            // method returns true.
            for (int i = 0; i < w_pronum; i++)
            {
                BaseProgram w_prog = ConstPara.CurScreen.GetProg(i);
                if (w_prog == null)
                {
                    continue;
                }
                int w_elemnum = w_prog.ElemNum;
                //检查节目是否为空
                if (w_elemnum <= 0)
                {
                    if (!w_noempty)
                    {
                        w_iserr = true;
                    }
                    continue;
                }
                w_noempty = true;
                // Clears an error raised by empty programs earlier in the list.
                w_iserr = false;
                for (int j = 0; j < w_elemnum; j++)
                {
                    // Null elements are skipped and get no bitmaps.
                    BaseEntity w_elem = w_prog.GetElem(j);
                    if (w_elem == null)
                    {
                        continue;
                    }
                    // Each case overwrites the element's own lists; nothing rendered here is
                    // returned.
                    switch (w_elem.EntityType)
                    {
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.SinText://组装单行文本区域
                            // SourBitmap ends up holding exactly one bitmap, the rendered
                            // single-line text.
                            w_elem.SourBitmap.Clear();
                            w_elem.SourBitmap.Add(GetSTextBitmap(w_elem));
                            // The background and stop times from a previous build are dropped
                            // first, so a removed effect does not linger.
                            w_elem.BackImage = null;
                            w_elem.BackStop.Clear();
                            // Without an effect, a black background leaves BackImage null and
                            // BackStop empty. Any other colour gets one solid area-sized frame
                            // with a stop of 100.
                            if (!ExistsEff(w_elem.Back.s_name))
                            {
                                if (w_elem.BackGroundColor != Color.Black)
                                {
                                    Bitmap bmp = new Bitmap(w_elem.Width, w_elem.Height);
                                    Graphics g = Graphics.FromImage(bmp);
                                    g.Clear(w_elem.BackGroundColor);
                                    g.Dispose();
                                    w_elem.BackImage = bmp;
                                    w_elem.BackStop.Add(100);
                                }
                                // continue moves on to the next element of this program; it acts
                                // on the inner for loop, not on the switch.
                                continue;
                            }
                            bool w_tjxist = true;
                            string w_path = ConstPara.AppBackDIR + w_elem.Back.s_name + "_" + w_elem.Width.ToString() + "_" + w_elem.Height.ToString() + ".hwtj";
                            if (!File.Exists(w_path))
                            {
                                w_path = ConstPara.AppBackDIR + w_elem.Back.s_name + "_256_64.hwtj";
                                w_tjxist = false;
                            }
                            // Reads the same layout as GetBackEff, but keeps the width and height
                            // fields that it skips.
                            FileStream fs = new FileStream(w_path, FileMode.Open, FileAccess.Read);
                            BinaryReader br = new BinaryReader(fs);
                            br.ReadBytes(128);
                            // Width and height of one frame in the file, 16 bits each, low byte
                            // first; they decide which cell each fallback frame is cut from.
                            int w_picWidth = br.ReadByte();
                            w_picWidth = w_picWidth + br.ReadByte() * 256;
                            int w_picHeight = br.ReadByte();
                            w_picHeight = w_picHeight + br.ReadByte() * 256;
                            int StopFrameNum = br.ReadByte();
                            StopFrameNum = StopFrameNum + br.ReadByte() * 256;
                            for (int num = 0; num < StopFrameNum; num++)
                            {
                                ushort us;
                                us = br.ReadByte();
                                us += (ushort)(br.ReadByte() * 256);
                                // Same scaling as in GetBackEff: a stored value of 1005 becomes a
                                // stop of 100.
                                us =(ushort)(us / 10);
                                w_elem.BackStop.Add(us);
                            }
                            int Offset = br.ReadByte();
                            Offset = Offset + br.ReadByte() * 256;
                            Offset = Offset + br.ReadByte() * 256 * 256;
                            Offset = Offset + br.ReadByte() * 256 * 256 * 256;
                            // The byte count read as image data is the file length minus this
                            // 4-byte value.
                            Offset = (int)(fs.Length - Offset);
                            MemoryStream ms = new MemoryStream(br.ReadBytes(Offset));
                            // One area-sized frame per stop time, stacked vertically.
                            Bitmap bmp2 = new Bitmap(w_elem.Width, w_elem.Height * StopFrameNum);
                            Graphics g2 = Graphics.FromImage(bmp2);
                            g2.Clear(Color.Black);
                            // With the fallback file, each frame is scaled from its w_picWidth x
                            // w_picHeight cell to the area size. Frame n comes from row
                            // n*w_picHeight and goes to row n*Height; with frames 64 high in a
                            // 32-high area, frame 2 moves from y 128 to y 64.
                            if (!w_tjxist)
                            {
                                for (int num = 0; num < StopFrameNum; num++)
                                {
                                    g2.DrawImage(Image.FromStream(ms), new Rectangle(0, num * w_elem.Height, w_elem.Width, w_elem.Height), new Rectangle(0, num * w_picHeight, w_picWidth, w_picHeight), GraphicsUnit.Pixel);
                                }
                            }
                            else
                            {
                                // A size-matched file is copied unscaled from the top-left corner.
                                g2.DrawImage(Image.FromStream(ms), new Point(0, 0));
                            }
                            g2.Dispose();
                            // The strip replaces the BackImage set to null above.
                            w_elem.BackImage = bmp2;
                            br.Dispose();
                            ms.Dispose();
                            fs.Dispose();

                            break;
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.ModText://组装多行文本区域
                            w_elem.SourBitmap.Clear();
                            // SourBitmap holds exactly one bitmap, the rendered multi-line text.
                            w_elem.SourBitmap.Add(GetMTextBitmap(w_elem));
                            // As for single-line text, the stop times of the previous build go first.
                            w_elem.BackStop.Clear();
                            // Unlike single-line text, a multi-line area without an effect always
                            // gets a solid background frame, even when the colour is black, and a
                            // single stop of 100.
                            if (!ExistsEff(w_elem.Back.s_name))
                            {
                                Bitmap bmp = new Bitmap(w_elem.Width, w_elem.Height);
                                Graphics g = Graphics.FromImage(bmp);
                                g.Clear(w_elem.BackGroundColor);
                                g.Dispose();
                                w_elem.BackImage = bmp;
                                w_elem.BackStop.Add(100);
                                continue;
                            }
                            bool w_trueBackFile = true;
                            // From here on the effect file is read exactly as in the single-line
                            // case: exact-size file first, otherwise the 256_64 file with
                            // per-frame scaling.
                            string w_backPath = ConstPara.AppBackDIR + w_elem.Back.s_name + "_" + w_elem.Width.ToString() + "_" + w_elem.Height.ToString() + ".hwtj";
                            if (!File.Exists(w_backPath))
                            {
                                w_backPath = ConstPara.AppBackDIR + w_elem.Back.s_name + "_256_64.hwtj";
                                w_trueBackFile = false;
                            }
                            FileStream w_backfs = new FileStream(w_backPath, FileMode.Open, FileAccess.Read);
                            BinaryReader w_backbr = new BinaryReader(w_backfs);
                            w_backbr.ReadBytes(128);
                            int w_backPicWidth = w_backbr.ReadByte();
                            w_backPicWidth = w_backPicWidth + w_backbr.ReadByte() * 256;
                            int w_backPicHeight = w_backbr.ReadByte();
                            w_backPicHeight = w_backPicHeight + w_backbr.ReadByte() * 256;
                            int w_backStopFrameNum = w_backbr.ReadByte();
                            w_backStopFrameNum = w_backStopFrameNum + w_backbr.ReadByte() * 256;
                            for (int num = 0; num < w_backStopFrameNum; num++)
                            {
                                ushort us;
                                us = w_backbr.ReadByte();
                                us += (ushort)(w_backbr.ReadByte() * 256);
                                us = (ushort)(us / 10);
                                w_elem.BackStop.Add(us);
                            }
                            int w_backOffset = w_backbr.ReadByte();
                            w_backOffset = w_backOffset + w_backbr.ReadByte() * 256;
                            w_backOffset = w_backOffset + w_backbr.ReadByte() * 256 * 256;
                            w_backOffset = w_backOffset + w_backbr.ReadByte() * 256 * 256 * 256;
                            w_backOffset = (int)(w_backfs.Length - w_backOffset);
                            MemoryStream w_backms = new MemoryStream(w_backbr.ReadBytes(w_backOffset));
                            Bitmap w_backbmp = new Bitmap(w_elem.Width, w_elem.Height * w_backStopFrameNum);
                            Graphics w_backg = Graphics.FromImage(w_backbmp);
                            w_backg.Clear(Color.Black);
                            // The fallback file is cut into cells of w_backPicWidth x
                            // w_backPicHeight, and each cell is scaled to the area size.
                            if (!w_trueBackFile)
                            {
                                for (int num = 0; num < w_backStopFrameNum; num++)
                                {
                                    w_backg.DrawImage(Image.FromStream(w_backms), new Rectangle(0, num * w_elem.Height, w_elem.Width, w_elem.Height), new Rectangle(0, num * w_backPicHeight, w_backPicWidth, w_backPicHeight), GraphicsUnit.Pixel);
                                }
                            }
                            else
                            {
                                w_backg.DrawImage(Image.FromStream(w_backms), new Point(0, 0));
                            }
                            w_backg.Dispose();
                            w_elem.BackImage = w_backbmp;
                            w_backbr.Dispose();
                            w_backms.Dispose();
                            w_backfs.Dispose();
                            break;
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.Picture://组装图片区域
                            // A picture area keeps its image in a Picture object held in Data.
                            PelvoMex.BaseEntity.Picture w_pic = (PelvoMex.BaseEntity.Picture)w_elem.Data;
                            // With no image the element is skipped, and its SourBitmap keeps
                            // whatever an earlier build left there.
                            if (w_pic.Data == null)
                            {
                                continue;
                            }
                            // The output is always area-sized and starts black, so any uncovered
                            // part stays black.
                            Bitmap w_bt = new Bitmap(w_elem.Width, w_elem.Height);
                            Graphics w_gp = Graphics.FromImage(w_bt);
                            w_gp.Clear(Color.Black);
                            // The picture is turned on a copy, so the stored picture keeps its
                            // orientation for the next build.
                            Bitmap w_bp = new Bitmap(w_pic.Data);

                            // Codes: 1, 2 and 3 rotate 90, 180 and 270 degrees clockwise; 4
                            // mirrors left to right; 5, a 180-degree turn plus a horizontal flip,
                            // mirrors top to bottom. Other values leave the image as is. After 90
                            // or 270 the width and height swap, and the layouts below use the
                            // rotated size.
                            switch (w_pic.RotateAngle)
                            {
                                case 1://顺时针旋转90度
                                    w_bp.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                    break;
                                case 2://顺时针旋转180度
                                    w_bp.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                    break;
                                case 3://顺时针旋转270度
                                    w_bp.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                    break;
                                case 4://水平翻转90度
                                    w_bp.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                    break;
                                case 5://垂直翻转
                                    w_bp.RotateFlip(RotateFlipType.Rotate180FlipX);
                                    break;
                            }
                            switch (w_pic.ImageLayout)
                            {
                                case 0://矩阵
                                    // Layout 0 copies an area-sized window unscaled from
                                    // StartPoint: with StartPoint (10,5) and a 64 x 32 area,
                                    // source columns 10 to 73 and rows 5 to 36 are shown.
                                    w_gp.DrawImage(w_bp, new Rectangle(0, 0, w_elem.Width, w_elem.Height), new Rectangle(w_pic.StartPoint, new Size(w_elem.Width, w_elem.Height)), GraphicsUnit.Pixel);
                                    break;
                                case 1://拼贴
                                    using (TextureBrush w_brush = new TextureBrush(w_bp))
                                    {
                                        w_brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
                                        // The image repeats from the top-left corner. The filled
                                        // rectangle is Width-1 by Height-1, so the rightmost
                                        // column and bottom row keep the black fill.
                                        w_gp.FillRectangle(w_brush, new Rectangle(0, 0, w_elem.Width - 1, w_elem.Height - 1));
                                    }
                                    break;
                                case 2://居中
                                    // Centring compares each axis on its own. An axis where the
                                    // image fits is offset on the canvas; an axis where it is
                                    // larger is cropped from the middle of the source. Nothing is
                                    // scaled.
                                    int w_bx = 0;
                                    int w_by = 0;
                                    if (w_elem.Width >= w_bp.Width && w_elem.Height >= w_bp.Height)
                                    {
                                        // Fits both ways: a 40 x 20 image in a 64 x 32 area is
                                        // drawn at (12, 6).
                                        w_bx = (w_elem.Width - w_bp.Width) / 2;
                                        w_by = (w_elem.Height - w_bp.Height) / 2;
                                        w_gp.DrawImage(w_bp, new Rectangle(w_bx, w_by, w_bp.Width, w_bp.Height), new Rectangle(0, 0, w_bp.Width, w_bp.Height), GraphicsUnit.Pixel);
                                    }
                                    else if (w_elem.Width < w_bp.Width && w_elem.Height < w_bp.Height)
                                    {
                                        // Larger both ways: a 100 x 50 image in a 64 x 32 area
                                        // shows source columns 18 to 81 and rows 9 to 40.
                                        w_bx = (w_bp.Width - w_elem.Width) / 2;
                                        w_by = (w_bp.Height - w_elem.Height) / 2;
                                        w_gp.DrawImage(w_bp, new Rectangle(0, 0, w_elem.Width, w_elem.Height), new Rectangle(w_bx, w_by, w_elem.Width, w_elem.Height), GraphicsUnit.Pixel);
                                    }
                                    else if (w_elem.Width >= w_bp.Width && w_elem.Height < w_bp.Height)
                                    {
                                        // Narrower but taller: centred horizontally on the canvas,
                                        // cropped vertically from the middle of the source.
                                        w_bx = (w_elem.Width - w_bp.Width) / 2;
                                        w_by = (w_bp.Height - w_elem.Height) / 2;
                                        w_gp.DrawImage(w_bp, new Rectangle(w_bx, 0, w_bp.Width, w_elem.Height), new Rectangle(0, w_by, w_bp.Width, w_elem.Height), GraphicsUnit.Pixel);
                                    }
                                    else if (w_elem.Width < w_bp.Width && w_elem.Height >= w_bp.Height)
                                    {
                                        // Wider but shorter: a 100 x 20 image in a 64 x 32 area
                                        // shows source columns 18 to 81 at y 6.
                                        w_bx = (w_bp.Width - w_elem.Width) / 2;
                                        w_by = (w_elem.Height - w_bp.Height) / 2;
                                        w_gp.DrawImage(w_bp, new Rectangle(0, w_by, w_elem.Width, w_bp.Height), new Rectangle(w_bx, 0, w_elem.Width, w_bp.Height), GraphicsUnit.Pixel);
                                    }
                                    break;
                                case 3://全屏
                                    // Layout 3 stretches the whole image to the area and ignores
                                    // its aspect ratio.
                                    w_gp.DrawImage(w_bp, new Rectangle(0, 0, w_elem.Width, w_elem.Height), new Rectangle(0, 0, w_bp.Width, w_bp.Height), GraphicsUnit.Pixel);
                                    break;
                                case 4://适应
                                    RectangleF w_rect = new Rectangle();
                                    // Layout 4 scales by the smaller ratio, so the whole image
                                    // fits, and centres it on the other axis. For a 100 x 20 image
                                    // in 64 x 32: rx 0.64, ry 1.6, so it becomes 64 x 12.8 at y
                                    // 9.6.
                                    float w_rx = (w_elem.Width / (float)w_bp.Width);
                                    float w_ry = (w_elem.Height / (float)w_bp.Height);
                                    if (w_rx > w_ry)
                                    {
                                        w_rect = new RectangleF((float)(w_elem.Width - w_bp.Width * w_ry) / 2, 0, w_bp.Width * (float)w_ry, w_bp.Height * (float)w_ry);
                                    }
                                    else
                                    {
                                        w_rect = new RectangleF(0, (float)(w_elem.Height - w_bp.Height * w_rx) / 2, w_bp.Width * (float)w_rx, w_bp.Height * (float)w_rx);
                                    }
                                    w_gp.DrawImage(w_bp, w_rect, new Rectangle(0, 0, w_bp.Width, w_bp.Height), GraphicsUnit.Pixel);
                                    break;
                            }
                            w_gp.Dispose();
                            // Only the working copy is disposed; w_bt becomes the element's single
                            // SourBitmap.
                            w_bp.Dispose();
                            w_elem.SourBitmap.Clear();
                            w_elem.SourBitmap.Add(w_bt);
                            break;
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.Animation://组装动画区域
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.Flash://组装FLASH区域
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.Video://组装视频区域

                            // Animation, Flash and Video areas all keep an Animation object in
                            // Data. Which decoder runs is chosen by its Type in GetSourceFrameBmp,
                            // not by the entity type.
                            PelvoMex.BaseEntity.Animation w_ani = (PelvoMex.BaseEntity.Animation)w_elem.Data;
                            // The strip holds Allnum frames stacked vertically. With Allnum 0 its
                            // height is 0, which the Bitmap constructor rejects with an
                            // ArgumentException.
                            Bitmap w_all = new Bitmap(w_elem.Width, w_elem.Height * w_ani.Allnum);
                            Graphics w_ag = Graphics.FromImage(w_all);
                            w_ag.Clear(Color.Black);
                            for (int n = 0; n < w_ani.Allnum; n++)
                            {
                                // Each frame is composed on its own black area-sized canvas, with
                                // the same rotation codes and layouts as a picture area.
                                Bitmap w_bmp = new Bitmap(w_elem.Width, w_elem.Height);
                                Graphics w_gc = Graphics.FromImage(w_bmp);
                                w_gc.Clear(Color.Black);
                                // Each call decodes one frame, reopening the source file every
                                // time.
                                Bitmap w_tbt = GetSourceFrameBmp(w_ani, n);
                                switch (w_ani.RotateAngle)
                                {
                                    case 1://顺时针旋转90度
                                        w_tbt.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                        break;
                                    case 2://顺时针旋转180度
                                        w_tbt.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                        break;
                                    case 3://顺时针旋转270度
                                        w_tbt.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                        break;
                                    case 4://水平翻转90度
                                        w_tbt.RotateFlip(RotateFlipType.RotateNoneFlipX);
                                        break;
                                    case 5://垂直翻转
                                        w_tbt.RotateFlip(RotateFlipType.Rotate180FlipX);
                                        break;
                                }
                                switch (w_ani.ImageLayout)
                                {
                                    case 0://矩阵
                                        w_gc.DrawImage(w_tbt, new Rectangle(0, 0, w_elem.Width, w_elem.Height), new Rectangle(w_ani.StartPoint, new Size(w_elem.Width, w_elem.Height)), GraphicsUnit.Pixel);
                                        break;
                                    case 1://拼贴
                                        using (TextureBrush w_brush = new TextureBrush(w_tbt))
                                        {
                                            w_brush.WrapMode = System.Drawing.Drawing2D.WrapMode.Tile;
                                            w_gc.FillRectangle(w_brush, new Rectangle(0, 0, w_elem.Width - 1, w_elem.Height - 1));
                                        }
                                        break;
                                    case 2://居中
                                        int w_bx = 0;
                                        int w_by = 0;
                                        if (w_elem.Width >= w_tbt.Width && w_elem.Height >= w_tbt.Height)
                                        {
                                            w_bx = (w_elem.Width - w_tbt.Width) / 2;
                                            w_by = (w_elem.Height - w_tbt.Height) / 2;
                                            w_gc.DrawImage(w_tbt, new Rectangle(w_bx, w_by, w_tbt.Width, w_tbt.Height), new Rectangle(0, 0, w_tbt.Width, w_tbt.Height), GraphicsUnit.Pixel);
                                        }
                                        else if (w_elem.Width < w_tbt.Width && w_elem.Height < w_tbt.Height)
                                        {
                                            w_bx = (w_tbt.Width - w_elem.Width) / 2;
                                            w_by = (w_tbt.Height - w_elem.Height) / 2;
                                            w_gc.DrawImage(w_tbt, new Rectangle(0, 0, w_elem.Width, w_elem.Height), new Rectangle(w_bx, w_by, w_elem.Width, w_elem.Height), GraphicsUnit.Pixel);
                                        }
                                        else if (w_elem.Width >= w_tbt.Width && w_elem.Height < w_tbt.Height)
                                        {
                                            w_bx = (w_elem.Width - w_tbt.Width) / 2;
                                            w_by = (w_tbt.Height - w_elem.Height) / 2;
                                            w_gc.DrawImage(w_tbt, new Rectangle(w_bx, 0, w_tbt.Width, w_elem.Height), new Rectangle(0, w_by, w_tbt.Width, w_elem.Height), GraphicsUnit.Pixel);
                                        }
                                        else if (w_elem.Width < w_tbt.Width && w_elem.Height >= w_tbt.Height)
                                        {
                                            w_bx = (w_tbt.Width - w_elem.Width) / 2;
                                            w_by = (w_elem.Height - w_tbt.Height) / 2;
                                            w_gc.DrawImage(w_tbt, new Rectangle(0, w_by, w_elem.Width, w_tbt.Height), new Rectangle(w_bx, 0, w_elem.Width, w_tbt.Height), GraphicsUnit.Pixel);
                                        }
                                        break;
                                    case 3://全屏
                                        w_gc.DrawImage(w_tbt, new Rectangle(0, 0, w_elem.Width, w_elem.Height), new Rectangle(0, 0, w_tbt.Width, w_tbt.Height), GraphicsUnit.Pixel);
                                        break;
                                    case 4://适应
                                        RectangleF w_rect = new Rectangle();
                                        float w_rx = (w_elem.Width / (float)w_tbt.Width);
                                        float w_ry = (w_elem.Height / (float)w_tbt.Height);
                                        if (w_rx > w_ry)
                                        {
                                            w_rect = new RectangleF((float)(w_elem.Width - w_tbt.Width * w_ry) / 2, 0, w_tbt.Width * (float)w_ry, w_tbt.Height * (float)w_ry);
                                        }
                                        else
                                        {
                                            w_rect = new RectangleF(0, (float)(w_elem.Height - w_tbt.Height * w_rx) / 2, w_tbt.Width * (float)w_rx, w_tbt.Height * (float)w_rx);
                                        }
                                        w_gc.DrawImage(w_tbt, w_rect, new Rectangle(0, 0, w_tbt.Width, w_tbt.Height), GraphicsUnit.Pixel);
                                        break;
                                }
                                w_gc.Dispose();
                                // Frame n goes to y = n * Height; with a 32-high area, frame 2
                                // starts at y 64.
                                w_ag.DrawImage(w_bmp, new Point(0, n * w_elem.Height));
                            }
                            w_ag.Dispose();
                            w_elem.SourBitmap.Clear();
                            // SourBitmap ends up holding only the full strip.
                            w_elem.SourBitmap.Add(w_all);
                            break;
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.Diaitall://组装数码管区域
                            // Destbmp is cleared and refilled with exactly three area-sized
                            // bitmaps in fixed order, date, week, time, before the combined bitmap
                            // goes into SourBitmap.
                            PelvoMex.BaseEntity.Diaitall w_diaitall = (PelvoMex.BaseEntity.Diaitall)w_elem.Data;
                            w_diaitall.Destbmp.Clear();
                            w_diaitall.Destbmp.Add(w_diaitall.GetDateNumBitmap(w_elem.Width, w_elem.Height));
                            w_diaitall.Destbmp.Add(w_diaitall.GetWeekNumBitmap(w_elem.Width, w_elem.Height));
                            w_diaitall.Destbmp.Add(w_diaitall.GetTimeNumBitmap(w_elem.Width, w_elem.Height));
                            w_elem.SourBitmap.Clear();
                            w_elem.SourBitmap.Add(w_diaitall.GetdiaitallBitmap(w_elem.Width, w_elem.Height));
                            break;
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.Clock://组装表盘区域
                            // Destbmp is rebuilt with five bitmaps in fixed order: numbers, week,
                            // then hour, minute and second hands. Only the hands are sized to the
                            // area.
                            PelvoMex.BaseEntity.Clock w_clock = (PelvoMex.BaseEntity.Clock)w_elem.Data;
                            w_clock.Destbmp.Clear();
                            w_clock.Destbmp.Add(w_clock.GetNumBitmap());
                            w_clock.Destbmp.Add(w_clock.GetWeekBitmap());
                            w_clock.Destbmp.Add(w_clock.GetHPinBitmap(w_elem.Width, w_elem.Height));
                            w_clock.Destbmp.Add(w_clock.GetMPinBitmap(w_elem.Width, w_elem.Height));
                            w_clock.Destbmp.Add(w_clock.GetSPinBitmap(w_elem.Width, w_elem.Height));
                            w_elem.SourBitmap.Clear();
                            // SourBitmap receives the bitmap from GetHflag, sized to the area.
                            w_elem.SourBitmap.Add(w_clock.GetHflag(w_elem.Width, w_elem.Height));
                            break;
                        case (ushort)PelvoMex.BaseEntity.EntityStyle.Timer://组装计时区域
                            PelvoMex.BaseEntity.Timer w_timer = (PelvoMex.BaseEntity.Timer)w_elem.Data;
                            w_elem.SourBitmap.Clear();
                            // A timer area gets one area-sized text bitmap.
                            w_elem.SourBitmap.Add(w_timer.GetTextBitmap(w_elem.Width, w_elem.Height));
                            break;
                    }
                }
            }
            //如果节目为空则提示操作者
            if (w_iserr)
            {
                // The warning comes from the language file. The file is closed on this path and on
                // the success path alike.
                w_result = false;
                //读取语言文件
                w_title = w_class.GetElemName("//Language/Disarray/MessageTip/Tip1");
                //读取提示内容
                w_tip = w_class.GetElemName("//Language/Disarray/MessageTip/Tip16");
                //显示用户提示
                MessageBox.Show(w_tip, w_title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                w_class.Close();
                return w_result;
            }
            w_class.Close();
            // Reaching here means the error flag was clear; the rendered bitmaps are already
            // stored on the elements.
            w_result = true;
            return w_result;
        }

        #endregion 生成下载数据
    }
}
