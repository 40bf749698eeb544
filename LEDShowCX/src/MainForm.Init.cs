/*
 * Prepares the main form and its editing data. InitUseVar turns relative paths into absolute ones
 * under the startup folder, reads the UI culture from the INI file and calls LanguageChanged.
 * LanguageChanged builds the per-language XML paths, loads the card, unit, effect, border and
 * background lists, and relabels the form and its child controls. InitProj opens or creates a
 * project and relies on those lists through InitScreen. InitProj writes the shared static
 * ConstPara state (CurProject, CurScreen, SubScreen, SubProgram), and RefreshTreeView reads and
 * adjusts it. Smaller helpers draw preview bitmaps for clock, timer and environment elements and
 * encrypt or decrypt byte arrays with DES.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using LEDShowCX.UserForms;
using PelvoMex;
using static PelvoMex.LEDCommunication;
using LEDShowCX.UserClass;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;

namespace LEDShowCX
{
    /// <summary>
    /// 主窗体
    /// </summary>
    public partial class MainForm : Form
    {

        #region 各元素配置

        /// <summary>
        /// Renders a clock element at the entity's own width and height. A null entity yields a 1x1
        /// bitmap, so callers always get an image back. The cast requires pbe.Data to hold a
        /// BaseEntity.Clock; any other type throws InvalidCastException.
        /// </summary>
        private Bitmap InitClock(BaseEntity pbe)
        {
            if (pbe != null)
            {
                BaseEntity.Clock clk = (BaseEntity.Clock)pbe.Data;
                return clk.GetClockBitmap(pbe.Width, pbe.Height);
            }
            return new Bitmap(1, 1);
        }

        /// <summary>
        /// Same pattern as InitClock for timer elements: a null entity gives a 1x1 bitmap, and
        /// pbe.Data must hold a BaseEntity.Timer or the cast throws.
        /// </summary>
        private Bitmap InitTimer(BaseEntity pbe)
        {
            if (pbe != null)
            {
                BaseEntity.Timer tmr = (BaseEntity.Timer)pbe.Data;
                return tmr.GetTimerBitmap(pbe.Width, pbe.Height);
            }
            return new Bitmap(1, 1);
        }
        /// <summary>
        /// Unlike InitClock and InitTimer, a null entity returns null here, not a 1x1 bitmap. When
        /// pbe.Data is set, the result is a new bitmap of the entity's size with nothing drawn on
        /// it. Only a data-less entity gets a placeholder: a dark green fill with the entity name
        /// in red at (2,2).
        /// </summary>
        private Bitmap InitEnvir(BaseEntity pbe)
        {
            Bitmap bmp = null;
            if (pbe != null)
            {
                bmp = new Bitmap(pbe.Width, pbe.Height);
                if (pbe.Data == null)
                {
                    // The literal is only a starting value; it is always overwritten by the
                    // Disarray/FontName entry of the current language file.
                    string strFontName = "宋体";
                    CustomCultureInfo commonconfig = new CustomCultureInfo(ConstPara.AppLanguageFile);
                    strFontName = commonconfig.GetElemName("//Language/Disarray/FontName");
                    // The language file is closed as soon as the font name is read, before any
                    // drawing starts.
                    commonconfig.Close();
                    Brush fontback = new SolidBrush(Color.FromArgb(0, 100, 0));
                    // GraphicsUnit.Pixel fixes the text height at 14 pixels whatever the screen
                    // DPI, which suits a bitmap measured in LED pixels.
                    Font fontdraw = new Font(strFontName, 14, FontStyle.Regular, GraphicsUnit.Pixel);
                    Brush fontbrush = new SolidBrush(Color.Red);
                    Graphics graph = Graphics.FromImage(bmp);
                    graph.FillRectangle(fontback, new Rectangle(new Point(0, 0), bmp.Size));
                    graph.DrawString(pbe.Name, fontdraw, fontbrush, 2, 2);
                    // The Graphics object, both brushes and the font are GDI+ resources, so each
                    // is disposed once the string is drawn.
                    graph.Dispose();
                    fontback.Dispose();
                    fontdraw.Dispose();
                    fontbrush.Dispose();
                }

            }
            return bmp;

        }

        #endregion

        #region 加密解密
        /// <summary>
        /// The key is the ASCII bytes of sKey, and DES accepts only an 8-byte key, so sKey must be
        /// 8 ASCII characters or the Key setter throws. The IV is a fixed 8-byte array, so equal
        /// input and key always give equal output, and DecryptByte can reverse the result without
        /// receiving an IV. Zero padding extends the data to a multiple of 8; for example, 13 input
        /// bytes produce 16 output bytes.
        /// </summary>
        private byte[] EncryptByte(byte[] InputByte, string sKey)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            DES.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(sKey);

            DES.IV = new byte[8];

            DES.Padding = PaddingMode.Zeros;

            ICryptoTransform Encryptor = DES.CreateEncryptor();

            byte[] Return = Encryptor.TransformFinalBlock(InputByte, 0, InputByte.Length);

            return Return;

        }

        /// <summary>
        /// Mirrors EncryptByte: same ASCII key rule, same fixed IV, same zero padding. The input
        /// length must be a multiple of 8. Zero padding is not stripped on decryption, so the
        /// output is as long as the input. For example, 16 bytes that came from a 13-byte plaintext
        /// decrypt to 16 bytes whose last 3 are zero. The @ before sKey is a verbatim-identifier
        /// prefix and does not change the value.
        /// </summary>
        public byte[] DecryptByte(byte[] InPut, string sKey)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            DES.Key = System.Text.ASCIIEncoding.ASCII.GetBytes(@sKey);

            DES.IV = new byte[8];

            DES.Padding = PaddingMode.Zeros;

            ICryptoTransform Decryptor = DES.CreateDecryptor();

            byte[] Return = Decryptor.TransformFinalBlock(InPut, 0, InPut.Length);

            return Return;

        }
        #endregion

        #region 其它方法

        /// <summary>
        /// Scans every file and subdirectory in AppBackDIR and compares the first seven characters
        /// of each name with peffname. For example, "abcdefg01.bmp".Remove(7) gives "abcdefg". A
        /// match is only possible when peffname is exactly seven characters long. The directory
        /// must exist, or GetFileSystemInfos throws DirectoryNotFoundException.
        /// </summary>
        private bool ExistsEff(string peffname)
        {
            bool retb = false;
            DirectoryInfo eff = new DirectoryInfo(ConstPara.AppBackDIR);
            foreach (FileSystemInfo fInfo in eff.GetFileSystemInfos())
            {
                if (fInfo.Name.Remove(7) == peffname)
                {
                    retb = true;
                    break;
                }
            }
            return retb;
        }

        /// <summary>
        /// 主窗体及相关参数初始化
        /// </summary>
        private void InitUseVar()
        {
            // The 255-character buffer receives the App_Language value from the INI file; its
            // Capacity is passed as the size limit, so longer values are cut off.
            StringBuilder ssp = new StringBuilder(255);
            
            // AppStartPath ends with a backslash so plain concatenation forms valid paths. The
            // next four lines prefix whatever relative values the fields already hold, so this
            // method must run only once; a second call would prefix the start path twice.
            ConstPara.AppStartPath = Application.StartupPath + "\\";
            ConstPara.AppProjPath = ConstPara.AppStartPath + "Project\\";
            ConstPara.AppLogFile = ConstPara.AppStartPath + ConstPara.AppLogFile;
            ConstPara.AppProjFile = ConstPara.AppStartPath + ConstPara.AppProjFile;
            ConstPara.AppConfigFile = ConstPara.AppStartPath + ConstPara.AppConfigFile;
            ConstPara.AppBackDIR = ConstPara.AppStartPath + ConstPara.AppBackDIR;
            // Reads [Application] App_Language from the config file and falls back to "en-US" when
            // the key is missing.
            SystemAPI.GetPrivateProfileString("Application", "App_Language", "en-US", ssp, ssp.Capacity, ConstPara.AppConfigFile);
            // GetCultureInfo throws CultureNotFoundException for a name it does not know. This
            // sets CurrentCulture, not CurrentUICulture, and that is the value LanguageChanged
            // switches on.
            Application.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(ssp.ToString());
            // LanguageChanged builds file paths from AppStartPath, so it can only run after the
            // start path is set above.
            LanguageChanged();
            ConstPara.CurSocket = new BaseSocket();
            // The receive handler is attached before Start, so bsocket_ReceiveEvent is in place
            // from the socket's first receive.
            ConstPara.CurSocket.ReceiveEvent += new BaseSocket.ReceiveHandle(bsocket_ReceiveEvent);
            ConstPara.CurSocket.Start();
        }

        /// <summary>
        /// 程序语言发生改变事件
        /// </summary>
        private void LanguageChanged()
        {
            // Maps the culture name to a language folder and a background list file name. For
            // example, "zh-TW" gives "Language\zhTW" and "zhTWlist.txt". Any unlisted culture,
            // such as "fr-FR", falls back to English.
            string lanfilehead = "Language\\zhCN";
            switch (Application.CurrentCulture.CompareInfo.Name)
            {
                case "en-US":
                    lanfilehead = "Language\\enUS";
                    ConstPara.AppBackFile = "enUSlist.txt";
                    break;
                case "zh-CN":
                    lanfilehead = "Language\\zhCN";
                    ConstPara.AppBackFile = "zhCNlist.txt";
                    break;
                case "zh-TW":
                    lanfilehead = "Language\\zhTW";
                    ConstPara.AppBackFile = "zhTWlist.txt";
                    break;
                case "es-ES":
                    lanfilehead = "Language\\esES";
                    ConstPara.AppBackFile = "esESlist.txt";
                    break;
                case "ar-SA":
                    lanfilehead = "Language\\arSA";
                    ConstPara.AppBackFile = "arSAlist.txt";
                    break;
                case "tr-TR":
                    lanfilehead = "Language\\trTR";
                    ConstPara.AppBackFile = "trTRlist.txt";
                    break;
                default:
                    lanfilehead = "Language\\enUS";
                    ConstPara.AppBackFile = "enUSlist.txt";
                    break;
            }
            // Each name is rebuilt from a bare literal, then prefixed with the language folder,
            // then with AppStartPath. For en-US, XmlCardFile becomes AppStartPath +
            // "Language\enUS_CardList.xml". Because each field is reset first, repeated calls on a
            // language switch never stack prefixes.
            ConstPara.XmlCardFile = "_CardList.xml";
            ConstPara.XmlUnitFile = "_UnitList.xml";
            ConstPara.XmlEffectFile = "_EffectList.xml";
            ConstPara.XmlBorderFile = "_BorderList.xml";
            ConstPara.XmlBackgroundFile = "_BackgroundList.xml";
            ConstPara.AppLanguageFile = "_Application.xml";
            ConstPara.XmlCardFile = lanfilehead + ConstPara.XmlCardFile;
            ConstPara.XmlUnitFile = lanfilehead + ConstPara.XmlUnitFile;
            ConstPara.XmlEffectFile = lanfilehead + ConstPara.XmlEffectFile;
            ConstPara.XmlBorderFile = lanfilehead + ConstPara.XmlBorderFile;
            ConstPara.XmlBackgroundFile = lanfilehead + ConstPara.XmlBackgroundFile;
            ConstPara.AppLanguageFile = lanfilehead + ConstPara.AppLanguageFile;

            ConstPara.AppLanguageFile = ConstPara.AppStartPath + ConstPara.AppLanguageFile;
            ConstPara.XmlCardFile = ConstPara.AppStartPath + ConstPara.XmlCardFile;
            ConstPara.XmlUnitFile = ConstPara.AppStartPath + ConstPara.XmlUnitFile;
            ConstPara.XmlEffectFile = ConstPara.AppStartPath + ConstPara.XmlEffectFile;
            ConstPara.XmlBorderFile = ConstPara.AppStartPath + ConstPara.XmlBorderFile;
            ConstPara.XmlBackgroundFile = ConstPara.AppStartPath + ConstPara.XmlBackgroundFile;
            //根据语言加载相应的控件语言资料
            ConstPara.CardList = new List<CardXmlStruct>((CardXmlStruct[])XmlOperation.XmlReadList(ConstPara.XmlCardFile, typeof(CardXmlStruct[])));
            // Each XML file is deserialized as an array and wrapped in a new List, replacing the
            // previous language's list. Border and background files share the effect record type.
            // InitScreen reads UnitList[0] and CardList[0], so those two files must hold at least
            // one entry before a new project is created.
            ConstPara.UnitList = new List<UnitXmlStruct>((UnitXmlStruct[])XmlOperation.XmlReadList(ConstPara.XmlUnitFile, typeof(UnitXmlStruct[])));
            ConstPara.EffectList = new List<EffeXmlStruct>((EffeXmlStruct[])XmlOperation.XmlReadList(ConstPara.XmlEffectFile, typeof(EffeXmlStruct[])));
            ConstPara.BorderList = new List<EffeXmlStruct>((EffeXmlStruct[])XmlOperation.XmlReadList(ConstPara.XmlBorderFile, typeof(EffeXmlStruct[])));
            ConstPara.BackgroundList = new List<EffeXmlStruct>((EffeXmlStruct[])XmlOperation.XmlReadList(ConstPara.XmlBackgroundFile, typeof(EffeXmlStruct[])));

            // The form's own texts load first and each child control then reloads its own. All of
            // them come after the path rebuild, because LoadLanguage reads the new
            // AppLanguageFile.
            LoadLanguage();
            UserDisplayForm.LoadLanguage();
            progControl1.LoadLanguage();
            textControl1.LoadLanguage();
            pictControl1.LoadLanguage();
            digitalControl1.LoadLanguage();
            clockControl1.LoadLanguage();
            timerControl1.LoadLanguage();
            videoControl1.LoadLanguage();
            screenControl1.LoadLanguage();
        }

        /// <summary>
        /// 加载对应的语言
        /// </summary>
        private void LoadLanguage()
        {
            // Opens the language file once, sets each control's text from an XPath lookup, and
            // closes the file at the end.
            CustomCultureInfo commonconfig = new CustomCultureInfo(ConstPara.AppLanguageFile);
            //标题
            Text = commonconfig.GetElemName("//Language/MainForm/Title");
            //菜单//文件
            Filemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/File/Title");
            FileNewmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/File/New");
            FileOpenmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/File/Open");
            FileSavemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/File/Save");
            FileSaveAsmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/File/SaveAs");
            SystemExitmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/File/Exit");
            //设置
            Setupmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Setup/Title");
            SetupScrmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Setup/Screen");
            SetupRestartmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Setup/Reset");
            // This menu item takes its text from the TextPanel section of the language file
            // instead of the MainForm menu section.
            AddBgrmni.Text = commonconfig.GetElemName("//Language/TextPanel/LinkLabel1");
            //编辑
            Editmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Title");
            EditProgrammni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Program");
            EditSLinemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Stext");
            EditMLinemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Mtext");
            EditTablemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Table");
            EditPictmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Picture");
            // Both animation menu items read the same Edit/Animation entry, so they always show
            // identical text.
            EditCartMni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Animation");
            EditFlashmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Animation");
            EditTimemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Digital");
            EditDialmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Clock");
            EditTimermni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Timer");
            Edittempurmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Temp");
            EditHumimni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Humi");
            EditDelmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Edit/Delete");
            //发送
            Sendmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/Title");
            SendSocketmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/Send");
            SendExportmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/Export");
            CorrTimemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/CorrTime");
            Brightmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/Bright");
            TurnOnmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/TrunON");
            TurnOffmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/TurnOFF");
            FixedTimemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/FixedTime");
            ClearProgmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/ClearProg");
            BadBlockmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Send/BadBlock");
            //语言
            Languagemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Language/Title");
            zhCNmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Language/zhCNLan");
            zhTWmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Language/zhTWLan");
            enUSmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Language/enUSLan");
            esESmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Language/esESLan");
            trTRmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Language/trTRLan");
            //帮助
            Aboutmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Help/Title");
            Hardwaremni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Help/Hardup");
            Vermni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Help/About");
            Notemni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Help/Instruct");
            Questionmni.Text = commonconfig.GetElemName("//Language/MainForm/Menu/Help/Question");

            //工具拦//Tools
            Programtsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Program");
            Carttsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Animation");
            SLinetsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Stext");
            MLinetsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Mtext");
            Tabletsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Table");
            Picttsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Picture");
            Timetsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Digitall");
            Dialtsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Clock");
            Timertsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Timer");
            Tempurtsb.Text = commonconfig.GetElemName("/Language//MainForm/Tool/Temp");
            Humitsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Humi");
            Deletsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Delete");
            Playtsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Preview");
            Querytsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Query");
            CorrTimetsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Justtime");
            Brighttsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Bright");
            Cleartsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Clear");
            Sendtsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Send");
            Exporttsb.Text = commonconfig.GetElemName("//Language/MainForm/Tool/Export");

            //工具栏提示信息
            Programtsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Program");
            Carttsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Animation");
            SLinetsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Stext");
            MLinetsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Mtext");
            Tabletsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Table");
            Picttsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Picture");
            Timetsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Digitall");
            Dialtsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Clock");
            Timertsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Timer");
            Tempurtsb.ToolTipText = commonconfig.GetElemName("/Language//MainForm/ToolTip/Temp");
            Humitsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Humi");
            Deletsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Delete");
            Playtsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Preview");
            Querytsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Query");
            CorrTimetsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Justtime");
            Brighttsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Bright");
            Cleartsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Clear");
            Sendtsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Send");
            Exporttsb.ToolTipText = commonconfig.GetElemName("//Language/MainForm/ToolTip/Export");

            //屏列表
            faceTitlePanel1.TitleStr = commonconfig.GetElemName("//Language/MainForm/ScreenList/Title");
            ScrtoProcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/AddProg");
            ScrtoMoveUpcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/MoveUp");
            ScrtoMoveDowncsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/MoveDown");
            ScrtoSendcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Send");
            ScrtoExportcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Export");

            // The program and element context menus reuse the ScreenList entries for move, copy,
            // paste and delete, so one translation changes all three menus.
            ProtoMoveupcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/MoveUp");
            ProtoMovedowncsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/MoveDown");
            ProtoCopycsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Copy");
            ProtoPastecsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Paste");
            ProtoDelcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Dele");

            ElemtoEditcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Edit");
            ElemtoMoveupcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/MoveUp");
            ElemtoMovedowncsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/MoveDown");
            ElemtoCopycsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Copy");
            ElemtoPastecsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Paste");
            ElemtoDelcsmi.Text = commonconfig.GetElemName("//Language/MainForm/ScreenList/Dele");
            //预览
            faceTitlePanel2.TitleStr = commonconfig.GetElemName("//Language/MainForm/View/Title");
            //参数
            faceTitlePanel3.TitleStr = commonconfig.GetElemName("//Language/MainForm/Parameter/Title");
            //状态栏
            toolStripStatusLabel1.Text = commonconfig.GetElemName("//Language/MainForm/Status/ProjLabel");
            // This label shows the raw project path, not a translated string; InitProj sets it
            // again after it opens or creates a project.
            toolStripStatusLabel2.Text = ConstPara.AppProjFile;
            toolStripStatusLabel3.Text = commonconfig.GetElemName("//Language/MainForm/Status/CommLabel");
            toolStripStatusLabel4.Text = commonconfig.GetElemName("//Language/MainForm/Status/CommStat");

            commonconfig.Close();
        }

        /// <summary>
        /// 初始化文件
        /// </summary>
        /// <param name="pprojname">工程文件名</param>
        private void InitProj(string pprojname)
        {
            // An existing file is opened as is. Otherwise a one-screen, one-program project is
            // built and saved under pprojname, so that path exists on disk from then on. Both
            // branches then record the path in the INI file and rebuild the tree.
            if (File.Exists(pprojname))
            {
                ConstPara.CurProject = new LEDProject();
                ConstPara.CurProject.OpenFile(pprojname);
                ConstPara.AppProjFile = pprojname;
                // The tree is rebuilt on the opened project's first screen, not the one before.
                ConstPara.SubScreen = null;
            }
            else
            {
                // These literals are fallbacks; both are always replaced by the language file's
                // Disarray/ScreenElem entries.
                string ScreenHead = "Screen";
                string ProgramHead = "Program";
                CustomCultureInfo commonconfig = new CustomCultureInfo(ConstPara.AppLanguageFile);
                ScreenHead = commonconfig.GetElemName("//Language/Disarray/ScreenElem/Screen");
                ProgramHead = commonconfig.GetElemName("//Language/Disarray/ScreenElem/Program");
                commonconfig.Close();

                // CurScreen.Scr is set before the program and screen are added, and Pronum and
                // Index are then fixed at 1.
                ConstPara.CurProject = new LEDProject();
                ConstPara.CurScreen = new LEDProject.ScreenData();
                // With a screen head of "Screen", the first screen is named "Screen-1".
                ConstPara.SubScreen = InitScreen(ScreenHead + "-" + 1);
                ConstPara.SubProgram = new BaseProgram();
                ConstPara.CurScreen.Scr = ConstPara.SubScreen;
                ConstPara.CurScreen.Index = 1;
                ConstPara.CurScreen.AddProg(ConstPara.SubProgram);
                ConstPara.CurProject.AddScreen(ConstPara.CurScreen);
                ConstPara.CurScreen.Scr.Pronum = 1;
                ConstPara.CurScreen.Scr.Index = 1;
                // The name uses the program's Index as it stands after AddProg. For example, head
                // "Program" with Index 1 gives "Program-1".
                ConstPara.SubProgram.Name = ProgramHead + "-" + ConstPara.SubProgram.Index;
                ConstPara.AppProjFile = pprojname;
                // The file is saved at once, so the INI entry written below points to a file that
                // exists.
                ConstPara.CurProject.SaveFile(ConstPara.AppProjFile);
            }
            // Stores the path under [Project] Project_FileName, which LoadProjFile reads to reopen
            // the same project.
            SystemAPI.WritePrivateProfileString("Project", "Project_FileName", ConstPara.AppProjFile, ConstPara.AppConfigFile);
            toolStripStatusLabel2.Text = ConstPara.AppProjFile;
            RefreshTreeView();
        }

        /// <summary>
        /// Takes the default screen from the first unit and card entries. Width is s_width * 8 and
        /// height is s_height * 4; for example, s_width 32 and s_height 16 give 256 x 64. The
        /// (byte) casts keep only the low 8 bits of the OE and data polarity values.
        /// </summary>
        private BaseScreen InitScreen(string pscrname)
        {
            BaseScreen ret = new BaseScreen();
            ret.Name = pscrname;
            ret.Width = (uint)(ConstPara.UnitList[0].s_width * 8);
            ret.Height = (uint)(ConstPara.UnitList[0].s_height * 4);
            ret.OEepol = (byte)ConstPara.UnitList[0].s_oe;
            ret.Datapol = (byte)ConstPara.UnitList[0].s_data;
            ret.GetCardStruct = new CardXmlStruct(ConstPara.CardList[0]);
            ret.GetUnitStruct = new UnitXmlStruct(ConstPara.UnitList[0]);
            return ret;

        }

        /// <summary>
        /// 加载窗体事件
        /// </summary>
        private void LoadFormEvent()
        {
            // These use +=, so calling this method twice subscribes each handler twice and every
            // event then runs its handler twice.
            UserDisplayForm.uSelectEvent += new UserForms.DisplayForm.NameEventHandle(ChangeSeleDataEntity);
            UserDisplayForm.uDeleteEvent += new UserForms.DisplayForm.NameEventHandle(DelElemData);
            UserDisplayForm.uDoubleClickEvent += new UserForms.DisplayForm.NameEventHandle(ShowSelForm);
            UserDisplayForm.uChangeSizeEvent += new UserForms.DisplayForm.SizeEventHandle(ChangeElemSize);
            
        }

        /// <summary>
        /// Reads the last project path from the INI file, using the current AppProjFile when the
        /// key is missing. InitProj then opens that file or creates a new project there. The
        /// 255-character buffer limits the path length.
        /// </summary>
        private void LoadProjFile()
        {
            StringBuilder ssp = new StringBuilder(255);
            SystemAPI.GetPrivateProfileString("Project", "Project_FileName", ConstPara.AppProjFile, ssp, 255, ConstPara.AppConfigFile);
            InitProj(ssp.ToString());
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        private void ExitApplication()
        {
            // Closing the form raises its closing events, and a handler there can cancel the
            // close.
            this.Close();
        }
        /// <summary>
        /// 刷新节点树
        /// </summary>
        private void RefreshTreeView()
        {
            // Rebuilds the three-level tree of screens, programs and elements from scratch. Each
            // node's Name holds its object's Index as a string, which is the key the string
            // indexers below search by. If siblings share an Index, the indexer returns the first
            // of them.
            treeView1.Nodes.Clear();
            int scrnum = ConstPara.CurProject.ScrNum;
            for (int s = 0; s < scrnum; s++)
            {
                LEDProject.ScreenData ScrNode = ConstPara.CurProject.GetScreen(s);
                TreeNode tn = new TreeNode();
                tn.Name = ScrNode.Scr.Index.ToString();
                tn.Text = ScrNode.Scr.Name;
                int pronum = ScrNode.Pronum;
                for (int p = 0; p < pronum; p++)
                {
                    BaseProgram ProNode = ScrNode.GetProg(p);
                    TreeNode tp = new TreeNode();
                    tp.Name = ProNode.Index.ToString();
                    tp.Text = ProNode.Name;
                    int elemnum = ProNode.ElemNum;
                    for (int e = 0; e < elemnum; e++)
                    {
                        BaseEntity ElemNode = ProNode.GetElem(e);
                        TreeNode te = new TreeNode();
                        te.Name = ElemNode.Index.ToString();
                        te.Text = ElemNode.Name;
                        tp.Nodes.Add(te);
                    }
                    tn.Nodes.Add(tp);
                }
                treeView1.Nodes.Add(tn);
            }
            string ss = string.Empty;
            // A null SubScreen, as left by opening a file, selects the project's first screen.
            // Otherwise the CurScreen already set is kept, and SubScreen is then synced to it.
            if (ConstPara.SubScreen == null)
            {
                ConstPara.CurScreen = ConstPara.CurProject.GetScreen(0);
            }
            ConstPara.SubScreen = ConstPara.CurScreen.Scr;
            ss = ConstPara.CurScreen.Scr.Index.ToString();
            // CurScreen must be one of the tree's screens; if no top-level node has its Index as
            // key, the indexer returns null and Expand throws NullReferenceException.
            treeView1.Nodes[ss].Expand();
            // Selects the current screen's first program and makes it SubProgram. With no
            // programs, nothing is selected, since the Clear above removed the old selection.
            if (ConstPara.CurScreen.Pronum > 0)
            {
                ConstPara.SubProgram = ConstPara.CurScreen.GetProg(0);
                treeView1.SelectedNode = treeView1.Nodes[ss].Nodes[ConstPara.SubProgram.Index.ToString()];
            }
        }
    }
        #endregion
}
