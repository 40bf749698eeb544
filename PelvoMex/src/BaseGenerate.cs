/*
 * Turns a screen description and its programs into little-endian byte streams: a configuration
 * header for the screen and one data stream per program. The constructor builds a ScreenHeader
 * from the screen settings and a ProgramData for each program that has elements. Each ProgramData
 * builds a 64-byte RecordData and a SourceData per element, and works out at construction where
 * each element's data will sit in the stream. GetScrConfigBytes must run before GetProgramBytes,
 * because the second call writes each program's offset into the header array the first one
 * created. SourceData turns bitmaps into six bit planes of 6-bit channel values after a contrast
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

namespace PelvoMex
{
    /// <summary>
    /// Holds the screen header and one ProgramData slot per project program. It also keeps the last
    /// header and program byte arrays it produced. Dispose releases the programs but leaves
    /// _scrconfig in place, so GetScrConfigBytes still works afterwards while every program-based
    /// member fails.
    /// </summary>
    public class BaseGenerate:IDisposable
    {
        /// <summary>
        /// Created by GetScrConfigBytes and then changed in place by GetProgramBytes, which fills
        /// its offset table. Arrays are references, so the array a caller got from
        /// GetScrConfigBytes is this same object and also shows the offsets once GetProgramBytes
        /// has run.
        /// </summary>
        internal byte[] _headerbytes;
        /// <summary>
        /// The concatenated streams of all emitted programs from the last GetProgramBytes call;
        /// null until that call.
        /// </summary>
        internal byte[] _programbytes;
        /// <summary>
        /// Byte index of the program offset table inside the header, copied from
        /// ScreenHeader.Progaddr by GetScrConfigBytes and 0 before that. With the default five
        /// brightness levels it is 38 + 5 × 6 = 68.
        /// </summary>
        private int _praddroffset;
        private bool IsDisposed = false;

        /// <summary>
        /// 发送方式
        /// </summary>
        public CommunicationType _commtype;

        /// <summary>
        /// 信息头比特流
        /// </summary>
        public byte[] Headerbytes
        {
            get { return _headerbytes; }
        }

        /// <summary>
        /// 节目数据比特流
        /// </summary>
        public byte[] Programbytes
        {
            get { return _programbytes; }
        }

        /// <summary>
        /// 节目的空白地址
        /// </summary>
        public int ProgramAddrOffset
        {
            get { return _praddroffset; }
        }

        /// <summary>
        /// 节目总数
        /// </summary>
        public int ProgramNumber
        {
            // Counts array slots, including the null slots left for programs without elements, so
            // it can be larger than the header's program count. Example: four project programs
            // with one empty gives 4 here but 3 in _runobjnum.
            get { return _programdata.Length; }
        }

        /// <summary>
        /// 模组配置结构
        /// </summary>
        public ScreenHeader _scrconfig;

        /// <summary>
        /// 节目数据结构
        /// </summary>
        public ProgramData[] _programdata;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pscrdata">屏幕数据结构</param>
        public BaseGenerate(LEDProject.ScreenData pscrdata)
        {
            // Both checks throw the same BaseGenerate error code, so a project needs at least one
            // program to be accepted at all.
            if (pscrdata == null) throw new Exception(ErrorCode.BaseGenerate.ToString());
            if (pscrdata.Pronum <= 0) throw new Exception(ErrorCode.BaseGenerate.ToString());
            _headerbytes = null;
            _programbytes = null;
            ushort objnum = 0;
            int protnum = pscrdata.Pronum;
            // The header is built first because its Datapolar value is handed to every ProgramData
            // built in the loop below.
            _scrconfig = new ScreenHeader(pscrdata._scr);
            // Sized to Pronum, so slot i always matches project program i; this is the index
            // GetProgramNum and SaveProgramNum expect.
            _programdata = new ProgramData[protnum];

            // Programs with no elements are left null in _programdata. GetProgramBytes skips them,
            // and GetProgramNum and SaveProgramNum fail on them.
            for (int i = 0; i < protnum; i++)
            {
                // The slot is chosen by ElemNum, but ProgramData itself sizes its records from
                // Data.Count and throws if Data is null.
                if (pscrdata._prolist[i].ElemNum > 0)
                {
                    _programdata[i] = new ProgramData(pscrdata._prolist[i], pscrdata._scr.ColorSort, _scrconfig.Datapolar);
                    objnum++;
                }
            }

            // Replaces the Pronum value the ScreenHeader constructor stored with the number of
            // programs actually built. Example: programs with 3, 0 and 5 elements give objnum 2,
            // which matches the number of offset entries GetProgramBytes writes, since every built
            // program reports IsNull false.
            _scrconfig._runobjnum = objnum;
        }

        /// <summary>
        /// Standard dispose pattern: the real work is in Dispose(bool), and the finalizer is
        /// cancelled because the programs have already been released.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes every non-null program and clears the array. After this, ProgramNumber and
        /// every method that uses _programdata fail.
        /// </summary>
        protected void Dispose(bool pdisposing)
        {
            // Walks the slot array, disposing each built program and clearing every slot before
            // dropping the array itself.
            int tempnum = 0;
            if (!this.IsDisposed)
            {
                // GC.Collect is only run on the explicit Dispose path, never from the finalizer.
                if (pdisposing)
                {
                    GC.Collect();
                }
                if (_programdata != null)
                {
                    tempnum = _programdata.Length;
                    for (int i = 0; i < tempnum; i++)
                    {
                        if (_programdata[i] != null)
                        {
                            _programdata[i].Dispose();
                        }
                        _programdata[i] = null;
                    }
                    _programdata = null;
                }
            }
            // Set after the body whether or not the body ran, so a second Dispose call does
            // nothing.
            this.IsDisposed = true;
        }

        /// <summary>
        /// The finalizer path still disposes every non-null ProgramData, just without the
        /// GC.Collect call.
        /// </summary>
        ~BaseGenerate()
        {
            Dispose(false);
        }

        /// <summary>
        /// 得到屏体配置结构比特流
        /// </summary>
        /// <returns>返回屏体配置结构比特流</returns>
        public virtual byte[] GetScrConfigBytes()
        {

            // Each call builds a fresh header whose offset table is all zeros. Calling this again
            // after GetProgramBytes throws away the offsets already written, so GetProgramBytes
            // must then run again.
            _headerbytes = _scrconfig.GetHeaderData();
            // Progaddr is only assigned inside GetHeaderData, so it has to be read after that
            // call; read earlier it would still be 0.
            _praddroffset = _scrconfig.Progaddr;
           
            return _headerbytes;
        }

        /// <summary>
        /// 得到节目结构比特流
        /// </summary>
        /// <returns>返回节目结构比特流</returns>
        public virtual byte[] GetProgramBytes()
        {
            // Requires a prior GetScrConfigBytes call, because the offsets are written into that
            // header array.
            if (_headerbytes == null) throw new Exception(ErrorCode.BaseGenerate.ToString());
            // Running offset of the next program, measured from the start of the program stream,
            // so the first emitted program is always at 0. Example: programs of 1200 and 800 bytes
            // get entries 0 and 1200, and the returned array is 2000 bytes.
            int proaddr=0;
            // Write cursor into the header's offset table; it moves 4 bytes for each program
            // emitted.
            int tempaddr = _scrconfig.Progaddr ;
            List<byte> tempblist = new List<byte>();
            int protnum = _programdata.Length;

            for (int j = 0; j < protnum; j++)
            {
                if (_programdata[j] != null)
                {
                    // Null slots and IsNull programs get neither data nor a table entry. Entries
                    // therefore stay packed, so table entry k belongs to the k-th emitted program
                    // and not to project program k.
                    if (!_programdata[j].IsNull)
                    {
                        // GetProgramData must be called before ProLength is read below, because it
                        // is what sets the length. Swapping these steps would add a stale length.
                        tempblist.AddRange(_programdata[j].GetProgramData());
                        // Each offset is stored as a 32-bit little-endian value, lowest byte
                        // first.
                        _headerbytes[tempaddr++] = (byte)proaddr;
                        _headerbytes[tempaddr++] = (byte)(proaddr >> 8);
                        _headerbytes[tempaddr++] = (byte)(proaddr >> 16);
                        _headerbytes[tempaddr++] = (byte)(proaddr >> 24);
                        // The table has room for 64 entries (ProgramLength); each emitted program
                        // uses one.
                        proaddr += _programdata[j].ProLength;
                    }
                }
            }

            // The result is both returned and kept in _programbytes.
            _programbytes = tempblist.ToArray();
            return _programbytes;
        }


        /// <summary>
        /// 得到某一个节目数据比特流
        /// </summary>
        /// <param name="pno">节目序号</param>
        /// <returns>节目数据比特流</returns>
        public virtual byte[] GetProgramNum(int pno)
        {
            // Only negative indexes are checked here. An index past the last slot throws from the
            // array access. As a side effect, the call also sets that program's ProLength.
            if (pno < 0) throw new Exception(ErrorCode.BaseGenerate.ToString());
            return _programdata[pno].GetProgramData();
        }

        /// <summary>
        /// 保存某一个节目数据
        /// </summary>
        /// <param name="pno">节目序号</param>
        /// <param name="pfilename">保存文件名</param>
        /// <returns>节目的长度</returns>
        public virtual int SaveProgramNum(int pno ,string pfilename)
        {
            // pno is a slot index in the project's program list, the same indexing GetProgramNum
            // uses. The file written here has the same content sequence as the GetProgramData
            // stream.
            if (pno < 0) throw new Exception(ErrorCode.BaseGenerate.ToString());
            // ProLength is only valid after SaveProgramData (or GetProgramData) has run, so the
            // length is read after the save.
            _programdata[pno].SaveProgramData(pfilename);
            return _programdata[pno].ProLength;
        }



        /// <summary>
        /// 保存数据文件
        /// </summary>
        internal virtual void SaveFile()
        {
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        internal virtual void SendData()
        {
        }

        /// <summary>
        /// 屏体配置结构
        /// </summary>
        public class ScreenHeader
        {
            /// <summary>
            /// Exactly eight characters taken from the card version string. GetHeaderData writes
            /// each one as a single byte, so only the low 8 bits of each character are kept.
            /// </summary>
            internal char[] _version;
            internal ushort _width;
            internal ushort _height;
            /// <summary>
            /// Stored as an int, but GetHeaderData writes only its low 16 bits.
            /// </summary>
            internal int _unitindex;
            /// <summary>
            /// 0 when the screen's _vorh flag is set, 1 otherwise.
            /// </summary>
            internal byte _vorhsat;
            internal byte _scanclk;
            internal byte _collevel;
            /// <summary>
            /// Besides being written to the header, this scan mode value is the divisor used to
            /// derive _dstime in the constructor.
            /// </summary>
            internal byte _sacnmode;
            internal byte _oepolar;
            internal byte _datapolar;
            internal byte _dwidth;
            internal byte _dheight;
            internal byte _colioact;
            internal byte _datarxsate;
            /// <summary>
            /// Either 0 or 256, so in the header it is always written as a low byte of 0 and a high
            /// byte of 0 or 1.
            /// </summary>
            internal ushort _dsacnmod;
            internal ushort _dstream;
            internal ushort _dstime;

            /// <summary>
            /// Both hold BCD time values, with the hour in the high byte and the minutes in the low
            /// byte. Both are 0xFFFF when the screen's switch-off option is off.
            /// </summary>
            internal ushort _starttime;
            internal ushort _endtime;
            internal ushort _playweek;
            /// <summary>
            /// Starts as the screen's Pronum. BaseGenerate's constructor overwrites it with the
            /// number of programs that have elements.
            /// </summary>
            internal ushort _runobjnum;

            /// <summary>
            /// Brightness table. Its byte length (LevelNum × 6) sets where the offset table starts
            /// in the header.
            /// </summary>
            internal LightData _light;
            /// <summary>
            /// Allocated with ProgramLength entries in the constructor. The header's offset table
            /// is written by GetHeaderData and GetProgramBytes, not taken from this array.
            /// </summary>
            internal UInt32[] _runoff; 
            /// <summary>
            /// Size of the fixed part GetHeaderData writes before the brightness table: 8 version
            /// bytes, three 16-bit values, ten single bytes and seven 16-bit values, which add up
            /// to 38.
            /// </summary>
            internal readonly int BaseGenerateLength = 38;
            /// <summary>
            /// Number of 4-byte entries in the program offset table, so the table takes 256 bytes
            /// at the end of the header.
            /// </summary>
            internal readonly int ProgramLength = 64;
            /// <summary>
            /// Header index where the offset table begins. It is set by GetHeaderData and depends
            /// on how many brightness levels the table has.
            /// </summary>
            internal int _progaddr;



            /// <summary>
            /// 屏体版本
            /// </summary>
            public virtual char[] Version
            {
                get { return _version; }
                set { _version = value; }
            }

            /// <summary>
            /// 屏宽
            /// </summary>
            public virtual ushort Width
            {
                get { return _width; }
                set { _width = value; }
            }

            /// <summary>
            /// 屏高
            /// </summary>
            public virtual ushort Height
            {
                get { return _height; }
                set { _height = value; }
            }

            /// <summary>
            /// 接收卡接收方式
            /// </summary>
            public virtual byte Vorhsat
            {
                get { return _vorhsat; }
                set { _vorhsat = value; }
            }

            /// <summary>
            /// 扫描时钟
            /// </summary>
            public virtual byte Scanclk
            {
                get { return _scanclk; }
                set { _scanclk = value; }
            }

            /// <summary>
            /// 消隐电平
            /// </summary>
            public virtual byte Collevel
            {
                get { return _collevel; }
                set { _collevel = value; }
            }

            /// <summary>
            /// 扫描方式
            /// </summary>
            public virtual byte Sacnmode
            {
                get { return _sacnmode; }
                set { _sacnmode = value; }
            }

            /// <summary>
            /// OE电平
            /// </summary>
            public virtual byte OEpolar
            {
                get { return _oepolar; }
                set { _oepolar = value; }
            }

            /// <summary>
            /// 数据电平
            /// </summary>
            public byte Datapolar
            {
                get { return _datapolar; }
                set { _datapolar = value; }
            }

            /// <summary>
            /// 扫描板宽度
            /// </summary>
            public virtual byte Dwidth
            {
                get { return _dwidth; }
                set { _dwidth = value; }
            }

            /// <summary>
            /// 扫描板高度
            /// </summary>
            public virtual byte Dheight
            {
                get { return _dheight; }
                set { _dheight = value; }
            }

            /// <summary>
            /// 扫描板颜色顺序
            /// </summary>
            public virtual byte Colioact
            {
                get { return _colioact; }
                set { _colioact = value; }
            }

            /// <summary>
            /// 数据输出模式
            /// </summary>
            public virtual byte Datarxsate
            {
                get { return _datarxsate; }
                set { _datarxsate = value; }
            }

            /// <summary>
            /// 隔行扫描
            /// </summary>
            public virtual ushort Dsacnmod
            {
                get { return _dsacnmod; }
                set { _dsacnmod = value; }
            }

            /// <summary>
            /// 数据流类型
            /// </summary>
            public virtual ushort Dstream
            {
                get { return _dstream; }
                set { _dstream = value; }
            }

            /// <summary>
            /// 数据率
            /// </summary>
            public virtual ushort Dstime
            {
                get { return _dstime; }
                set { _dstime = value; }
            }

            /// <summary>
            /// 开屏时间
            /// </summary>
            public virtual ushort Starttime
            {
                get { return _starttime; }
                set { _starttime = value; }
            }

            /// <summary>
            /// 关屏时间
            /// </summary>
            public virtual ushort Endtime
            {
                get { return _endtime; }
                set { _endtime = value; }
            }

            /// <summary>
            /// 开关屏时间选择
            /// </summary>
            public virtual ushort Playweek
            {
                get { return _playweek; }
                set { _playweek = value; }
            }

            /// <summary>
            /// 节目数量
            /// </summary>
            public virtual ushort Runobjnum
            {
                get { return _runobjnum; }
                set { _runobjnum = value; }
            }

            /// <summary>
            /// 亮度时间表
            /// </summary>
            public virtual LightData Light
            {
                get { return _light; }
                set { _light = value; }
            }

            /// <summary>
            /// 节目偏移表
            /// </summary>
            public virtual uint[] Runoff
            {
                get { return _runoff; }
                set { _runoff = value; }
            }

            /// <summary>
            /// 节目的起始地址
            /// </summary>
            public virtual int Progaddr
            {
                get { return _progaddr; }
                set { _progaddr = value; }
            }

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="pscr">显示屏结构</param>
            public ScreenHeader(BaseScreen pscr)
            {
                // A null screen is rejected before the try block, so it raises the ScreenHeader
                // error directly.
                if (pscr == null) throw new Exception(ErrorCode.ScreenHeader.ToString());
                // ToCharArray(0, 8) needs at least eight characters; a shorter version string is
                // rejected here instead of failing inside the try.
                if (pscr.GetCardStruct.s_version.Length < 8) throw new Exception(ErrorCode.ScreenHeader.ToString());
                // Any failure while converting the screen settings is replaced by the generic
                // ScreenHeader error, and the original exception is not kept.
                try
                {
                    _version = pscr.GetCardStruct.s_version.ToCharArray(0, 8);
                    _width =(ushort) pscr.Width;
                    _height = (ushort)pscr.Height;
                    // Height is multiplied by the number of colours per unit, since the two checks
                    // are exclusive. Example: 32 rows on a three-colour unit are written as 96.
                    if (pscr.GetUnitStruct.s_color == UnitColor.Double) _height *= 2;
                    if(pscr.GetUnitStruct.s_color == UnitColor.Three) _height*=3;
                    _unitindex = pscr.Index;
                    // The flag is inverted: a true _vorh is stored as 0.
                    _vorhsat = (byte)(pscr._vorh ? 0 : 1);
                    _scanclk = (byte)pscr.Speed;
                    _collevel =(byte)pscr.Collv;
                    _sacnmode =(byte)(int)pscr.GetUnitStruct.s_scanmode;
                    _oepolar =pscr.OEepol;
                    _datapolar = pscr.Datapol;
                    _dwidth = (byte)pscr.GetUnitStruct.s_width;
                    _dheight = (byte)pscr.GetUnitStruct.s_confhei;
                    _colioact =(byte) pscr.GetUnitStruct.s_iocolor;
                    _datarxsate = 0;
                    // Serrate true sets the value 256, which is bit 0 of the high byte in the
                    // header.
                    _dsacnmod = (ushort)(pscr.Serrate ? 256 : 0);
                    _dstream = (ushort)(int)pscr.GetUnitStruct.s_conn;
                    // pscr.Rate only acts as a switch. When it is 0 the value stays 0; otherwise
                    // it is recomputed by integer division as unit rate × 4 / scan mode. Example:
                    // s_rate 25 and scan mode 8 give 100 / 8 = 12. A scan mode of 0 with a nonzero
                    // Rate raises a divide-by-zero, which the catch turns into the ScreenHeader
                    // error.
                    _dstime = pscr.Rate;
                    if (pscr.Rate != 0)
                    {
                        _dstime = (ushort)(pscr.GetUnitStruct.s_rate * 4 / _sacnmode);
                    }

                    // 0xFFFF for both times when Switchoff is false; the block below replaces them
                    // when it is true.
                    _starttime = 0xFFFF;
                    _endtime = 0xFFFF;

                    if(pscr.Switchoff)
                    {
                        // Addition binds tighter than the shift, so the two BCD hour digits are
                        // combined first and then moved into the high byte. Example for 13:45:
                        // hour digits 1 and 3 give (1 << 4) + 3 = 0x13, shifted to 0x1300. The
                        // minute line adds 0x45, giving 0x1345.
                        _starttime = (ushort)(((pscr.TimeON.Hour / 10) << 4) +
                            (pscr.TimeON.Hour % 10) << 8);

                        // Minutes go into the low byte as two BCD digits, e.g. 45 becomes 0x45.
                        _starttime += (ushort)(((pscr.TimeON.Minute / 10) << 4) +
                            (pscr.TimeON.Minute % 10));

                        // Same BCD layout as the start time, e.g. 07:05 becomes 0x0705.
                        _endtime = (ushort)(((pscr.TimeOFF.Hour / 10) << 4) +
                            (pscr.TimeOFF.Hour % 10) << 8);

                        _endtime += (ushort)(((pscr.TimeOFF.Minute / 10) << 4) +
                            (pscr.TimeOFF.Minute % 10));
                    }

                    // Copied as is from the screen's Timeweek setting and written as a 16-bit
                    // value.
                    _playweek = pscr.Timeweek;

                    // Provisional value; BaseGenerate replaces it after it has counted the
                    // programs that have elements.
                    _runobjnum = pscr.Pronum;
                    // Light 0 copies the unit's s_light table into the per-level times. Any other
                    // value fixes every level to one entry: Light 3 sets all five times to
                    // s_light[2].
                    if (pscr.Light == 0)
                    {
                        _light = new LightData(pscr.GetUnitStruct.s_light);
                    }
                    else
                    {
                        _light = new LightData((byte)pscr.Light,pscr.GetUnitStruct.s_light);
                    }
                    // Sized to ProgramLength, the same size as the header's offset table.
                    _runoff = new UInt32[ProgramLength];
                }
                catch
                {
                    throw new Exception(ErrorCode.ScreenHeader.ToString());
                }
            }

            /// <summary>
            /// Builds the header as 38 fixed bytes, then the brightness table at 6 bytes per level,
            /// then ProgramLength zeroed 4-byte entries. With five levels that is 38 + 30 + 256 =
            /// 324 bytes, with the table at index 68. Each call returns a new array.
            /// </summary>
            public virtual byte[] GetHeaderData()
            {
                int tempindx = 0;
                byte[] tempbyte = null;
                byte[] templightbyte = _light.GetLightData();
                tempbyte = new byte[BaseGenerateLength + templightbyte.Length + ProgramLength * 4];

                for(int i=0;i<8;i++)
                {
                    // Each version character is cut to its low byte.
                    tempbyte[tempindx++] = (byte)_version[i];
                }
                tempbyte[tempindx++] = (byte)_width;
                tempbyte[tempindx++] = (byte)(_width >> 8);
                tempbyte[tempindx++] = (byte)_height;
                tempbyte[tempindx++] = (byte)(_height >> 8);
                // Only the low 16 bits of the unit index reach the header.
                tempbyte[tempindx++] = (byte)_unitindex;
                tempbyte[tempindx++] = (byte)(_unitindex >> 8);
                tempbyte[tempindx++] = _vorhsat;
                tempbyte[tempindx++] = _scanclk;
                tempbyte[tempindx++] = _collevel;
                tempbyte[tempindx++] = _sacnmode;
                tempbyte[tempindx++] = _oepolar;
                tempbyte[tempindx++] = _datapolar;
                tempbyte[tempindx++] = _dwidth;
                tempbyte[tempindx++] = _dheight;
                tempbyte[tempindx++] = _colioact;
                tempbyte[tempindx++] = _datarxsate;
                tempbyte[tempindx++] = (byte)_dsacnmod;
                tempbyte[tempindx++] = (byte)(_dsacnmod >> 8);
                tempbyte[tempindx++] = (byte)_dstream;
                tempbyte[tempindx++] = (byte)(_dstream >> 8);
                tempbyte[tempindx++] = (byte)_dstime;
                tempbyte[tempindx++] = (byte)(_dstime >> 8);
                tempbyte[tempindx++] = (byte)_starttime;
                tempbyte[tempindx++] = (byte)(_starttime >> 8);
                tempbyte[tempindx++] = (byte)_endtime;
                tempbyte[tempindx++] = (byte)(_endtime >> 8);
                tempbyte[tempindx++] = (byte)_playweek;
                tempbyte[tempindx++] = (byte)(_playweek >> 8);
                tempbyte[tempindx++] = (byte)_runobjnum;
                tempbyte[tempindx++] = (byte)(_runobjnum >> 8);
                // The brightness table follows the fixed part directly, so any change to LevelNum
                // moves the offset table.
                templightbyte.CopyTo(tempbyte, tempindx);
                tempindx += templightbyte.Length;

                // Records where the offset table starts so that GetScrConfigBytes can publish it
                // and GetProgramBytes can fill the table.
                _progaddr = tempindx;
                // A new byte array already holds zeros, so these writes only move the index across
                // the table; the real entries are written later by GetProgramBytes.
                for(int i=0;i<ProgramLength;i++)
                {
                    tempbyte[tempindx++] = 0;
                    tempbyte[tempindx++] = 0;
                    tempbyte[tempindx++] = 0;
                    tempbyte[tempindx++] = 0;
                }
                return tempbyte;
            }
            /// <summary>
            /// 亮度切换时间表
            /// </summary>
            public class LightData
            {
                /// <summary>
                /// Five default values are set by every constructor that is not given voltages: 0,
                /// 100, 500, 800 and 16383. Each one pairs with the _time entry at the same index.
                /// </summary>
                internal UInt32[] _voltage ;
                /// <summary>
                /// One 16-bit value per level, written after that level's voltage by GetLightData.
                /// </summary>
                internal UInt16[] _time ;
                /// <summary>
                /// 5 unless a constructor that takes plvnum sets it. A readonly field may still be
                /// assigned inside a constructor.
                /// </summary>
                internal readonly int LevelNum = 5;

                /// <summary>
                /// 构造函数
                /// </summary>
                public LightData()
                {
                    // Default voltages with every time entry left at 0.
                    _voltage = new uint[LevelNum];
                    _time = new ushort[LevelNum];
                    _voltage[0] = 0;
                    _voltage[1] = 100;
                    _voltage[2] = 500;
                    _voltage[3] = 800;
                    _voltage[4] = 16383;
                }

                /// <summary>
                /// 构造函数
                /// </summary>
                /// <param name="ptime">驱动芯片的dc点数</param>
                public LightData(UInt16[] ptime)
                {
                    _voltage = new uint[LevelNum];
                    _time = new ushort[LevelNum];
                    _voltage[0] = 0;
                    _voltage[1] = 100;
                    _voltage[2] = 500;
                    _voltage[3] = 800;
                    _voltage[4] = 16383;
                    // ptime may be shorter than LevelNum, which leaves zeros in the remaining
                    // entries. If it is longer, CopyTo throws an ArgumentException.
                    ptime.CopyTo(_time,0);
                }

                /// <summary>
                /// 构造函数
                /// </summary>
                /// <param name="plv">亮度级别</param>
                /// <param name="ptime">DC点数</param>
                public LightData(byte plv,UInt16[] ptime)
                {
                    if(plv<0) throw new Exception("error 1101");
                    // plv counts from 1, so plv 1 selects ptime[0]. A plv of 0 wraps to 255 in the
                    // byte cast, so ptime would then need 256 entries.
                    byte tempempty = (byte)(plv - 1);
                    _time = new ushort[LevelNum];
                    _voltage = new uint[LevelNum];
                    _voltage[0] = 0;
                    _voltage[1] = 100;
                    _voltage[2] = 500;
                    _voltage[3] = 800;
                    _voltage[4] = 16383;
                    // Every level gets the same time value, which fixes one brightness across all
                    // voltage steps.
                    for (int i = 0;i<LevelNum;i++ )
                    {
                        _time[i] = ptime[tempempty];
                    }
                }

                /// <summary>
                /// 构造函数
                /// </summary>
                /// <param name="plvnum">亮度级数</param>
                /// <param name="pvol">电压数组</param>
                /// <param name="ptime">点数数组</param>
                public LightData(byte plvnum , UInt32[] pvol, UInt16[] ptime)
                {
                    // The level count must be positive and must match the lengths of both arrays
                    // exactly.
                    if (plvnum <= 0) throw new Exception("error 1101");
                    if (pvol.Length != plvnum) throw new Exception("error 1101");
                    if (ptime.Length != plvnum) throw new Exception("error 1101");
                    // LevelNum is set before the arrays are sized, so it also sets GetLightData's
                    // output length of plvnum × 6.
                    LevelNum = plvnum;
                    _voltage = new uint[LevelNum];
                    _time = new ushort[LevelNum];
                    pvol.CopyTo(_voltage, 0);
                    ptime.CopyTo(_time, 0);
                }

                /// <summary>
                /// 构造函数
                /// </summary>
                /// <param name="plv">亮度级别</param>
                /// <param name="plvnum">亮度级数</param>
                /// <param name="pvol">电压数组</param>
                /// <param name="ptime">点数数组</param>
                public LightData(byte plv,byte plvnum, UInt32[] pvol, UInt16[] ptime)
                {
                    if (plvnum <= 0) throw new Exception("error 1101");
                    if (pvol.Length != plvnum) throw new Exception("error 1101");
                    if (ptime.Length != plvnum) throw new Exception("error 1101");
                    LevelNum = plvnum;
                    _voltage = new uint[LevelNum];
                    _time = new ushort[LevelNum];
                    pvol.CopyTo(_voltage, 0);
                    // Unlike the two-argument constructor, plv indexes ptime directly with no
                    // minus one. Example: plv 2 sets every time to ptime[2].
                    for (int i = 0; i < plvnum; i++ )
                    {
                        _time[i] = ptime[plv];
                    }
                }
                
                /// <summary>
                /// 得到亮度切换比特流
                /// </summary>
                /// <returns>返回比特流</returns>
                public virtual byte[] GetLightData()
                {
                    // Writes 6 bytes per level: the voltage as 4 little-endian bytes, then the
                    // time as 2. Example: voltage 16383 with time 0 gives FF 3F 00 00 00 00.
                    int tempindx = 0;
                    byte[] templight = null;
                    templight = new byte[LevelNum * 6];
                    for(int i=0;i<LevelNum;i++)
                    {
                        templight[tempindx++] = (byte)_voltage[i];
                        templight[tempindx++] = (byte)(_voltage[i]>>8);
                        templight[tempindx++] = (byte)(_voltage[i]>>16);
                        templight[tempindx++] = (byte)(_voltage[i]>>24);
                        templight[tempindx++] = (byte)_time[i];
                        templight[tempindx++] = (byte)(_time[i]>>8);

                    }
                    return templight;
                }
            }
        }



        /// <summary>
        /// One program's header fields, with one RecordData and one SourceData for each element in
        /// the same index order. The constructor works out every element's data offset.
        /// GetProgramData builds the stream in memory and SaveProgramData writes it to a file; each
        /// sets ProLength.
        /// </summary>
        public class ProgramData :IDisposable
        {
            /// <summary>
            /// Seconds since 2000-01-01 00:00 as an absolute value, so a moment before that date is
            /// also stored as a positive distance. Example: 2000-01-02 00:00 gives 86400.
            /// </summary>
            internal UInt32 _starttime ;
            internal UInt32 _endtime;
            /// <summary>
            /// The low 8 bits come from WeekOn. Above them, at most one of bits 8, 9 and 10 is set,
            /// chosen by the date and time flags.
            /// </summary>
            internal UInt16 _playweek;
            /// <summary>
            /// Only one of these two is taken from the program. A duration program keeps a play
            /// count of 1; a count-based program keeps a play time of 0.
            /// </summary>
            internal UInt16 _playtime;
            internal byte _palynum;
            /// <summary>
            /// Element count written into the header, stored as a byte.
            /// </summary>
            internal byte _recordnum;
            /// <summary>
            /// These program-level background and border fields are all set to 0 by the constructor
            /// and are written as zeros in the header.
            /// </summary>
            internal UInt32 _backoff;
            internal UInt16 _backruneff;
            internal UInt16 _backeffnum;
            internal UInt16 _backtmpnum;
            internal UInt16 _backrunsp;
            internal UInt16 _backrandsp;
            internal UInt16 _backstop;
            internal UInt16 _backrunt;
            internal UInt32 _rimoff;
            internal UInt16 _rimruneff;
            internal UInt16 _rimeffnum;
            internal UInt16 _rimtmpnum;
            internal UInt16 _rimrunsp;
            internal UInt16 _rimrandsp;
            internal UInt16 _rimstop;
            internal UInt16 _rimrunt;
            /// <summary>
            /// Parallel arrays: _rdata[i] and _sdata[i] describe the same element i.
            /// </summary>
            internal RecordData[] _rdata;
            internal SourceData[] _sdata ;
            /// <summary>
            /// 0 until GetProgramData or SaveProgramData has run.
            /// </summary>
            private int _prolength = 0;
            private bool _isNull = false;
            /// <summary>
            /// Byte size of the program header GetProgramData writes: two 32-bit times, two 16-bit
            /// values, two single bytes, then twice a 32-bit offset followed by seven 16-bit
            /// values, which adds up to 50.
            /// </summary>
            internal readonly UInt32 ProgramHeaderLength = 50;
            private bool IsDisposed = false;

            /// <summary>
            /// 节目数据长度
            /// </summary>
            public int ProLength
            {
                get { return _prolength; }
            }

            /// <summary>
            /// 数据是否为空
            /// </summary>
            public bool IsNull
            {
                get { return _isNull; }
            }

            /// <summary>
            /// 空构造函数 （主要是为了空节目
            /// </summary>
            public ProgramData()
            {
                // Leaves the arrays null and _recordnum 0, so GetProgramData and SaveProgramData
                // throw for this object. GetProgramBytes skips it because IsNull is true.
                _isNull = true;
            }

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="pprogram">单个节目数据结构</param>
            /// <param name="pcolorsort">颜色顺序</param>
            public ProgramData(BaseProgram pprogram , int[] pcolorsort, byte pdatapol)
            {
                // The element count comes from Data.Count; ElemNum is only used to check that the
                // program is not empty.
                if (pprogram.Data == null) throw new Exception(ErrorCode.ProgramData.ToString());
                if (pprogram.ElemNum <= 0) throw new Exception(ErrorCode.ProgramData.ToString());
                int elemcount =pprogram.Data.Count ;
                _isNull = false;
                _playweek = 0xFFFF;
                _playtime = 0;
                _palynum = 1;
                // A duration program stores PlayLong and keeps _palynum at 1. Otherwise PlayNum is
                // stored and _playtime stays 0.
                if (pprogram.IsUseLong)
                {
                    _playtime = pprogram.PlayLong;
                }
                else
                {
                    _palynum = pprogram.PlayNum;
                }

                _recordnum = (byte)elemcount ;

                _starttime = UInt32.MaxValue;
                _endtime = UInt32.MaxValue;
                DateTime tempdate = new DateTime(2000, 1, 1, 0, 0, 0);
                // Both times are measured from midnight on 2000-01-01.
                TimeSpan temptimespan1 = pprogram.TurnOn - tempdate;
                TimeSpan temptimespan2 = pprogram.TurnOff - tempdate;
                // TotalSeconds is truncated to whole seconds by the uint cast.
                _starttime = (UInt32)Math.Abs(temptimespan1.TotalSeconds);
                _endtime = (UInt32)Math.Abs(temptimespan2.TotalSeconds);
                // Example: WeekOn 0x7F with only the time flag set gives 0x7F | 0x200 = 0x27F.
                // With both flags set, bit 10 is used instead of bits 8 and 9.
                _playweek = (ushort)(pprogram.WeekOn & 0xFF);
                if (pprogram.IsUseDate && pprogram.IsUseTime)
                {
                    _playweek |= 0x1 << 10;
                }
                else if (pprogram.IsUseTime)
                {
                    _playweek |= 0x1 << 9;
                }
                else if (pprogram.IsUseDate)
                {
                    _playweek |= 0x1 << 8;
                }
                _backoff = 0;
                _backruneff = 0;
                _backeffnum = 0;
                _backtmpnum = 0;
                _backrunsp = 0;
                _backrandsp = 0;
                _backstop = 0;
                _backrunt = 0;
                _rimoff = 0;
                _rimruneff = 0;
                _rimeffnum = 0;
                _rimtmpnum = 0;
                _rimrunsp = 0;
                _rimrandsp = 0;
                _rimstop = 0;
                _rimrunt = 0;
                _rdata = new RecordData[elemcount];
                _sdata = new SourceData[elemcount] ;
                // A placeholder record made only to read RecordDataLength in the next line; the
                // loop replaces it.
                _rdata[0] = new RecordData();
                // The first element's data starts after the header and all the records. Example: 3
                // elements give 50 + 3 × 64 = 242.
                UInt32 _offsetaddr=(UInt32)(_rdata[0].RecordDataLength * elemcount +ProgramHeaderLength);
                bool IsNoneOther = true;
                // IsNoneOther stays true only when every element is a digital, clock or timer
                // element. Those elements then get bit 8 of their run effect set below.
                for (int j = 0; j < elemcount; j++)
                {
                    if(pprogram.Data[j].EntityType !=(ushort)BaseEntity.ENTITYTYPE.DIGITAL && pprogram.Data[j].EntityType !=(ushort)BaseEntity.ENTITYTYPE.CLOCK && pprogram.Data[j].EntityType !=(ushort)BaseEntity.ENTITYTYPE.TIMER )
                    {
                        IsNoneOther = false;
                        break;
                    }
                }
                // Builds each element's source and record. _offsetaddr moves forward in the order
                // the stream will later be written: first the element's file, then the extra block
                // for digital, clock and timer elements. As a result Objoff points at the
                // element's own data.
                for (int i = 0; i < elemcount ; i++)
                {
                    // The bitmaps and the data polarity from the screen header are passed in;
                    // ColorSort is then copied from the screen setting.
                    _sdata[i] = new SourceData(pprogram.Data[i].SourBitmap , pdatapol);
                    // Each element gets its own copy of the screen's colour order.
                    _sdata[i].ColorSort = pcolorsort;
                    _sdata[i].Elemtype = pprogram.Data[i].EntityType;
                    _sdata[i].Contrast = pprogram.Data[i].Contrast;
                    _sdata[i].Elemwid = pprogram.Data[i].Width;
                    _sdata[i].Elemhei = pprogram.Data[i].Height;
                    _sdata[i].StopTime = pprogram.Data[i].Eff.s_stop;
                    _sdata[i].SourceWid = pprogram.Data[i].SourceWidth;
                    _sdata[i].SourceHei = pprogram.Data[i].SourceHeight;
                    _sdata[i].Elemstop.Clear() ;
                    _sdata[i].Elemstop.AddRange(pprogram.Data[i].StopTime);
                    _sdata[i].BackStop.Clear() ;
                    _sdata[i].BackStop.AddRange(pprogram.Data[i].BackStop);
                    _sdata[i].BackImage = pprogram.Data[i].BackImage;
                    // File lengths are measured from this file during construction, but the file
                    // is read again when the stream is built. Its size must stay the same in
                    // between or the offsets stop matching the data.
                    _sdata[i].FileName = pprogram.Data[i].SourBitmapName;

                    // A fresh record per element; its frame control keeps the default 0x8000.
                    _rdata[i] = new RecordData();
                    _rdata[i].Rectleft = pprogram.Data[i].X;
                    _rdata[i].Recttop = pprogram.Data[i].Y;
                    // Right and bottom are inclusive coordinates. Example: X 16 with width 32
                    // gives 16 to 47.
                    _rdata[i].Rectright = (ushort)(pprogram.Data[i].X + pprogram.Data[i].Width - 1);
                    _rdata[i].Rectbottom = (ushort)(pprogram.Data[i].Y + pprogram.Data[i].Height - 1);
                    _rdata[i].Objoff = _offsetaddr;
                    // The effect value and the additional effect flags are merged with a bitwise
                    // OR.
                    _rdata[i].Objruneff = (ushort)(pprogram.Data[i].Eff.s_value | (ushort)pprogram.Data[i].AdditionEff);
                    _rdata[i].Objeffnum = 0;
                    _rdata[i].Objtmpnum = 0;
                    _rdata[i].Objrunsp = pprogram.Data[i].Eff.s_speed;
                    _rdata[i].Objrandsp = 1;
                    // Ordinary elements store the stop time × 100. Digital, clock and timer
                    // elements overwrite it below with the plain value.
                    _rdata[i].Objstop = (ushort)(pprogram.Data[i].Eff.s_stop *100);
                    _rdata[i].Objrunt = 0;
                    // The background's offset points inside the element's file, just after the
                    // image data that GetSourFileLength measures from the file's own header.
                    // Elements without a background store 0 and a background effect of 0.
                    if (pprogram.Data[i].BackGroundExist)
                    {
                        _rdata[i].Backoff = (uint)(_offsetaddr + _sdata[i].GetSourFileLength());
                        _rdata[i].Backruneff = 1;
                    }
                    else
                    {
                        _rdata[i].Backoff = 0;
                        _rdata[i].Backruneff = 0;
                    }
                    _rdata[i].Backeffnum = 0;
                    _rdata[i].Backtmpnum = 0;
                    _rdata[i].Backrunsp = 0;
                    _rdata[i].Backrandsp = 0;
                    _rdata[i].Backstop = 0;
                    _rdata[i].Backrunt = 0;
                    _rdata[i].Rimoff = 0;
                    _rdata[i].Rimruneff = 0;
                    _rdata[i].Rimeffnum = 0;
                    _rdata[i].Rimtmpnum =0;
                    _rdata[i].Rimrunsp =0;
                    _rdata[i].Rimrandsp = 0;
                    _rdata[i].Rimstop = 0;
                    _rdata[i].Rimrunt = 0;

                    // Moves past this element's file. GetFileLength returns 0 for a missing file,
                    // so a missing file takes no space.
                    _offsetaddr += (uint)_sdata[i].GetFileLength();
                    
                    // Digital elements carry extra bitmaps and parameters after their file.
                    // GetDigitalLength needs at least three bitmaps and throws otherwise.
                    if(pprogram.Data[i].EntityType==(ushort)BaseEntity.ENTITYTYPE.DIGITAL)
                    {
                        int tempwid = pprogram.Data[i].Width;
                        int temphei = pprogram.Data[i].Height;
                        BaseEntity.Diaitall tempitall = (BaseEntity.Diaitall)
                            pprogram.Data[i].Data;
                        _sdata[i].Additionbmps = tempitall.Destbmp;
                        // Called with the element's size before the parameters are turned into
                        // bytes on the next line.
                        tempitall.GetLocation(tempwid, temphei);
                        _sdata[i].AdditionParas = tempitall.ConvertToBytes();
                        _offsetaddr += (uint)_sdata[i].GetDigitalLength();
                        if (IsNoneOther)
                        {
                            _rdata[i].Objruneff |= 0x1 << 8;
                        }
                        // Bit 9 is set only on the program's last element, and only when that
                        // element is a digital, clock or timer element.
                        if (i + 1 == elemcount)
                        {
                            _rdata[i].Objruneff |= 0x1 << 9;
                        }
                        // Plain stop time for this type, not the ×100 value used for ordinary
                        // elements.
                        _rdata[i].Objstop = pprogram.Data[i].Eff.s_stop;
                    }

                    // Clock elements need at least five extra bitmaps; GetClockLength throws with
                    // fewer.
                    if (pprogram.Data[i].EntityType == (ushort)BaseEntity.ENTITYTYPE.CLOCK)
                    {
                        BaseEntity.Clock tempclock = (BaseEntity.Clock)pprogram.Data[i].Data;
                        _sdata[i].Additionbmps = tempclock.Destbmp;
                        _sdata[i].AdditionParas = tempclock.ConvertToBytes();
                        _offsetaddr += (uint)_sdata[i].GetClockLength();
                        // For type 8 the run effect is reset to the plain effect value, so
                        // AdditionEff from above is dropped before bits 8 and 9 are applied.
                        _rdata[i].Objruneff = pprogram.Data[i].Eff.s_value;
                        if (IsNoneOther)
                        {
                            _rdata[i].Objruneff |= 0x1 << 8;
                        }
                        if (i + 1 == elemcount)
                        {
                            _rdata[i].Objruneff |= 0x1 << 9;
                        }
                        _rdata[i].Objstop = pprogram.Data[i].Eff.s_stop;
                    }

                    // The timer element builds its own bitmap list: the digit bitmap first, then
                    // the day, hour, minute and second labels in that fixed order, each only if it
                    // is shown. GetTimerLength counts whatever ends up in the list.
                    if (pprogram.Data[i].EntityType == (ushort)BaseEntity.ENTITYTYPE.TIMER)
                    {
                        int tempwid = pprogram.Data[i].Width;
                        int temphei = pprogram.Data[i].Height;
                        BaseEntity.Timer temptimer = (BaseEntity.Timer)pprogram.Data[i].Data;
                        // Empties the list the SourceData constructor created before filling it.
                        _sdata[i].Additionbmps.Clear();
                        _sdata[i].Additionbmps.Add(temptimer.GetDigiBitmap(tempwid, temphei));
                        if (temptimer.DayShow)
                        {
                            _sdata[i].Additionbmps.Add(temptimer.GetDayBitmap(temptimer.DayStr, tempwid, temphei));
                        }
                        if (temptimer.HourShow)
                        {
                            _sdata[i].Additionbmps.Add(temptimer.GetDayBitmap(temptimer.HourStr, tempwid, temphei));
                        }
                        if (temptimer.MinuteShow)
                        {
                            _sdata[i].Additionbmps.Add(temptimer.GetDayBitmap(temptimer.MinuteStr, tempwid, temphei));
                        }
                        if (temptimer.SecondShow)
                        {
                            _sdata[i].Additionbmps.Add(temptimer.GetDayBitmap(temptimer.SecondStr, tempwid, temphei));
                        }
                        // The parameter bytes are copied into the SourceData by the AdditionParas
                        // setter.
                        _sdata[i].AdditionParas = temptimer.GetParaBytes();

                        // Moves past the timer's parameters and all of its bitmaps.
                        _offsetaddr += (uint)_sdata[i].GetTimerLength();
                        if (IsNoneOther)
                        {
                            _rdata[i].Objruneff |= 0x1 << 8;
                        }
                        if (i + 1 == elemcount)
                        {
                            _rdata[i].Objruneff |= 0x1 << 9;
                        }
                        _rdata[i].Objstop = pprogram.Data[i].Eff.s_stop;
                    }
                }
            }

            /// <summary>
            /// Same dispose pattern as BaseGenerate: the release work is in Dispose(bool), and
            /// finalization is cancelled afterwards.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Drops the records and disposes every SourceData. Every _sdata entry must be
            /// non-null, which the element constructor ensures. The empty constructor leaves _sdata
            /// null, so its loop is skipped.
            /// </summary>
            protected void Dispose(bool pdisposing)
            {
                int tempnum = 0;
                if(!this.IsDisposed)
                {
                    if(pdisposing)
                    {
                        GC.Collect();
                    }
                    // Records hold no unmanaged data, so dropping the reference is enough.
                    if(_rdata!=null)
                    {
                        _rdata = null;
                    }
                    // Each SourceData dispose releases its extra bitmaps.
                    if(_sdata!=null)
                    {
                        tempnum = _sdata.Length;
                        for(int i=0;i<tempnum ;i++)
                        {
                            _sdata[i].Dispose();
                            _sdata[i] = null;
                        }
                        _sdata = null;
                    }
                }
                IsDisposed = true;
            }

            ~ProgramData()
            {
                Dispose(false);
            }
            /// <summary>
            /// 获取节目数据比特流
            /// </summary>
            /// <returns>节目数据比特流</returns>
            public virtual byte[] GetProgramData()
            {
                // Builds the stream in memory in this order: the 50-byte header, one 64-byte
                // record per element, then each element's file followed by the extra data for
                // types 7, 8 and 9. The length checks mean an IsNull program always throws here.
                if(_recordnum<=0) throw new Exception(ErrorCode.ProgramData.ToString());
                if (_rdata == null) throw new Exception(ErrorCode.ProgramData.ToString());
                if (_sdata == null) throw new Exception(ErrorCode.ProgramData.ToString());
                byte[] tempbyte = null;
                List<byte> temlist = new List<byte>();
                temlist.Clear(); ;
                // Every multi-byte header field is written little-endian, lowest byte first.
                temlist.Add ((byte)_starttime);
                temlist.Add ((byte)( _starttime>>8));
                temlist.Add((byte)(_starttime >> 16));
                temlist.Add((byte)(_starttime >> 24));
                temlist.Add((byte)_endtime);
                temlist.Add((byte)(_endtime>>8));
                temlist.Add((byte)(_endtime>>16));
                temlist.Add((byte)(_endtime>>24));
                temlist.Add((byte)_playweek);
                temlist.Add((byte)(_playweek>>8));
                temlist.Add((byte)_playtime);
                temlist.Add((byte)(_playtime>>8));
                temlist.Add(_palynum);
                temlist.Add(_recordnum);
                temlist.Add((byte)_backoff);
                temlist.Add((byte)(_backoff>>8));
                temlist.Add((byte)(_backoff>>16));
                temlist.Add((byte)(_backoff>>24));
                temlist.Add((byte)_backruneff);
                temlist.Add((byte)(_backruneff>>8));
                temlist.Add((byte)_backeffnum);
                temlist.Add((byte)(_backeffnum>>8));
                temlist.Add((byte)_backtmpnum);
                temlist.Add((byte)(_backtmpnum>>8));
                temlist.Add((byte)_backrunsp);
                temlist.Add((byte)(_backrunsp>>8));
                temlist.Add((byte)_backrandsp);
                temlist.Add((byte)(_backrandsp>>8));
                temlist.Add((byte)_backstop);
                temlist.Add((byte)(_backstop>>8));
                temlist.Add((byte)_backrunt);
                temlist.Add((byte)(_backrunt>>8));
                temlist.Add((byte)_rimoff);
                temlist.Add((byte)(_rimoff>>8));
                temlist.Add((byte)(_rimoff>>16));
                temlist.Add((byte)(_rimoff>>24));
                temlist.Add((byte)_rimruneff);
                temlist.Add((byte)(_rimruneff>>8));
                temlist.Add((byte)_rimeffnum);
                temlist.Add((byte)(_rimeffnum>>8));
                temlist.Add((byte)_rimtmpnum);
                temlist.Add((byte)(_rimtmpnum>>8));
                temlist.Add((byte)_rimrunsp);
                temlist.Add((byte)(_rimrunsp>>8));
                temlist.Add((byte)_rimrandsp);
                temlist.Add((byte)(_rimrandsp>>8));
                temlist.Add((byte)_rimstop);
                temlist.Add((byte)(_rimstop>>8));
                temlist.Add((byte)_rimrunt);
                temlist.Add((byte)(_rimrunt>>8));
                // The records follow the header directly, in element order. This matches the
                // offset base the constructor computed.
                int recordnum = _rdata.Length;
                for(int i=0;i<recordnum;i++)
                {
                    byte[] bblist = _rdata[i].GetRecordData();
                    temlist.AddRange(bblist);
                }

                // Element data follows in the same order as the records, so each record's Objoff
                // lands on its own element.
                for(int i=0;i<recordnum;i++)
                {
                    // A missing source file (types 3, 10 and 11, or a picture with none chosen)
                    // adds nothing, as in SaveProgramData.
                    byte[] bfdata = _sdata [i].GetFileData() ?? new byte[0];
                    temlist.AddRange(bfdata);
                    // Types 7, 8 and 9 append their parameter bytes and then the bit planes of
                    // every extra bitmap.
                    if (_sdata[i].Elemtype == 7)
                    {
                        byte[] tempad = _sdata[i].GetAdditionData();
                        temlist.AddRange(tempad);
                    }

                    if (_sdata[i].Elemtype == 8)
                    {
                        byte[] tempad = _sdata[i].GetAdditionData();
                        temlist.AddRange(tempad);
                    }
                    if (_sdata[i].Elemtype == 9)
                    {
                        byte[] tempad = _sdata[i].GetAdditionData();
                        temlist.AddRange(tempad);
                    }
                }
                // The whole program is kept in memory here; SaveProgramData streams the files
                // instead.
                tempbyte = temlist.ToArray();
                temlist.Clear();
                temlist = null;
                // ProLength is only set here and in SaveProgramData; it is 0 until one of them has
                // run.
                _prolength = tempbyte.Length;

                return tempbyte;
            }

            /// <summary>
            /// 保存节目数据
            /// </summary>
            /// <param name="pfilename">保存路径及文件名</param>
            public virtual void SaveProgramData(string pfilename)
            {
                // Produces the same sequence as GetProgramData but writes it to pfilename.
                // FileMode.Create replaces any existing file, and source files are streamed into
                // it through SaveFileData.
                if(_recordnum<=0) throw new Exception(ErrorCode.ProgramData.ToString());
                if (_rdata == null) throw new Exception(ErrorCode.ProgramData.ToString());
                if (_sdata == null) throw new Exception(ErrorCode.ProgramData.ToString());
                // Only the header and the records are collected in memory before the file is
                // opened.
                List<byte> tembyte = new List<byte>() ;

                tembyte.Add((byte)_starttime);
                tembyte.Add((byte)(_starttime >> 8));
                tembyte.Add((byte)(_starttime >> 16));
                tembyte.Add((byte)(_starttime >> 24));
                tembyte.Add((byte)_endtime);
                tembyte.Add((byte)(_endtime >> 8));
                tembyte.Add((byte)(_endtime >> 16));
                tembyte.Add((byte)(_endtime >> 24));
                tembyte.Add((byte)_playweek);
                tembyte.Add((byte)(_playweek >> 8));
                tembyte.Add((byte)_playtime);
                tembyte.Add((byte)(_playtime >> 8));
                tembyte.Add(_palynum);
                tembyte.Add(_recordnum);
                tembyte.Add((byte)_backoff);
                tembyte.Add((byte)(_backoff >> 8));
                tembyte.Add((byte)(_backoff >> 16));
                tembyte.Add((byte)(_backoff >> 24));
                tembyte.Add((byte)_backruneff);
                tembyte.Add((byte)(_backruneff >> 8));
                tembyte.Add((byte)_backeffnum);
                tembyte.Add((byte)(_backeffnum >> 8));
                tembyte.Add((byte)_backtmpnum);
                tembyte.Add((byte)(_backtmpnum >> 8));
                tembyte.Add((byte)_backrunsp);
                tembyte.Add((byte)(_backrunsp >> 8));
                tembyte.Add((byte)_backrandsp);
                tembyte.Add((byte)(_backrandsp >> 8));
                tembyte.Add((byte)_backstop);
                tembyte.Add((byte)(_backstop >> 8));
                tembyte.Add((byte)_backrunt);
                tembyte.Add((byte)(_backrunt >> 8));
                tembyte.Add((byte)_rimoff);
                tembyte.Add((byte)(_rimoff >> 8));
                tembyte.Add((byte)(_rimoff >> 16));
                tembyte.Add((byte)(_rimoff >> 24));
                tembyte.Add((byte)_rimruneff);
                tembyte.Add((byte)(_rimruneff >> 8));
                tembyte.Add((byte)_rimeffnum);
                tembyte.Add((byte)(_rimeffnum >> 8));
                tembyte.Add((byte)_rimtmpnum);
                tembyte.Add((byte)(_rimtmpnum >> 8));
                tembyte.Add((byte)_rimrunsp);
                tembyte.Add((byte)(_rimrunsp >> 8));
                tembyte.Add((byte)_rimrandsp);
                tembyte.Add((byte)(_rimrandsp >> 8));
                tembyte.Add((byte)_rimstop);
                tembyte.Add((byte)(_rimstop >> 8));
                tembyte.Add((byte)_rimrunt);
                tembyte.Add((byte)(_rimrunt >> 8));

                int recordnum = _rdata.Length;
                int tempnum = _sdata.Length;
                byte[] bblist;
                for (int i = 0; i < recordnum; i++)
                {
                    bblist = _rdata[i].GetRecordData();
                    tembyte.AddRange(bblist);
                }

                // Header and records go out in one write before any element data.
                int temlen = tembyte.Count;
                // Creating the file truncates an existing file of the same name.
                FileStream fs = new FileStream(pfilename,FileMode .Create );
                fs.Write(tembyte.ToArray(), 0, temlen);
                tembyte.Clear();
                tembyte = null;
                // Each element's file and extra data is written in record order, as in
                // GetProgramData.
                for(int i = 0;i <tempnum;i++ )
                {
                    // A missing source file writes nothing here.
                    _sdata[i].SaveFileData(fs);
                    if (_sdata[i].Elemtype == 7)
                    {
                        byte[] tempad = _sdata[i].GetAdditionData();
                        fs.Write(tempad, 0, tempad.Length);
                    }

                    if (_sdata[i].Elemtype == 8)
                    {
                        byte[] tempad = _sdata[i].GetAdditionData();
                        fs.Write(tempad, 0, tempad.Length);
                    }

                    if (_sdata[i].Elemtype == 9)
                    {
                        byte[] tempad = _sdata[i].GetAdditionData();
                        fs.Write(tempad, 0, tempad.Length);
                    }
                }
                // The length is taken from the finished file. It covers everything written,
                // including streamed source files.
                _prolength =(int)fs.Length;
                fs.Flush();
                fs.Dispose();
            }
            /// <summary>
            /// 记录数据结构
            /// </summary>
            public class RecordData :IDisposable
            {
                /// <summary>
                /// Frame control word; the parameterless constructor sets it to 0x8000.
                /// </summary>
                internal UInt16 _framecon;
                internal UInt16 _rectleft ;
                internal UInt16 _recttop ;
                internal UInt16 _rectright;
                internal UInt16 _rectbottom ;
                internal UInt32 _objoff;
                internal UInt16 _objruneff ;
                internal UInt16 _objeffnum;
                internal UInt16 _objtmpnum;
                internal UInt16 _objrunsp ;
                internal UInt16 _objrandsp ;
                internal UInt16 _objstop ;
                internal UInt16 _objrunt ;
                internal UInt32 _backoff ;
                internal UInt16 _backruneff ;
                internal UInt16 _backeffnum ;
                internal UInt16 _backtmpnum ;
                internal UInt16 _backrunsp ;
                internal UInt16 _backrandsp;
                internal UInt16 _backstop ;
                internal UInt16 _backrunt ;
                internal UInt32 _rimoff ;
                internal UInt16 _rimruneff ;
                internal UInt16 _rimeffnum ;
                internal UInt16 _rimtmpnum;
                internal UInt16 _rimrunsp ;
                internal UInt16 _rimrandsp;
                internal UInt16 _rimstop ;
                internal UInt16 _rimrunt ;
                /// <summary>
                /// Byte size of one record as GetRecordData writes it: five 16-bit values, then
                /// three groups of a 32-bit offset followed by seven 16-bit values (10 + 3 × 18 =
                /// 64).
                /// </summary>
                public readonly UInt32 RecordDataLength = 64;

                /// <summary>
                /// 帧控制
                /// </summary>
                public virtual UInt16 Framecon
                {
                    get { return _framecon; }
                    set { _framecon = value; }
                }

                /// <summary>
                /// 矩形框左坐标
                /// </summary>
                public virtual UInt16 Rectleft
                {
                    get { return _rectleft; }
                    set { _rectleft = value; }
                }

                /// <summary>
                /// 矩形框顶坐标
                /// </summary>
                public virtual UInt16 Recttop
                {
                    get { return _recttop; }
                    set { _recttop = value; }
                }

                /// <summary>
                /// 矩形框右坐标
                /// </summary>
                public virtual UInt16 Rectright
                {
                    get { return _rectright; }
                    set { _rectright = value; }
                }

                /// <summary>
                /// 矩形框底坐标
                /// </summary>
                public virtual UInt16 Rectbottom
                {
                    get { return _rectbottom; }
                    set { _rectbottom = value; }
                }
                /// <summary>
                /// 元素偏移地址
                /// </summary>
                public virtual uint Objoff
                {
                    get { return _objoff; }
                    set { _objoff = value; }
                }

                /// <summary>
                /// 元素特技
                /// </summary>
                public virtual UInt16 Objruneff
                {
                    get { return _objruneff; }
                    set { _objruneff = value; }
                }

                /// <summary>
                /// 元素变换计数
                /// </summary>
                public virtual ushort Objeffnum
                {
                    get { return _objeffnum; }
                    set { _objeffnum = value; }
                }

                /// <summary>
                /// 元素持续时间
                /// </summary>
                public virtual ushort Objtmpnum
                {
                    get { return _objtmpnum; }
                    set { _objtmpnum = value; }
                }

                /// <summary>
                /// 元素特技速度
                /// </summary>
                public virtual ushort Objrunsp
                {
                    get { return _objrunsp; }
                    set { _objrunsp = value; }
                }

                /// <summary>
                /// 元素随机速度
                /// </summary>
                public virtual ushort Objrandsp
                {
                    get { return _objrandsp; }
                    set { _objrandsp = value; }
                }

                /// <summary>
                /// 元素停顿时间
                /// </summary>
                public virtual ushort Objstop
                {
                    get { return _objstop; }
                    set { _objstop = value; }
                }

                /// <summary>
                /// 元素特技时间
                /// </summary>
                public virtual ushort Objrunt
                {
                    get { return _objrunt; }
                    set { _objrunt = value; }
                }

                /// <summary>
                /// 背景图像偏移地址
                /// </summary>
                public virtual uint Backoff
                {
                    get { return _backoff; }
                    set { _backoff = value; }
                }

                /// <summary>
                /// 背景图像特技
                /// </summary>
                public virtual ushort Backruneff
                {
                    get { return _backruneff; }
                    set { _backruneff = value; }
                }

                /// <summary>
                /// 背景图像特技计数
                /// </summary>
                public virtual ushort Backeffnum
                {
                    get { return _backeffnum; }
                    set { _backeffnum = value; }
                }

                /// <summary>
                /// 背景图像特技保持计数
                /// </summary>
                public virtual ushort Backtmpnum
                {
                    get { return _backtmpnum; }
                    set { _backtmpnum = value; }
                }

                /// <summary>
                /// 背景图像特技速度
                /// </summary>
                public virtual ushort Backrunsp
                {
                    get { return _backrunsp; }
                    set { _backrunsp = value; }
                }

                /// <summary>
                /// 背景图像特技随机速度
                /// </summary>
                public virtual ushort Backrandsp
                {
                    get { return _backrandsp; }
                    set { _backrandsp = value; }
                }

                /// <summary>
                /// 背景图像停顿时间
                /// </summary>
                public virtual ushort Backstop
                {
                    get { return _backstop; }
                    set { _backstop = value; }
                }

                /// <summary>
                /// 背景图像特技时间
                /// </summary>
                public virtual ushort Backrunt
                {
                    get { return _backrunt; }
                    set { _backrunt = value; }
                }

                /// <summary>
                /// 边框图像偏移
                /// </summary>
                public virtual uint Rimoff
                {
                    get { return _rimoff; }
                    set { _rimoff = value; }
                }

                /// <summary>
                /// 边框图像特技
                /// </summary>
                public virtual ushort Rimruneff
                {
                    get { return _rimruneff; }
                    set { _rimruneff = value; }
                }

                /// <summary>
                /// 边框图像特技计数
                /// </summary>
                public virtual ushort Rimeffnum
                {
                    get { return _rimeffnum; }
                    set { _rimeffnum = value; }
                }

                /// <summary>
                /// 边框图像特技保持时间
                /// </summary>
                public virtual ushort Rimtmpnum
                {
                    get { return _rimtmpnum; }
                    set { _rimtmpnum = value; }
                }

                /// <summary>
                /// 边框图像特技速度
                /// </summary>
                public virtual ushort Rimrunsp
                {
                    get { return _rimrunsp; }
                    set { _rimrunsp = value; }
                }

                /// <summary>
                /// 边框图像特技随机速度
                /// </summary>
                public virtual ushort Rimrandsp
                {
                    get { return _rimrandsp; }
                    set { _rimrandsp = value; }
                }

                /// <summary>
                /// 边框图像停顿时间
                /// </summary>
                public virtual ushort Rimstop
                {
                    get { return _rimstop; }
                    set { _rimstop = value; }
                }

                /// <summary>
                /// 边框图像特技时间
                /// </summary>
                public virtual ushort Rimrunt
                {
                    get { return _rimrunt; }
                    set { _rimrunt = value; }
                }

                /// <summary>
                /// 构造函数
                /// </summary>
                public RecordData()
                {
                    // Only the frame control has a nonzero default; every other field starts at 0.
                    _framecon = 0x8000;
                    _rectleft = 0;
                    _recttop = 0;
                    _rectright = 0;
                    _rectbottom = 0;
                    _objoff = 0;
                    _objruneff = 0;
                    _objeffnum = 0;
                    _objtmpnum = 0;
                    _objrunsp = 0;
                    _objrandsp = 0;
                    _objstop = 0;
                    _objrunt = 0;
                    _backoff = 0;
                    _backruneff = 0;
                    _backeffnum = 0;
                    _backtmpnum = 0;
                    _backrunsp = 0;
                    _backrandsp = 0;
                    _backstop = 0;
                    _backrunt = 0;
                    _rimoff = 0;
                    _rimruneff = 0;
                    _rimeffnum = 0;
                    _rimtmpnum = 0;
                    _rimrunsp = 0;
                    _rimrandsp = 0;
                    _rimstop = 0;
                    _rimrunt = 0;
                }

                /// <summary>
                /// 构造函数
                /// </summary>
                /// <param name="pstruct">记录数据结构</param>
                public RecordData(ProgramDataStruct pstruct)
                {
                    try
                    {
                        _framecon = pstruct.s_framecon;
                        _rectleft = pstruct.s_rectleft;
                        _recttop = pstruct.s_recttop;
                        // s_rectright and s_rectbottom are treated as width and height and turned
                        // into inclusive edges. Example: left 10 with a width of 32 gives right
                        // 41.
                        _rectright = (ushort)(_rectleft + pstruct.s_rectright - 1);
                        _rectbottom = (ushort)(_recttop + pstruct.s_rectbottom - 1);
                        _objoff = pstruct.s_objoff;
                        _objruneff = pstruct.s_objruneff;
                        _objeffnum = pstruct.s_objeffnum;
                        _objtmpnum = pstruct.s_objtmpnum;
                        _objrunsp = pstruct.s_objrunsp;
                        _objrandsp = pstruct.s_objrandsp;
                        _objstop = pstruct.s_objstop;
                        _objrunt = pstruct.s_objrunt;
                        _backoff = pstruct.s_backoff;
                        _backruneff = pstruct.s_backruneff;
                        _backeffnum = pstruct.s_backeffnum;
                        _backtmpnum = pstruct.s_backtmpnum;
                        _backrunsp = pstruct.s_backrunsp;
                        _backrandsp = pstruct.s_backrandsp;
                        _backstop = pstruct.s_backstop;
                        _backrunt = pstruct.s_backrunt;
                        _rimoff = pstruct.s_rimoff;
                        _rimruneff = pstruct.s_rimruneff;
                        _rimeffnum = pstruct.s_rimeffnum;
                        _rimtmpnum = pstruct.s_rimtmpnum;
                        _rimrunsp = pstruct.s_rimrunsp;
                        _rimrandsp = pstruct.s_rimrandsp;
                        _rimstop = pstruct.s_rimstop;
                        _rimrunt = pstruct.s_rimrunt;
                    }
                    catch
                    {
                        throw new Exception(ErrorCode.RecordData.ToString());
                    }

                }

                /// <summary>
                /// Has an empty body: a record holds only numbers, so there is nothing to release.
                /// </summary>
                public void Dispose()
                {
                }

                /// <summary>
                /// The finalizer has an empty body.
                /// </summary>
                ~RecordData()
                {
                }

                /// <summary>
                /// 得到记录数据比特流
                /// </summary>
                /// <returns>记录数据比特流</returns>
                internal virtual byte[] GetRecordData()
                {
                    // Writes the 29 fields in declaration order as little-endian values, which
                    // fills exactly RecordDataLength bytes.
                    int tempindx = 0;
                    byte[] tempbyte = null;

                    tempbyte = new byte[RecordDataLength];
                    try
                    {
                        tempbyte[tempindx++] = (byte)_framecon;
                        tempbyte[tempindx++] = (byte)(_framecon >> 8);
                        tempbyte[tempindx++] = (byte)_rectleft;
                        tempbyte[tempindx++] = (byte)(_rectleft >> 8);
                        tempbyte[tempindx++] = (byte)_recttop;
                        tempbyte[tempindx++] = (byte)(_recttop >> 8);
                        tempbyte[tempindx++] = (byte)_rectright;
                        tempbyte[tempindx++] = (byte)(_rectright >> 8);
                        tempbyte[tempindx++] = (byte)_rectbottom;
                        tempbyte[tempindx++] = (byte)(_rectbottom >> 8);
                        tempbyte[tempindx++] = (byte)_objoff;
                        tempbyte[tempindx++] = (byte)(_objoff >> 8);
                        tempbyte[tempindx++] = (byte)(_objoff >> 16);
                        tempbyte[tempindx++] = (byte)(_objoff >> 24);
                        tempbyte[tempindx++] = (byte)_objruneff;
                        tempbyte[tempindx++] = (byte)(_objruneff >> 8);
                        tempbyte[tempindx++] = (byte)_objeffnum;
                        tempbyte[tempindx++] = (byte)(_objeffnum >> 8);
                        tempbyte[tempindx++] = (byte)_objtmpnum;
                        tempbyte[tempindx++] = (byte)(_objtmpnum >> 8);
                        tempbyte[tempindx++] = (byte)_objrunsp;
                        tempbyte[tempindx++] = (byte)(_objrunsp >> 8);
                        tempbyte[tempindx++] = (byte)_objrandsp;
                        tempbyte[tempindx++] = (byte)(_objrandsp >> 8);
                        tempbyte[tempindx++] = (byte)_objstop;
                        tempbyte[tempindx++] = (byte)(_objstop >> 8);
                        tempbyte[tempindx++] = (byte)_objrunt;
                        tempbyte[tempindx++] = (byte)(_objrunt >> 8);
                        tempbyte[tempindx++] = (byte)_backoff;
                        tempbyte[tempindx++] = (byte)(_backoff >> 8);
                        tempbyte[tempindx++] = (byte)(_backoff >> 16);
                        tempbyte[tempindx++] = (byte)(_backoff >> 24);
                        tempbyte[tempindx++] = (byte)_backruneff;
                        tempbyte[tempindx++] = (byte)(_backruneff >> 8);
                        tempbyte[tempindx++] = (byte)_backeffnum;
                        tempbyte[tempindx++] = (byte)(_backeffnum >> 8);
                        tempbyte[tempindx++] = (byte)_backtmpnum;
                        tempbyte[tempindx++] = (byte)(_backtmpnum >> 8);
                        tempbyte[tempindx++] = (byte)_backrunsp;
                        tempbyte[tempindx++] = (byte)(_backrunsp >> 8);
                        tempbyte[tempindx++] = (byte)_backrandsp;
                        tempbyte[tempindx++] = (byte)(_backrandsp >> 8);
                        tempbyte[tempindx++] = (byte)_backstop;
                        tempbyte[tempindx++] = (byte)(_backstop >> 8);
                        tempbyte[tempindx++] = (byte)_backrunt;
                        tempbyte[tempindx++] = (byte)(_backrunt >> 8);
                        tempbyte[tempindx++] = (byte)_rimoff;
                        tempbyte[tempindx++] = (byte)(_rimoff >> 8);
                        tempbyte[tempindx++] = (byte)(_rimoff >> 16);
                        tempbyte[tempindx++] = (byte)(_rimoff >> 24);
                        tempbyte[tempindx++] = (byte)_rimruneff;
                        tempbyte[tempindx++] = (byte)(_rimruneff >> 8);
                        tempbyte[tempindx++] = (byte)_rimeffnum;
                        tempbyte[tempindx++] = (byte)(_rimeffnum >> 8);
                        tempbyte[tempindx++] = (byte)_rimtmpnum;
                        tempbyte[tempindx++] = (byte)(_rimtmpnum >> 8);
                        tempbyte[tempindx++] = (byte)_rimrunsp;
                        tempbyte[tempindx++] = (byte)(_rimrunsp >> 8);
                        tempbyte[tempindx++] = (byte)_rimrandsp;
                        tempbyte[tempindx++] = (byte)(_rimrandsp >> 8);
                        tempbyte[tempindx++] = (byte)_rimstop;
                        tempbyte[tempindx++] = (byte)(_rimstop >> 8);
                        tempbyte[tempindx++] = (byte)_rimrunt;
                        tempbyte[tempindx++] = (byte)(_rimrunt >> 8);
                    }
                    catch
                    {
                        throw new Exception(ErrorCode.RecordData.ToString());

                    }
                    return tempbyte;
                }
            }



            /// <summary>
            /// One element's source images, stop times, optional background, source file name,
            /// extra bitmaps and parameter bytes. It computes the byte lengths of the blocks
            /// ProgramData uses for offsets and encodes bitmaps into the bit-plane layout of
            /// GetBitmapBytes.
            /// </summary>
            public class SourceData:IDisposable
            {
                /// <summary>
                /// Compared with 7, 8 and 9 to decide whether extra data follows the element's
                /// file.
                /// </summary>
                internal int _elemtype;
                internal int _elemwid;
                /// <summary>
                /// Height of the strips a bitmap is split into for per-strip stop times. Its
                /// default is 8 and it is used as a divisor, so it must not be 0.
                /// </summary>
                internal int _elemhei;
                /// <summary>
                /// Fallback stop time: GetSourceData scales it by 100 for source images but uses it
                /// unscaled for the background.
                /// </summary>
                internal UInt16 _stoptime;
                internal UInt16 _sourcewid ;
                internal UInt16 _sourcehei;
                /// <summary>
                /// Passed to ContrastBitmap before each bitmap is encoded. 0 leaves the pixels
                /// unchanged.
                /// </summary>
                internal Int16 _contrast;
                /// <summary>
                /// Low polarity inverts every bit written by GetBitmapBytes.
                /// </summary>
                internal UnitDataMode _datapol;
                /// <summary>
                /// Kept as the list passed to the constructor; assigning a List does not copy it.
                /// </summary>
                internal List<Bitmap> _sourbmps;
                internal List< UInt16> _elemstop;
                internal Bitmap _backimage;
                internal List<UInt16> _backstop;
                /// <summary>
                /// Path of the element's source file. The lengths and data taken from it are empty
                /// when the file does not exist.
                /// </summary>
                internal string _filename;
                /// <summary>
                /// Extra bitmaps of digital, clock and timer elements. They are encoded after
                /// _additionparas by GetAdditionData and disposed by Dispose.
                /// </summary>
                internal List<Bitmap> _additionbmps;
                /// <summary>
                /// Written before the extra bitmaps. It must be set before GetAdditionData is
                /// called.
                /// </summary>
                internal byte[] _additionparas;
                /// <summary>
                /// Byte positions inside a 32-bit pixel for the three channel arrays of
                /// GetBitmapBytes. The default {2, 1, 0} takes bytes 2, 1 and 0, which are red,
                /// green and blue in GDI+ memory order. Values must stay within 0 to 3 to read
                /// inside one pixel.
                /// </summary>
                private int[] _colorsort ;
                private bool IsDisposed=false;
                /// <summary>
                /// 元素类型
                /// </summary>
                public int Elemtype
                {
                    get { return _elemtype; }
                    set { _elemtype = value; }
                }

                /// <summary>
                /// 显示块宽度
                /// </summary>
                public int Elemwid
                {
                    get { return _elemwid; }
                    set { _elemwid = value; }
                }

                /// <summary>
                /// 显示块高度
                /// </summary>
                public int Elemhei
                {
                    get { return _elemhei; }
                    set { _elemhei = value; }
                }

                /// <summary>
                /// 停顿时间
                /// </summary>
                public UInt16 StopTime
                {
                    get { return _stoptime; }
                    set { _stoptime = value; }
                }

                /// <summary>
                /// 宽度
                /// </summary>
                public UInt16 SourceWid
                {
                    // Write-only. It is written into each image header by GetSourceData.
                    set { _sourcewid = value; }
                }

                /// <summary>
                /// 高度
                /// </summary>
                public UInt16 SourceHei
                {
                    set { _sourcehei = value; }
                }

                /// <summary>
                /// 对比度
                /// </summary>
                public Int16 Contrast
                {
                    get { return _contrast; }
                    set { _contrast = value; }
                }

                /// <summary>
                /// 数据电平
                /// </summary>
                public UnitDataMode DataPol
                {
                    get { return _datapol; }
                    set { _datapol = value; }
                }

                /// <summary>
                /// 逐帧停顿时间表
                /// </summary>
                public List<UInt16> Elemstop
                {
                    get { return _elemstop; }
                    set { _elemstop = value; }
                }

                ///<summary>
                ///背景逐帧停顿时间表
                /// </summary>
                public List<UInt16> BackStop
                {
                    get { return _backstop; }
                    set { _backstop = value; }
                }

                /// <summary>
                /// 背景图片
                /// </summary>
                public Bitmap BackImage
                {
                    get { return _backimage; }
                    set { _backimage = value; }
                }


                /// <summary>
                /// 附加位图
                /// </summary>
                public List<Bitmap> Additionbmps
                {
                    get { return _additionbmps ; }
                    set { _additionbmps = value; }
                }

                /// <summary>
                /// 附加参数
                /// </summary>
                public byte[] AdditionParas
                {
                    // Stores a copy, so later changes to the caller's array do not affect the
                    // stored parameters.
                    set { _additionparas = new byte[value.Length]; value.CopyTo(_additionparas, 0); }
                }

                /// <summary>
                /// 文件名
                /// </summary>
                public string FileName
                {
                    get { return _filename; }
                    set { _filename = value; }
                }

                /// <summary>
                /// 颜色顺序
                /// </summary>
                public int[] ColorSort
                {
                    // Stores a copy of the colour order.
                    set { _colorsort = new int[value.Length]; value.CopyTo(_colorsort, 0); }
                }
                /// <summary>
                /// 构造函数
                /// </summary>
                /// <param name="pbmps">图像表</param>
                public SourceData( List<Bitmap> pbmps , byte pdatapol)
                {
                    try
                    {
                        // Polarity 0 selects High; any other value selects Low.
                        _datapol = pdatapol==0? UnitDataMode.High : UnitDataMode.Low;
                        // Other collections start empty, and the strip height starts at 8 until
                        // ProgramData sets the element height.
                        _sourbmps = pbmps;
                        _elemstop = new List<ushort>();
                        _elemwid = 8;
                        _elemhei = 8;
                        _backimage = null;
                        _backstop = new List<ushort>();
                        _additionbmps = new List<Bitmap>();
                        _colorsort = new int[] { 2, 1, 0 };
                    }
                    catch
                    {
                        throw new Exception(ErrorCode.SourceData.ToString());
                    }
                }
                public void Dispose()
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }

                /// <summary>
                /// Clears the stop lists, drops the background reference and disposes each extra
                /// bitmap before emptying that list. The background bitmap is dereferenced but not
                /// disposed here.
                /// </summary>
                protected void Dispose(bool pdisposing)
                {
                    int tempnum = 0;
                    if(!this.IsDisposed)
                    {
                        if(pdisposing)
                        {
                            GC.Collect();
                        }
                        if(_elemstop!=null)
                        {
                            _elemstop.Clear();
                        }
                        if (_backstop != null)
                        {
                            _backstop.Clear();
                        }
                        // Only the reference is cleared here.
                        if (_backimage != null)
                        {
                            _backimage = null;
                        }
                        // Each bitmap is disposed and its slot nulled before the list is cleared.
                        if(_additionbmps!=null)
                        {
                            tempnum = _additionbmps.Count;
                            for(int i=0;i<tempnum;i++)
                            {
                                _additionbmps[i].Dispose();
                                _additionbmps[i] = null;
                            }
                            _additionbmps.Clear();
                        }
                    }
                    IsDisposed = true;
                }

                ~SourceData()
                {
                    Dispose(false);
                }
                /// <summary>
                /// 获取文件长度
                /// </summary>
                /// <returns>文件长度</returns>
                public int GetFileLength()
                {
                    // Returns the byte size of the source file, read by opening it. ProgramData
                    // uses this to move past the element's data.
                    int templong = 0;
                    // A missing source file counts as empty.
                    if (!File.Exists(_filename)) return 0;
                    System.IO.FileStream fs = new FileStream(_filename,FileMode .Open);
                    templong =(int)fs.Length;
                    fs.Close();
                    fs = null;

                    return templong;
                }

                /// <summary>
                /// 获取文件长度
                /// </summary>
                /// <returns>文件长度</returns>
                public int GetSourFileLength()
                {
                    // Computes the size of the image part of the source file from three values in
                    // its own header, read with BitConverter in the machine's byte order: width at
                    // byte 0, height at byte 2 and the stop-entry count at byte 8. The pixel data
                    // is not read.
                    UInt16 tempwid = 0;
                    UInt16 temphei = 0;
                    UInt16 tempcount = 0;
                    byte[] tempbyte = new byte[2];
                    if (!File.Exists(_filename)) return 0;
                    System.IO.FileStream fs = new FileStream(_filename, FileMode.Open);
                    fs.Read(tempbyte, 0, tempbyte.Length);
                    tempwid =  BitConverter.ToUInt16(tempbyte, 0);
                    fs.Read(tempbyte, 0, tempbyte.Length);
                    temphei = BitConverter.ToUInt16(tempbyte, 0);
                    // Skips bytes 4 to 7 and reads the count at offset 8.
                    fs.Position = 8;
                    tempbyte = new byte[2];
                    fs.Read(tempbyte, 0, tempbyte.Length);
                    tempcount = BitConverter.ToUInt16(tempbyte, 0);
                    fs.Close();
                    fs = null;
                    // Three bit rows per pixel row, which is the same basis as the bit planes of
                    // GetBitmapBytes.
                    int tempbits = tempwid * temphei * 3;
                    // 16 is the 10-byte image header plus the 6 bytes of one last partial byte per
                    // plane. Example: width 64, height 32 and count 4 give 6144 bits, which is
                    // exact, so 10 + 8 + 768 × 6 = 4626.
                    if(tempbits%8!=0)
                    {
                        return 16 + 2 * tempcount + (tempbits / 8) * 6;
                    }
                    else
                    {
                        return 10 + 2 * tempcount + (tempbits / 8 ) * 6;
                    }
                    
                }
                /// <summary>
                /// 得到源文件长度
                /// </summary>
                /// <returns>通过计算得到的源文件长度</returns>
                public int GetLength()
                {
                    // Computes the encoded size of all source bitmaps in memory: per bitmap, a
                    // 10-byte header, 2 bytes per strip and six planes rounded up to whole bytes.
                    // Example: a 64 × 16 bitmap with strip height 16 gives 3072 bits, 384 × 6 =
                    // 2304, so 10 + 2 + 2304 = 2316.
                    int templen = 0;
                    if (_sourbmps == null) throw new Exception("error:1101");
                    if (_sourbmps.Count <= 0) throw new Exception("error:1101");
                    int bmpcount = _sourbmps.Count;
                    for (int i = 0; i < bmpcount; i++)
                    {
                        System.Drawing.Bitmap tempbmp = _sourbmps[i];
                        int tempwid = tempbmp.Width;
                        int temphei = tempbmp.Height * 3;
                        int tempbit = (tempwid * temphei) / 8 * 6;
                        if ((tempwid * temphei) % 8 != 0)
                        {
                            tempbit += 6;
                        }
                        // Strip count rounded up. Example: height 40 with strip height 16 gives 3
                        // strips.
                        int tempcount = tempbmp.Height / _elemhei;
                        if (tempbmp.Height % _elemhei != 0)
                        {
                            tempcount++;
                        }
                        templen += 10 + 2 * tempcount + tempbit;
                    }

                    return templen;

                }

                /// <summary>
                /// 得到背景长度
                /// </summary>
                /// <returns>背景长度</returns>
                public int GetBackLength()
                {
                    // Same formula as GetLength applied to the background alone; 0 when no
                    // background is set.
                    int templen = 0;
                    if (_backimage != null)
                    {
                        int tempwid = _backimage.Width;
                        int temphei = _backimage.Height * 3;
                        int tempbit = (tempwid * temphei) / 8 * 6;
                        if ((tempwid * temphei) % 8 != 0)
                        {
                            tempbit += 6;
                        }
                        int tempcount = _backimage.Height / _elemhei;
                        if (_backimage.Height % _elemhei != 0)
                        {
                            tempcount++;
                        }
                        templen += 10 + 2 * tempcount + tempbit;
                    }
                    return templen;
                }

                /// <summary>
                /// 得到数码行参数长度
                /// </summary>
                /// <returns>数码行有效数据长度</returns>
                public int GetDigitalLength()
                {
                    // Base of 62 bytes plus the bit planes of the first three extra bitmaps only;
                    // any later bitmaps are not counted. Fewer than three bitmaps throw.
                    int templen = 62;
                    if (_additionbmps.Count < 3) throw new Exception("error 1101");
                    for(int i=0;i<3;i++)
                    {
                        Bitmap tempbmp = _additionbmps[i];
                        int tempwid = tempbmp.Width;
                        int temphei = tempbmp.Height * 3;
                        int tempbit = (tempwid * temphei) / 8 * 6;
                        if ((tempwid * temphei) % 8 != 0)
                        {
                            tempbit += 6;
                        }
                        templen += tempbit;
                    }
                    return templen;

                }

                /// <summary>
                /// 得到时钟参数长度
                /// </summary>
                /// <returns>时钟参数长度</returns>
                public int GetClockLength()
                {
                    // Base of 38 bytes plus the bit planes of the first five extra bitmaps; fewer
                    // than five throw.
                    int templen = 38;
                    if (_additionbmps.Count < 5) throw new Exception("error 1101");
                    for(int i=0;i<5 ;i++)
                    {
                        Bitmap tempbmp = _additionbmps[i];
                        int tempwid = tempbmp.Width;
                        int temphei = tempbmp.Height * 3;
                        int tempbit = (tempwid * temphei) / 8 * 6;
                        if ((tempwid * temphei) % 8 != 0)
                        {
                            tempbit += 6;
                        }
                        templen += tempbit;
                    }

                    return templen;
                }

                /// <summary>
                /// 得到计时器参数长度
                /// </summary>
                /// <returns>计时器参数长度</returns>
                public int GetTimerLength()
                {
                    // Base of 22 bytes plus the bit planes of every extra bitmap in the list,
                    // however many the timer added.
                    int templen = 38 - 16;
                    int tempnum = _additionbmps.Count;
                    for(int i=0;i<tempnum;i++)
                    {
                        Bitmap tempbmp = _additionbmps[i];
                        int tempwid = tempbmp.Width;
                        int temphei = tempbmp.Height * 3;
                        int tempbit = (tempwid * temphei) / 8 * 6;
                        if ((tempwid * temphei) % 8 != 0)
                        {
                            tempbit += 6;
                        }
                        templen += tempbit;
                    }

                    return templen;
                }

                /// <summary>
                /// 保存文件数据
                /// </summary>
                /// <param name="pfs">文件流指针</param>
                internal virtual void SaveFileData(FileStream pfs)
                {
                    // Copies the source file into pfs in 1 MiB chunks; a missing file writes
                    // nothing and an empty file runs no chunks. Example: a 2.5 MiB file gives
                    // three chunks of 1, 1 and 0.5 MiB.
                    if (!File.Exists(_filename)) return;
                    int tempcount = 0;
                    int readlen = 1024 * 1024;
                    byte[] tempbyte = null;

                    FileStream fs = new FileStream(_filename,FileMode .Open);
                    int srcfilelen = (int)fs.Length;
                    // Chunk count rounded up, so a final partial chunk is included.
                    tempcount = srcfilelen / readlen;
                    if (srcfilelen % readlen != 0)
                    {
                        tempcount++;
                    }
                    for (int i = 0; i < tempcount; i++)
                    {
                        // The remaining size goes to zero or below on the last chunk. That chunk's
                        // buffer is then shrunk by the overshoot: exactly 1 MiB left gives a full
                        // buffer.
                        srcfilelen -= readlen;
                        if (srcfilelen > 0)
                        {
                            tempbyte = new byte[readlen];
                        }
                        else
                        {
                            // Example: 0.5 MiB left makes srcfilelen −0.5 MiB, so the buffer is 1
                            // MiB − 0.5 MiB.
                            tempbyte = new byte[readlen - Math.Abs(srcfilelen)];

                        }
                        fs.Read(tempbyte, 0, tempbyte.Length);
                        pfs.Write(tempbyte, 0, tempbyte.Length);
                    }
                    fs.Close();
                    fs = null;
                }

                /// <summary>
                /// 获取文件数据
                /// </summary>
                /// <returns>文件数据比特流</returns>
                internal virtual byte[] GetFileData()
                {
                    // Reads the whole file in one call. Returns null for a missing file, which
                    // GetProgramData turns into an empty array.
                    if (!File.Exists(_filename)) return null;
                    FileStream fs = new FileStream(_filename,FileMode .Open);
                    int srcfilelen = (int)fs.Length;
                    byte[] tempbyte = new byte[srcfilelen];
                    fs.Read(tempbyte, 0, srcfilelen);
                    fs.Close();
                    fs = null;
                    return tempbyte;
                }

                /// <summary>
                /// 获取源文件
                /// </summary>
                /// <returns>源文件比特流</returns>
                internal virtual byte[] GetSourceData()
                {
                    // Builds each source bitmap as a block: a 10-byte header (bitmap size, source
                    // size, strip count), then 2 bytes of stop time per strip, then its bit
                    // planes. An optional background block follows in the same format. A null or
                    // empty list throws.
                    if (_sourbmps == null) throw new Exception("error:1101");
                    if (_sourbmps.Count <= 0) throw new Exception("error:1101");
                    int bmpcount = _sourbmps.Count;
                    List<byte> temlist = new List<byte>();
                    for (int i = 0; i < bmpcount; i++)
                    {
                        System.Drawing.Bitmap tempbmp = _sourbmps[i];
                        temlist.Add((byte)tempbmp.Width);
                        temlist.Add((byte)(tempbmp.Width >> 8));
                        temlist.Add((byte)tempbmp.Height);
                        temlist.Add((byte)(tempbmp.Height >> 8));
                        // The same source size is written for every bitmap in the list.
                        temlist.Add((byte)_sourcewid);
                        temlist.Add((byte)(_sourcewid >> 8));
                        temlist.Add((byte)_sourcehei);
                        temlist.Add((byte)(_sourcehei >> 8));
                        System.Drawing.Bitmap tempsrcbmp = _sourbmps[i];
                        // One stop entry per strip of _elemhei rows, rounded up.
                        int priitemcount = tempsrcbmp.Height / _elemhei;
                        if(tempsrcbmp.Height % _elemhei!=0)
                        {
                            priitemcount++;
                        }
                        temlist.Add((byte)priitemcount);
                        temlist.Add((byte)(priitemcount >> 8));
                        for(int j=0;j<priitemcount;j++)
                        {
                            // The rule is all or nothing: when _elemstop has fewer entries than
                            // there are strips, every strip uses _stoptime × 100, even strips the
                            // list covers. Only the low 16 bits of the product are written.
                            if (_elemstop.Count < priitemcount)
                            {
                                temlist.Add((byte)(_stoptime*100));
                                temlist.Add((byte)((_stoptime * 100) >> 8));
                            }
                            else
                            {
                                temlist.Add((byte)_elemstop[j]);
                                temlist.Add((byte)(_elemstop[j] >> 8));
                            }
                        }
                        // The strip count does not change the pixel encoding; the whole bitmap is
                        // encoded at once.
                        temlist.AddRange(GetBitmapBytes(tempsrcbmp));
                    }
                    //是否显示背景图片
                    if (_backimage != null)
                    {
                        // The background writes its own width and height twice, in place of the
                        // source size used above.
                        temlist.Add((byte)_backimage.Width);
                        temlist.Add((byte)(_backimage.Width >> 8));
                        temlist.Add((byte)_backimage.Height);
                        temlist.Add((byte)(_backimage.Height >> 8));
                        temlist.Add((byte)_backimage.Width);
                        temlist.Add((byte)(_backimage.Width >> 8));
                        temlist.Add((byte)_backimage.Height);
                        temlist.Add((byte)(_backimage.Height >> 8));
                        // Strip count for the background uses the same element height as the
                        // source images.
                        int priitemcount = _backimage.Height / _elemhei;
                        if (_backimage.Height % _elemhei != 0)
                        {
                            priitemcount++;
                        }
                        temlist.Add((byte)priitemcount);
                        temlist.Add((byte)(priitemcount >> 8));
                        for (int j = 0; j < priitemcount; j++)
                        {
                            // The background fallback is _stoptime without the ×100 scaling used
                            // for source images.
                            if (_backstop.Count < priitemcount)
                            {
                                temlist.Add((byte)_stoptime );
                                temlist.Add((byte)(_stoptime >> 8));
                            }
                            else
                            {
                                temlist.Add((byte)_backstop[j]);
                                temlist.Add((byte)(_backstop[j] >> 8));
                            }
                        }
                        temlist.AddRange(GetBitmapBytes(_backimage));
                    }

                    return temlist.ToArray();
                }

                /// <summary>
                /// Writes the parameter bytes and then each extra bitmap's planes in list order.
                /// _additionparas must have been set, or AddRange fails on null.
                /// </summary>
                internal virtual byte[] GetAdditionData()
                {
                    List<byte> temlist = new List<byte>();
                    temlist.AddRange(_additionparas);
                    for (int i = 0; i < _additionbmps.Count; i++)
                    {
                        temlist.AddRange(GetBitmapBytes(_additionbmps[i]));
                    }
                    return temlist.ToArray();
                }
                /// <summary>
                /// 反差设置
                /// </summary>
                /// <param name="psourbmp">黑白图像</param>
                /// <param name="pcontrast">对比度</param>
                /// <returns>调试调整后的黑白图像 </returns>
                internal unsafe Bitmap ContrastBitmap(Bitmap psourbmp, Int16 pcontrast)
                {
                    // Contrast is measured against the midpoint 128. A positive pcontrast moves
                    // each channel away from 128, clamped to 0 to 255; a negative one moves it
                    // toward 128 without crossing it. Example with 64: 200 becomes 200 + 72 × 64 /
                    // 128 = 236, and 50 becomes 11.
                    const int Balance = 128;

                    int _ItemWidth = psourbmp.Width;
                    int _ItemHeight = psourbmp.Height;
                    // The caller owns the new bitmap; GetBitmapBytes disposes it after encoding.
                    Bitmap _ResultBitmap = new Bitmap(_ItemWidth, _ItemHeight, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    // Locking as 32bpp RGB gives a 4-byte pixel layout whatever the source format
                    // is; GDI+ converts on lock when the formats differ.
                    System.Drawing.Imaging.BitmapData _bmpsourceData = psourbmp.LockBits(new Rectangle(0, 0, _ItemWidth, _ItemHeight), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    System.Drawing.Imaging.BitmapData _bmpResultData = _ResultBitmap.LockBits(new Rectangle(0, 0, _ItemWidth, _ItemHeight), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    byte* _sourceptr, _resultptr;
                    int _y, _x;
                    byte _red, _green, _blue, _Value_R, _Value_G, _Value_B;

                    #region 每个像素反差设置
                    _sourceptr = (byte*)_bmpsourceData.Scan0.ToPointer();
                    _resultptr = (byte*)_bmpResultData.Scan0.ToPointer();
                    for (_y = 0; _y < _ItemHeight; _y++)
                    {
                        for (_x = 0; _x < _ItemWidth; _x++)
                        {
                            // GDI+ stores 32bpp pixels in memory as blue, green, red, then an
                            // unused byte.
                            _red = *(_sourceptr + 2);
                            _green = *(_sourceptr + 1);
                            _blue = *(_sourceptr);
                            _Value_R = 0;
                            _Value_G = 0;
                            _Value_B = 0;
                            // The offset grows with the distance from 128 and is scaled by
                            // pcontrast / 128, so 128 doubles the distance and 0 changes nothing.
                            if (pcontrast >= 0)
                            {
                                if (_red >= Balance)
                                    _Value_R = (byte)Math.Min(255, _red + Math.Abs(Balance - _red) * pcontrast / Balance);
                                else
                                    _Value_R = (byte)Math.Max(0, _red - Math.Abs(Balance - _red) * pcontrast / Balance);
                                if (_green >= Balance)
                                    _Value_G = (byte)Math.Min(255, _green + Math.Abs(Balance - _green) * pcontrast / Balance);
                                else
                                    _Value_G = (byte)Math.Max(0, _green - Math.Abs(Balance - _green) * pcontrast / Balance);
                                if (_blue >= Balance)
                                    _Value_B = (byte)Math.Min(255, _blue + Math.Abs(Balance - _blue) * pcontrast / Balance);
                                else
                                    _Value_B = (byte)Math.Max(0, _blue - Math.Abs(Balance - _blue) * pcontrast / Balance);
                            }
                            else
                            {
                                // Example with −64: 200 becomes 200 − 36 = 164, and 50 becomes 50
                                // + 39 = 89. With −128 or lower, every channel ends at 128.
                                if (_red >= Balance)
                                    _Value_R = (byte)Math.Max(Balance, _red + Math.Abs(Balance - _red) * pcontrast / Balance);
                                else
                                    _Value_R = (byte)Math.Min(Balance, _red - Math.Abs(Balance - _red) * pcontrast / Balance);
                                if (_green >= Balance)
                                        _Value_G = (byte)Math.Max(Balance, _green + Math.Abs(Balance - _green) * pcontrast / Balance);
                                else
                                    _Value_G = (byte)Math.Min(Balance, _green - Math.Abs(Balance - _green) * pcontrast / Balance);
                                if (_blue >= Balance)
                                    _Value_B = (byte)Math.Max(Balance, _blue + Math.Abs(Balance - _blue) * pcontrast / Balance);
                                else
                                    _Value_B = (byte)Math.Min(Balance, _blue - Math.Abs(Balance - _blue) * pcontrast / Balance);
                            }
                            *(_resultptr + 2) = _Value_R;
                            *(_resultptr + 1) = _Value_G;
                            *(_resultptr) = _Value_B;
                            // Stepping 4 bytes per pixel with no row padding works because a 32bpp
                            // row is always a multiple of 4 bytes, so the stride equals width × 4.
                            _resultptr += 4;
                            _sourceptr += 4;

                        }
                    }
                    #endregion

                    // Both bitmaps are unlocked before returning, so the caller can use the source
                    // again.
                    _ResultBitmap.UnlockBits(_bmpResultData);
                    psourbmp.UnlockBits(_bmpsourceData);

                    return _ResultBitmap;

                }


                /// <summary>
                /// 得到位图比特流
                /// </summary>
                /// <param name="pbmp">位图</param>
                /// <returns>位图比特流</returns>
                internal virtual byte[] GetBitmapBytes(Bitmap pbmp)
                {
                    // Encodes a bitmap as six bit planes written one after another. Plane k holds
                    // bit k of every 6-bit channel value. Each plane is ceil(3 × width × height /
                    // 8) bytes, which is the size the length methods predict. A null bitmap yields
                    // an empty array.
                    List<byte> tempbyte = new List<byte>() ;
                    List<byte> listruyi = new List<byte>();
                    List<byte> listgreen = new List<byte>();
                    List<byte> listblue = new List<byte>();
                    List<byte> listhruyi = new List<byte>();
                    List<byte> listhgreen = new List<byte>();
                    List<byte> listhblue = new List<byte>();
                    
                    // For a null bitmap the lists stay empty and the result has length 0.
                    if (pbmp != null)
                    {
                        int bitnumber = 0;
                        byte rb = 0;
                        byte gb = 0;
                        byte bb = 0;
                        byte hb = 0;
                        byte hgb = 0;
                        byte hbb = 0;
                        // Contrast is applied to a copy, so the caller's bitmap is left unchanged;
                        // the copy is disposed after encoding.
                        Bitmap tempdate = ContrastBitmap(pbmp, _contrast);
                        System.Drawing.Imaging.BitmapData bmpdata = tempdate.LockBits(new Rectangle(0, 0, tempdate.Width , tempdate.Height ),
                            System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                        unsafe
                        {
                            byte* pdata = (byte*)bmpdata.Scan0.ToPointer();
                            byte[] ruyi;
                            byte[] blue;
                            byte[] green;
                            ruyi = new byte[tempdate.Width];
                            blue = new byte[tempdate.Width];
                            green = new byte[tempdate.Width];
                            // Each row is split into three channel arrays. The arrays are then
                            // encoded one after another, so a row contributes width bits of each
                            // channel in turn to every plane.
                            for (int hcount = 0; hcount < tempdate.Height; hcount++)
                            {
                                // Processes pending window messages once per row while a large
                                // bitmap is being encoded.
                                Application.DoEvents();
                                ruyi.Initialize();
                                blue.Initialize();
                                green.Initialize();
                                for (int a = 0; a < tempdate.Width; a++)
                                {
                                    // The three arrays take the pixel bytes named by _colorsort,
                                    // whatever colours those offsets hold.
                                    ruyi[a] = pdata[_colorsort[0]];
                                    green[a] = pdata[_colorsort[1]];
                                    blue[a] = pdata[_colorsort[2]];
                                    pdata += 4;
                                }
                                for (int i = 0; i < tempdate.Width; i++)
                                {
                                    // Dropping the two low bits leaves a 6-bit value from 0 to 63.
                                    // Example: 200 becomes 50 (binary 110010), which sets bits 1,
                                    // 4 and 5, i.e. in gb, hgb and hbb.
                                    byte _value = (byte)(ruyi[i] >> 2);
                                    // High polarity copies each bit as is. Low polarity sets the
                                    // plane bit where the value bit is clear, so 50 then sets bits
                                    // 0, 2 and 3 instead.
                                    if (_datapol == UnitDataMode.High)
                                    {
                                        if ((_value & 0x1) != 0)
                                        {
                                            rb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x2) != 0)
                                        {
                                            gb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x4) != 0)
                                        {
                                            bb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x8) != 0)
                                        {
                                            hb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x10) != 0)
                                        {
                                            hgb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x20) != 0)
                                        {
                                            hbb |= (byte)(0x01 << bitnumber);
                                        }
                                    }
                                    else
                                    {
                                        // Inverted test for Low polarity.
                                        if ((_value & 0x1) != 0x1)
                                        {
                                            rb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x2) != 0x2)
                                        {
                                            gb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x4) != 0x4)
                                        {
                                            bb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x8) != 0x8)
                                        {
                                            hb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x10) != 0x10)
                                        {
                                            hgb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x20) != 0x20)
                                        {
                                            hbb |= (byte)(0x01 << bitnumber);
                                        }
                                    }
                                    // Bits fill each byte from bit 0 upward, so the first pixel of
                                    // a group of eight lands in bit 0.
                                    bitnumber++;
                                    // After eight bits, one byte is appended to each of the six
                                    // planes and the accumulators start again from zero.
                                    if (bitnumber == 8)
                                    {
                                        listruyi.Add(rb);
                                        listgreen.Add(gb);
                                        listblue.Add(bb);
                                        listhruyi.Add(hb);
                                        listhgreen.Add(hgb);
                                        listhblue.Add(hbb);
                                        rb = 0;
                                        gb = 0;
                                        bb = 0;
                                        hb = 0;
                                        hgb = 0;
                                        hbb = 0;
                                        bitnumber = 0;
                                    }
                                }

                                // The bit counter carries over from the first channel's pass, so
                                // this channel's bits continue in the same byte without aligning
                                // to a byte boundary.
                                for (int i = 0; i < tempdate.Width; i++)
                                {
                                    byte _value = (byte)(green[i] >> 2);
                                    if (_datapol == UnitDataMode.High)
                                    {
                                        if ((_value & 0x1) != 0)
                                        {
                                            rb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x2) != 0)
                                        {
                                            gb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x4) != 0)
                                        {
                                            bb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x8) != 0)
                                        {
                                            hb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x10) != 0)
                                        {
                                            hgb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x20) != 0)
                                        {
                                            hbb |= (byte)(0x01 << bitnumber);
                                        }
                                    }
                                    else
                                    {
                                        if ((_value & 0x1) != 0x1)
                                        {
                                            rb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x2) != 0x2)
                                        {
                                            gb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x4) != 0x4)
                                        {
                                            bb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x8) != 0x8)
                                        {
                                            hb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x10) != 0x10)
                                        {
                                            hgb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x20) != 0x20)
                                        {
                                            hbb |= (byte)(0x01 << bitnumber);
                                        }
                                    }
                                    bitnumber++;
                                    if (bitnumber == 8)
                                    {
                                        listruyi.Add(rb);
                                        listgreen.Add(gb);
                                        listblue.Add(bb);
                                        listhruyi.Add(hb);
                                        listhgreen.Add(hgb);
                                        listhblue.Add(hbb);
                                        rb = 0;
                                        gb = 0;
                                        bb = 0;
                                        hb = 0;
                                        hgb = 0;
                                        hbb = 0;
                                        bitnumber = 0;
                                    }
                                }

                                // The third channel continues the same bit stream; the counter is
                                // not reset between rows either.
                                for (int i = 0; i < tempdate.Width; i++)
                                {
                                    byte _value = (byte)(blue[i] >> 2);
                                    if (_datapol == UnitDataMode.High)
                                    {
                                        if ((_value & 0x1) != 0)
                                        {
                                            rb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x2) != 0)
                                        {
                                            gb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x4) != 0)
                                        {
                                            bb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x8) != 0)
                                        {
                                            hb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x10) != 0)
                                        {
                                            hgb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x20) != 0)
                                        {
                                            hbb |= (byte)(0x01 << bitnumber);
                                        }
                                    }
                                    else
                                    {
                                        if ((_value & 0x1) != 0x1)
                                        {
                                            rb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x2) != 0x2)
                                        {
                                            gb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x4) != 0x4)
                                        {
                                            bb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x8) != 0x8)
                                        {
                                            hb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x10) != 0x10)
                                        {
                                            hgb |= (byte)(0x01 << bitnumber);
                                        }
                                        if ((_value & 0x20) != 0x20)
                                        {
                                            hbb |= (byte)(0x01 << bitnumber);
                                        }
                                    }
                                    bitnumber++;
                                    if (bitnumber == 8)
                                    {
                                        listruyi.Add(rb);
                                        listgreen.Add(gb);
                                        listblue.Add(bb);
                                        listhruyi.Add(hb);
                                        listhgreen.Add(hgb);
                                        listhblue.Add(hbb);
                                        rb = 0;
                                        gb = 0;
                                        bb = 0;
                                        hb = 0;
                                        hgb = 0;
                                        hbb = 0;
                                        bitnumber = 0;
                                    }
                                }
                            }
                            // A last partial byte is written only once, at the end of the bitmap.
                            // Example: width 5 and height 1 give 15 bits, so 2 bytes per plane and
                            // 12 bytes in all.
                            if (bitnumber != 0)
                            {
                                listruyi.Add(rb);
                                listgreen.Add(gb);
                                listblue.Add(bb);
                                listhruyi.Add(hb);
                                listhgreen.Add(hgb);
                                listhblue.Add(hbb);
                            }
                            // The contrast copy is unlocked and disposed before the planes are
                            // joined.
                            tempdate.UnlockBits(bmpdata);
                            tempdate.Dispose();
                            // The planes are joined in order from bit 0 to bit 5 of the 6-bit
                            // value.
                            tempbyte.AddRange(listruyi);
                            tempbyte.AddRange(listgreen);
                            tempbyte.AddRange(listblue);
                            tempbyte.AddRange(listhruyi);
                            tempbyte.AddRange(listhgreen);
                            tempbyte.AddRange(listhblue);
                            listruyi.Clear();
                            listgreen.Clear();
                            listblue.Clear();
                            listhruyi.Clear();
                            listhgreen.Clear();
                            listhblue.Clear();
                        }
                    }
                    return  tempbyte.ToArray() ;
                }
            }
        }
    }
}
