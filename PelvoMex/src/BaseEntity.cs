/*
 * BaseEntity keeps the placement, size, type code and effect settings of one element on a display
 * layout. Its EntityType setter puts a fresh payload object, chosen by the code, into Data. The
 * nested Diaitall, Clock and Timer classes draw date, analog-clock and countdown images with
 * System.Drawing. They also pack measured cell sizes and digit positions into fixed-length byte
 * arrays, low byte first. Text, Picture and Animation only hold settings. The byte arrays depend
 * on call order: Diaitall's GetLocation reads start points left by GetdiaitallBitmap, Timer's
 * GetParaBytes needs GetTextBitmap to have run, and Clock's ConvertToBytes refreshes its own sizes
 * first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PelvoMex
{
    /// <summary>
    /// 显示字符串的属性类
    /// </summary>
    [Serializable]
    public class BaseEntity
    {
        #region 显示字符串属性类的属性定义
        /// <summary>
        /// Backing field for Index. Every field in this region is internal, so other code in the
        /// assembly can write it directly and skip the virtual properties, including the side
        /// effects of the EntityType, Eff, Border and Back setters.
        /// </summary>
        internal int _Index = 0;
        internal string _dName;
        internal string _dDesc;
        /// <summary>
        /// Position and size in pixels. SimplePick and ComplexPick build their hit rectangle from
        /// these four values, so the defaults give a 64 by 32 area at the origin.
        /// </summary>
        internal UInt16 _dX = 0;
        internal UInt16 _dY = 0;
        internal UInt16 _dWidth = 64;
        internal UInt16 _dHeight = 32;
        /// <summary>
        /// Not assigned in the constructor, so both stay 0 until set through SourceWidth and
        /// SourceHeight.
        /// </summary>
        internal UInt16 _dSourceWidth;
        internal UInt16 _dSourceHeight;
        /// <summary>
        /// Type code read by the EntityType setter's switch. The constructor writes this field
        /// directly, so a new entity reports type 1 but Data stays null until EntityType is
        /// assigned.
        /// </summary>
        internal UInt16 _dType = 1;

        internal Int16 _dContrast = 30;
        /// <summary>
        /// Payload whose class depends on the type code: Text, Picture, Animation, Diaitall, Clock
        /// or the nested Timer. Callers must cast it, and the Data setter accepts any object
        /// without checking it against EntityType.
        /// </summary>
        internal object _dData;
        internal Bitmap _dBackImage;
        /// <summary>
        /// The three lists are created once in the constructor and exposed only through getters, so
        /// callers can change their contents but cannot swap in another list.
        /// </summary>
        internal List<UInt16> _dBackStop;
        internal List<Bitmap> _dSourBitmap;
        internal List<UInt16> _dStopTime;

        /// <summary>
        /// Effect settings for motion, border and background. The Eff, Border and Back setters copy
        /// the s_index of an assigned value into the matching _sel field.
        /// </summary>
        internal EffeXmlStruct _dEff;
        internal EffeXmlStruct _dBorder;
        internal EffeXmlStruct _dBack;
        internal Color _dBackColor;
        internal bool _dBackExist;

        /// <summary>
        /// Set to CONVR by the constructor. The ADDITIONEFF values occupy only bits 12 and 13.
        /// </summary>
        internal ADDITIONEFF _dAdditinEff;
        private string _dSourBitmapName;
        private string _dBackImageName;
        /// <summary>
        /// Selection indices, written only when Border, Back or Eff is assigned. _selEffIndex
        /// starts at 1 to match the s_index the constructor gives _dEff. The other two start at 0,
        /// which matches the constructor's _dBack.s_index.
        /// </summary>
        private int _selBorderIndex;
        private int _selBackgdIndex;
        private int _selEffIndex = 1;

        /// <summary>
        /// Repeats the field initializers, then creates the three effect settings and the empty
        /// lists. Name, Desc, BackImage and the border settings keep their defaults (null or zero),
        /// and the EntityType switch does not run, so Data stays null.
        /// </summary>
        public BaseEntity()
        {
            this._Index = 0;
            this._dX = 0;
            this._dY = 0;
            this._dWidth = 64;
            this._dHeight = 32;
            this._dType = 1;

            this._dContrast = 30;
            
            // Three separate objects; the border one keeps all of its fields at their defaults.
            this._dEff = new EffeXmlStruct();
            this._dBorder = new EffeXmlStruct();
            this._dBack = new EffeXmlStruct();
            this._dBack.s_index = 0;
            this._dBack.s_name = "E_0_0";

            this._dBackColor = Color.Black;
            this._dBackExist = false;
            this._dData = null;
            this._dBackStop = new List<UInt16>();
            this._dStopTime = new List<UInt16>();
            this._dSourBitmap = new List<Bitmap>();

            // Default motion effect: index 1 with value, speed and stop all 1. Type codes 7, 8 and
            // 9 raise s_speed and s_stop to 20 when EntityType is assigned.
            this._dEff.s_index = 1;
            this._dEff.s_name = "静止显示";
            this._dEff.s_valid = true;
            this._dEff.s_value = 1;
            this._dEff.s_speed = 1;
            this._dEff.s_stop = 1;

            this._dAdditinEff = ADDITIONEFF.CONVR;
        }

        #endregion

        #region 显示字符串属性类的属性存取器
        /// <summary>
        /// 字符串属性的序号
        /// </summary>
        public virtual int Index
        {
            get { return this._Index; }
            set { this._Index = value; }
        }
        /// <summary>
        /// 字符串显示的名称
        /// </summary>
        public virtual string Name
        {
            get { return this._dName; }
            set { this._dName = value; }
        }

        /// <summary>
        /// 字符串内容，自由文本说明
        /// </summary>
        public virtual string Desc
        {
            get { return this._dDesc; }
            set { this._dDesc = value; }
        }

        /// <summary>
        /// 显示起始点的水平坐标
        /// </summary>
        public virtual UInt16 X
        {
            get { return this._dX; }
            set { this._dX = value; }
        }

        /// <summary>
        /// 显示起始点的垂直坐标
        /// </summary>
        public virtual UInt16 Y
        {
            get { return this._dY; }
            set { this._dY = value; }
        }

        /// <summary>
        /// 显示区域的宽
        /// </summary>
        public virtual UInt16 Width
        {
            get { return this._dWidth; }
            set { this._dWidth = value; }
        }

        /// <summary>
        /// 显示区域的高
        /// </summary>
        public virtual UInt16 Height
        {
            get { return this._dHeight; }
            set { this._dHeight = value; }
        }

        /// <summary>
        /// 原始尺寸--字符宽，泛指不改变的尺寸
        /// </summary>
        public virtual UInt16 SourceWidth
        {
            get { return this._dSourceWidth; }
            set { this._dSourceWidth = value; }
        }

        /// <summary>
        /// 原始尺寸--字符高,泛指不改变的尺寸
        /// </summary>
        public virtual UInt16 SourceHeight
        {
            get { return this._dSourceHeight; }
            set { this._dSourceHeight = value; }
        }

        /// <summary>
        /// 组合节目类型，目前支持如下几种:1--文字；2--文字+边框；3--图片；4--动画；5--时钟；6--钟表；
        /// </summary>
        public virtual UInt16 EntityType
        {
            get { return this._dType; }
            // Stores the code and, for the codes listed, replaces Data with a new default payload.
            // Settings on the previous payload are discarded, even when the same code is assigned
            // again. Codes 10 and 11, and any value not listed, leave Data as it was.
            set { 
                this._dType = value; 

                //根据类型new一个相应类型的对象出来
                switch (_dType)
                {
                    // Codes 1 to 3 share the Text payload, code 4 gets Picture, and codes 5, 6 and
                    // 12 share Animation. These line up with SINGLETEXT through IMAGE and with
                    // TEXTEFF, PICTEFF and AVIANIMA in ENTITYTYPE.
                    case 1:
                    case 2:
                    case 3:
                        _dData = new Text();
                        break;
                    case 4:
                        _dData = new Picture();
                        break;
                    case 5:
                    case 6:
                    case 12:
                        _dData = new Animation();
                        break;
                    // Codes 7 to 9 (date, analog clock, countdown) also reset StopTime to a single
                    // entry of 20 and set the motion effect's speed and stop to 20. Any stop times
                    // already in the list are dropped.
                    case 7:
                        _dData = new Diaitall();
                        this._dStopTime.Clear();
                        this._dStopTime.Add(20);    //默认停留两秒
                        this._dEff.s_speed = 20;    //默认速度为20
                        this._dEff.s_stop = 20;
                        break;
                    case 8:
                        _dData = new Clock();
                        this._dStopTime.Clear();
                        this._dStopTime.Add(20);    //默认停留两秒
                        this._dEff.s_speed = 20;    //默认速度为20
                        this._dEff.s_stop = 20;
                        break;
                    case 9:
                        // Resolves to the nested Timer class declared further down, not to a
                        // framework timer type.
                        _dData = new Timer();
                        this._dStopTime.Clear();
                        this._dStopTime.Add(20);    //默认停留两秒
                        this._dEff.s_speed = 20;    //默认速度为20
                        this._dEff.s_stop = 20;
                        break;
                }
            }
        }

        /// <summary>
        /// 文字的对比度 -256--256
        /// </summary>
        public virtual Int16 Contrast
        {
            // Stored as given; the range named in the summary is not enforced by this accessor.
            get { return this._dContrast; }
            set { this._dContrast = value; }
        }

        /// <summary>
        /// 数据区，文字、动画、图片或站台
        /// </summary>
        public virtual object Data
        {
            get { return this._dData; }
            set { this._dData = value; }
        }

        /// <summary>
        /// 背景图片
        /// </summary>
        public virtual Bitmap BackImage
        {
            get { return this._dBackImage; }
            set { this._dBackImage = value; }
        }

        /// <summary>
        /// 各内容值
        /// </summary>
        public virtual List<UInt16> BackStop
        {
            get { return this._dBackStop; }
        }


        /// <summary>
        /// Read-only reference to the bitmap list. CombinationProgram clears it for type 1.
        /// </summary>
        public virtual List<Bitmap> SourBitmap
        {
            get { return this._dSourBitmap; }
        }

        /// <summary>
        /// 停留时间
        /// </summary>
        public virtual List<UInt16> StopTime
        {
            get { return this._dStopTime; }
        }

        /// <summary>
        /// 特技--出入、移动、停留
        /// </summary>
        public EffeXmlStruct Eff
        {
            get { return this._dEff; }
            // Keeps _selEffIndex in step with the assigned value. The index is captured only here,
            // so later writes through the internal _dEff field do not touch it, such as the speed
            // and stop changes made by the EntityType setter.
            set
            {
                this._dEff = value;
                this._selEffIndex = this._dEff.s_index;
            }
        }

        /// <summary>
        /// 边框特技效果
        /// </summary>
        public EffeXmlStruct Border
        {
            get { return this._dBorder; }
            set
            {
                // Same pattern as Eff: the s_index of the assigned border becomes SelBorderIndex.
                this._dBorder = value;
                this._selBorderIndex = this._dBorder.s_index;
            }
        }
        /// <summary>
        /// 背景特技效果
        /// </summary>
        public EffeXmlStruct Back
        {
            get { return this._dBack; }
            set
            {
                // Same pattern for the background: SelBackgdIndex follows the s_index of the
                // assigned value.
                this._dBack = value;
                this._selBackgdIndex = this._dBack.s_index;
            }
        }
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Color BackGroundColor
        {
            get { return this._dBackColor; }
            set { this._dBackColor = value; }
        }

        /// <summary>
        /// 背景是否存在
        /// </summary>
        public bool BackGroundExist
        {
            get { return this._dBackExist; }
            set { this._dBackExist = value; }
        }
        /// <summary>
        /// Overaly，convr，transparent，Hollow
        /// </summary>
        public ADDITIONEFF AdditionEff
        {
            get { return this._dAdditinEff; }
            set { this._dAdditinEff = value; }
        }

        /// <summary>
        /// Read-only. The only writers of the three _sel fields are the Eff, Border and Back
        /// setters.
        /// </summary>
        public int SelEffIndex
        {
            get { return this._selEffIndex; }
        }
        public int SelBorderIndex
        {
            get { return this._selBorderIndex; }
        }
        public int SelBackgdIndex
        {
            get { return this._selBackgdIndex; }
        }

        public string SourBitmapName
        {
            get { return this._dSourBitmapName; }
            set { this._dSourBitmapName = value; }
        }
        public string BackImageName
        {
            get { return this._dBackImageName; }
            set { this._dBackImageName = value; }
        }
        #endregion

        #region 组合节目相关函数、类


        /// <summary>
        /// Edge margin in pixels for ComplexPick. A point closer than this to a side counts as
        /// lying on that side.
        /// </summary>
        private UInt16 _dPickDis = 3;

        /// <summary>
        /// 简单的拾获操作
        /// </summary>
        /// <param name="aPos">当前点坐标信息</param>
        /// <returns></returns>
        public bool SimplePick(Point aPos)
        {
            // Rectangle.Contains includes the left and top edges but not the right and bottom
            // ones. With X 0 and Width 64, a point at X 63 hits and a point at X 64 misses.
            Rectangle _rect = new Rectangle(_dX, _dY, _dWidth, _dHeight);
            return _rect.Contains(aPos);
        }

        /// <summary>
        /// 返回光点组合节目为操作对象
        /// </summary>
        public int ComplexPick(Point aPos)
        {
            // Result codes: 0 outside, 1 inside and away from the edges, 2 left edge, 3 top-left
            // corner, 9 bottom-left corner, 4 top edge, 5 top-right corner, 6 right edge, 7
            // bottom-right corner and 8 bottom edge.
            int _flag = 0;
            Rectangle _rect = new Rectangle(_dX, _dY, _dWidth, _dHeight);
            if (_rect.Contains(aPos))
            {
                // Distances from the point to each side. Contains excludes the right and bottom
                // edges, so _right and _bottom are at least 1, while _left and _top can be 0.
                int _left = aPos.X - _rect.Left;
                int _top = aPos.Y - _rect.Top;
                int _right = _rect.Right - aPos.X;
                int _bottom = _rect.Bottom - aPos.Y;

                _flag = 1;

                // The left edge is tested first, so in a box narrower than twice the margin a
                // point near both sides reports the left. Example for a 64 by 32 box at the
                // origin: (1,1) gives 3, (1,30) gives 9, (62,1) gives 5, (62,30) gives 7 and
                // (30,30) gives 8.
                if (_left < _dPickDis)
                {
                    _flag = 2;

                    if (_top < _dPickDis)
                    {
                        _flag = 3;
                    }

                    // Checked after the top test. In a box so short that both the top and bottom
                    // distances are under the margin, the bottom-left code 9 wins.
                    if (_bottom < _dPickDis)
                    {
                        _flag = 9;
                    }
                }
                else if (_top < _dPickDis)
                {
                    _flag = 4;

                    if (_right < _dPickDis)
                    {
                        _flag = 5;
                    }
                }
                else if (_right < _dPickDis)
                {
                    _flag = 6;

                    if (_bottom < _dPickDis)
                    {
                        _flag = 7;
                    }
                }
                else if (_bottom < _dPickDis)
                {
                    _flag = 8;
                }
            }
            return _flag;
        }

        /// <summary>
        /// 构建序列化的组合节目数据包
        /// </summary>
        public void CombinationProgram()
        {
            // Only type 1 has a case, and it empties the source bitmap list. Every other type code
            // leaves the entity unchanged.
            switch (_dType)
            {
                case 1:
                    this._dSourBitmap.Clear();
                    break;
            }
        }
        #endregion

        #region 组合节目类型定义--每个类型是一个节目模板，也就是一个类
        //1.动态日期
        [Serializable]
        public class Diaitall
        {
            /// <summary>
            /// 行放式布，false时为多行显示，目前支持单行
            /// </summary>
	        protected bool _singleline;	
            /// <summary>
            /// 字体
            /// </summary>			
	        protected Font _font;
            /// <summary>
            /// 对齐方式
            /// </summary>						
	        protected int _align;								
            /// <summary>
            /// 是否显示文字
            /// </summary>
	        protected bool _textshow;					
            /// <summary>
            /// 文字内容
            /// </summary>						
	        protected String _text;										
            /// <summary>
            /// 文字颜色
            /// </summary>
	        protected Color _textcolor;				
            /// <summary>
            /// 图片路径
            /// </summary>						
	        protected String _picname;							
            /// <summary>
            /// 是否显示日期
            /// </summary>						
	        protected bool _dateshow;					
            /// <summary>
            /// 日期格式
            /// </summary>						
	        protected String _dateformat;								
            /// <summary>
            /// 日期颜色
            /// </summary>						
	        protected Color _datecolor;							
            /// <summary>
            /// 是否显示星期
            /// </summary>						
	        protected bool _weekshow;					
            /// <summary>
            /// 星期格式
            /// </summary>						
	        protected String _weekformat;									
            /// <summary>
            /// 星期颜色
            /// </summary>						
	        protected Color _weekcolor;								
            /// <summary>
            /// 是否显示时间
            /// </summary>						
	        protected bool _timeshow;					
            /// <summary>
            /// 时间格式
            /// </summary>						
	        protected String _timeformat;									
            /// <summary>
            /// 时间颜色
            /// </summary>						
	        protected Color _timecolor;									
            /// <summary>
            /// 播放速度
            /// </summary>						
	        protected int _timejet;									
            /// <summary>
            /// 数字宽
            /// </summary>						
	        protected int _digiwid;					
            /// <summary>
            /// 数字高
            /// </summary>						
	        protected int _digihei;									
            /// <summary>
            /// 星期宽
            /// </summary>						
	        protected int _weekwid;									
            /// <summary>
            /// 星期高
            /// </summary>						
	        protected int _weekhei;										
            /// <summary>
            /// 组合动态日期各个点的坐标
            /// </summary>						
	        protected Point[] _loca;				
            /// <summary>
            /// 日期数据
            /// </summary>					
	        protected List<Bitmap> _destbmp;
            /// <summary>
            /// 文字、日期、星期、时间的起始坐标
            /// </summary>
            private Point[] location;


            /// <summary>
            /// Defaults stack date, week and time vertically (_singleline false) in a 12-point
            /// font, with the text hidden. _loca holds 13 digit positions that GetLocation fills
            /// and ConvertToBytes sends: 0-1 are the last two year digits, 2-3 the month, 4-5 the
            /// day, 6 the week name, and 7-12 the hour, minute and second pairs. location holds the
            /// start points of the text, date, week and time.
            /// </summary>
            public Diaitall()
            {
                _singleline = false;
                _font = new Font("宋体", 12);
                _align = 1;
                _textshow = false;
                _text = string.Empty;
                _textcolor = Color.Red;
                _picname = string.Empty;
                _dateshow = true;
                _dateformat = "yyyy年MM月dd日";
                _datecolor = Color.Red;
                _weekshow = true;
                _weekformat = "星期一";
                _weekcolor = Color.Yellow;
                _timeshow = true;
                _timeformat = "HH时mm分ss秒";
                _timecolor = Color.LimeGreen;
                _timejet = 0;

                // The argument is only a capacity; the list starts empty.
                _destbmp = new List<Bitmap>(3);
                _loca = new Point[13];
                location = new Point[4];
            }

            /// <summary>
            /// 行放式布，false时为多行显示，目前支持单行
            /// </summary>
            public bool Singleline
            {
                get { return _singleline; }
                set { _singleline = value; }
            }
            /// <summary>
            /// 字体
            /// </summary>
            public Font TextFont
            {
                get { return _font; }
                set { _font = value; }
            }
            /// <summary>
            /// 对齐方式
            /// </summary>
            public int Align
            {
                get { return _align; }
                set { _align = value; }
            }
            /// <summary>
            /// 是否显示文字
            /// </summary>
            public bool Textshow
            {
                get { return _textshow; }
                set { _textshow = value; }
            }
            /// <summary>
            /// 文字内容
            /// </summary>
            public String Text
            {
                get { return _text; }
                set { _text = value; }
            }
            /// <summary>
            /// 文字颜色
            /// </summary>
            public Color TextColor
            {
                get { return _textcolor; }
                set { _textcolor = value; }
            }
            /// <summary>
            /// 图片路径
            /// </summary>
            public String PicName
            {
                get { return _picname; }
                set { _picname = value; }
            }
            /// <summary>
            /// 是否显示日期
            /// </summary>
            public bool Dateshow
            {
                get { return _dateshow; }
                set { _dateshow = value; }
            }
            /// <summary>
            /// 日期格式
            /// </summary>
            public String Dateformat
            {
                get { return _dateformat; }
                set { _dateformat = value; }
            }
            /// <summary>
            /// 日期颜色
            /// </summary>
            public Color DateColor
            {
                get { return _datecolor; }
                set { _datecolor = value; }
            }
            /// <summary>
            /// 是否显示星期
            /// </summary>
            public bool Weekshow
            {
                get { return _weekshow; }
                set { _weekshow = value; }
            }
            /// <summary>
            /// 星期格式
            /// </summary>
            public String Weekformat
            {
                get { return _weekformat; }
                set { _weekformat = value; }
            }
            /// <summary>
            /// 星期颜色
            /// </summary>
            public Color WeekColor
            {
                get { return _weekcolor; }
                set { _weekcolor = value; }
            }
            /// <summary>
            /// 是否显示时间
            /// </summary>
            public bool Timeshow
            {
                get { return _timeshow; }
                set { _timeshow = value; }
            }
            /// <summary>
            /// 时间格式
            /// </summary>
            public String Timeformat
            {
                get { return _timeformat; }
                set { _timeformat = value; }
            }
            /// <summary>
            /// 时间颜色
            /// </summary>
            public Color TimeColor
            {
                get { return _timecolor; }
                set { _timecolor = value; }
            }
            /// <summary>
            /// 播放速度
            /// </summary>
            public int Timejet
            {
                get { return _timejet; }
                set { _timejet = value; }
            }
            /// <summary>
            /// 日期数据
            /// </summary>
            public List<Bitmap> Destbmp
            {
                get { return _destbmp; }
                set { _destbmp = value; }
            }
            /// <summary>
            /// 组合动态日期各个点的坐标
            /// </summary>
            public Point[] Location
            {
                // Exposes _loca, the 13 digit positions, not the private location start points.
                get { return _loca; }
                set { _loca = value; }
            }
            /// <summary>
            /// 数字宽
            /// </summary>
            public int Digiwid
            {
                // Write-only. GetLocation and GetDateNumBitmap also overwrite _digiwid, and
                // ConvertToBytes sends whichever value was written last.
                set { _digiwid = value; }
            }
            /// <summary>
            /// 数字高
            /// </summary>
            public int Digihei
            {
                set { _digihei = value; }
            }
            /// <summary>
            /// 星期宽
            /// </summary>
            public int Weekwid
            {
                // Also overwritten by GetLocation (when the week is shown) and by
                // GetWeekNumBitmap.
                set { _weekwid = value; }
            }
            /// <summary>
            /// 星期高
            /// </summary>
            public int Weekhei
            {
                set { _weekhei = value; }
            }


            #region 相关函数
            /// <summary>
            /// 获得组合动态时间各个坐标点的坐标值
            /// </summary>
            public void GetLocation(int pwid, int phei)
            {
                // Measures on a throwaway 1 by 1 bitmap, so only the font and formats matter, not
                // any pixels. It reads the start points in location, which GetdiaitallBitmap
                // fills; before that call all four are (0,0), and every position here is then
                // offset from the origin.
                Bitmap tmpbmp = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpbmp);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                // GenericTypographic drops the padding MeasureString adds by default. '8' thus
                // gives the digit cell and '年' the width of one CJK separator.
                SizeF tmpsize = tmpgraphics.MeasureString("8", _font, int.MaxValue, StringFormat.GenericTypographic);   //单个数字的高宽
                SizeF tmpsize1 = tmpgraphics.MeasureString("年", _font, int.MaxValue, StringFormat.GenericTypographic);   //年月日，星期

                // Rounded to whole pixels and clamped to the area. Example: an 8.4 by 16.6
                // measurement in a 64 by 32 area gives a cell of 8 by 17.
                _digiwid = (int)Math.Round(tmpsize.Width);
                _digihei = (int)Math.Round(tmpsize.Height);								 //获得当前字体单个数字的宽和高
                if (_digiwid > pwid)
                {												 //单个数字的宽度大于区域的宽度
                    _digiwid = pwid;
                }

                if (_digihei > phei)
                {												 //单个数字的高度大于当前区域的高度
                    _digihei = phei;
                }

                int tmpwid = (int)Math.Round(tmpsize1.Width);
                string tmpstr;
                SizeF tmpsize2;

                // Positions are written only for the formats listed. Any other format leaves
                // _loca[0..5] as they were.
                if (_dateshow)
                {
                    switch (_dateformat)
                    {
                        //以年月日为顺序，中间插入年月日字符
                        case "yyyy年MM月dd日":
                            // Digits start after the first two year digits. Example with
                            // location[1] at (10,4), digit width 8 and separator width 16:
                            // _loca[0..5] get X 26, 34, 58, 66, 90 and 98, skipping '年' after the
                            // year and '月' after the month.
                            _loca[0] = new Point(this.location[1].X + _digiwid * 2, this.location[1].Y);
                            _loca[1] = new Point(this.location[1].X + _digiwid * 3, this.location[1].Y);
                            _loca[2] = new Point(this.location[1].X + _digiwid * 4 + tmpwid, this.location[1].Y);
                            _loca[3] = new Point(this.location[1].X + _digiwid * 5 + tmpwid, this.location[1].Y);
                            _loca[4] = new Point(this.location[1].X + _digiwid * 6 + tmpwid * 2, this.location[1].Y);
                            _loca[5] = new Point(this.location[1].X + _digiwid * 7 + tmpwid * 2, this.location[1].Y);
                            break;
                        case "yyyy-MM-dd":
                        case "yyyy/MM/dd":
                            //以年月日为顺序
                            _loca[0] = new Point(this.location[1].X + _digiwid * 2, this.location[1].Y);
                            _loca[1] = new Point(this.location[1].X + _digiwid * 3, this.location[1].Y);
                            _loca[2] = new Point(this.location[1].X + _digiwid * 4 + _digiwid, this.location[1].Y);
                            _loca[3] = new Point(this.location[1].X + _digiwid * 5 + _digiwid, this.location[1].Y);
                            _loca[4] = new Point(this.location[1].X + _digiwid * 6 + _digiwid * 2, this.location[1].Y);
                            _loca[5] = new Point(this.location[1].X + _digiwid * 7 + _digiwid * 2, this.location[1].Y);
                            break;
                        case "MM/dd/yyyy":
                            //以月日年为顺序
                            _loca[0] = new Point(this.location[1].X + _digiwid * 6 + _digiwid * 2, this.location[1].Y);
                            _loca[1] = new Point(this.location[1].X + _digiwid * 7 + _digiwid * 2, this.location[1].Y);
                            _loca[2] = location[1];
                            _loca[3] = new Point(this.location[1].X + _digiwid * 1, this.location[1].Y);
                            _loca[4] = new Point(this.location[1].X + _digiwid * 2 + _digiwid, this.location[1].Y);
                            _loca[5] = new Point(this.location[1].X + _digiwid * 3 + _digiwid, this.location[1].Y);
                            break;
                    }
                }
                if (_weekshow)
                {
                    // The string measured for the week cell starts as '日'. It stays '日' for
                    // formats not listed, and those formats also leave _loca[6] unchanged.
                    tmpstr = "日";
                    switch (_weekformat)
                    {
                        // For Chinese names the cell is measured on one CJK character and placed
                        // two CJK widths past location[2], beyond the '星期' prefix that GetWeekStr
                        // prepends.
                        case "星期一":
                            tmpstr = "年";
                            _loca[6] = new Point(this.location[2].X + tmpwid * 2, this.location[2].Y);
                            break;
                        case "Mon":
                            tmpstr = "Mon";
                            _loca[6] = this.location[2];
                            break;
                    }
                    // Measured only when the week is shown, so _weekwid and _weekhei keep earlier
                    // values otherwise.
                    tmpsize2 = tmpgraphics.MeasureString(tmpstr, _font, int.MaxValue, System.Drawing.StringFormat.GenericTypographic);
                    _weekwid = (int)Math.Round(tmpsize2.Width);
                    _weekhei = (int)Math.Round(tmpsize2.Height);				//获得当前字体星期的高宽
                    if (_weekwid >= pwid)
                    {													//星期的宽度大于区域的宽度
                        _weekwid = pwid;
                    }
                    if (_weekhei >= phei)
                    {													//星期的高度大于当前区域的高度
                        _weekhei = phei;
                    }
                }
                // Indices 7 to 12 are the hour, minute and second digit pairs. Formats not listed
                // leave them unchanged.
                if (_timeshow)
                {
                    switch (_timeformat)
                    {
                        //10时10分20秒
                        case "HH时mm分ss秒":
                        // The simplified and traditional spellings share one layout. With
                        // location[3] at X 0, digit width 8 and separator width 16, the six X
                        // values are 0, 8, 32, 40, 64 and 72.
                        case "HH時mm分ss秒":
                            _loca[7] = this.location[3];
                            _loca[8] = new Point(this.location[3].X + _digiwid, this.location[3].Y);
                            _loca[9] = new Point(this.location[3].X + _digiwid * 2 + tmpwid, this.location[3].Y);
                            _loca[10] = new Point(this.location[3].X + _digiwid * 3 + tmpwid, this.location[3].Y);
                            _loca[11] = new Point(this.location[3].X + _digiwid * 4 + tmpwid * 2, this.location[3].Y);
                            _loca[12] = new Point(this.location[3].X + _digiwid * 5 + tmpwid * 2, this.location[3].Y);
                            break;
                        //10时10分
                        case "HH时mm分":
                        case "HH時mm分":
                            // Without seconds, _loca[11] and _loca[12] become (0,0), so
                            // ConvertToBytes sends zeros for the unused pair.
                            _loca[7] = this.location[3];
                            _loca[8] = new Point(this.location[3].X + _digiwid, this.location[3].Y);
                            _loca[9] = new Point(this.location[3].X + _digiwid * 2 + tmpwid, this.location[3].Y);
                            _loca[10] = new Point(this.location[3].X + _digiwid * 3 + tmpwid, this.location[3].Y);
                            _loca[11] = new Point(0, 0);
                            _loca[12] = new Point(0, 0);
                            break;
                        //10:10:20
                        case "HH:mm:ss":
                            // Each ':' is taken as one digit wide, so the three pairs start at 0,
                            // 3 and 6 digit widths.
                            _loca[7] = this.location[3];
                            _loca[8] = new Point(this.location[3].X + _digiwid * 1, this.location[3].Y);
                            _loca[9] = new Point(this.location[3].X + _digiwid * 2 + _digiwid, this.location[3].Y);
                            _loca[10] = new Point(this.location[3].X + _digiwid * 3 + _digiwid, this.location[3].Y);
                            _loca[11] = new Point(this.location[3].X + _digiwid * 4 + _digiwid * 2, this.location[3].Y);
                            _loca[12] = new Point(this.location[3].X + _digiwid * 5 + _digiwid * 2, this.location[3].Y);
                            break;
                        //10:10
                        case "HH:mm":
                            // Like HH:mm:ss but without seconds; the last pair is zeroed.
                            _loca[7] = this.location[3];
                            _loca[8] = new Point(this.location[3].X + _digiwid * 1, this.location[3].Y);
                            _loca[9] = new Point(this.location[3].X + _digiwid * 2 + _digiwid, this.location[3].Y);
                            _loca[10] = new Point(this.location[3].X + _digiwid * 3 + _digiwid, this.location[3].Y);
                            _loca[11] = new Point(0, 0);
                            _loca[12] = new Point(0, 0);
                            break;
                    }
                }
                //释放资源
                tmpgraphics.Dispose();
                tmpbmp.Dispose();
            }

            /// <summary>
            /// 获的当前的星期
            /// </summary>
            public virtual string GetWeekStr()
            {
                // Only the exact format 'Mon' selects English three-letter names. Every other
                // format, including ones not recognized elsewhere, returns the full Chinese name.
                // The day comes from DateTime.Now, so it follows the local clock.
                string tmpstr = "";
                bool tmpthird = true;
                if (_weekformat == "Mon")
                {
                    tmpthird = false;
                }
                DateTime tmpdate = System.DateTime.Now;
                switch (tmpdate.DayOfWeek)
                {
                    case System.DayOfWeek.Monday:
                        if (tmpthird)
                        {
                            tmpstr = "星期一";
                        }
                        else
                        {
                            tmpstr = "Mon";
                        }
                        break;
                    case System.DayOfWeek.Tuesday:
                        if (tmpthird)
                        {
                            tmpstr = "星期二";
                        }
                        else
                        {
                            tmpstr = "Tue";
                        }
                        break;
                    case System.DayOfWeek.Wednesday:
                        if (tmpthird)
                        {
                            tmpstr = "星期三";
                        }
                        else
                        {
                            tmpstr = "Wed";
                        }
                        break;
                    case System.DayOfWeek.Thursday:
                        if (tmpthird)
                        {
                            tmpstr = "星期四";
                        }
                        else
                        {
                            tmpstr = "Thu";
                        }
                        break;
                    case System.DayOfWeek.Friday:
                        if (tmpthird)
                        {
                            tmpstr = "星期五";
                        }
                        else
                        {
                            tmpstr = "Fri";
                        }
                        break;
                    case System.DayOfWeek.Saturday:
                        if (tmpthird)
                        {
                            tmpstr = "星期六";
                        }
                        else
                        {
                            tmpstr = "Sat";
                        }
                        break;
                    case System.DayOfWeek.Sunday:
                        if (tmpthird)
                        {
                            tmpstr = "星期日";
                        }
                        else
                        {
                            tmpstr = "Sun";
                        }
                        break;
                }
                return tmpstr;
            }

            /// <summary>
            /// 获得动态日期时间的组合图片
            /// </summary>
            public virtual Bitmap GetdiaitallBitmap(int pwid, int phei)
            {
                // Renders the current text, date, week and time on black into a new pwid by phei
                // bitmap, and leaves the four start points in location for GetLocation. The caller
                // owns the returned bitmap and must dispose it.
                int tmpx = 0;
                int tmpy = 0;
                int tmpwidth = 0;
                int tmpheight = 0;

                // Counts the gaps between shown items. In a single line each gap is one CJK
                // character wide; when stacked, each gap is one share of the spare height.
                int tmpdiscount = 0;

                int tmpdiagwid = 0;
                Size tmptextsize, tmpdateSize, tmpweekSize, tmptimeSize;
                tmptextsize = new Size();
                tmpdateSize = new Size();
                tmpweekSize = new Size();
                tmptimeSize = new Size();

                Brush brush = new SolidBrush(this._textcolor);
                Brush datebrush = new SolidBrush(this._datecolor);
                Brush weekbrush = new SolidBrush(this._weekcolor);
                Brush timebrush = new SolidBrush(this._timecolor);

                // Replaced on every call, so points from an earlier call never carry into this
                // layout.
                this.location = new Point[4];

                //建立一张纯黑的背景图片
                Bitmap tmpbmp = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpbmp);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                // Gap unit: the width of one CJK character, truncated rather than rounded as the
                // other measurements are.
                SizeF tmpchnsize = tmpgraphics.MeasureString("国", this._font, int.MaxValue, StringFormat.GenericTypographic);
                tmpdiagwid = (int)tmpchnsize.Width;

                if (_textshow == true)
                {
                    SizeF tmpsize = tmpgraphics.MeasureString(this._text, this._font, int.MaxValue, StringFormat.GenericTypographic);
                    // ToSize truncates fractions, unlike the Math.Round used in GetLocation.
                    tmptextsize = tmpsize.ToSize();
                }
                if (_dateshow == true)
                {
                    // Measures the format pattern itself rather than today's rendered string, so
                    // the layout width depends on the pattern's characters.
                    SizeF tmpsize = tmpgraphics.MeasureString(_dateformat, this._font, int.MaxValue, StringFormat.GenericTypographic);
                    tmpdateSize = tmpsize.ToSize();

                    // A gap before the date is counted only when non-empty text comes before it.
                    if (_textshow == true && _text != string.Empty)
                    {
                        tmpdiscount++;
                    }
                }
                if (_weekshow == true)
                {
                    SizeF tmpsize = tmpgraphics.MeasureString(_weekformat, this._font, int.MaxValue, StringFormat.GenericTypographic);
                    tmpweekSize = tmpsize.ToSize();

                    // The week gets a gap if anything shown comes before it: the date, or else
                    // non-empty text.
                    if (_dateshow == true)
                    {
                        tmpdiscount++;
                    }
                    else if (_textshow == true && _text != string.Empty)
                    {
                        tmpdiscount++;
                    }
                }
                if (_timeshow == true)
                {
                    SizeF tmpsize = tmpgraphics.MeasureString(_timeformat, this._font, int.MaxValue, StringFormat.GenericTypographic);
                    tmptimeSize = tmpsize.ToSize();
                    // The time likewise gets one gap if the week, date or non-empty text comes
                    // before it, so tmpdiscount is at most 3.
                    if (_weekshow == true)
                    {
                        tmpdiscount++;
                    }
                    else if (_dateshow == true)
                    {
                        tmpdiscount++;
                    }
                    else if (_textshow == true && _text != string.Empty)
                    {
                        tmpdiscount++;
                    }
                }
                //"纯英/数"组合时的处理

                Bitmap tmpback = new Bitmap(pwid, phei);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);
                tmpbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                // Filled black first; each item is then drawn on top in its own color.
                tmpbackgraphics.Clear(Color.Black);
                //动态日期水平组合，行距为0
                if (_singleline)
                {
                    // Single line: the total width is the four widths plus one CJK gap per counted
                    // gap. The block is centered only when it fits; otherwise it starts at X 0.
                    tmpwidth = tmptextsize.Width + tmpdateSize.Width + tmpweekSize.Width + tmptimeSize.Width + tmpdiscount * tmpdiagwid;
                    tmpheight = Math.Max(tmptextsize.Height, tmpdateSize.Height);
                    tmpheight = Math.Max(tmpheight, tmpweekSize.Height);
                    tmpheight = Math.Max(tmpheight, tmptimeSize.Height);
                    // When the block is wider than the area, X stays 0 and anything past the right
                    // edge falls outside the bitmap.
                    if (pwid > tmpwidth)
                    {
                        tmpx = (pwid - tmpwidth) / 2;
                    }
                    if (phei > tmpheight)
                    {
                        tmpy = (phei - tmpheight) / 2;
                    }
                    // The start points are first laid end to end without gaps; the checks below
                    // then push later items right.
                    location[0] = new Point(tmpx, tmpy);
                    location[1] = new Point(location[0].X + tmptextsize.Width, tmpy);
                    location[2] = new Point(location[1].X + tmpdateSize.Width, tmpy);
                    location[3] = new Point(location[2].X + tmpweekSize.Width, tmpy);

                    //以下对"纯英文"组合状态下的特殊处理
                    if (_dateshow == true && _textshow == true && _text != string.Empty)
                    {
                        // Shifted by one gap. location[2] and location[3] were computed from the
                        // unshifted value, and the week and time branches below allow for that.
                        location[1] = new Point(location[1].X + tmpdiagwid, location[1].Y);	//此时间距为一个汉字
                    }
                    if (_weekshow == true)
                    {
                        if ((_textshow == true && _text != string.Empty) || _dateshow == true)
                        {
                            // Worked case: text off, date 80 wide, week 48, time 64, gap 12, in a
                            // 128 pixel area. The total of 216 overflows, so tmpx is 0. The date
                            // sits at 0, the week at 0 + 80 + 12 = 92, and the time at 92 + 48 +
                            // 12 = 152.
                            location[2] = new Point(location[1].X + tmpdateSize.Width + tmpdiagwid, location[2].Y);	//此时间距为一个汉字
                        }
                    }
                    if (_timeshow == true)
                    {
                        if (_weekshow == false && _dateshow == true && _textshow == true && _text != string.Empty)
                        {
                            // With the week hidden, location[2] still holds the unshifted date
                            // end, i.e. the text width plus the date width. Two gaps cover the
                            // one-gap shift of the date plus one gap after it.
                            location[3] = new Point(location[2].X + tmpdiagwid * 2, location[3].Y);   //这个间距为两个汉字
                        }
                        else if (((_textshow == true && _text != string.Empty) || _dateshow == true || _weekshow == true))
                        {
                            // Otherwise the time goes one gap after the week's end. With the week
                            // hidden its size is 0, so this lands one gap after location[2].
                            location[3] = new Point(location[2].X + tmpweekSize.Width + tmpdiagwid, location[3].Y);   //此时间距为一个汉字
                        }
                    }
                }
                else //垂直组合
                {
                    // Stacked: the block is as wide as the widest item and as tall as all items
                    // together. Each line is centered on its own width within the block.
                    tmpwidth = Math.Max(tmptextsize.Width, tmpdateSize.Width);
                    tmpwidth = Math.Max(tmpwidth, tmpweekSize.Width);
                    tmpwidth = Math.Max(tmpwidth, tmptimeSize.Width);
                    tmpheight = tmptextsize.Height + tmpdateSize.Height + tmpweekSize.Height + tmptimeSize.Height;
                    if (pwid > tmpwidth)
                    {
                        tmpx = (pwid - tmpwidth) / 2;
                    }
                    if (phei > tmpheight)
                    {
                        // Spare height splits into tmpdiscount + 2 equal gaps: one above, one
                        // below and one between each pair of shown items. Example: 64 pixel area,
                        // text off, date, week and time each 16 high. tmpdiscount is 2, spare 16
                        // and gap 4, so the rows start at Y 4, 24 and 44, and 4 pixels remain at
                        // the bottom.
                        tmpy = (phei - tmpheight) / (tmpdiscount + 2);
                    }
                    location[0] = new Point(tmpx + (tmpwidth - tmptextsize.Width) / 2, tmpy);
                    location[1] = new Point(tmpx + (tmpwidth - tmpdateSize.Width) / 2, location[0].Y + tmptextsize.Height);
                    location[2] = new Point(tmpx + (tmpwidth - tmpweekSize.Width) / 2, location[1].Y + tmpdateSize.Height);
                    location[3] = new Point(tmpx + (tmpwidth - tmptimeSize.Width) / 2, location[2].Y + tmpweekSize.Height);

                    //以下对"纯英文"组合状态下的特殊处理
                    if (_dateshow == true && _textshow == true && _text != string.Empty)
                    {
                        // Adds one gap below non-empty text.
                        location[1] = new Point(location[1].X, location[1].Y + tmpy);	//此时垂直间距为一个行距
                    }
                    if (_weekshow == true)
                    {
                        if ((_textshow == true && _text != string.Empty) || _dateshow == true)
                        {
                            location[2] = new Point(location[2].X, location[1].Y + tmpdateSize.Height + tmpy);	//此时间距为一个行距
                        }
                    }
                    if (_timeshow == true)
                    {
                        if (_weekshow == false && _dateshow == true && _textshow == true && _text != string.Empty)
                        {
                            // As in the single-line case, location[2] was not advanced for a
                            // hidden week. Two gaps restore the gap after the text and add the one
                            // after the date.
                            location[3] = new Point(location[3].X, location[2].Y + tmpweekSize.Height + 2 * tmpy);   //这个间距为两个行距
                        }
                        else if (((_textshow == true && _text != string.Empty) || _dateshow == true || _weekshow == true))
                        {
                            location[3] = new Point(location[3].X, location[2].Y + tmpweekSize.Height + tmpy);   //此时间距为一个行距
                        }
                    }
                }
                //绘制动态日期图片////////
                //绘制文字
                if (this._textshow == true && _text != string.Empty)
                {
                    // Text is drawn only when it is non-empty, matching how the gaps were counted.
                    tmpbackgraphics.DrawString(_text, this._font, brush, location[0], StringFormat.GenericTypographic);
                }

                //绘制日期
                if (this._dateshow == true)
                {
                    string tmpinfo = string.Empty;
                    switch (this._dateformat)
                    {
                        //以"年月日"为字符的格式
                        case "yyyy年MM月dd日":
                            // The two patterns without '/' go to DateTime.ToString. A format not
                            // listed leaves the string empty, so nothing visible is drawn.
                            tmpinfo = System.DateTime.Now.ToString(this._dateformat);
                            break;
                        //以"年月日"为数字格式
                        case "yyyy-MM-dd":
                            tmpinfo = System.DateTime.Now.ToString(this._dateformat);
                            break;
                        //以"年/月/日"为数字格式
                        case "yyyy/MM/dd":
                            // Slash formats are built by hand with a two-digit month and day,
                            // because '/' in a .NET custom format stands for the culture's date
                            // separator rather than a literal slash.
                            tmpinfo = System.DateTime.Now.Year + "/"
                                + System.DateTime.Now.Month.ToString("D2") + "/"
                                + System.DateTime.Now.Day.ToString("D2");
                            break;
                        //以"月/日/年"为数字格式
                        case "MM/dd/yyyy":
                            tmpinfo = System.DateTime.Now.Month.ToString("D2") + "/"
                                + System.DateTime.Now.Day.ToString("D2") + "/"
                                + System.DateTime.Now.Year;
                            break;
                    }
                    tmpbackgraphics.DrawString(tmpinfo, this._font, datebrush, location[1], StringFormat.GenericTypographic);
                }

                //绘制星期
                if (this._weekshow == true)
                {
                    string tmpstr;
                    tmpstr = GetWeekStr();
                    // GetWeekStr returns the full name, so a Chinese week shows '星期' plus the day,
                    // which matches the two-character offset GetLocation uses.
                    tmpbackgraphics.DrawString(tmpstr, this._font, weekbrush, location[2], StringFormat.GenericTypographic);
                }

                //绘制时间
                if (this._timeshow == true)
                {
                    string tmpinfo = string.Empty;
                    // The time pattern goes straight to DateTime.ToString. '时分秒' pass through as
                    // literal characters and 'HH' gives a 24-hour value.
                    tmpinfo = System.DateTime.Now.ToString(_timeformat);
                    tmpbackgraphics.DrawString(tmpinfo, this._font, timebrush, location[3], StringFormat.GenericTypographic);
                }

                //释放资源
                brush.Dispose();
                datebrush.Dispose();
                weekbrush.Dispose();
                timebrush.Dispose();

                tmpgraphics.Dispose();
                tmpbmp.Dispose();

                tmpbackgraphics.Dispose();
                // The brushes, the measuring surface and both Graphics objects are disposed; only
                // the returned bitmap stays alive.
                return tmpback;
            }

            /// <summary>
            /// 获得数字的图片
            /// </summary>
            public virtual Bitmap GetDateNumBitmap(int pwid, int phei)
            {
                // Builds a strip of the ten digits in the date color, one cell per digit with 0 at
                // the top, and stores the cell size in _digiwid and _digihei for ConvertToBytes.
                // Example: an 8 by 16 cell gives an 8 by 160 bitmap with '3' at Y 48.
                int tmpwid = pwid;
                int tmphei = phei;

                //临时背景
                Bitmap tmpoback = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpoback);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                //获得字符相关信息
                SizeF tmpsize = tmpgraphics.MeasureString("8", this._font, int.MaxValue, StringFormat.GenericTypographic);   //单个数字的高宽
                //获得字符的实际宽和高
                tmpwid = (int)Math.Round(tmpsize.Width);
                tmphei = (int)Math.Round(tmpsize.Height);
                // The cell is clamped to the area the same way as in GetLocation, so both agree on
                // the digit size.
                if (tmpwid > pwid)
                {												 //单个数字的宽度大于区域的宽度
                    tmpwid = pwid;
                }

                if (tmphei > phei)
                {												 //单个数字的高度大于当前区域的高度
                    tmphei = phei;
                }
                Size tmpStrSize = new Size(tmpwid, tmphei);
                /////
                tmpgraphics.Dispose();
                tmpoback.Dispose();

                _digiwid = tmpStrSize.Width;
                _digihei = tmpStrSize.Height;

                Brush brush = new SolidBrush(this._datecolor);
                // Ten cells tall, one per digit.
                Bitmap tmpback = new Bitmap(tmpStrSize.Width, tmpStrSize.Height * 10);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);

                tmpbackgraphics.Clear(Color.Black);
                tmpbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                // Row i starts at i times the cell height, so it holds digit i.
                for (int i = 0; i < 10; i++)
                {
                    tmpbackgraphics.DrawString(i.ToString(),
                                              this._font,
                                              brush,
                                              new PointF(0, i * tmpStrSize.Height),
                                              StringFormat.GenericTypographic);
                }

                //释放资源
                tmpbackgraphics.Dispose();

                return tmpback;
            }

            /// <summary>
            /// 获得星期的图片
            /// </summary>
            public virtual Bitmap GetWeekNumBitmap(int pwid, int phei)
            {
                // Draws seven week names stacked, Sunday in row 0, which matches DayOfWeek
                // numbering (Sunday 0 to Saturday 6). The Chinese variant draws only the single
                // day character, and the cell is measured on '日' or 'Mon'.
                int tmpwid = pwid;
                int tmphei = phei;
                string tmpstr = "日";
                if (_weekformat == "Mon")
                {
                    tmpstr = "Mon";
                }

                //临时背景
                Bitmap tmpobmp = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpobmp);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                //获得字符相关信息
                SizeF tmpsize = tmpgraphics.MeasureString(tmpstr, this._font, int.MaxValue, StringFormat.GenericTypographic);
                //获得字符的实际宽和高
                tmpwid = (int)Math.Round(tmpsize.Width);
                tmphei = (int)Math.Round(tmpsize.Height);
                if (tmpwid > pwid)
                {												 //星期的宽度大于区域的宽度
                    tmpwid = pwid;
                }

                if (tmphei > phei)
                {												 //星期的高度大于当前区域的高度
                    tmphei = phei;
                }
                Size tmpStrSize = new Size(tmpwid, tmphei);
                /////////////////////////////
                tmpgraphics.Dispose();
                tmpobmp.Dispose();

                // Stored for ConvertToBytes, replacing what GetLocation computed.
                this._weekwid = tmpStrSize.Width;
                this._weekhei = tmpStrSize.Height;

                Bitmap tmppback = new Bitmap(tmpStrSize.Width, tmpStrSize.Height * 7);
                Graphics tmppbackgraphics = Graphics.FromImage(tmppback);
                tmppbackgraphics.Clear(Color.Black);
                tmppbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                Brush brush = new SolidBrush(_weekcolor);
                if (tmpstr == "Mon")
                {
                    tmppbackgraphics.DrawString("Sun", this._font, brush, new PointF(0, 0 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Mon", this._font, brush, new PointF(0, 1 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Tue", this._font, brush, new PointF(0, 2 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Wed", this._font, brush, new PointF(0, 3 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Thu", this._font, brush, new PointF(0, 4 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Fri", this._font, brush, new PointF(0, 5 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Sat", this._font, brush, new PointF(0, 6 * tmpStrSize.Height), StringFormat.GenericTypographic);
                }
                else
                {
                    tmppbackgraphics.DrawString("日", this._font, brush, new PointF(0, 0 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("一", this._font, brush, new PointF(0, 1 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("二", this._font, brush, new PointF(0, 2 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("三", this._font, brush, new PointF(0, 3 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("四", this._font, brush, new PointF(0, 4 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("五", this._font, brush, new PointF(0, 5 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("六", this._font, brush, new PointF(0, 6 * tmpStrSize.Height), StringFormat.GenericTypographic);
                }
                tmppbackgraphics.Dispose();
                return tmppback;
            }

            /// <summary>
            /// 获得数字的图片
            /// </summary>
            public virtual Bitmap GetTimeNumBitmap(int pwid, int phei)
            {
                // Same digit strip as GetDateNumBitmap, but in the time color. It does not update
                // _digiwid or _digihei, so those still come from GetLocation or GetDateNumBitmap.
                int tmpwid = pwid;
                int tmphei = phei;
                //临时背景
                Bitmap tmpoback = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpoback);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                //获得字符相关信息
                SizeF tmpsize = tmpgraphics.MeasureString("8", this._font, int.MaxValue, StringFormat.GenericTypographic);   //单个数字的高宽
                //获得字符的实际宽和高
                tmpwid = (int)Math.Round(tmpsize.Width);
                tmphei = (int)Math.Round(tmpsize.Height);
                if (tmpwid > pwid)
                {												 //单个数字的宽度大于区域的宽度
                    tmpwid = pwid;
                }

                if (tmphei > phei)
                {												 //单个数字的高度大于当前区域的高度
                    tmphei = phei;
                }
                Size tmpStrSize = new Size(tmpwid, tmphei);
                /////
                tmpgraphics.Dispose();
                tmpoback.Dispose();

                Brush brush = new SolidBrush(this._timecolor);
                Bitmap tmpback = new Bitmap(tmpStrSize.Width, tmpStrSize.Height * 10);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);

                tmpbackgraphics.Clear(Color.Black);
                tmpbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                for (int i = 0; i < 10; i++)
                {
                    tmpbackgraphics.DrawString(i.ToString(),
                                              this._font,
                                              brush,
                                              new PointF(0, i * tmpStrSize.Height),
                                              StringFormat.GenericTypographic);
                }

                //释放资源
                tmpbackgraphics.Dispose();
                return tmpback;
            }


            /// <summary>
            /// 辅助公告5需要组织的动态日期数据，62字节
            /// </summary>
            public byte[] ConvertToBytes()
            {
                // Packs 62 bytes: byte 0 holds display flags and byte 1 the low 8 bits of
                // _timejet. Bytes 2 to 9 hold the digit and week cell sizes as 16-bit values, and
                // the 13 _loca points follow. It measures nothing itself and sends whatever
                // GetLocation and the strip methods left in the fields.
                byte[] tmparr = new byte[62];

                //显示数据
                tmparr[0] = 0x00;
                // 0xe0 is set for any shown date, whatever its format; 0x10 marks the week.
                if (_dateshow == true)
                {
                    tmparr[0] |= 0xe0;
                }

                if (_weekshow == true)
                {
                    tmparr[0] |= 0x10;
                }

                if (_timeshow == true)
                {
                    // The hour-minute formats set 0x0c and all other time formats 0x0e, so bit
                    // 0x02 is clear exactly when seconds are left out.
                    if (_timeformat == "HH时mm分" || _timeformat == "HH時mm分" || _timeformat == "HH:mm")
                    {
                        tmparr[0] |= 0x0c;
                    }
                    else
                    {
                        tmparr[0] |= 0x0e;
                    }
                }

                // The cast keeps only the low 8 bits, so a value above 255 wraps.
                tmparr[1] = (byte)_timejet;
                // Each 16-bit value goes low byte first; anything outside 0 to 65535 is cut to its
                // low 16 bits.
                tmparr[2] = (byte)_digiwid;
                tmparr[3] = (byte)(_digiwid >> 8);

                tmparr[4] = (byte)_digihei;
                tmparr[5] = (byte)(_digihei >> 8);

                tmparr[6] = (byte)_weekwid;
                tmparr[7] = (byte)(_weekwid >> 8);

                tmparr[8] = (byte)_weekhei;
                tmparr[9] = (byte)(_weekhei >> 8);

                // X and Y go to separate blocks: point j's X lands at 10 + 2j and its Y at 36 +
                // 2j, low byte first. For j = 0, i is 10, so X fills 10 and 11 and Y fills 36 and
                // 37. j = 12 ends at 35 and 61, which fills the 62 bytes exactly.
                int i = 10;
                for (int j = 0; j < 13; j++)
                {
                    int tx = _loca[j].X;
                    int ty = _loca[j].Y;
                    tmparr[i++] = (byte)tx;
                    tmparr[i + 25] = (byte)ty;
                    tmparr[i++] = (byte)(tx >> 8);
                    tmparr[i + 25] = (byte)(ty >> 8);
                }
                return tmparr;
            }
            #endregion
        }

        //2.模拟时钟展示类
        [Serializable]
        public class Clock
        {
            #region 私有属性
            /// <summary>
            /// Analog clock settings. The drawing methods below use the size and color pairs:
            /// _csize and _ccolor for the four quarter marks, _hsize and _hcolor for the other
            /// five-minute marks, and _msize and _mcolor for the rest.
            /// </summary>
            protected Font _clockfont;      //钟面数值字体
            protected int _ctype;       //表盘刻度外形:0--自定义；1--点状；2--菱形；3--正方形；
            protected int _htype;       //表盘刻度外形:0--自定义；1--点状；2--菱形；3--正方形；
            protected int _mtype;       //表盘刻度外形:0--自定义；1--点状；2--菱形；3--正方形；

            /// <summary>
            /// Used directly as pixel sizes of the square tick marks. _csize also shrinks the face
            /// radius by 2 * _csize.
            /// </summary>
            protected int _csize;       //表盘刻度尺寸size:0--05；1--1；2--2；3--3
            protected int _hsize;       //表盘刻度尺寸size:0--05；1--1；2--2；3--3
            protected int _msize;       //表盘刻度尺寸size:0--05；1--1；2--2；3--3

            protected Color _ccolor;    //表盘刻度颜色
            protected Color _hcolor;        //表盘刻度颜色
            protected Color _mcolor;        //表盘刻度颜色

            /// <summary>
            /// Half-widths in pixels of the hand polygons, passed to CompHPinXY as PinWidth.
            /// </summary>
            protected int _hpinsize;    //时针针头尺寸size:0--05；1--1；2--2；3--3
            protected int _mpinsize;    //分针针头尺寸size:0--05；1--1；2--2；3--3
            protected int _spinsize;    //秒针针头尺寸size:0--05；1--1；2--2；3--3
            protected Color _hpincolor; //时针颜色
            protected Color _mpincolor; //分针颜色
            protected Color _spincolor; //秒针颜色

            protected bool _textshow;       //追加文字标示，指明是否显示文字
            protected Font _textfont;   //追加文字字体
            protected Color _textcolor; //追加文字颜色
            /// <summary>
            /// Absolute pixel positions inside the clock bitmap for the extra text, date and week.
            /// </summary>
            protected Point _textloca;  //追加文字位置
            protected String _text;     //追加文字的内容


            protected bool _dateshow;       //追加日期标示，指明是否显示日期标示
            protected Font _datefont;   //追加日期字体
            protected Color _datecolor; //追加日期颜色
            protected Point _dateloca;  //追加日期位置
            protected String _dateformat;   //追加日期格式

            protected bool _weekshow;       //追加星期标示，指明是否显示星期标示
            protected Font _weekfont;   //追加星期字体
            protected Color _weekcolor; //追加星期颜色
            protected Point _weekloca;  //追加星期位置
            protected String _weekformat;   //追加星期格式
            protected int _timejet;		//速度
            protected int _digiwid;
            protected int _digihei;
            protected int _weekwid;
            protected int _weekhei;
            /// <summary>
            /// Seven points: 0-5 are the date digits, with the same indices as in Diaitall, and 6
            /// is the week name. SetNumSize and SetWeekSize fill them.
            /// </summary>
            protected Point[] _loca;
            protected List<Bitmap> _destbmp;
            #endregion

            #region 存取器
            /// <summary>
            /// 钟面文字设置
            /// </summary>
            public Font ClockFont
            {
                get { return _clockfont; }
                set { _clockfont = value; }
            }

            /// <summary>
            /// 钟面的刻度类型
            /// </summary>
            public int CType
            {
                get { return _ctype; }
                set { _ctype = value; }
            }
            /// <summary>
            /// 时针显示类型
            /// </summary>
            public int HType
            {
                get { return _htype; }
                set { _htype = value; }
            }
            /// <summary>
            /// 分针的刻度类型
            /// </summary>
            public int MType
            {
                get { return _mtype; }
                set { _mtype = value; }
            }

            /// <summary>
            /// 钟面刻度的尺寸
            /// </summary>
            public int CSize
            {
                get { return _csize; }
                set { _csize = value; }
            }

            /// <summary>
            /// 时钟时针刻度的尺寸
            /// </summary>
            public int HSize
            {
                get { return _hsize; }
                set { _hsize = value; }
            }

            /// <summary>
            /// 时钟分针刻度的尺寸
            /// </summary>
            public int MSize
            {
                get { return _msize; }
                set { _msize = value; }
            }

            /// <summary>
            /// 时钟表盘刻度的颜色
            /// </summary>
            public Color CColor
            {
                get { return _ccolor; }
                set { _ccolor = value; }
            }

            /// <summary>
            /// 钟面刻度的颜色
            /// </summary>
            public Color HColor
            {
                get { return _hcolor; }
                set { _hcolor = value; }
            }

            /// <summary>
            /// 钟面刻度的颜色
            /// </summary>
            public Color MColor
            {
                get { return _mcolor; }
                set { _mcolor = value; }
            }

            /// <summary>
            /// 时针的针头尺寸
            /// </summary>
            public int HpinSize
            {
                get { return _hpinsize; }
                set { _hpinsize = value; }
            }
            /// <summary>
            /// 分针的针头尺寸
            /// </summary>
            public int MpinSize
            {
                get { return _mpinsize; }
                set { _mpinsize = value; }
            }
            /// <summary>
            /// 秒针的针头尺寸
            /// </summary>
            public int SpinSize
            {
                get { return _spinsize; }
                set { _spinsize = value; }
            }

            /// <summary>
            /// 时针的针头颜色
            /// </summary>
            public Color HpinColor
            {
                get { return _hpincolor; }
                set { _hpincolor = value; }
            }
            /// <summary>
            /// 分针的针头颜色
            /// </summary>
            public Color MpinColor
            {
                get { return _mpincolor; }
                set { _mpincolor = value; }
            }
            /// <summary>
            /// 秒针的针头颜色
            /// </summary>
            public Color SpinColor
            {
                get { return _spincolor; }
                set { _spincolor = value; }
            }

            /// <summary>
            /// 追加文字展示
            /// </summary>
            public bool TextShow
            {
                get { return _textshow; }
                set { _textshow = value; }
            }
            /// <summary>
            /// 追加文字的字体
            /// </summary>
            public Font TextFont
            {
                get { return _textfont; }
                set { _textfont = value; }
            }
            /// <summary>
            /// 追加文字的颜色
            /// </summary>
            public Color TextColor
            {
                get { return _textcolor; }
                set { _textcolor = value; }
            }
            /// <summary>
            /// 追加文字起点的坐标
            /// </summary>
            public Point TextLoca
            {
                get { return _textloca; }
                set { _textloca = value; }
            }
            /// <summary>
            /// 追加文字的内容
            /// </summary>
            public String Text
            {
                get { return _text; }
                set { _text = value; }
            }

            /// <summary>
            /// 追加日期展示
            /// </summary>
            public bool DateShow
            {
                get { return _dateshow; }
                set { _dateshow = value; }
            }
            /// <summary>
            /// 追加日期的字体
            /// </summary>
            public Font DateFont
            {
                get { return _datefont; }
                set { _datefont = value; }
            }
            /// <summary>
            /// 追加日期的颜色
            /// </summary>
            public Color DateColor
            {
                get { return _datecolor; }
                set { _datecolor = value; }
            }
            /// <summary>
            /// 追加日期起点的坐标
            /// </summary>
            public Point DateLoca
            {
                get { return _dateloca; }
                set { _dateloca = value; }
            }
            /// <summary>
            /// 追加日期的格式
            /// </summary>
            public String DateFormat
            {
                get { return _dateformat; }
                set { _dateformat = value; }
            }

            /// <summary>
            /// 追加星期展示
            /// </summary>
            public bool WeekShow
            {
                get { return _weekshow; }
                set { _weekshow = value; }
            }
            /// <summary>
            /// 追加星期的字体
            /// </summary>
            public Font WeekFont
            {
                get { return _weekfont; }
                set { _weekfont = value; }
            }
            /// <summary>
            /// 追加星期的颜色
            /// </summary>
            public Color WeekColor
            {
                get { return _weekcolor; }
                set { _weekcolor = value; }
            }
            /// <summary>
            /// 追加星期起点的坐标
            /// </summary>
            public Point WeekLoca
            {
                get { return _weekloca; }
                set { _weekloca = value; }
            }
            /// <summary>
            /// 追加星期的格式
            /// </summary>
            public String WeekFormat
            {
                get { return _weekformat; }
                set { _weekformat = value; }
            }
            /// <summary>
            /// 速度，目前用于播放速度
            /// </summary>
            public int Timejet
            {
                get { return _timejet; }
                set { _timejet = value; }
            }
            /// <summary>
            /// 日期数据
            /// </summary>
            public List<Bitmap> Destbmp
            {
                get { return _destbmp; }
                set { _destbmp = value; }
            }
            /// <summary>
            /// 组合动态日期各个点的坐标
            /// </summary>
            public Point[] Location
            {
                get { return _loca; }
                set { _loca = value; }
            }
            /// <summary>
            /// 数字宽
            /// </summary>
            public int Digiwid
            {
                set { _digiwid = value; }
            }
            /// <summary>
            /// 数字高
            /// </summary>
            public int Digihei
            {
                set { _digihei = value; }
            }
            /// <summary>
            /// 星期宽
            /// </summary>
            public int Weekwid
            {
                set { _weekwid = value; }
            }
            /// <summary>
            /// 星期高
            /// </summary>
            public int Weekhei
            {
                set { _weekhei = value; }
            }
            #endregion

            #region 相关函数
            /// <summary>
            /// 初始构造函数
            /// </summary>
            public Clock()
            {
                // The extra text, date and week start hidden at (0,0) in an 8-point font. The date
                // format defaults to 'MM月dd日', which has no year, so SetNumSize fills only
                // _loca[2..5] for it.
                _clockfont = new Font("宋体", 12);	//钟面数值字体
                _ctype = 1;			//表盘刻度外形:0--自定义；1--点状；2--菱形；3--正方形；
                _htype = 1;			//表盘刻度外形:0--自定义；1--点状；2--菱形；3--正方形；
                _mtype = 1;			//表盘刻度外形:0--自定义；1--点状；2--菱形；3--正方形；

                _csize = 2;				//表盘刻度尺寸size:0--05；1--1；2--2；3--3
                _hsize = 1;				//表盘刻度尺寸size:0--05；1--1；2--2；3--3
                _msize = 0;				//表盘刻度尺寸size:0--05；1--1；2--2；3--3

                _ccolor = Color.Red;		//表盘刻度颜色
                _hcolor = Color.Yellow;		//表盘刻度颜色
                _mcolor = Color.LimeGreen;	//表盘刻度颜色

                _hpinsize = 1;			//时针针头尺寸size:0--05；1--1；2--2；3--3
                _mpinsize = 1;			//分针针头尺寸size:0--05；1--1；2--2；3--3
                _spinsize = 1;			//秒针针头尺寸size:0--05；1--1；2--2；3--3
                _hpincolor = Color.Red;		//时针颜色
                _mpincolor = Color.Yellow;	//分针颜色
                _spincolor = Color.LimeGreen;	//秒针颜色

                _textshow = false;
                _text = "北京";
                this._textfont = new Font("宋体", 8);
                _textcolor = Color.Red;
                _textloca = new Point(0, 0);

                _dateshow = false;
                this._datefont = new Font("宋体", 8);
                _datecolor = Color.Red;
                _dateloca = new Point(0, 0);
                _dateformat = "MM月dd日";

                _weekshow = false;
                this._weekfont = new Font("宋体", 8);
                _weekcolor = Color.Red;
                _weekloca = new Point(0, 0);
                _weekformat = "星期一";

                this._timejet = 0;
                this._digiwid = 0;
                this._digihei = 0;
                this._weekwid = 0;
                this._weekhei = 0;
                // With the default date format, _loca[0] and _loca[1] stay (0,0) and are sent as
                // zeros.
                this._loca = new Point[7];
                this._destbmp = new List<Bitmap>(5);
            }

            /// <summary>
            /// 计算圆形表盘上的时针、分针坐标
            /// </summary>
            /// <param name="CenterPot">圆形中心点</param>
            /// <param name="PinLen">针头的长度</param>
            /// <param name="PinWidth">针头的外形</param>
            /// <param name="AngleIndex">角标值</param>
            /// <param name="xy">针头坐标--以一点向3个方向引线，再连线成针头，外加长的尾巴</param>
            private void CompHPinXY(PointF CenterPot, float PinLen, float PinWidth, int AngleIndex, ref PointF[] xy)
            {
                // Fills xy, which needs at least four entries, with a four-point hand polygon:
                // tip, one side, tail, other side. AngleIndex counts 6-degree steps clockwise from
                // 12 o'clock, so 0 to 59 covers the face.
                double tmpAngle;

                float tmpcenterx = CenterPot.X;				//获得圆心的横坐标
                float tmpcentery = CenterPot.Y;				//获得圆心的纵坐标

                float tmplen = PinLen;							//指针长度
                float tmpsmalllen = PinLen * 0.2f;						//指针尾巴长度
                float tmptmplen = PinWidth;						//指针宽度
                //计算指针的顶点坐标
                tmpAngle = Math.PI * (90 - AngleIndex * 6) / 180.0;				//计算旋转角度
                // The tip direction in math coordinates is 90 - 6i degrees. The Y offsets are
                // later subtracted from the center because screen Y grows downward. Example for
                // index 15: the angle is 0, so the tip is (cx + len, cy), pointing at 3 o'clock.
                xy[0].X = Convert.ToSingle(Math.Cos(tmpAngle) * tmplen);		//计算指针长度的横坐标增量
                xy[0].Y = Convert.ToSingle(Math.Sin(tmpAngle) * tmplen);		//计算指针长度的纵坐标增量

                //指针长度在直角坐标系的一侧距离圆心开始绘制的点的坐标
                tmpAngle = Math.PI * (0 - AngleIndex * 6) / 180.0;				//计算旋转角度
                // Side points lie PinWidth from the center, at right angles to the hand. For index
                // 15 this one lands at (cx, cy + PinWidth), below the center.
                xy[1].X = Convert.ToSingle(Math.Cos(tmpAngle) * tmptmplen);	//计算指针第一角的横坐标增量
                xy[1].Y = Convert.ToSingle(Math.Sin(tmpAngle) * tmptmplen);	//计算指针第一角的纵坐标增量


                tmpAngle = Math.PI * (-90 - AngleIndex * 6) / 180.0;					//计算旋转角度
                // The tail is 0.2 of the hand length in the opposite direction, e.g. (cx - 0.2
                // len, cy) for index 15.
                xy[2].X = Convert.ToSingle(Math.Cos(tmpAngle) * tmpsmalllen);	//计算指针尾巴的横坐标增量
                xy[2].Y = Convert.ToSingle(Math.Sin(tmpAngle) * tmpsmalllen);	//计算指针尾巴的纵坐标增量

                tmpAngle = Math.PI * (-180 - AngleIndex * 6) / 180.0;			//计算旋转角度
                // The second side point sits opposite the first: for index 15 it is (cx, cy -
                // PinWidth), closing a narrow diamond.
                xy[3].X = Convert.ToSingle(Math.Cos(tmpAngle) * tmptmplen);	//计算指针第二角的横坐标增量
                xy[3].Y = Convert.ToSingle(Math.Sin(tmpAngle) * tmptmplen);	//计算指针第二角的纵坐标增量



                //转换成真实点坐标
                xy[0].X = xy[0].X + tmpcenterx;
                // Turns the offsets into pixels: X is added to the center, Y subtracted from it.
                xy[0].Y = tmpcentery - xy[0].Y;
                xy[1].X = xy[1].X + tmpcenterx;
                xy[1].Y = tmpcentery - xy[1].Y;
                xy[2].X = xy[2].X + tmpcenterx;
                xy[2].Y = tmpcentery - xy[2].Y;
                xy[3].X = xy[3].X + tmpcenterx;
                xy[3].Y = tmpcentery - xy[3].Y;
            }

            /// <summary>
            /// 四个日期数字用到的参数--数字的宽高，各数字的位置信息
            /// </summary>
            private void SetNumSize()
            {
                // Measures '8' and '月' in the date font and always updates _digiwid and _digihei,
                // even when the date is hidden. Positions are written only when the date is shown.
                // All six Y values follow _dateloca.Y, while formats not listed keep their earlier
                // X values.
                Bitmap tmpbmp = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpbmp);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                SizeF tmpsize = tmpgraphics.MeasureString("8", _datefont, int.MaxValue, StringFormat.GenericTypographic);
                SizeF tmpsize1 = tmpgraphics.MeasureString("月", _datefont, int.MaxValue, StringFormat.GenericTypographic);
                tmpgraphics.Dispose();
                tmpbmp.Dispose();

                int Chnwid = (int)Math.Round(tmpsize1.Width);
                this._digiwid = (int)Math.Round(tmpsize.Width);
                this._digihei = (int)Math.Round(tmpsize.Height);
                if (_dateshow == true)
                {
                    switch (this._dateformat)
                    {
                        // Same offsets as Diaitall.GetLocation, but relative to _dateloca.
                        case "yyyy年MM月dd日":
                            _loca[0].X = _dateloca.X + this._digiwid * 2;
                            _loca[1].X = _dateloca.X + this._digiwid * 3;
                            _loca[2].X = _dateloca.X + this._digiwid * 4 + Chnwid;
                            _loca[3].X = _dateloca.X + this._digiwid * 5 + Chnwid;
                            _loca[4].X = _dateloca.X + this._digiwid * 6 + Chnwid * 2;
                            _loca[5].X = _dateloca.X + this._digiwid * 7 + Chnwid * 2;
                            break;
                        case "yyyy-MM-dd":
                        case "yyyy/MM/dd":
                            _loca[0].X = _dateloca.X + this._digiwid * 2;
                            _loca[1].X = _dateloca.X + this._digiwid * 3;
                            _loca[2].X = _dateloca.X + this._digiwid * 4 + this._digiwid;
                            _loca[3].X = _dateloca.X + this._digiwid * 5 + this._digiwid;
                            _loca[4].X = _dateloca.X + this._digiwid * 6 + this._digiwid * 2;
                            _loca[5].X = _dateloca.X + this._digiwid * 7 + this._digiwid * 2;
                            break;
                        case "MM/dd/yyyy":
                            // Month first: month at 0 and 1, day at 3 and 4, and the last two year
                            // digits at 8 and 9 digit widths, with '/' counted as one digit.
                            _loca[0].X = _dateloca.X + this._digiwid * 8;
                            _loca[1].X = _dateloca.X + this._digiwid * 9;
                            _loca[2].X = _dateloca.X;
                            _loca[3].X = _dateloca.X + this._digiwid * 1;
                            _loca[4].X = _dateloca.X + this._digiwid * 3;
                            _loca[5].X = _dateloca.X + this._digiwid * 4;
                            break;
                        case "MM月dd日":
                            // This format has no year, so _loca[0] and _loca[1] are left as they
                            // were. Example with _dateloca X 0, digit width 6 and '月' 12 wide: the
                            // month sits at 0 and 6 and the day at 24 and 30.
                            _loca[2].X = _dateloca.X;
                            _loca[3].X = _dateloca.X + this._digiwid * 1;
                            _loca[4].X = _dateloca.X + this._digiwid * 2 + Chnwid;
                            _loca[5].X = _dateloca.X + this._digiwid * 3 + Chnwid;
                            break;
                    }
                    _loca[0].Y = _dateloca.Y;
                    _loca[1].Y = _dateloca.Y;
                    _loca[2].Y = _dateloca.Y;
                    _loca[3].Y = _dateloca.Y;
                    _loca[4].Y = _dateloca.Y;
                    _loca[5].Y = _dateloca.Y;
                }
            }

            /// <summary>
            /// 关于星期的位置信息
            /// </summary>
            private void SetWeekSize()
            {
                // Measures one week cell ('日', or 'Mon' for the English format) in the week font.
                // It sets _weekwid and _weekhei whether or not the week is shown.
                string Chnstr = "日";
                if (_weekformat == "Mon")
                {
                    Chnstr = "Mon";
                }
                Bitmap tmpbmp = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpbmp);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                SizeF tmpsize = tmpgraphics.MeasureString(Chnstr, _weekfont, int.MaxValue, StringFormat.GenericTypographic);
                tmpgraphics.Dispose();
                tmpbmp.Dispose();

                this._weekwid = (int)Math.Round(tmpsize.Width);
                this._weekhei = (int)Math.Round(tmpsize.Height);

                if (this._weekshow == true)
                {
                    if (_weekformat == "Mon")
                    {
                        _loca[6].X = _weekloca.X;
                    }
                    else
                    {
                        // For Chinese names the cell starts two measured character widths into the
                        // text, beyond the '星期' prefix that GetWeekStr prepends.
                        _loca[6].X = _weekloca.X + (int)Math.Round(tmpsize.Width) * 2;
                    }
                    _loca[6].Y = _weekloca.Y;
                }
            }

            /// <summary>
            /// 获取当前的日期
            /// </summary>
            public virtual string GetDateStr()
            {
                // Formats the local date with the date pattern. The two slash formats are rebuilt
                // with literal slashes, since '/' in a .NET pattern means the culture's separator.
                // Example: month 3, day 5 in 'MM/dd/yyyy' gives '03/05/' followed by the
                // four-digit year.
                string tmpstr;
                tmpstr = System.DateTime.Now.ToString(this._dateformat);

                switch (this._dateformat)
                {
                    case "yyyy/MM/dd":
                        tmpstr = System.DateTime.Now.Year + "/"
                            + System.DateTime.Now.Month.ToString("D2") + "/"
                            + System.DateTime.Now.Day.ToString("D2");
                        break;
                    case "MM/dd/yyyy":
                        tmpstr = System.DateTime.Now.Month.ToString("D2") + "/"
                         + System.DateTime.Now.Day.ToString("D2") + "/"
                         + System.DateTime.Now.Year;
                        break;
                }
                return tmpstr;
            }

            /// <summary>
            /// 获的当前的星期
            /// </summary>
            public virtual string GetWeekStr()
            {
                // Same mapping as Diaitall.GetWeekStr: 'Mon' picks English abbreviations, anything
                // else the full Chinese name.
                string tmpstr = "";
                bool tmpthird = true;
                if (_weekformat == "Mon")
                {
                    tmpthird = false;
                }
                DateTime tmpdate = System.DateTime.Now;
                switch (tmpdate.DayOfWeek)
                {
                    case System.DayOfWeek.Monday:
                        if (tmpthird)
                        {
                            tmpstr = "星期一";
                        }
                        else
                        {
                            tmpstr = "Mon";
                        }
                        break;
                    case System.DayOfWeek.Tuesday:
                        if (tmpthird)
                        {
                            tmpstr = "星期二";
                        }
                        else
                        {
                            tmpstr = "Tue";
                        }
                        break;
                    case System.DayOfWeek.Wednesday:
                        if (tmpthird)
                        {
                            tmpstr = "星期三";
                        }
                        else
                        {
                            tmpstr = "Wed";
                        }
                        break;
                    case System.DayOfWeek.Thursday:
                        if (tmpthird)
                        {
                            tmpstr = "星期四";
                        }
                        else
                        {
                            tmpstr = "Thu";
                        }
                        break;
                    case System.DayOfWeek.Friday:
                        if (tmpthird)
                        {
                            tmpstr = "星期五";
                        }
                        else
                        {
                            tmpstr = "Fri";
                        }
                        break;
                    case System.DayOfWeek.Saturday:
                        if (tmpthird)
                        {
                            tmpstr = "星期六";
                        }
                        else
                        {
                            tmpstr = "Sat";
                        }
                        break;
                    case System.DayOfWeek.Sunday:
                        if (tmpthird)
                        {
                            tmpstr = "星期日";
                        }
                        else
                        {
                            tmpstr = "Sun";
                        }
                        break;
                }
                return tmpstr;
            }

            /// <summary>
            /// 模拟时钟的位图数据
            /// </summary>
            public virtual Bitmap GetClockBitmap(int pwid, int phei)
            {
                // Draws the full analog face for the current local time: 60 tick marks, then the
                // hour, minute and second hands, then the optional text, date and week. Returns a
                // new pwid by phei bitmap that the caller must dispose.
                Pen tmppen;							//绘图的画笔
                Brush tmpbrush;							//绘图的画刷

                // Radius is half the smaller side less the quarter-mark size, in integer math.
                // Example: 64 by 48 with _csize 2 gives (48 - 4) / 2 = 22.
                int tmpcysize = Math.Min(pwid, phei);		//得到圆的辐射，保证在区域之内
                tmpcysize = (tmpcysize - _csize * 2) / 2;	//可以柔和一下

                //背景图片
                Bitmap tmpback = new Bitmap(pwid, phei);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);
                tmpbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                tmpbackgraphics.Clear(Color.Black);
                //圆心的坐标值
                PointF tmpcentrept = new PointF(pwid / 2, phei / 2);
                //绘制钟面的刻度--60个刻度，按照角度旋转绘制
                double tmpAngle;
                // Tick i sits at i * 6 degrees from 3 o'clock; because Y is added, positive angles
                // turn clockwise on screen. Ticks 0, 15, 30 and 45 are the quarter marks, and the
                // other multiples of 5 are the hour marks.
                for (int i = 0; i < 60; i++)
                {
                    tmpAngle = Math.PI * i * 6.0 / 180.0;					//计算旋转角度

                    float tmpx = Convert.ToSingle(Math.Cos(tmpAngle) * tmpcysize) + tmpcentrept.X;		//旋转的点，横坐标
                    float tmpy = Convert.ToSingle(Math.Sin(tmpAngle) * tmpcysize) + tmpcentrept.Y;		//旋转的点，纵坐标
                    if (i % 15 == 0)
                    {
                        tmpbrush = new SolidBrush(this._ccolor);
                        // _csize / 2 is integer division, so a size of 1 draws the square starting
                        // at the point itself instead of centered on it.
                        tmpbackgraphics.FillRectangle(tmpbrush, new RectangleF(tmpx - this._csize / 2,
                                                                             tmpy - this._csize / 2,
                                                                             this._csize,
                                                                             this._csize));


                    }
                    else if (i % 5 == 0)
                    {
                        tmpbrush = new SolidBrush(this._hcolor);
                        tmpbackgraphics.FillRectangle(tmpbrush, new RectangleF(tmpx - this._hsize / 2,
                                                                             tmpy - this._hsize / 2,
                                                                             this._hsize,
                                                                             this._hsize));
                    }
                    else
                    {
                        tmpbrush = new SolidBrush(this._mcolor);
                        tmpbackgraphics.FillRectangle(tmpbrush, new RectangleF(tmpx - this._msize / 2,
                                                                             tmpy - this._msize / 2,
                                                                             this._msize,
                                                                             this._msize));
                    }
                }
                //绘制当前的时钟时针--范围为(-90,270)
                int tmpangleindex = 0;
                System.DateTime tmpnow = System.DateTime.Now;
                // Hour hand index: (hour mod 12) * 5, plus one step per 12 minutes. Example: 15:36
                // gives 3 * 5 + 36 / 12 = 18.
                if (tmpnow.Hour >= 12)
                {
                    tmpangleindex = (tmpnow.Hour - 12) * 5 + tmpnow.Minute / 12;
                }
                else
                {
                    tmpangleindex = tmpnow.Hour * 5 + tmpnow.Minute / 12;
                }
                PointF[] pot = new PointF[4];
                // The hands are 0.45, 0.6 and 0.8 of the radius. Drawing them in the order hour,
                // minute, second leaves the second hand on top.
                float tmplength = tmpcysize * 0.45f;
                tmpbrush = new SolidBrush(_hpincolor);
                tmppen = new Pen(_hpincolor, 1);
                // The same four-point array is reused for each hand, since CompHPinXY overwrites
                // every entry.
                CompHPinXY(tmpcentrept, tmplength, _hpinsize, tmpangleindex, ref pot);
                tmpbackgraphics.DrawPolygon(tmppen, pot);
                tmpbackgraphics.FillPolygon(tmpbrush, pot);


                //绘制当前的时钟分针--范围为(-90,270)
                tmplength = tmpcysize * 0.6f;
                tmpangleindex = tmpnow.Minute;
                tmpbrush = new SolidBrush(_mpincolor);
                tmppen = new Pen(_mpincolor, 1);
                CompHPinXY(tmpcentrept, tmplength, _mpinsize, tmpangleindex, ref pot);
                tmpbackgraphics.DrawPolygon(tmppen, pot);
                tmpbackgraphics.FillPolygon(tmpbrush, pot);


                //绘制当前的时钟秒针--范围为(-90,270)
                tmplength = tmpcysize * 0.8f;
                // Minute and second use the raw 0-59 values, so those hands move one whole tick
                // per unit.
                tmpangleindex = tmpnow.Second;
                tmpbrush = new SolidBrush(_spincolor);
                tmppen = new Pen(_spincolor, 1);
                CompHPinXY(tmpcentrept, tmplength, _spinsize, tmpangleindex, ref pot);
                tmpbackgraphics.DrawPolygon(tmppen, pot);
                tmpbackgraphics.FillPolygon(tmpbrush, pot);

                //绘制追加文字内容
                tmpbrush = new SolidBrush(_textcolor);
                if (_textshow == true)
                {
                    tmpbackgraphics.DrawString(_text, _textfont, tmpbrush, _textloca, StringFormat.GenericTypographic);
                }

                //绘制追加的日期////////
                tmpbrush = new SolidBrush(_datecolor);
                if (_dateshow == true)
                {
                    tmpbackgraphics.DrawString(GetDateStr(), _datefont, tmpbrush, _dateloca, StringFormat.GenericTypographic);
                }

                //绘制追加的星期////////
                tmpbrush = new SolidBrush(_weekcolor);
                if (_weekshow == true)
                {
                    tmpbackgraphics.DrawString(GetWeekStr(), _weekfont, tmpbrush, _weekloca, StringFormat.GenericTypographic);
                }

                //释放资源
                tmpbackgraphics.Dispose();
                tmpbrush.Dispose();
                tmppen.Dispose();

                return tmpback;
            }

            /// <summary>
            /// 获得当前的时分
            /// </summary>
            public virtual Bitmap GetHflag(int pwid, int phei)
            {
                // Draws the same black face and ticks as GetClockBitmap plus the extra text, date
                // and week, but no hands.
                Brush brush = new SolidBrush(Color.Red);
                int tmpcysize = Math.Min(pwid, phei);       //得到圆的辐射，保证在区域之内
                tmpcysize = (tmpcysize - this._csize * 2) / 2; //可以柔和一下

                //背景图片
                Bitmap tmpback = new Bitmap(pwid, phei);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);
                tmpbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                tmpbackgraphics.Clear(Color.Black);
                //圆心的坐标值
                PointF tmpcentrept = new PointF(pwid / 2, phei / 2);
                //绘制钟面的刻度--60个刻度，按照角度旋转绘制
                double tmpAngle;
                for (int i = 0; i < 60; i++)
                {
                    tmpAngle = Math.PI * i * 6.0 / 180.0;                   //计算旋转角度

                    float tmpx = Convert.ToSingle(Math.Cos(tmpAngle) * tmpcysize) + tmpcentrept.X;      //旋转的点，横坐标
                    float tmpy = Convert.ToSingle(Math.Sin(tmpAngle) * tmpcysize) + tmpcentrept.Y;      //旋转的点，纵坐标
                    if (i % 15 == 0)
                    {
                        brush = new SolidBrush(this._ccolor);
                        tmpbackgraphics.FillRectangle(brush, new RectangleF(tmpx - this._csize / 2,
                                                                             tmpy - this._csize / 2,
                                                                             this._csize,
                                                                             this._csize));


                    }
                    else if (i % 5 == 0)
                    {
                        brush = new SolidBrush(this._hcolor);
                        tmpbackgraphics.FillRectangle(brush, new RectangleF(tmpx - this._hsize / 2,
                                                                             tmpy - this._hsize / 2,
                                                                             this._hsize,
                                                                             this._hsize));
                    }
                    else
                    {
                        brush = new SolidBrush(this._mcolor);
                        tmpbackgraphics.FillRectangle(brush, new RectangleF(tmpx - this._msize / 2,
                                                                             tmpy - this._msize / 2,
                                                                             this._msize,
                                                                             this._msize));
                    }
                }

                //绘制追加文字内容
                brush = new SolidBrush(_textcolor);
                if (_textshow == true)
                {
                    tmpbackgraphics.DrawString(_text, _textfont, brush, _textloca, StringFormat.GenericTypographic);
                }

                //绘制追加日期
                brush = new SolidBrush(_datecolor);
                if (_dateshow == true)
                {
                    tmpbackgraphics.DrawString(GetDateStr(), _datefont, brush, _dateloca, StringFormat.GenericTypographic);
                }

                //绘制追加星期
                brush = new SolidBrush(_weekcolor);
                if (_weekshow == true)
                {
                    tmpbackgraphics.DrawString(GetWeekStr(), _weekfont, brush, _weekloca, StringFormat.GenericTypographic);
                }

                //释放资源
                brush.Dispose();
                tmpbackgraphics.Dispose();

                return tmpback;
            }

            /// <summary>
            /// 获得当前时针的一个柔和图片，共60张时针位图
            /// </summary>
            public virtual Bitmap GetHPinBitmap(int pwid, int phei)
            {
                // Builds a vertical strip of 60 frames, each pwid by phei, where frame i shows the
                // hour hand at tick i. Example: a 64 by 64 area yields a 64 by 3840 bitmap, with
                // frame 18 starting at Y 1152.
                int tmpcysize = Math.Min(pwid, phei);                       //得到圆的辐射，保证在区域之内
                tmpcysize = (tmpcysize - this._csize * 2) / 2; //可以柔和一下

                Bitmap tmpback = new Bitmap(pwid, phei * 60);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);
                tmpbackgraphics.Clear(Color.Black);

                //钟表刻度60个刻度，按照角度旋转绘制时针
                PointF[] tmparr = new PointF[4];
                //绘制当前的时钟时针--范围为(-90,270)
                float tmplength = tmpcysize * 0.45f;
                //圆心的坐标值
                PointF tmpcentrept = new PointF(pwid / 2, phei / 2);

                for (int i = 0; i < 60; i++)
                {
                    // CompHPinXY returns points for a single frame, so adding phei * i moves them
                    // into frame i.
                    CompHPinXY(tmpcentrept, tmplength, this._hpinsize, i, ref tmparr);
                    tmparr[0] = new PointF(tmparr[0].X, tmparr[0].Y + phei * i);
                    tmparr[1] = new PointF(tmparr[1].X, tmparr[1].Y + phei * i);
                    tmparr[2] = new PointF(tmparr[2].X, tmparr[2].Y + phei * i);
                    tmparr[3] = new PointF(tmparr[3].X, tmparr[3].Y + phei * i);

                    tmpbackgraphics.DrawPolygon(new Pen(_hpincolor), tmparr);
                    tmpbackgraphics.FillPolygon(new SolidBrush(_hpincolor), tmparr);
                }

                //释放资源
                tmpbackgraphics.Dispose();
                return tmpback;
            }

            /// <summary>
            /// 获得当前分针的一个柔和图片，共60张分针位图
            /// </summary>
            public virtual Bitmap GetMPinBitmap(int pwid, int phei)
            {
                // Same strip for the minute hand, at 0.6 of the radius. The radius here subtracts
                // 2 * _hsize, so with the defaults (_hsize 1, _csize 2) and a 48 pixel side it is
                // 23, where the face radius is 22.
                int tmpcysize = Math.Min(pwid, phei);                       //得到圆的辐射，保证在区域之内
                tmpcysize = (tmpcysize - this._hsize * 2) / 2; //可以柔和一下

                Bitmap tmpback = new Bitmap(pwid, phei * 60);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);
                tmpbackgraphics.Clear(Color.Black);

                //时钟钟表刻度60个刻度，按照角度旋转绘制分针
                PointF[] tmparr = new PointF[4];
                //绘制当前的时钟分针--范围为(-90,270)
                float tmplength = tmpcysize * 0.6f;
                //圆心的坐标值
                PointF tmpcentrept = new PointF(pwid / 2, phei / 2);

                for (int i = 0; i < 60; i++)
                {
                    CompHPinXY(tmpcentrept, tmplength, this._mpinsize, i, ref tmparr);
                    tmparr[0] = new PointF(tmparr[0].X, tmparr[0].Y + phei * i);
                    tmparr[1] = new PointF(tmparr[1].X, tmparr[1].Y + phei * i);
                    tmparr[2] = new PointF(tmparr[2].X, tmparr[2].Y + phei * i);
                    tmparr[3] = new PointF(tmparr[3].X, tmparr[3].Y + phei * i);
                    tmpbackgraphics.DrawPolygon(new Pen(_mpincolor), tmparr);
                    tmpbackgraphics.FillPolygon(new SolidBrush(_mpincolor), tmparr);
                }

                //释放资源
                tmpbackgraphics.Dispose();
                return tmpback;
            }

            /// <summary>
            /// 获得当前秒针的一个柔和图片，共60张秒针位图
            /// </summary>
            public virtual Bitmap GetSPinBitmap(int pwid, int phei)
            {
                // Second-hand strip at 0.8 of the radius, which subtracts 2 * _msize. With the
                // default _msize 0 and a 48 pixel side the radius is 24.
                int tmpcysize = Math.Min(pwid, phei);                       //得到圆的辐射，保证在区域之内
                tmpcysize = (tmpcysize - this._msize * 2) / 2; //可以柔和一下


                Bitmap tmpback = new Bitmap(pwid, phei * 60);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);
                tmpbackgraphics.Clear(Color.Black);

                //时钟钟表刻度60个刻度，按照角度旋转绘制秒针
                PointF[] tmparr = new PointF[4];
                //绘制当前的时钟秒针--范围为(-90,270)
                float tmplength = tmpcysize * 0.8f;
                //圆心的坐标值
                PointF tmpcentrept = new PointF(pwid / 2, phei / 2);

                for (int i = 0; i < 60; i++)
                {
                    CompHPinXY(tmpcentrept, tmplength, this._spinsize, i, ref tmparr);
                    tmparr[0] = new PointF(tmparr[0].X, tmparr[0].Y + phei * i);
                    tmparr[1] = new PointF(tmparr[1].X, tmparr[1].Y + phei * i);
                    tmparr[2] = new PointF(tmparr[2].X, tmparr[2].Y + phei * i);
                    tmparr[3] = new PointF(tmparr[3].X, tmparr[3].Y + phei * i);
                    tmpbackgraphics.DrawPolygon(new Pen(_spincolor), tmparr);
                    tmpbackgraphics.FillPolygon(new SolidBrush(_spincolor), tmparr);
                }

                //释放资源
                tmpbackgraphics.Dispose();
                return tmpback;
            }

            /// <summary>
            /// 追加数字的位图数据，0--9
            /// </summary>
            public virtual Bitmap GetNumBitmap()
            {
                //临时背景
                Bitmap tmpoback = new Bitmap(1, 1);
                // Digit strip 0 to 9 in the date font and color, without clamping. The cell comes
                // from the same rounded '8' measurement as SetNumSize, so it matches the _digiwid
                // and _digihei that ConvertToBytes sends.
                Graphics tmpgraphics = Graphics.FromImage(tmpoback);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                //获得字符相关信息
                SizeF tmpsize = tmpgraphics.MeasureString("8", _datefont, int.MaxValue, StringFormat.GenericTypographic);
                //获得字符的实际宽和高
                Size tmpStrSize = new Size(
                                       (int)Math.Round(tmpsize.Width),
                                       (int)Math.Round(tmpsize.Height));
                /////
                tmpgraphics.Dispose();
                tmpoback.Dispose();

                Bitmap tmpback = new Bitmap(tmpStrSize.Width, tmpStrSize.Height * 10);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);

                tmpbackgraphics.Clear(Color.Black);
                tmpbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                Brush brush = new SolidBrush(this._datecolor);
                for (int i = 0; i < 10; i++)
                {
                    tmpbackgraphics.DrawString(i.ToString(),
                                              this._datefont,
                                              brush,
                                              new PointF(0, i * tmpStrSize.Height),
                                              StringFormat.GenericTypographic);
                }

                //释放资源
                brush.Dispose();
                tmpbackgraphics.Dispose();
                return tmpback;
            }

            /// <summary>
            /// 追加星期的内容，以天为单升序排列
            /// </summary>
            public virtual Bitmap GetWeekBitmap()
            {
                // Seven-row strip of week names with Sunday first, matching DayOfWeek. The cell is
                // measured the same way as in SetWeekSize, so its size matches _weekwid and
                // _weekhei.
                string tmpstr = "日";
                if (_weekformat == "Mon")
                {
                    tmpstr = "Mon";
                }

                //临时背景
                Bitmap tmpobmp = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpobmp);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                //获得字符相关信息
                SizeF tmpsize = tmpgraphics.MeasureString(tmpstr, _weekfont, int.MaxValue, StringFormat.GenericTypographic);
                //获得字符的实际宽和高
                Size tmpStrSize = new Size(
                                         (int)Math.Round(tmpsize.Width),
                                         (int)Math.Round(tmpsize.Height));
                /////////////////////////////
                tmpgraphics.Dispose();
                tmpobmp.Dispose();

                Bitmap tmppback = new Bitmap(tmpStrSize.Width, tmpStrSize.Height * 7);
                Graphics tmppbackgraphics = Graphics.FromImage(tmppback);
                tmppbackgraphics.Clear(Color.Black);
                tmppbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                Brush brush = new SolidBrush(_weekcolor);
                if (tmpstr == "Mon")
                {
                    tmppbackgraphics.DrawString("Sun", this._weekfont, brush, new PointF(0, 0 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Mon", this._weekfont, brush, new PointF(0, 1 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Tue", this._weekfont, brush, new PointF(0, 2 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Wed", this._weekfont, brush, new PointF(0, 3 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Thu", this._weekfont, brush, new PointF(0, 4 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Fri", this._weekfont, brush, new PointF(0, 5 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("Sat", this._weekfont, brush, new PointF(0, 6 * tmpStrSize.Height), StringFormat.GenericTypographic);
                }
                else
                {
                    tmppbackgraphics.DrawString("日", this._weekfont, brush, new PointF(0, 0 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("一", this._weekfont, brush, new PointF(0, 1 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("二", this._weekfont, brush, new PointF(0, 2 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("三", this._weekfont, brush, new PointF(0, 3 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("四", this._weekfont, brush, new PointF(0, 4 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("五", this._weekfont, brush, new PointF(0, 5 * tmpStrSize.Height), StringFormat.GenericTypographic);
                    tmppbackgraphics.DrawString("六", this._weekfont, brush, new PointF(0, 6 * tmpStrSize.Height), StringFormat.GenericTypographic);
                }
                brush.Dispose();

                tmppbackgraphics.Dispose();
                return tmppback;
            }

            /// <summary>
            /// 辅助公告5需要组织的静态日期数据，38个字节
            /// </summary>
            public byte[] ConvertToBytes()
            {
                //处理日期和星期显示控件
                SetNumSize();
                // Called first, so the sizes and positions packed below reflect the current fonts,
                // formats and locations.
                SetWeekSize();

                // 38 bytes: flags, speed, four 16-bit sizes, then seven points.
                byte[] tmparr = new byte[38];

                //是否显示静态日期
                tmparr[0] = 0x00;
                if (_dateshow == true)
                {
                    // A date without a year sets 0x60; every other date format sets 0xe0.
                    if (_dateformat == "MM月dd日")
                    {
                        tmparr[0] |= 0x60;
                    }
                    else
                    {
                        tmparr[0] |= 0xe0;
                    }
                }
                //是否显示静态星期
                if (_weekshow == true)
                {
                    tmparr[0] |= 0x10;
                }
                //播放速度
                tmparr[1] = (byte)_timejet;
                //日期位图单元大小
                tmparr[2] = (byte)_digiwid;
                tmparr[3] = (byte)(_digiwid >> 8);

                tmparr[4] = (byte)_digihei;
                tmparr[5] = (byte)(_digihei >> 8);
                //星期位图单元大小
                tmparr[6] = (byte)_weekwid;
                tmparr[7] = (byte)(_weekwid >> 8);

                tmparr[8] = (byte)_weekhei;
                tmparr[9] = (byte)(_weekhei >> 8);

                // Point j's X goes to 10 + 2j and its Y to 24 + 2j, low byte first. j = 0 writes
                // 10, 11 and 24, 25, and j = 6 ends at 23 and 37, the last byte.
                int i = 10;
                for (int j = 0; j < 7; j++)
                {
                    int tx = _loca[j].X;
                    int ty = _loca[j].Y;
                    tmparr[i++] = (byte)tx;
                    tmparr[i + 13] = (byte)ty;
                    tmparr[i++] = (byte)(tx >> 8);
                    tmparr[i + 13] = (byte)(ty >> 8);
                }
                return tmparr;
            }
            #endregion
        }

        //3.动态时钟展示类
        [Serializable]
        public class Timer
        {
            #region 和显示相关的参数

            /// <summary>
            /// ／行放式布，false时为多行显示，目前支持单行／
            /// </summary>
            protected bool _singleline;
            /// <summary>
            /// ／字体／
            /// </summary>
            protected Font _font;
            /// <summary>
            /// ／对齐方式／
            /// </summary>
            protected int _align;
            /// <summary>
            /// ／是否显示文字／
            /// </summary>
            protected bool _textshow;
            /// <summary>
            /// ／文字内容／
            /// </summary>
            protected String _text;
            /// <summary>
            /// ／文字颜色／
            /// </summary>
            protected Color _textcolor;
            /// <summary>
            /// ／图片路径／
            /// </summary>
            protected String _picname;


            ///<summary>
            ///倒记时时的目标值
            /// </summary>
            protected DateTime _desttime;
            /// <summary>
            /// Countdown settings: the difference between now and _desttime is shown in the units
            /// whose flags are on, each followed by its label when _unittime is set.
            /// </summary>
            protected Color _timecolor;
            protected bool _accutime;       //精确到时间
            protected bool _unittime;       //添加单位显示
            protected bool _dayshow;		//显示天标志
            protected string _daystr;		//显示内容
            protected bool _hourshow;       //显示小时标志
            protected string _hourstr;
            protected bool _minuteshow;     //显示分钟标志
            protected string _minutestr;
            protected bool _secondshow;     //显示秒钟标志
            protected string _secondstr;

            #endregion

            #region 发送给接收卡的数据
            /// <summary>
            /// Filled by GetTextBitmap (and _interval again by GetParaBytes), then packed by
            /// GetParaBytes. _widths stays null until GetTextBitmap runs, so calling GetParaBytes
            /// first throws a NullReferenceException.
            /// </summary>
            private UInt16 _flag;
            private Int16 _x;
            private Int16 _y;
            private Int16 _digwid;
            private Int16 _dighei;
            private Int16 _charwid;
            private Int16[] _widths;
            private UInt32 _interval;
            #endregion

            #region 存取器
            /// <summary>
            /// ／行放式布，false时为多行显示，目前支持单行／
            /// </summary>
            public bool Singleline
            {
                get { return _singleline; }
                set { _singleline = value; }
            }
            /// <summary>
            /// ／字体／
            /// </summary>
            public Font TextFont
            {
                get { return _font; }
                set { _font = value; }
            }
            /// <summary>
            /// ／对齐方式／
            /// </summary>
            public int Align
            {
                get { return _align; }
                set { _align = value; }
            }
            /// <summary>
            /// ／是否显示文字／
            /// </summary>
            public bool TextShow
            {
                get { return _textshow; }
                set { _textshow = value; }
            }
            /// <summary>
            /// ／文字内容／
            /// </summary>
            public String Text
            {
                get { return _text; }
                set { _text = value; }
            }
            /// <summary>
            /// ／文字颜色／
            /// </summary>
            public Color TextColor
            {
                get { return _textcolor; }
                set { _textcolor = value; }
            }
            /// <summary>
            /// ／图片路径／
            /// </summary>
            public String Picname
            {
                get { return _picname; }
                set { _picname = value; }
            }
            /// <summary>
            /// 目标时间
            /// </summary>
            public DateTime DestTime
            {
                get { return _desttime; }
                set { _desttime = value; }
            }
            /// <summary>
            /// 时间——倒记时时的参数
            /// </summary>
            public Color TimeColor
            {
                get { return _timecolor; }
                set { _timecolor = value; }
            }
            /// <summary>
            /// 精确到时间——倒记时时的参数
            /// </summary>
            public bool AccuTime
            {
                get { return _accutime; }
                set { _accutime = value; }
            }
            /// <summary>
            /// 添加单位显示——倒记时时的参数
            /// </summary>
            public bool UnitTime
            {
                get { return _unittime; }
                set { _unittime = value; }
            }
            /// <summary>
            /// 组合动态是否显示天
            /// </summary>
            public bool DayShow
            {
                get { return _dayshow; }
                set { _dayshow = value; }
            }
            /// <summary>
            /// 显示天的内容
            /// </summary>
            public string DayStr
            {
                get { return _daystr; }
                set { _daystr = value; }
            }
            /// <summary>
            /// 组合动态是否显示小时
            /// </summary>
            public bool HourShow
            {
                get { return _hourshow; }
                set { _hourshow = value; }
            }
            /// <summary>
            /// 小时显示的内容
            /// </summary>
            public string HourStr
            {
                get { return _hourstr; }
                set { _hourstr = value; }
            }
            /// <summary>
            /// 目标时间--分钟的参数
            /// </summary>
            public bool MinuteShow
            {
                get { return _minuteshow; }
                set { _minuteshow = value; }
            }
            /// <summary>
            /// 分钟显示的内容
            /// </summary>
            public string MinuteStr
            {
                get { return _minutestr; }
                set { _minutestr = value; }
            }
            /// <summary>
            /// 组合动态是否显示秒
            /// </summary>
            public bool SecondShow
            {
                get { return _secondshow; }
                set { _secondshow = value; }
            }
            /// <summary>
            /// 显示秒的内容
            /// </summary>
            public string SecondStr
            {
                get { return _secondstr; }
                set { _secondstr = value; }
            }

            /// <summary>
            /// Read-only views of the values GetTextBitmap computed.
            /// </summary>
            public UInt16 Flag
            {
                get { return _flag; }
            }
            public Int16 X
            {
                get { return _x; }
            }
            public Int16 Y
            {
                get { return _y; }
            }
            public Int16 Digwid
            {
                get { return _digwid; }
            }
            public Int16 Dighei
            {
                get { return _dighei; }
            }
            public Int16 Charwid
            {
                get { return _charwid; }
            }
            public Int16[] Widths
            {
                get { return _widths; }
            }

            public UInt32 Interval
            {
                get { return _interval; }
            }
            #endregion

            #region 相关函数
            /// <summary>
            /// 初始构造函数/
            /// </summary>
            public Timer()
            {
                // Single line, centered (_align 1), all four units shown with Chinese labels, and
                // a fixed default target time.
                _singleline = true;							//行放式布，false时为多行显示，目前支持单行
                _font = new Font("宋体", 12);			//字体
                _align = 1;							//对齐方式
                _textshow = false;							//是否显示文字
                _text = "";									//文字内容
                _textcolor = Color.Red;						//文字颜色
                _picname = String.Empty;						//图片路径

                _desttime = new DateTime(2012, 1, 1, 23, 59, 59);
                _timecolor = Color.Red;						//颜色
                _accutime = true;							//精确到时间
                _unittime = true;							//添加单位显示
                _dayshow = true;							//显示天
                _daystr = "天";								//显示内容
                _hourshow = true;                           //显示小时
                _hourstr = "时";                            //显示内容
                _minuteshow = true;                         //显示分钟
                _minutestr = "分";							//显示内容
                _secondshow = true;                         //显示秒钟
                _secondstr = "秒";							//显示内容
            }

            /// <summary>
            /// 背景图片的大小
            /// </summary>
            /// <param name="pstr">字符串内容</param>
            /// <param name="pfont">字体内容</param>
            /// <returns>背影图片的大小</returns>
            private Size GetStrSize(string pstr, Font pfont)
            {
                // Height is derived from the font size rather than measured: points times DpiX /
                // 72, e.g. 12 points at 96 dpi gives 16. Width is the typographic measurement.
                // Convert.ToInt32 rounds halves to even, so 10.5 becomes 10.
                Size tmpsize = new Size(0, 0);
                Bitmap tmpbmp = new Bitmap(1, 1);
                Graphics tmpgraphics = Graphics.FromImage(tmpbmp);
                tmpgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                tmpgraphics.TextContrast = 0;
                //计算字符串的实际高度
                tmpsize.Height = Convert.ToInt32(pfont.SizeInPoints * tmpgraphics.DpiX / 72);
                //计算字符串的实际宽度
                tmpsize.Width = Convert.ToInt32(tmpgraphics.MeasureString(pstr, pfont, int.MaxValue, StringFormat.GenericTypographic).Width);
                tmpgraphics.Dispose();
                tmpbmp.Dispose();
                return tmpsize;
            }

            /// <summary>
            /// 获得静止的时钟图片---本时间日期
            /// </summary>
            public Bitmap GetTimerBitmap(int pwid, int phei)
            {
                // Draws the optional text and the countdown string into a new bitmap. Unlike
                // GetTextBitmap, it draws the numbers too, and it does not clear the bitmap to
                // black first.
                Bitmap tmpbmp = new Bitmap(pwid, phei);
                Graphics g = Graphics.FromImage(tmpbmp);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.Default;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                string tmpstr = string.Empty;
                System.DateTime tmpdate = System.DateTime.Now;
                //得到时间差的绝对值
                System.TimeSpan tmptime = tmpdate - _desttime;
                if (_dayshow == true)
                {
                    // The day count is the whole-day component of the span.
                    tmpstr += Math.Abs(tmptime.Days);
                    if (_unittime)
                    {
                        tmpstr += _daystr;
                    }
                }
                if (_hourshow == true)
                {
                    if (_dayshow == true)
                    {
                        // With days shown, only the 0-23 hour remainder is used.
                        tmpstr += Math.Abs(tmptime.Hours);
                    }
                    else
                    {
                        // Without days, the total hours are rounded to the nearest whole hour,
                        // or cut to whole hours when minutes or seconds show the rest. Example:
                        // 25.6 h gives 26 alone, 25 beside its minutes.
                        tmpstr += (_minuteshow || _secondshow) ? Math.Floor(Math.Abs(tmptime.TotalHours)) : Math.Round(Math.Round(Math.Abs(tmptime.TotalHours)));
                    }
                    if (_unittime)
                    {
                        tmpstr += _hourstr;
                    }
                }

                if (_minuteshow == true)
                {
                    if (!_dayshow && !_hourshow)
                    {
                        // No larger unit shown: total minutes, floored when seconds follow and
                        // rounded otherwise, halves to even.
                        tmpstr += _secondshow ? Math.Floor(Math.Abs(tmptime.TotalMinutes)) : Math.Round(Math.Round(Math.Abs(tmptime.TotalMinutes)));
                    }
                    else if (!_hourshow)
                    {
                        // Days shown but not hours: the hour remainder is folded into the minutes.
                        // Example: 1 day 2 hours 5 minutes gives '1天125分' with units on.
                        tmpstr += Math.Abs(tmptime.Minutes) + Math.Abs(tmptime.Hours) * 60;
                    }
                    else
                    {
                        tmpstr += Math.Abs(tmptime.Minutes);
                    }
                    if (_unittime)
                    {
                        tmpstr += _minutestr;
                    }
                }
                if (_secondshow == true)
                {
                    if (!_dayshow && !_hourshow && !_minuteshow)
                    {
                        // Seconds alone: total seconds, rounded.
                        tmpstr += Math.Round(Math.Round(Math.Abs(tmptime.TotalSeconds)));
                    }
                    else if (!_hourshow && !_minuteshow)
                    {
                        // Days shown but neither hours nor minutes: hours and minutes are folded
                        // into the seconds, e.g. 2 h 3 min 4 s gives 7384.
                        tmpstr += Math.Abs(tmptime.Seconds) + Math.Abs(tmptime.Minutes) * 60 + Math.Abs(tmptime.Hours) * 3600;
                    }
                    else if (!_minuteshow)
                    {
                        // Hours shown but not minutes: the minutes are folded in, e.g. 3 min 4 s
                        // gives 184.
                        tmpstr += Math.Abs(tmptime.Seconds) + Math.Abs(tmptime.Minutes) * 60;
                    }
                    else
                    {
                        tmpstr += Math.Abs(tmptime.Seconds);
                    }

                    if (_unittime)
                    {
                        tmpstr += _secondstr;
                    }
                }

                int tmpx = 0;
                int tmpy = 0;
                int tmpwidth = 0;
                int tmpheight = 0;

                Size tmptextsize, tmptimeSize;
                tmptextsize = new Size();
                tmptimeSize = new Size();
                if (this._textshow == true)
                {
                    tmptextsize = GetStrSize(this._text, this._font);
                }
                tmptimeSize = GetStrSize(tmpstr, this._font);
                //动态日期水平组合，行距为0
                if (this._singleline == true)
                {
                    tmpwidth = tmptextsize.Width + tmptimeSize.Width;
                    tmpheight = Math.Max(tmptextsize.Height, tmptimeSize.Height);

                    // Align 0 is left, 1 center and 2 right. Centering and right alignment apply
                    // only when the line fits, and any other value leaves X at 0.
                    switch (_align)
                    {
                        case 0:
                            tmpx = 0;
                            break;
                        case 1:
                            if (pwid > tmpwidth)
                            {
                                tmpx = (pwid - tmpwidth) / 2;
                            }
                            break;
                        case 2:
                            if (pwid > tmpwidth)
                            {
                                tmpx = (pwid - tmpwidth);
                            }
                            break;
                    }

                    //垂直方向，此段语句保证配置数据和实际效果类似
                    if (phei > tmpheight)
                    {
                        tmpy = (phei - tmpheight) / 2;	//垂直居中
                    }
                    if (_textshow == true)
                    {
                        g.DrawString(_text, this._font, new SolidBrush(this._textcolor), new PointF(tmpx, tmpy), StringFormat.GenericTypographic);
                    }
                    // The countdown follows the text directly; the text width is 0 when the text
                    // is hidden.
                    g.DrawString(tmpstr, this._font, new SolidBrush(this._timecolor), new PointF(tmpx + tmptextsize.Width, tmpy), StringFormat.GenericTypographic);
                }
                else //垂直组合
                {
                    // Stacked: each line is aligned on its own width, and the spare height splits
                    // into three equal gaps, above, between and below.
                    tmpwidth = Math.Max(tmptextsize.Width, tmptimeSize.Width);
                    tmpheight = tmptextsize.Height + tmptimeSize.Height;
                    int tmpdx = 0;
                    switch (_align)
                    {
                        case 0:
                            tmpx = 0;
                            tmpdx = 0;
                            break;
                        case 1:
                            if (pwid > tmpwidth)
                            {
                                tmpx = (pwid - tmptextsize.Width) / 2;
                                tmpdx = (pwid - tmptimeSize.Width) / 2;
                            }
                            break;
                        case 2:
                            if (pwid > tmpwidth)
                            {
                                tmpx = (pwid - tmptextsize.Width);
                                tmpdx = pwid - tmptimeSize.Width;
                            }
                            break;
                    }
                    if (phei > tmpheight)
                    {
                        tmpy = (phei - tmpheight) / 3;	//垂直居中
                    }

                    if (_textshow == true)
                    {
                        g.DrawString(_text, this._font, new SolidBrush(this._textcolor), new PointF(tmpx, tmpy), StringFormat.GenericTypographic);
                    }

                    g.DrawString(tmpstr, this._font, new SolidBrush(this._timecolor), new PointF(tmpdx, tmptextsize.Height + tmpy * 2), StringFormat.GenericTypographic);
                }

                g.Dispose();
                return tmpbmp;
            }

            /// <summary>
            /// 获得动态的文字图片
            /// </summary>
            public Bitmap GetTextBitmap(int pwid, int phei)
            {
                // Prepares the countdown for sending. It draws only the fixed text, and records in
                // fields the flag word, digit cell, label widths, remaining seconds and where the
                // numbers start, for GetParaBytes to pack.
                System.DateTime tmpcdate = System.DateTime.Now;
                System.TimeSpan tmptime = tmpcdate - this._desttime;

                Bitmap tmpback = new Bitmap(pwid, phei);
                Graphics tmpbackG = Graphics.FromImage(tmpback);
                tmpbackG.Clear(Color.Black);
                tmpbackG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;

                //单行显示
                if (this._singleline == true)
                {
                    // Flag word: 0x8000 for the stacked layout, 0x4000 for center and 0x2000 for
                    // right alignment, then 0x1000, 0x0800, 0x0400 and 0x0200 for days, hours,
                    // minutes and seconds. Example: single line, centered, all units shown gives
                    // 0x5E00.
                    this._flag = 0;
                }
                else
                {
                    this._flag = 0x8000;
                }

                switch (_align)
                {
                    case 0:
                        this._flag |= 0x0000;		//左对齐状态
                        break;
                    case 1:
                        this._flag |= 0x4000;		//指明水平方向的坐标值
                        break;
                    case 2:
                        this._flag |= 0x2000;		//指明垂直方向的坐标值
                        break;
                }
                if (this._dayshow == true)
                {
                    this._flag |= 0x1000;				//显示天
                }
                if (this._hourshow == true)
                {
                    this._flag |= 0x0800;				//显示小时
                }
                if (this._minuteshow == true)
                {
                    this._flag |= 0x0400;				//显示分钟
                }
                if (this._secondshow == true)
                {
                    this._flag |= 0x0200;				//显示秒钟
                }

                // The digit cell is measured on '0' and clamped so it never reaches past the area.
                Size tmpdigi = GetStrSize("0", this._font);
                this._digwid = (short)tmpdigi.Width;
                this._dighei = (short)tmpdigi.Height;
                if (this._digwid >= pwid)
                {												 //单个数字的宽度大于区域的宽度
                    this._digwid = (short)pwid;
                }

                if (this._dighei >= phei)
                {
                    this._dighei = (short)phei;
                }

                // Absolute seconds between now and the target, rounded. Convert.ToUInt32 throws
                // OverflowException if the span exceeds the UInt32 range. GetParaBytes later
                // overwrites this field.
                this._interval = Convert.ToUInt32(Math.Abs(tmptime.TotalSeconds));		//时间差

                this._x = 0;
                this._y = 0;
                // A new array on each call; an entry stays 0 when its unit is hidden or labels are
                // off.
                this._widths = new short[4];
                string tmpstr = string.Empty;
                // Builds the same string as GetTimerBitmap. Here only its total width is used, to
                // place the text and the number block.
                if (this._dayshow == true)	//显示天
                {
                    tmpstr += Math.Abs(tmptime.Days);
                    if (_unittime)
                    {
                        this._widths[0] = (short)GetStrSize(this._daystr, this._font).Width;
                        tmpstr += _daystr;
                    }
                }
                if (this._hourshow == true)	//显示小时
                {
                    if (this._dayshow == true)
                    {
                        tmpstr += Math.Abs(tmptime.Hours);
                    }
                    else
                    {
                        tmpstr += (this._minuteshow || this._secondshow) ? Math.Floor(Math.Abs(tmptime.TotalHours)) : Math.Round(Math.Round(Math.Abs(tmptime.TotalHours)));
                    }
                    if (_unittime)
                    {
                        this._widths[1] = (short)GetStrSize(this._hourstr, this._font).Width;
                        tmpstr += _hourstr;
                    }
                }

                if (this._minuteshow == true)
                {
                    if (!this._dayshow && !this._hourshow)
                    {
                        tmpstr += this._secondshow ? Math.Floor(Math.Abs(tmptime.TotalMinutes)) : Math.Round(Math.Round(Math.Abs(tmptime.TotalMinutes)));
                    }
                    else if (!this._hourshow)
                    {
                        tmpstr += Math.Abs(tmptime.Minutes) + Math.Abs(tmptime.Hours) * 60;
                    }
                    else
                    {
                        tmpstr += Math.Abs(tmptime.Minutes);
                    }
                    if (_unittime)
                    {
                        this._widths[2] = (short)GetStrSize(this._minutestr, this._font).Width;
                        tmpstr += _minutestr;
                    }
                }
                if (this._secondshow == true)
                {
                    if (!this._dayshow && !this._hourshow && !this._minuteshow)
                    {
                        tmpstr += Math.Round(Math.Round(Math.Abs(tmptime.TotalSeconds)));
                    }
                    else if (!this._hourshow && !this._minuteshow)
                    {
                        tmpstr += Math.Abs(tmptime.Seconds) + Math.Abs(tmptime.Minutes) * 60 + Math.Abs(tmptime.Hours) * 3600;
                    }
                    else if (!this._minuteshow)
                    {
                        tmpstr += Math.Abs(tmptime.Seconds) + Math.Abs(tmptime.Minutes) * 60;
                    }
                    else
                    {
                        tmpstr += Math.Abs(tmptime.Seconds);
                    }

                    if (_unittime)
                    {
                        this._widths[3] = (short)GetStrSize(this._secondstr, this._font).Width;
                        tmpstr += _secondstr;
                    }
                }
                int tmpx = 0;
                int tmpy = 0;
                int tmpwidth = 0;
                int tmpheight = 0;

                Size tmptextsize, tmptimeSize;
                tmptextsize = new Size();
                tmptimeSize = new Size();

                if (this._textshow == true)
                {
                    tmptextsize = GetStrSize(this._text, this._font);
                }
                tmptimeSize = GetStrSize(tmpstr, this._font);
                //动态日期水平组合，行距为0
                if (this._singleline == true)
                {
                    tmpwidth = tmptextsize.Width + tmptimeSize.Width;
                    tmpheight = Math.Max(tmptextsize.Height, tmptimeSize.Height);

                    switch (_align)
                    {
                        case 0:
                            tmpx = 0;
                            break;
                        case 1:
                            if (pwid > tmpwidth)
                            {
                                tmpx = (pwid - tmpwidth) / 2;
                            }
                            break;
                        case 2:
                            if (pwid > tmpwidth)
                            {
                                tmpx = (pwid - tmpwidth);
                            }
                            break;
                    }

                    //垂直方向，此段语句保证配置数据和实际效果类似
                    if (phei > tmpheight)
                    {
                        tmpy = (phei - tmpheight) / 2;	//垂直居中
                    }
                    if (this._textshow == true)
                    {
                        tmpbackG.DrawString(this._text, this._font, new SolidBrush(this._textcolor), new PointF(tmpx, tmpy), StringFormat.GenericTypographic);
                    }

                    // The numbers start right after the text, at the text's Y.
                    this._x = (short)(tmpx + tmptextsize.Width);
                    this._y = (short)(tmpy);
                }
                else //垂直组合
                {
                    tmpwidth = Math.Max(tmptextsize.Width, tmptimeSize.Width);
                    tmpheight = tmptextsize.Height + tmptimeSize.Height;
                    switch (_align)
                    {
                        case 0:
                            tmpx = 0;
                            break;
                        case 1:
                            if (pwid > tmpwidth)
                            {
                                tmpx = (pwid - tmptextsize.Width) / 2;
                            }
                            break;
                        case 2:
                            if (pwid > tmpwidth)
                            {
                                tmpx = (pwid - tmptextsize.Width);
                            }
                            break;
                    }
                    if (phei > tmpheight)
                    {
                        tmpy = (phei - tmpheight) / 3;	//垂直居中
                    }

                    if (this._textshow == true)
                    {
                        tmpbackG.DrawString(this._text, this._font, new SolidBrush(this._textcolor), new PointF(tmpx, tmpy), StringFormat.GenericTypographic);
                    }

                    // Stacked case: X is the text line's aligned X, not one aligned on the number
                    // width, and Y is the text height plus two gaps.
                    this._x = (short)tmpx;
                    this._y = (short)(tmptextsize.Height + tmpy * 2);
                }
                tmpbackG.Dispose();

                return tmpback;
            }

            /// <summary>
            /// 获得数字的图片
            /// </summary>
            public Bitmap GetDigiBitmap(int pwid, int phei)
            {
                // Digit strip 0 to 9 in the time color. The cell is the measured size of '0' or
                // the area, whichever is smaller, and rows are placed at multiples of the measured
                // height.
                int tmpwid = pwid;
                int tmphei = phei;

                //获得字符相关信息
                Size tmpStrSize = GetStrSize("0", this._font);
                //获得字符的实际宽和高
                if (tmpStrSize.Width < pwid)
                {
                    tmpwid = tmpStrSize.Width;
                }
                if (tmpStrSize.Height < phei)
                {
                    tmphei = tmpStrSize.Height;
                }

                Bitmap tmpback = new Bitmap(tmpwid, tmphei * 10);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);

                tmpbackgraphics.Clear(Color.Black);
                tmpbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                for (int i = 0; i < 10; i++)
                {
                    tmpbackgraphics.DrawString(i.ToString(),
                                              this._font,
                                              new SolidBrush(this._timecolor),
                                              new PointF(0, i * tmpStrSize.Height),
                                              StringFormat.GenericTypographic);
                }

                //释放资源
                tmpbackgraphics.Dispose();
                return tmpback;
            }

            /// <summary>
            /// 获得天、时、分、秒的位图
            /// </summary>
            public Bitmap GetDayBitmap(string ptype, int pwid, int phei)
            {
                // Renders the string ptype in the time color, at its measured size capped to the
                // area. It returns null for an empty string, so callers must check the result
                // before use.
                int tmpwid = pwid;
                int tmphei = phei;
                string tmpstr = ptype;
                Bitmap tmpback = null;
                //需要绘制的字符串无内容
                if (tmpstr == string.Empty)
                {
                    return tmpback;
                }

                //获得字符相关信息
                Size tmpStrSize = GetStrSize(tmpstr, this._font);
                //获得字符的实际宽和高
                if (tmpStrSize.Width < pwid)
                {
                    tmpwid = tmpStrSize.Width;
                }
                if (tmpStrSize.Height < phei)
                {
                    tmphei = tmpStrSize.Height;
                }
                tmpback = new Bitmap(tmpwid, tmphei);
                Graphics tmpbackgraphics = Graphics.FromImage(tmpback);

                tmpbackgraphics.Clear(Color.Black);
                tmpbackgraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                tmpbackgraphics.DrawString(tmpstr, this._font, new SolidBrush(this._timecolor), new PointF(0, 0), StringFormat.GenericTypographic);

                //释放资源
                tmpbackgraphics.Dispose();
                return tmpback;
            }

            /// <summary>
            /// 辅助提取倒计时系统中的相关参数--特技参数信息--effn = 22bytes
            /// </summary>
            public byte[] GetParaBytes()
            {
                //设置目标日期
                DateTime tmpcdate = new DateTime(2000, 1, 1, 0, 0, 0);

                // Overwrites _interval with the absolute whole seconds between a fixed reference
                // moment and the target time, independent of the current clock. The cast drops the
                // fraction.
                TimeSpan tmptimespan = _desttime - tmpcdate;
                this._interval = (uint)(Math.Abs(tmptimespan.TotalSeconds));

                // 22 bytes, all low byte first: flag 0-1, X 2-3, Y 4-5, digit width and height
                // 6-9, the four label widths 10-17, and the interval 18-21.
                byte[] tmparr = new byte[22];
                //标示码
                tmparr[0] = (byte)this._flag;
                tmparr[1] = (byte)(_flag >> 8);
                //横纵坐标
                tmparr[2] = (byte)this._x;
                tmparr[3] = (byte)(_x >> 8);
                tmparr[4] = (byte)this._y;
                tmparr[5] = (byte)(_y >> 8);
                //数字的宽高
                tmparr[6] = (byte)this._digwid;
                tmparr[7] = (byte)(_digwid >> 8);
                tmparr[8] = (byte)this._dighei;
                tmparr[9] = (byte)(_dighei >> 8);
                //天、时、分、秒的宽度
                tmparr[10] = (byte)this._widths[0];
                tmparr[11] = (byte)(_widths[0] >> 8);
                tmparr[12] = (byte)this._widths[1];
                tmparr[13] = (byte)(_widths[1] >> 8);
                tmparr[14] = (byte)this._widths[2];
                tmparr[15] = (byte)(_widths[2] >> 8);
                tmparr[16] = (byte)this._widths[3];
                tmparr[17] = (byte)(_widths[3] >> 8);
                //时间间隔单位为秒
                tmparr[18] = (byte)this._interval;
                tmparr[19] = (byte)(_interval >> 8);
                tmparr[20] = (byte)(_interval >> 16);
                tmparr[21] = (byte)(_interval >> 24);

                return tmparr;
            }
            #endregion
        }

        //4.文字展示类
        [Serializable]
        public class Text
        {
            /// <summary>
            /// Settings only; the defaults give a 3 pixel white border and no jitter.
            /// </summary>
            private bool _isborder;    //是否有外框
            private int _borderwidth;  //外框宽，一般为3个象素
            private Color _bordercolor;		//外框的背景颜色，一般为白色
            private bool _scattered;	//绘制是否抖动
            private int _offect;	//抖动的横坐标的偏移量
            private String _rtf;	//续写的文字数据,半行
            #region		取值操作 
            public bool IsBorder
            {
                get { return _isborder; }
                set { _isborder = value; }
            }
            public int BorderWidth
            {
                get { return _borderwidth; }
                set { _borderwidth = value; }
            }

            public Color BorderColor
            {
                get { return _bordercolor; }
                set { _bordercolor = value; }
            }
            public bool Scattered
            {
                get { return _scattered; }
                set { _scattered = value; }
            }
            public int Offset
            {
                get { return _offect; }
                set { _offect = value; }
            }
            public String RTF
            {
                get { return _rtf; }
                set { _rtf = value; }
            }
            #endregion

            /// <summary>
            /// 初始构造函数
            /// </summary>
            public Text()
            {
                this._offect = 0;							//抖动的横坐标的偏移量
                this._scattered = false;					//绘制是否抖动
                this._isborder = true;						//是否有外框
                this._borderwidth = 3;						//外框宽，一般为3个象素
                this._bordercolor = Color.White;			//外框的背景颜色，一般为白色
                this._rtf = String.Empty;					//续写的文字数据,半行
            }
        }

        //5.图片展示类
        [Serializable]
        public class Picture
        {
            /// <summary>
            /// A plain holder: FileName and Data are independent fields that callers set
            /// separately.
            /// </summary>
            private int _width;		//图片或动画、照片的宽
            private int _height;    //图片或动画、照片的高
            private bool _iszoom;    //是否等比例缩放
            private int _roteangle;   //旋转角度--以中心线旋转
            private Point _startpoint;  //图片或动画、照片左上角的起始坐标
            private Bitmap _data;    //图片数据
            private String _filename; //文件路径
            private int _layout;

            #region  取值操作
            public int Width
            {
                get { return _width; }
                set { _width = value; }
            }
            public int Height
            {
                get { return _height; }
                set { _height = value; }
            }
            public bool IsZoom
            {
                get { return _iszoom; }
                set { _iszoom = value; }
            }
            public int RotateAngle
            {
                get { return _roteangle; }
                set { _roteangle = value; }
            }
            public Point StartPoint
            {
                get { return _startpoint; }
                set { _startpoint = value; }
            }
            public Bitmap Data
            {
                get { return _data; }
                set { _data = value; }
            }
            public String FileName
            {
                get { return _filename; }
                set { _filename = value; }
            }
            public int ImageLayout
            {
                get { return this._layout; }
                set { this._layout = value; }
            }
            #endregion

            /// <summary>
            /// 初始构造函数
            /// </summary>
            public Picture()
            {
                this._width = 0;					//图片或动画、照片的宽
                this._height = 0;					//图片或动画、照片的高
                this._iszoom = false;				//是否等比例缩放
                this._roteangle = 0;				//旋转角度--以中心线旋转
                this._startpoint = new Point(0, 0);//图片或动画、照片左上角的起始坐标
                this._data = null;					//图片数据
                this._filename = string.Empty;		//文件路径
                this._layout = 0;					//排版方式0-中间 1-拉伸 4-平铺

            }
        }

        //6.动画展示类
        [Serializable]
        public class Animation
        {
            /// <summary>
            /// Frame count, per-frame stay times and frame bitmaps. _speed and _data start null and
            /// are created by the Allnum setter.
            /// </summary>
            private int _ctype;     //动画显示形式--0：逐帧显示；1：翻页显示--百叶窗第四种类型参数
            private int _callnum;  //动画中图片的个数
            private int _width;     //动画中图片的每帧的宽
            private int _height;    //动画中图片的每帧的高
            private bool _iszoom;    //是否等比例缩放
            private int _roteangle; //旋转角度--以中心线旋转 （ 0 顺时针 90 逆时针 180 ）
            private Point _startpoint;  //图片或动画、照片左上角的起始坐标
            private List<int> _speed;  //每幅图片的滞留时间，单元是0.5S
            private List<Bitmap> _data;      //每幅图片的数据
            private String _filename;      //文件路径
            private int _layout;
            #region 取值操作
            public int Type
            {
                get { return _ctype; }
                set { _ctype = value; }
            }
            public List<int> Speed
            {
                get { return _speed; }
                set { _speed = value; }
            }
            public int Allnum
            {
                get { return _callnum; }
                set
                {
                    // Assigning a count replaces both lists with new empty ones whose capacity is
                    // that count, dropping any frames already added. The capacity does not create
                    // entries.
                    _callnum = value; _speed = new List<int>(_callnum); _data = new List<Bitmap>(_callnum);
                }
            }
            public int Width
            {
                get { return _width; }
                set { _width = value; }
            }
            public int Height
            {
                get { return _height; }
                set { _height = value; }
            }
            public bool IsZoom
            {
                get { return _iszoom; }
                set { _iszoom = value; }
            }
            /// <summary>
            /// Set to 10 both here and in the constructor.
            /// </summary>
            private int _palyspeed = 10;	//动画播放速度
            public int PlaySpeed
            {
                get { return _palyspeed; }
                set { _palyspeed = value; }
            }
            public int RotateAngle
            {
                get { return _roteangle; }
                set { _roteangle = value; }
            }
            public Point StartPoint
            {
                get { return _startpoint; }
                set { _startpoint = value; }
            }
            public List<Bitmap> Data
            {
                get { return _data; }
                set { _data = value; }
            }
            public String FileName
            {
                get { return _filename; }
                set { _filename = value; }
            }
            public int ImageLayout
            {
                get { return this._layout; }
                set { this._layout = value; }
            }
            #endregion

            public Animation()
            {
                _ctype = 0;				//动画显示形式--0：逐帧显示；1：翻页显示
                _callnum = 0;			//动画中图片的个数
                _width = 0;				//动画中图片的宽
                _height = 0;				//动画中图片的高
                _iszoom = false;			//是否等比例缩放
                _palyspeed = 10;			//动画播放速度
                _roteangle = 0;			//旋转角度--以中心线旋转
                _startpoint = new Point(0, 0);
                _speed = null;				//每幅图片的滞留时间，单元是0.5S
                _data = null;				//每幅图片的数据
                _filename = null;		//文件路径
                _layout = 0;					//排版方式0-中间 1-拉伸 4-平铺
            }
        }
        #endregion

        //特技效果--canvas和additional合在同一个变量里面，组合特技优先级要低于一般特技
        [Serializable]
        public enum ADDITIONEFF
        {
            /// <summary>
            /// Values use only bits 12 and 13 (0x0000, 0x1000, 0x2000, 0x3000), leaving the other
            /// bits of a 16-bit word free.
            /// </summary>
            CONVR = 0,       //canvas mode 000H,
            OVERLAY = 4096,  //overlay 1000H
            TRANSPARENT = 8192,  //transparent	2000H
            HOLLOW = 12288,      //Hollow 3000H
        }

        //元素类型代码，与 EntityType 的取值一致
        public enum ENTITYTYPE
        {
            /// <summary>
            /// EntityType creates payloads for 1 to 9 and 12. TEMPER and HUMIDITY (10, 11) get none
            /// and leave Data unchanged.
            /// </summary>
            SINGLETEXT = 1,
            MULTITEXT = 2,
            TABLETEXT = 3,
            IMAGE = 4,
            TEXTEFF = 5,
            PICTEFF = 6,
            DIGITAL = 7,
            CLOCK = 8,
            TIMER = 9,
            TEMPER = 10,
            HUMIDITY = 11,
            AVIANIMA = 12,
        }

        public enum EntityStyle
        {
            /// <summary>
            /// Shares codes with ENTITYTYPE where both exist: 4 Picture, 5 Animation, 7 Diaitall, 8
            /// Clock, 9 Timer and 12, which EntityType maps to an Animation payload.
            /// </summary>
            SinText = 1,
            ModText = 2,
            Picture = 4,
            Animation = 5,
            Flash = 6,
            Diaitall = 7,
            Clock = 8,
            Timer = 9,
            Video = 12,
        }
    }
}
