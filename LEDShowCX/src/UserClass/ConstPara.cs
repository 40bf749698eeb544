/*
 * Holds the application's shared state as public static fields. This includes relative file paths,
 * the lists read from the XML files, the currently selected project, screen, program and entity,
 * network details, the last card-search result and the send speed. Any code can read or overwrite
 * these fields at any time. Nothing here locks them or keeps them consistent with each other.
 */
namespace LEDShowCX.UserClass
{
    using PelvoMex;
    using static PelvoMex.LEDCommunication;
    using System.Collections.Generic;
    using System.Net;

    public static class ConstPara
    {
        /// <summary>
        /// AppStartPath stays empty until some code assigns it.
        /// </summary>
        public static string AppStartPath = string.Empty;        //运行目录的路径
        public static string AppProjPath = string.Empty;         //由project路径和project文件名构成
        public static string AppLogFile = "log_uf.txt";          //log文件的路径
        public static string AppConfigFile = "Config.ini";       //程序配置文件的地址
        /// <summary>
        /// These paths are relative and use Windows backslash separators.
        /// </summary>
        public static string AppProjFile = @"Project\project_1.ufpj";           //工程文件
        public static string AppBackDIR = @"Effect\";             //文字背景的目录
        public static string AppLanguageFile = @"Language\zhCN_Application.xml";  //应用程序的语言文件地址
        public static string AppBackFile = @"zhCNlist.txt";       //文字背景的lstr文件地址

        public static string XmlCardFile = @"Language\zhCN_CardList.xml";       //核心卡xml的地址
        public static string XmlUnitFile = @"Language\zhCN_UnitList.xml";       //单元板xml地址
        public static string XmlEffectFile = @"Language\zhCN_EffectList.xml";       //内部特技xml地址
        public static string XmlBorderFile = @"Language\zhCN_BorderList.xml";       //边框特技xml地址
        public static string XmlBackgroundFile = @"Language\zhCN_BackgroundList.xml";   //背景特技xml地址

        /// <summary>
        /// The lists start as null and nothing in this class fills them, so readers must expect
        /// null.
        /// </summary>
        public static List<CardXmlStruct> CardList = null;
        public static List<UnitXmlStruct> UnitList = null;
        public static List<EffeXmlStruct> EffectList = null;
        public static List<EffeXmlStruct> BorderList = null;
        public static List<EffeXmlStruct> BackgroundList = null;

        public static LEDClipboard CurClipboard = null;          //剪切板对象 

        /// <summary>
        /// The current project and the current selection start as null. Nothing here ties
        /// CurScreen, SubScreen, SubProgram or SubEntity to CurProject.
        /// </summary>
        public static LEDProject CurProject = null;              //工程对象
        public static LEDProject.ScreenData CurScreen = null;            //屏幕对象
        public static BaseScreen SubScreen = null;               //屏幕页 对象
        public static BaseProgram SubProgram = null;                  //节目 对象
        public static BaseEntity SubEntity = null;                  //组件 对象


        /// <summary>
        /// LocalIP and LocalSubnet have no initial value, so they are null until assigned.
        /// </summary>
        public static IPAddress LocalIP;       //主机IP
        public static IPAddress LocalSubnet;   //子网掩码
        public static BaseSocket CurSocket = null;  //网络通信SOCKET

        #region  编辑文本
        //可用特技
        public static uint EditText001 = 0xE0000000;
        //可用单色
        public static uint EditText002 = 0x80000000;
        //可用双基色（不含单色）
        public static uint EditText003 = 0x20000000;
        //可用第三色
        public static uint EditText004 = 0;
        //可用单元板区域
        public static uint EditText005 = 0x40000000;
        //画中画区域
        public static uint EditText006 = 0xa0000000;
        #endregion
        #region 搜索卡
        /// <summary>
        /// CurNodeLevel and CurNodeName hold the node chosen during card search. They start as 0
        /// and empty.
        /// </summary>
        public static byte CurNodeLevel = 0;  //当前选中的级别
        public static string CurNodeName = string.Empty;    //当前选中的名称
        //当前搜索到的IP地址
        public static bool CurIPStatic = false;
        /// <summary>
        /// The byte arrays are sized for an IPv4 address (4 bytes) and a MAC-48 address (6 bytes).
        /// They are single shared instances, so writing into one changes it for every reader.
        /// </summary>
        public static byte[] CurIP = new byte[4];
        public static byte[] CurMask = new byte[4];
        public static byte[] CurGateway = new byte[4];
        public static byte[] CurMAC = new byte[6];
        #endregion

        #region 调整对话框
        /// <summary>
        /// The send speed starts at 1, and this class does not check its range.
        /// </summary>
        public static int socketsendspeed = 1;  //传输速度
        #endregion
    }
}
