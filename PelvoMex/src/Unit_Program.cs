/*
 * Describes one LED module unit: its index, its label and name, its size, and its color, wiring,
 * polarity and scan-mode settings. Each property setter skips values that are unchanged or
 * rejected and otherwise stores the value and raises CardChanged, naming the changed property.
 * Handlers live in a lazily created EventHandlerList that is excluded from serialization, so a
 * deserialized unit starts with no subscribers. TELVENOProgram and its nested ProgramElement are
 * empty abstract bases with protected constructors.
 */
using System;
using System.Diagnostics;

using System.ComponentModel;




namespace PelvoMex
{
	#region TELVENOUnit
	/// <summary>
	/// Serialization writes every field except _Events, including the five enum settings.
	/// </summary>
	[Serializable]
	public abstract class TELVENOUnit
	{
        private int _Index;//单元索引

        private String _Text;//显示标识
        private String _Name;//单元名称

        private Byte _UnitWidth;//模组宽度
        private Byte _UnitHeight;//模组高度

        private UnitColor _UnitColor;//模组色彩
        private UnitConnMode _UnitConnMode;//模组线排模式
        private UnitOEMode _UnitOEPolarity;//模组offEnable特性
        private UnitDataMode _UnitDataPolarity;//模组Data特性
        private UnitScnMode _UnitScanNum;//模组扫描模式

        /// <summary>
        /// After deserialization this field is null, and the Events getter creates a new empty
        /// list, so handlers must be attached again.
        /// </summary>
        [NonSerialized]
        private EventHandlerList _Events;//事件集合

		//卡属性更改数发送
        private static readonly object EVENT_CARDCHANGED = new object();

		#region 单元属性成员
        /// <summary>
        /// 单元索引(LED模组)
        /// </summary>
        public int Index
        {
            set { _Index = value; }
            get { return _Index; }
        }
        /// <summary>
        /// 单元标识(LED模组)
        /// </summary>
        public String Text
        {
            // Null becomes "Text", so Text is never null, and setting null when Text is already
            // "Text" raises no event.
            set { if (value == null) { value = "Text"; } if (value != _Text) { _Text = value; OnCardChanged( new AttrChangeEventArgs("Text") ); } }
            get { return _Text; }
        }
		/// <summary>
		/// 单元名称(LED模组)，有接收卡设置时，名称必须为8个字节。
		/// </summary>
        public String Name
        {
            // Null is replaced by "Unit", and CardChanged is raised only when the resulting string
            // differs from the current name.
            set { if (value == null) { value = "Unit"; } if (value != _Name) { _Name = value; OnCardChanged(new AttrChangeEventArgs("Name")); } }
            get { return _Name; }
        }
        /// <summary>
        /// 模组宽度
        /// </summary>
        public virtual Byte UnitWidth
        {
            // Zero is ignored without an error, so the width always stays within 1 to 255;
            // UnitHeight follows the same rule.
            set { if (value != _UnitWidth && value > 0) { _UnitWidth = value; OnCardChanged( new AttrChangeEventArgs("UnitWidth") ); } }
            get { return _UnitWidth; }
        }
        /// <summary>
        /// 模组高度
        /// </summary>
        public virtual Byte UnitHeight
        {
            set { if (value != _UnitHeight && value > 0) { _UnitHeight = value; OnCardChanged( new AttrChangeEventArgs("UnitHeight") ); } }
            get { return _UnitHeight; }
        }
        /// <summary>
        /// 模组颜色
        /// </summary>
        public virtual UnitColor UnitColor
        {
            set { if (value != _UnitColor) { _UnitColor = value; OnCardChanged( new AttrChangeEventArgs("UnitColor") ); } }
            get { return _UnitColor; }
        }
        /// <summary>
        /// 模组线排
        /// </summary>
        public virtual UnitConnMode UnitConnMode
        {
            set { if (value != _UnitConnMode) { _UnitConnMode = value; OnCardChanged( new AttrChangeEventArgs("UnitConnMode") ); } }
            get { return _UnitConnMode; }
        }
        /// <summary>
        /// 模组OffEnable特性
        /// </summary>
        public virtual UnitOEMode UnitOEPolarity
        {
            set { if (value != _UnitOEPolarity) { _UnitOEPolarity = value; OnCardChanged( new AttrChangeEventArgs("UnitOEPolarity") ); } }
            get { return _UnitOEPolarity; }
        }
        /// <summary>
        /// 模组Data特性
        /// </summary>
        public virtual UnitDataMode UnitDataPolarity
        {
            set { if (value != _UnitDataPolarity) { _UnitDataPolarity = value; OnCardChanged( new AttrChangeEventArgs("UnitDataPolarity") ); } }
            get { return _UnitDataPolarity; }
        }
        /// <summary>
        /// 模组扫描数
        /// </summary>
        public virtual UnitScnMode UnitScanNum
        {
            // Any value whose integer form is 0 or negative is ignored, as well as a value equal
            // to the current one.
            set { if (value != _UnitScanNum && (int)value > 0) { _UnitScanNum = value; OnCardChanged( new AttrChangeEventArgs("UnitScanNum")); } }
            get { return _UnitScanNum; }
        }
        #endregion

        /// <summary>
        /// 事件调用集合
        /// </summary>
        protected EventHandlerList Events {
            // The list is created on first use, which also restores it after deserialization has
            // left the field null.
            get
            {
                if( _Events == null ) {
                    _Events = new EventHandlerList();
                }
                return _Events;
            }
        }
        /// <summary>
        /// 卡属性更改事件调用
        /// </summary>
        public event EventHandler CardChanged {
            add {
                Events.AddHandler(EVENT_CARDCHANGED, value);
            }
            remove {
                Events.RemoveHandler(EVENT_CARDCHANGED, value);
            }
        }

		/// <summary>
		/// 构造单元
		/// </summary>
		internal TELVENOUnit()
		{
            // Fields are set directly rather than through the properties, so building a unit
            // raises no CardChanged; the internal constructor also means only types in this
            // assembly can derive from the class.
            _Index = 0;

            _Text = "Text";
            _Name = "Unit";

            _UnitWidth = 32;
            _UnitHeight = 16;

            _UnitColor = UnitColor.Single;
            _UnitConnMode = UnitConnMode.BowDwon8;
            _UnitOEPolarity = UnitOEMode.Low;
            _UnitDataPolarity = UnitDataMode.Low;
            _UnitScanNum = UnitScnMode.S4_1;
		}

        /// <summary>
        /// 发送卡属性更改信息
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCardChanged(AttrChangeEventArgs e) {
            // The stored delegate is cast to EventHandler, and each handler receives an
            // AttrChangeEventArgs as its event argument.
            EventHandler handler = (EventHandler)( Events[EVENT_CARDCHANGED] );

            if( handler != null ) {
                handler( this, e );
            }
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        [Conditional("DEBUG")]
        protected void GetVersion()
        {
        }
	}
	#endregion

	#region TELVENOProgram
	[Serializable]
	public abstract class TELVENOProgram
	{
		/// <summary>
		/// A protected constructor on an abstract class means that only derived types can build
		/// instances.
		/// </summary>
		protected TELVENOProgram()
		{
		}

		public abstract class ProgramElement
		{
			/// <summary>
			/// ProgramElement likewise can be built only through a derived class.
			/// </summary>
			protected ProgramElement()
			{
			}
		}
	}
	#endregion
}
