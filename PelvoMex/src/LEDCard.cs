/*
 * Holds the data model for a card: two serializable record structs with copy constructors, an
 * event-argument type that publishes the name of the last changed attribute through a static
 * field, and an abstract card base class. Each card property setter stores a value only when it
 * differs from the current one, then raises CardChanged through OnCardChanged. OnCardChanged looks
 * the handler up in a lazily created EventHandlerList that is not serialized. InterfaceNum reads
 * and writes one slot of a per-interface count array, and the slot is chosen by mapping
 * CurInterface through GetCurInterface.
 */
using System;

namespace PelvoMex
{
    #region 结构类型定义
    /// <summary>
    /// Plain value record with public fields; the constructor below copies another instance field
    /// by field.
    /// </summary>
    [Serializable]
    public struct CardXmlStruct
    {
        public ushort s_index;           //索引
        public string s_name;
        public string s_value;
        public string s_version;
        public ushort s_maxpoint;           //最大像素面积
        public ushort s_maxheight;           //最大发布高度
        public CommunicationType[] s_comm;
        public UInt16[] s_effs;
        public UInt16[] s_borders;
        public UInt16[] s_backgrs;
        public UInt16[] s_reffs;
        public UInt16[] s_rborders;
        public UInt16[] s_rbackgrs;
        public ushort s_graylevel;
        public string s_note;
        /// <summary>
        /// Copies every field, but the array fields are references. The copy and the source
        /// therefore share the same s_comm, s_effs, s_borders and other arrays, and an element
        /// changed through one is seen through the other.
        /// </summary>
        public CardXmlStruct(CardXmlStruct ppara)
        {
            this.s_index = ppara.s_index;           //索引
            this.s_name = ppara.s_name;
            this.s_value = ppara.s_value;
            this.s_version = ppara.s_version;
            this.s_maxpoint = ppara.s_maxpoint;           //最大像素面积
            this.s_maxheight = ppara.s_maxheight;           //最大发布高度
            this.s_comm = ppara.s_comm;
            this.s_effs = ppara.s_effs;
            this.s_borders = ppara.s_borders;
            this.s_backgrs = ppara.s_backgrs;
            this.s_reffs = ppara.s_reffs;
            this.s_rborders = ppara.s_rborders;
            this.s_rbackgrs = ppara.s_rbackgrs;
            this.s_graylevel = ppara.s_graylevel;          
            this.s_note = ppara.s_note;
        }
    }
    [Serializable]
    public struct UnitXmlStruct
    {
        public ushort s_index;           //索引
        public string s_name;
        public ushort s_value;
        public ushort s_width;
        public ushort s_height;
        public ushort s_iocolor;
        public ushort s_confhei;
        public ushort s_rate;
        public UInt16[] s_light;
        public UnitOEMode s_oe;
        public UnitDataMode s_data;
        public UnitConnMode s_conn;
        public UnitColor s_color;
        public UnitScnMode s_scanmode;
        public string s_note;
        /// <summary>
        /// Field-by-field copy; s_light ends up as the same array as in the source, not a
        /// duplicate.
        /// </summary>
        public UnitXmlStruct(UnitXmlStruct ppara)
        {
            this.s_index = ppara.s_index;           //索引
            this.s_name = ppara.s_name;
            this.s_value = ppara.s_value;
            this.s_width = ppara.s_width;
            this.s_height = ppara.s_height;
            this.s_iocolor = ppara.s_iocolor;
            this.s_confhei = ppara.s_confhei;
            this.s_rate = ppara.s_rate;
            this.s_light = ppara.s_light;
            this.s_oe = ppara.s_oe;
            this.s_data = ppara.s_data;
            this.s_conn = ppara.s_conn;
            this.s_color = ppara.s_color;
            this.s_scanmode = ppara.s_scanmode;
            this.s_note = ppara.s_note;
        }
    }
    #endregion
    /// <summary>
    /// Class AttrChangeEventArgs implement a event when the attributes of Card class change  
    /// </summary>
    public class AttrChangeEventArgs : EventArgs
    {
        /// <summary>
        /// this static field always use the last card attribute change
        /// the field value is the attribute name
        /// </summary>
        public static string AttrChangeType="";
        /// <summary>
        /// The instance stores nothing of its own. The constructor overwrites the static
        /// AttrChangeType, which every instance and thread shares, so a handler has to read it
        /// before the next attribute change replaces it.
        /// </summary>
        public AttrChangeEventArgs(string pstr)
        {
            AttrChangeType = pstr;  //表示卡属性类型
        }
    }

    /// <summary>
    /// Base for card models. Setters raise CardChanged only on a real change, and MaxRange and
    /// InterfaceNum also ignore values that are not above zero, so assigning an equal or rejected
    /// value raises nothing.
    /// </summary>
    [Serializable] // 可序列化
    public abstract class TELVENOCard
    {
        private int _Index; // 索引
        private string _Text;// 卡的名字
        private string _Name;// 自定义卡的名字
        private long _MaxRange; // 最大范围
        private UnitColor _CurColor; // 颜色 
        private UnitColor _SupportColorNum; // 支持的颜色数量
        private CommunicationType _Communication;  // 连接方式
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
            }
        }
        public virtual string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                // The comparison runs before null is replaced. Assigning null while the text is
                // already "Name" therefore still stores "Name" and raises the event.
                if (value != _Text)
                {
                    if (value == null)
                    {
                        value = "Name";

                    }
                    _Text = value;
                    OnCardChanged(new AttrChangeEventArgs("Text"));
                }
            }
        }
        public virtual string Name
        {
            get
            {
                return _Name;
            }
            set
            {

                // Same order as Text: null becomes "Card" after the comparison, so assigning null
                // to a card already named "Card" still raises the event.
                if (value != _Name)
                {
                    if (value==null)
                    {
                        value = "Card";

                    }
                    _Name = value;
                    OnCardChanged(new AttrChangeEventArgs("Name"));
                }
            }
        }
        public virtual long MaxRange
        {
            get
            {
                return _MaxRange;
            }
            set
            {
                // Zero and negative values are dropped without an event; for example, assigning 0
                // keeps the default of 256.
                if (value != _MaxRange && value > 0)
                {
                    _MaxRange = value;
                    OnCardChanged(new AttrChangeEventArgs("MaxRange"));
                }
            }
        }
        /// <summary>
        /// 单字节颜色：单色、双色、三色， 双字节颜色：单色、双色、256色、（65536色）
        /// </summary>
        public virtual UnitColor CurColor
        {
            get
            {
                return _CurColor;
            }
            set
            {
                if (value != _CurColor)
                {
                    this._CurColor = value;
                    OnCardChanged(new AttrChangeEventArgs("CurColor"));
                }
            }
        }
        /// <summary>
        /// 单字节颜色：单色、双色、三色， 双字节颜色：单色、双色、256色、（65536色）
        /// </summary>
        public virtual UnitColor SupportColorNum
        {
            get
            {
                return _SupportColorNum;
            }
            set
            {
                // The constructor does not set this field, so it starts at UnitColor's zero value,
                // and a first assignment of that value raises no event.
                if (value != _SupportColorNum)
                {
                    this._SupportColorNum = value;
                    OnCardChanged(new AttrChangeEventArgs("SupportColorNum"));
                }
            }
        }
        public virtual CommunicationType Communication
        {
            get
            {
                return _Communication;
            }
            set
            {
                if (value != _Communication)
                {
                    this._Communication = value;
                    OnCardChanged(new AttrChangeEventArgs("Communication"));
                }
            }
        }
        private InterfaceType _InterfaceUnit;  // 配置的硬件连接方式
        private InterfaceType _CurInterface;
        /// <summary>
        /// Holds one count per InterfaceType member, with every entry 0 after construction;
        /// GetCurInterface picks the slot that InterfaceNum uses.
        /// </summary>
        private UInt16[] _SupportInterfaceNum;  //每种连接方式的数量
      
        public virtual InterfaceType InterfaceUnit
        {
            get
            {
                return _InterfaceUnit;
            }
            set
            {
                if (value != _InterfaceUnit)
                {
                    this._InterfaceUnit = value;
                    OnCardChanged(new AttrChangeEventArgs("InterfaceUnit"));
                }
            }
        }
        public virtual InterfaceType CurInterface
        {
            get
            {
                return _CurInterface;
            }
            set
            {
                if (value!=_CurInterface)
                {
                    this._CurInterface = value;
                    OnCardChanged(new AttrChangeEventArgs("CurInterface"));
                } 
            }
        }
        public virtual ushort InterfaceNum
        {
            get
            {
                // With CurInterface set to U12, GetCurInterface gives 2 and the getter returns
                // _SupportInterfaceNum[2].
                int index = GetCurInterface();
                return _SupportInterfaceNum[index];
            }
            set
            {
                int index = GetCurInterface();
                // A count of 0 is ignored, as is the count already stored in the current
                // interface's slot.
                if (value != _SupportInterfaceNum[index] && value>0)
                {
                    this._SupportInterfaceNum[index] = value;
                    OnCardChanged(new AttrChangeEventArgs("InterfaceNum"));
                }
            }
        }
        /// <summary>
        /// Key under which the CardChanged delegate is stored. It is static, so every instance uses
        /// the same key, while each instance keeps its own list.
        /// </summary>
        private static readonly object EVENT_CARDCHANGED = new object();
        /// <summary>
        /// Excluded from serialization, so subscribers are not written out. After deserialization
        /// the field is null and the Events getter builds a new empty list, so handlers have to
        /// subscribe again.
        /// </summary>
        [NonSerialized]
        private System.ComponentModel.EventHandlerList _Events; // 事件处理程序信息
        protected System.ComponentModel.EventHandlerList Events
        {
            get
            {
                if ((_Events == null))
                {
                    _Events = new System.ComponentModel.EventHandlerList();
                }
                return _Events;
            }
        }

        public event EventHandler CardChanged
        {
            add
            {
                // EventHandlerList combines the new delegate with any already stored under the
                // key, and removal takes off one matching delegate.
                Events.AddHandler(EVENT_CARDCHANGED, value);
            }
            remove
            {
                Events.RemoveHandler(EVENT_CARDCHANGED, value);
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        internal TELVENOCard()
            : base()
        {
            _Index = 0; // 索引
            _Text = "Name";// 卡的名字
            _Name = "Card";// 自定义卡的名字
            _MaxRange = 256; // 最大范围
            _CurColor =UnitColor.Single; // 颜色 
            _Communication =CommunicationType.COM;  // 连接方式
            _InterfaceUnit =  InterfaceType.U08;  // 配置的硬件连接方式
            _CurInterface = InterfaceType.U08;
            // The array is sized by the number of InterfaceType members, so adding a member to the
            // enum grows it. All counts start at 0, and InterfaceNum reads 0 until a count is set.
            Array array = Enum.GetValues(typeof(InterfaceType));
            _SupportInterfaceNum = new ushort[array.Length];  //每种连接方式的数量
        }
        /// <summary>
        /// Overridable hook. The handler is fetched at raise time, so it covers subscriptions made
        /// at any point, and it runs synchronously on the thread that set the property. An override
        /// that skips the base call keeps CardChanged from being raised.
        /// </summary>
        protected virtual void OnCardChanged(AttrChangeEventArgs e)
        {
            EventHandler handler = (Events[EVENT_CARDCHANGED] as EventHandler);
            if (!(handler == null))
            {
                handler(this, e);
            }
        }
        internal int GetCurInterface()
        {
            // U08 to U90 map to slots 1 to 5, and any other value maps to slot 0, so every
            // interface not listed here shares slot 0.
            int _curvalue = 0;
            switch (_CurInterface)
            {
                case InterfaceType.U08:
                    _curvalue = 1;
                    break;
                case InterfaceType.U12:
                    _curvalue = 2;
                    break;
                case InterfaceType.U74:
                    _curvalue = 3;
                    break;
                case InterfaceType.U75:
                    _curvalue = 4;
                    break;
                case InterfaceType.U90:
                    _curvalue = 5;
                    break;
                default:
                    break;
            }
            return _curvalue;

        }
        /// <summary>
        /// 获取动态库版本信息
        /// </summary>
        [System.Diagnostics.Conditional( "DEBUG" )]
        protected void GetVersion()
        {
        }
    }
}
