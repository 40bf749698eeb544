/*
 * Holds one program's playback settings and its ordered list of display entities, and manages that
 * list. Each added entity gets the smallest free index from 1 to LEDProject.MaxNum. A separate
 * counter, _DataNum, is changed together with the list, and ElemNum, the bounds checks and the
 * loops read that counter rather than the list's Count. Entities are found either by list
 * position, through GetElem(int), or by their assigned index, through GetElem(string) and
 * RemoveData(int). Failures surface as a new Exception carrying ErrorCode.BaseProgram, and the
 * original exception is dropped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PelvoMex
{
    /// <summary>
    /// 节目的基类
    /// 节目菜单中的参数，共用一个类时的全部变量
    /// </summary>
    [Serializable]
    public class BaseProgram
    {
        #region 字段
        private int _Index;                             //索引值
        private string _Name;                           //节目名称
        private string _Desc;                           //节目备注
        private bool _IsUseLong;                        //是否节目长度不等播放长度
        private bool _IsUseDate;                        //使用节目定时允许
        private bool _IsUseTime;                        //使用节目定时时间
        private bool _IsUseWeek;                        //使用节目定时星期
        private System.DateTime _TurnOn;                //定时开机时间
        private System.DateTime _TurnOff;               //定时关机时间
        private UInt16 _WeekOn;                         //定时星期设置
        private UInt16 _PlayLong;                       //当前节目的播放时间最长，默认20秒
        private Byte _PlayNum;                          //播放的遍数，默认为1
        private Byte _RecordNum;                        //记录多少形状或者图片数，默认为0
        /// <summary>
        /// Counter of entries in _Data. AddData, both RemoveData overloads and ClearData change it
        /// alongside the list, and the loops and bounds checks in this class stop at it instead of
        /// at _Data.Count.
        /// </summary>
        private UInt16 _DataNum;                        //包括的形状或者图片数量，默认为0
        /// <summary>
        /// Only the constructor assigns it, so Data always hands out this same list. Items added to
        /// it directly skip both the counter and the index assignment.
        /// </summary>
        private List<BaseEntity> _Data;                 //保存节目的图形数据信息
        #endregion

        #region 属性
        /// <summary>
        /// 节目索引
        /// </summary>
        public virtual int Index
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
        /// <summary>
        /// 节目名称
        /// </summary>
        public virtual string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        /// <summary>
        /// 节目介绍
        /// </summary>
        public virtual string Desc
        {
            get
            {
                return _Desc;
            }
            set
            {
                _Desc = value;
            }
        }
        /// <summary>
        /// 节目是否使用长度
        /// </summary>
        public bool IsUseLong
        {
            get
            {
                return _IsUseLong;
            }
            set
            {
                _IsUseLong = value;
            }
        }
        /// <summary>
        /// 节目是否使用定时日期
        /// </summary>
        public bool IsUseDate
        {
            get
            {
                return _IsUseDate;
            }
            set
            {
                _IsUseDate = value;
            }
        }
        /// <summary>
        /// 节目是否使用时间
        /// </summary>
        public bool IsUseTime
        {
            get
            {
                return _IsUseTime;
            }
            set
            {
                _IsUseTime = value;
            }
        }
        /// <summary>
        /// 节目是否使用星期
        /// </summary>
        public bool IsUseWeek
        {
            get
            {
                return _IsUseWeek;
            }
            set
            {
                _IsUseWeek = value;
            }
        }
        /// <summary>
        /// 定时开机时间
        /// </summary>
        public virtual System.DateTime TurnOn
        {
            get
            {
                return _TurnOn;
            }
            set
            {
                _TurnOn = value;
            }
        }
        /// <summary>
        /// 定时关机时间
        /// </summary>
        public virtual System.DateTime TurnOff
        {
            get
            {
                return _TurnOff;
            }
            set
            {
                _TurnOff = value;
            }
        }
        /// <summary>
        /// 屏体开机的时间
        /// </summary>
        public virtual UInt16 WeekOn
        {
            get
            {
                return _WeekOn;
            }
            set
            {
                _WeekOn = value;
            }
        }
        /// <summary>
        /// 设置节目的长度
        /// 此属性要与属性IsUseLong一起设置
        /// </summary>
        public virtual UInt16 PlayLong
        {
            get
            {
                return _PlayLong;
            }
            set
            {
                _PlayLong = value;
            }
        }
        /// <summary>
        /// 设置播放遍数
        /// </summary>
        public virtual Byte PlayNum
        {
            get
            {
                return _PlayNum;
            }
            set
            {
                _PlayNum = value;
            }
        }
        /// <summary>
        /// 当前节目中保存的实体个数
        /// </summary>
        public virtual int ElemNum
        {
            // Reports the maintained counter, not Data.Count.
            get
            {
                return _DataNum;
            }
        }
        /// <summary>
        /// 保存节目的链表数据
        /// </summary>
        public List<BaseEntity> Data
        {
            get
            {
                return _Data;
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public BaseProgram()
        {
            _Index = 0;                     //节目索引
            _IsUseLong = false;             //是否设置节目限制长度
            _IsUseDate = false;             //是否使用节目定时允许
            _IsUseTime = false;             //是否使用节目定时时间
            _IsUseWeek = false;             //是否使用节目星期设置
            // Both times start at the moment of construction, so a new program's on and off times
            // are equal until they are set.
            _TurnOn = System.DateTime.Now;  //定时开机时间
            _TurnOff = System.DateTime.Now; //定时关机时间
            // All 16 bits start set.
            _WeekOn = 0xffff;               //定时开机时间,16个bit，0-12表示1月－12月，13－14表示年
            _PlayLong = 20;                 //播放时间
            _PlayNum = 1;                   //播放遍数
            _RecordNum = 0;                 //记录多少形状
            _DataNum = 0;                   //形状数量
            _Data = new System.Collections.Generic.List<BaseEntity>();
        }
        #endregion

        #region 函数
        /// <summary>
        /// 获取当前节目中已有形状的序号
        /// </summary>
        /// <returns>当前节目中已有形状的序号</returns>
        protected int GetElemIndex()
        {
            // Tries candidate indexes 1 to MaxNum (64) in order and returns the first one that no
            // entity among the first _DataNum holds. For example, entities with indexes 1, 2 and 4
            // give 3, and an empty list gives 1. If all 64 are taken it returns 0, which AddData
            // avoids by refusing a 65th entity beforehand.
            int fei = 0;
            bool hasnum = false;

            for (int i = LEDProject.MaxNum, j = 1; j <= i; j++)
            {
                hasnum = false;
                for (int z = 0; z < _DataNum; z++)
                {
                    if (_Data[z].Index == j)
                    {
                        hasnum = true;
                        break;
                    }
                }
                if (!hasnum)
                {
                    fei = j;
                    break;
                }
            }
            return fei;
        }

        #region 编辑
        /// <summary>
        /// 增加实体
        /// </summary>
        /// <param name="pen">要增加的对象</param>
        /// <returns>成功true</returns>
        public bool AddData(BaseEntity pen)
        {
            try
            {
                // Capacity check: with 64 entities already present, 64 + 1 > 64 throws. The catch
                // below replaces that exception with one carrying the same message.
                if (_DataNum + 1 > LEDProject.MaxNum)
                {
                    throw new Exception(ErrorCode.BaseProgram.ToString());
                }
                // The index is chosen before the entity joins the list, so the scan does not count
                // the newcomer. Any index already set on pen is overwritten.
                pen.Index = GetElemIndex();
                _Data.Add(pen);
                _DataNum++;
                return true;
            }
            catch
            {
                // Every failure ends here, including a null pen, which fails when its Index is
                // assigned. It is rethrown without the original exception attached.
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
        }
        /// <summary>
        /// 移除在链表存在的实体
        /// </summary>
        /// <param name="pen">要移除的实体</param>
        public bool RemoveData(BaseEntity pen)
        {
            try
            {
                // Removal is by object equality, not by the entity's assigned index.
                _Data.Remove(pen);
                _DataNum--;
                return true;
            }
            catch
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
        }
        /// <summary>
        /// 移除在链表存在的实体
        /// </summary>
        /// <param name="pindex">要移除的实体索引</param>
        public bool RemoveData(int pindex)
        {
            if (pindex < 0)
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
            try
            {
                // pindex is the entity's assigned index, compared with _Index, not a list
                // position. Only the first match is removed. An unmatched index leaves the list
                // and counter unchanged and still returns true.
                int n = _Data.Count;
                for (int i = 0; i < n; i++)
                {
                    if (_Data[i]._Index == pindex)
                    {
                        _Data.RemoveAt(i);
                        _DataNum--;
                        break;
                    }
                }
                return true;
            }
            catch
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
        }
        /// <summary>
        /// 清除节目中的全部实体
        /// </summary>
        public void ClearData()
        {
            if (_Data != null)
            {
                // List and counter are reset together, so ElemNum reads 0 afterward.
                _Data.Clear();
                _DataNum = 0;
            }
        }
        /// <summary>
        /// 获取节目中的实体
        /// </summary>
        /// <param name="pindex">实体的索引</param>
        /// <returns></returns>
        public virtual BaseEntity GetElem(int pindex)
        {
            // pindex is a list position from 0 to _DataNum - 1, not an assigned index; for
            // example, with 3 entities, 3 is rejected.
            if (pindex < 0)
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
            if (pindex >= _DataNum)
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
            return _Data[pindex];
        }
        /// <summary>
        /// 获取节目中的实体
        /// </summary>
        /// <param name="pindex">实体的索引</param>
        /// <returns></returns>
        public virtual BaseEntity GetElem(string pindex)
        {
            BaseEntity fentity = null;
            try
            {
                // Parsing once up front turns non-numeric text into ErrorCode.BaseProgram; the
                // value is parsed again inside the loop. The method returns null when no entity
                // carries that index.
                Convert.ToInt32(pindex);
            }
            catch
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }

            for (int z = 0; z < _DataNum; z++)
            {
                if (_Data[z].Index == Convert.ToInt32(pindex))
                {
                    fentity = _Data[z];
                    break;
                }
            }
            return fentity;
        }
        /// <summary>
        /// 返回当前的对象在List列表的中的索引
        /// </summary>
        /// <param name="pden">要获取的当前对象</param>
        /// <returns>索引值</returns>
        public virtual int GetIndexOf(BaseEntity pden)
        {
            // Gives the list position by object equality, or -1 when absent. This is the kind of
            // number GetElem(int) accepts.
            return _Data.IndexOf(pden);
        }
        /// <summary>
        /// 渲染画布图片
        /// </summary>
        /// <param name="pnum">帧数</param>
        /// <param name="pwid">显示单元板的宽度</param>
        /// <param name="phei">显示单元板的高度</param>
        /// <returns></returns>
        public virtual Bitmap GetFrame(int pnum, int pwid, int phei)
        {
            // The base version only checks that the frame number is non-negative and the board
            // size positive, then returns null.
            if (pnum < 0)
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
            if (pwid <= 0)
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
            if (phei <= 0)
            {
                throw new Exception(ErrorCode.BaseProgram.ToString());
            }
            return null;
        }
        #endregion

        /// <summary>
        /// 重新组合节目中数据
        /// </summary>
        public void CombinationProgram()
        {
            // Passes CombinationProgram down to each entity in list order.
            // ScreenData.CombinationProgram calls this for every program on a screen.
            for (int zent = 0; zent < _DataNum; zent++)
            {
                _Data[zent].CombinationProgram();
            }
        }
        #endregion

        //节目中元素的类型代码（Play、Ctrl、Dtim 不生成画面）
        public enum SubUnit
        {
            /// <summary>
            /// Codes are set explicitly and leave gaps (3, 5, 6 and 10 to 12 are unused), so
            /// compare them by value rather than treating them as consecutive positions.
            /// </summary>
            Stext = 1,
            Dtext = 2,
            Pict = 4,
            Data = 7,
            Time = 8,
            Tmer = 9,
            Play = 13,
            Ctrl = 14,
            Dtim = 15,
        }
    }


}
