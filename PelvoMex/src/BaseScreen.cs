/*
 * Holds one display screen's configuration as plain fields behind properties. It covers identity,
 * driver card and unit board type, size in dots, display parameters such as gray levels,
 * brightness and scan rate, the on/off schedule, and connection settings. Most properties simply
 * read and write their field. CardIndex and UnitIndex are refreshed from s_index by the card and
 * unit struct setters, and ColorSort copies its array on set. Fields are internal, and ScreenData
 * in LEDProject.cs writes _pronum so it follows that screen's program count.
 */
using System;
using System.Collections.Generic;

namespace PelvoMex
{
    /// <summary>
    /// 作用：屏体的基类
    /// 说明：对于不同的硬件环境可以自己重载创建各自需要的初始化屏体参数,以重载函数VirtualScreen上
    /// 下位机默认设为母板与子母连接
    /// 1,11-4232+1-不用扩展卡
    /// 2,11-4232+1-R32*4-扩展卡每路DVI接32个256*8的单元板
    /// 3,11-4232+1-R16*8-扩展卡每路DVI接16个256*16的单元板
    /// 4,1-1-Black-Blue-Red-扩展卡每路DVI和黑蓝红共线
    /// </summary>
    /// 
    [Serializable]
    public class BaseScreen
    {
        internal int _index;                            //索引值
        internal string _name;                          //屏体名称
        internal string _desc;                          //屏体的描述

        /// <summary>
        /// Read through CardIndex, which has no setter. Within this class, only the constructor and
        /// the GetCardStruct setter assign it.
        /// </summary>
        internal UInt16 _card;                          //屏体驱动卡类型
        /// <summary>
        /// Written both by UnitIndex and by the GetUnitStruct setter. Whichever runs last wins, so
        /// assigning the struct after UnitIndex replaces the index.
        /// </summary>
        internal UInt16 _unit;                          //屏体的单元板信息
        internal UInt32 _width;                         //屏体宽度
        internal UInt32 _height;                        //屏体高度
        internal bool _vorh;
        internal UInt16 _collv;                         //屏体的灰度级数
        internal UInt16 _light;                         //屏体的亮度级数0-15
        internal UInt16 _speed;                         //手控器移动速度
        internal UInt16 _rate;                          //行扫描速度
        internal Byte _oepol;
        internal Byte _datapol;                         //数据极性
        internal bool _serrate;
        internal bool _switchoff;
        internal UInt16 _timeweek;                      //关断时间的由16个bit组成，分别
        /// <summary>
        /// Mirrors ScreenData._pronum: ScreenData.AddProg, both RemoveProg overloads and ClearProg
        /// copy their count here.
        /// </summary>
        internal UInt16 _pronum;                        //该屏体的节目条数
        internal System.DateTime _timeON;               //定时开机时间
        internal System.DateTime _timeOFF;              //定时关机时间
        internal int _commPort;                         //通信方式
        internal int[] _colorSort;                      //彩屏的颜色排列顺序
        internal string _ipclientAddress;               //彩屏的ip地址
        internal string _ipserverAddress;               //彩屏的ip地址
        internal CommunicationType _curComm;
        /// <summary>
        /// Neither this nor _unitstruct is assigned by the constructor; they change only through
        /// GetCardStruct and GetUnitStruct.
        /// </summary>
        internal CardXmlStruct _cardstruct;
        internal UnitXmlStruct _unitstruct;


        /// <summary>
        /// 屏体索引
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
        /// <summary>
        /// 屏体名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        /// <summary>
        /// 屏体说明
        /// </summary>
        public string Desc
        {
            get
            {
                return _desc;
            }
            set
            {
                _desc = value;
            }
        }
        /// <summary>
        /// 屏体驱动卡类型
        /// </summary>
        public virtual UInt16 CardIndex
        {
            // Read-only; to change it, assign GetCardStruct.
            get
            {
                return _card;
            }
        }
        /// <summary>
        /// 单元板的类型索引
        /// </summary>
        public virtual UInt16 UnitIndex
        {
            // Setting this alone leaves GetUnitStruct unchanged, so the index and the struct can
            // then differ.
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }
        /// <summary>
        /// 屏体的宽度
        /// 默认是以点为计算单位
        /// </summary>
        public virtual UInt32 Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }
        /// <summary>
        /// 屏体的高度
        /// 默认是以点为计算单位
        /// </summary>
        public virtual UInt32 Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }
        /// <summary>
        /// 马赛克型的屏体类型-转动玩型的方向
        /// 逆时针－true；顺时针-false
        /// </summary>
        public virtual bool VorH
        {
            get
            {
                return _vorh;
            }
            set
            {
                _vorh = value;
            }
        }
        /// <summary>
        /// 屏体的灰度级数
        /// </summary>
        public virtual UInt16 Collv
        {
            get
            {
                return _collv;
            }
            set
            {
                _collv = value;
            }
        }
        /// <summary>
        /// 设置条屏屏体的亮度等级
        /// </summary>
        public virtual UInt16 Light
        {
            get
            {
                return _light;
            }
            set
            {
                _light = value;
            }
        }
        /// <summary>
        /// 手控器移动速度
        /// </summary>
        public virtual UInt16 Speed
        {
            get
            {
                return _speed;
            }
            set
            {
                _speed = value;
            }
        }
        /// <summary>
        /// 行扫描速度
        /// </summary>
        public virtual UInt16 Rate
        {
            get
            {
                return _rate;
            }
            set
            {
                _rate = value;
            }
        }
        public virtual Byte OEepol
        {
            get
            {
                return _oepol;
            }
            set
            {
                _oepol = value;
            }
        }
        /// <summary>
        /// 数据极性
        /// </summary>
        public virtual Byte Datapol
        {
            get
            {
                return _datapol;
            }
            set
            {
                _datapol = value;
            }
        }
        /// <summary>
        /// 串行逐行，默认为false;
        /// </summary>
        public virtual bool Serrate
        {
            get
            {
                return _serrate;
            }
            set
            {
                _serrate = value;
            }
        }
        /// <summary>
        /// 半点关断－true;
        /// </summary>
        public virtual bool Switchoff
        {
            get
            {
                return _switchoff;
            }
            set
            {
                _switchoff = value;
            }
        }
        /// <summary>
        /// 关断时间的由16个bit组成，分别
        /// public uint month1;  //1月
        /// public uint month2;  //2月
        /// public uint month3;  //3月
        /// public uint month4;  //4月
        /// public uint month5;  //5月
        /// public uint month6;  //6月
        /// public uint month7;  //7月
        /// public uint month8;  //8月
        /// public uint month9;  //9月
        /// public uint month10; //10月
        /// public uint month11; //11月
        /// public uint month12; //12月
        /// public uint year1;   //年第一个月
        /// public uint year2;   //年后一个月
        /// </summary>
        public virtual UInt16 Timeweek
        {
            get
            {
                return _timeweek;
            }
            set
            {
                _timeweek = value;
            }
        }
        /// <summary>
        /// 每块屏体中内存节目的个数
        /// 节目个数最大为32
        /// </summary>
        public virtual UInt16 Pronum
        {
            get
            {
                return _pronum;
            }
            set
            {
                // A value set here can disagree with the owning ScreenData's count until its next
                // add, remove or clear overwrites it.
                _pronum = value;
            }
        }
        /// <summary>
        /// 定时开机时间，是以24小时制的小时和分钟组成的
        /// 3ff表示的是一整天
        /// </summary>
        public virtual DateTime TimeON
        {
            get
            {
                return _timeON;
            }
            set
            {
                _timeON = value;
            }
        }
        /// <summary>
        /// 定时关机时间，是以24小时制的小时和分钟组成的
        /// </summary>
        public virtual DateTime TimeOFF
        {
            get
            {
                return _timeOFF;
            }
            set
            {
                _timeOFF = value;
            }
        }
        /// <summary>
        /// 串口通信的波特率
        /// </summary>
        public virtual int CommPort
        {
            get
            {
                return _commPort;
            }
            set
            {
                _commPort = value;
            }
        }
        /// <summary>
        /// 通信协议是使用手控器通信，要与本机通行的客户端ip地址
        /// </summary>
        public virtual string ClientIPAddress
        {
            get
            {
                return _ipclientAddress;
            }
            set
            {
                _ipclientAddress = value;
            }
        }
        /// <summary>
        /// 通信协议是断点通信，要通信的服务端的ip地址
        /// </summary>
        public virtual string ServerIPAddress
        {
            get
            {
                return _ipserverAddress;
            }
            set
            {
                _ipserverAddress = value;
            }
        }
        /// <summary>
        /// 当前的通信方式
        /// </summary>
        public virtual CommunicationType CurComm
        {
            get
            {
                return _curComm;
            }
            set
            {
                _curComm = value;
            }
        }
        /// <summary>
        /// 设置和读取卡的结构体
        /// </summary>
        public virtual CardXmlStruct GetCardStruct
        {
            get
            {
                return _cardstruct;
            }
            set
            {
                _cardstruct = value;
                // Keeps CardIndex in step with the struct by taking s_index on every set.
                _card = _cardstruct.s_index;
            }
        }
        /// <summary>
        /// 设置和读取单元板的结构体
        /// </summary>
        public virtual UnitXmlStruct GetUnitStruct
        {
            get
            {
                return _unitstruct;
            }
            set
            {
                _unitstruct = value;
                // Overwrites any value set earlier through UnitIndex with the struct's s_index.
                _unit = _unitstruct.s_index;
            }
        }

        /// <summary>
        /// 设置和获取颜色顺序
        /// 默认为2,1,00,01即按verilog的格式2,1,0
        /// </summary>
        public int[] ColorSort
        {
            get
            {
                return _colorSort;
            }
            set
            {
                // Copies into a new array, so later changes to the caller's array do not reach the
                // screen, and a null value throws at value.Length. The getter instead returns the
                // stored array itself, so edits made through it do change the screen's order.
                _colorSort = new int[value.Length];
                value.CopyTo(_colorSort, 0);
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseScreen()
        {
            // Defaults: name "screen", empty description, zero size and card/unit indexes,
            // brightness 5, and both Serrate and Switchoff off.
            _index = 0;
            _name = "screen";
            _desc = string.Empty;
            _card = 0;
            _unit = 0;
            _width = 0;
            _height = 0;
            _vorh = true;
            _collv = 0;
            _light = 5;
            _speed = 0;
            _rate = 0;
            _oepol = 0;
            _datapol = 0;
            _serrate = false;
            _switchoff = false;
            // All 16 bits of the month/year mask start set.
            _timeweek = 0xffff;
            _pronum = 0;
            // On and off times both start at the moment of construction.
            _timeON = DateTime.Now;
            _timeOFF = DateTime.Now;
            // Connection defaults: CommPort 10010, socket communication, and preset client and
            // server address strings.
            _commPort = 10010;
            _ipclientAddress = "127.0.0.1";
            _ipserverAddress = "192.168.1.203";
            _curComm = CommunicationType.Socket;
            // Default color order is the three entries 2, 1, 0.
            _colorSort = new int[3] { 2, 1, 0 };
        }
    }


}
