using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace PelvoMex
{
    /// <summary>
    /// Communication Interface Enumeration
    /// Serial communication COM port
    /// Parallel Communication LPT Port
    /// Wireless Communication Infrared Communication
    /// </summary>
    public enum CommunicationType
    {
        /// <summary>
        /// Values are single bits, so they can be combined as flags even though the enum is not
        /// marked [Flags].
        /// </summary>
        COM = 0x0001,
        LPT = 0x0002,
        Infrared = 0x0004,
        Bluetooth = 0x0008,
        WiFi = 0x0010,
        ZigBee = 0x0020,
        Socket = 0x0040
    }

    [Serializable]
    public enum InterfaceType
    {
        /// <summary>
        /// Interface types are single bits, one per connector kind.
        /// </summary>
        U08 = 0x01,
        U12 = 0x02,
        U74 = 0x04,
        U75 = 0x08,
        U90 = 0x10
    };

    [Serializable]
    public enum UnitScnMode
    {
        /// <summary>
        /// The value equals the scan ratio, for example S16_1 is 0x10 = 16; S0_0 is the exception
        /// and uses 1.
        /// </summary>
        S0_0 = 0x01,
        S2_1 = 0x02,
        S3_1 = 0x03,
        S4_1 = 0x04,
        S5_1 = 0x05,
        S8_1 = 0x08,
        S16_1 = 0x10,
    }

    [Serializable]
    public enum UnitConnMode
    {
        /// <summary>
        /// 0x128 does not fit in one byte, unlike every other value, so this mode needs at least a
        /// 16-bit field.
        /// </summary>
        SnakeDown8 = 0x28,
        SnakeUp8 = 0x48,
        Straight = 0x60,
        BowDwon8 = 0x88,
        BowUp8 = 0xA8,
        /// <summary>
        /// The 16 and 32 variants differ by 0x02, for example SnakeDown16 0x30 and SnakeDown32
        /// 0x32.
        /// </summary>
        SnakeDown16 = 0x30,
        SnakeDown32 = 0x32,
        SnakeUp16 = 0x50,
        SnakeUp32 = 0x52,
        BowDwon16 = 0x90,
        BowDwon32 = 0x92,
        BowUp16 = 0xB0,
        BowUp32 = 0xB2,
        S5SnakeDown8 = 0xC0,
        MirrorSnakeDown8 = 0x128
    }

    [Serializable]
    public enum UnitColor
    {
        Single = 0x01,
        Double = 0x02,
        Three = 0x03,
    }

    [Serializable]
    public enum UnitDataMode
    {
        /// <summary>
        /// Polarity is stored as an all-zero or all-one byte.
        /// </summary>
        Low = 0x00,
        High = 0xFF
    }

    [Serializable]
    public enum UnitOEMode
    {
        Low = 0x00,
        High = 0xFF
    }

    /// <summary>
    /// Error code enumeration
    /// Error code = 0x1FFFFFFF & (Module ErrorCode + Local Error)
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// Module bases sit in the high bits so a local error can be added below them, for example
        /// RecordData 0x12100000 + 5 = 0x12100005.
        /// </summary>
        BaseGenerate = 0x10000000,
        ScreenHeader = 0x11000000,
        ProgramData = 0x12000000,
        RecordData = 0x12100000,
        SourceData = 0x12200000,
        LEDProject = 0x20000000,
        ScreenData = 0x21000000,
        BaseScreen = 0x22000000,
        BaseProgram = 0x23000000,
        BaseEntity = 0x24000000,
        BaseSocket = 0x30000000
    }

    /// <summary>
    ///  Screen hardware architecture structure
    /// </summary>
    struct ScreenStruct
    {
        /// <summary>
        /// Arrays here are references, so this struct has no fixed binary size until their lengths
        /// are set.
        /// </summary>
        public char[] s_version;                //Version String "HW26"
        public ushort s_width;                  //Display width
        public ushort s_height;                 //Display Height
        public ushort s_unitindex;              //Data Unit Projection Start Address

        public byte s_vorhsat;                  //Horizontal shift control

        #region 左数据引脚配置
        public byte s_scanclk;                  //Scan clock
        public byte s_collevel;                 //column drive level
        public byte s_sacnmode;                 //Scanning chip
        public byte s_oepolar;                  //OE polarity
        public byte s_datapolar;                //Data polarity
        public byte s_dwidth;                   //Data side panel material width
        public byte s_dheight;                  //Data Panel Material Height
        public byte s_colioact;                 //Column IO does not work after refreshing the display
        public byte s_datarxsate;               //Data side light control
        public ushort s_dsacnmod;               //Data side sweep mode
        public ushort s_dstream;                //Extra data
        public ushort s_dstime;                 //OE off time
        #endregion   

        public ushort s_starttime;              //default timing start time
        public ushort s_endtime;                //default timing end time
        public ushort s_playweek;               //default timing Weekly play mark

        public ushort s_runobjnum;              //Number of run object effects
        /// <summary>
        /// Each entry pairs a voltage with a time value.
        /// </summary>
        public LightStruct[] s_light;           //brightness voltage table
        public uint[] s_runoff;                 //Object track asset reserved address
    };

    struct LightStruct
    {
        public uint s_Voltage;
        public ushort s_Time;
    }

    /// <summary>
    /// Program structure storage structure
    /// Marked as a valid program ProgramState = 0x3CC3
    /// Program state ProgramState = 0
    /// </summary>
    struct ProgramStruct
    {
        public ProgramHeaderStruct s_proheader;
        public ProgramDataStruct s_prodata;
    }

    /// <summary>
    /// program header structure
    /// </summary>
    struct ProgramHeaderStruct
    {
        /// <summary>
        /// programStart time year month day
        /// </summary>
        public uint s_starttime;

        /// <summary>
        /// programEnd time era month day
        /// </summary>
        public uint s_endtime;

        /// <summary>
        /// The specified time to play the program
        /// </summary>
        public ushort s_playweek;

        /// <summary>
        /// / timing time play
        /// </summary>
        public ushort s_playtime;

        /// <summary>
        /// Total number of program screens
        /// </summary>
        public byte s_palynum;

        /// <summary>
        /// total number of files referenced
        /// </summary>
        public byte s_recordnum;

        /// <summary>
        /// Matches the back and rim groups of ProgramDataStruct field for field.
        /// </summary>
        public uint s_backoff;
        public ushort s_backruneff;
        public ushort s_backeffnum;
        public ushort s_backtmpnum;
        public ushort s_backrunsp;
        public ushort s_backrandsp;
        public ushort s_backstop;
        public ushort s_backrunt;

        public uint s_rimoff;
        public ushort s_rimruneff;
        public ushort s_rimeffnum;
        public ushort s_rimtmpnum;
        public ushort s_rimrunsp;
        public ushort s_rimrandsp;
        public ushort s_rimstop;
        public ushort s_rimrunt;
    }

    /// <summary>
    /// Project Configuration File Configuration
    /// </summary>
    struct LEDConfStruct
    {
        public CommunicationType s_commtype;                //Communication Type
        public ScreenStruct s_scrconfig;                    //hardware configuration 
        public ProgramStruct[] s_programdata;               //program list data
    }
    [Serializable]
    public struct EffeXmlStruct
    {
        public ushort s_index;
        public String s_name;
        public ushort s_value;
        public byte s_speed;
        public byte s_stop;
        public Boolean s_valid;
    }
}
