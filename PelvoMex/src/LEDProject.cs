/*
 * Keeps a project as a list of screens, each pairing a BaseScreen configuration with its list of
 * programs, and stores the whole graph in a file. LEDProject and the nested ScreenData follow
 * BaseProgram's pattern: a list plus a counter changed together, and new items numbered with the
 * smallest free index from 1 to MaxNum. The int overloads look items up by list position; the
 * string overloads and QueryList look them up by assigned index. SaveFile serializes with
 * BinaryFormatter, and OpenFile reads the file back through ProjectBinder and copies the result
 * into this instance.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PelvoMex
{
    /// <summary>
    /// 作用：LED界面工程的数据结构及与硬件通讯的数据信息
    /// 说明：工程文件，包含一到多个屏体数据
    /// </summary>
    [Serializable]
    public class LEDProject
    {
        /// <summary>
        /// The same cap of 64 also limits programs per screen in ScreenData and entities per
        /// program in BaseProgram.AddData, and bounds every free-index scan.
        /// </summary>
        internal const int MaxNum = 64;         //最大的屏体个数
        internal readonly int MinNum = 1;

        internal int _Index;
        /// <summary>
        /// Kept in step with _scrlist by AddScreen and both DelScreen overloads. ScrNum exposes it,
        /// and the bounds checks and loops stop at it.
        /// </summary>
        internal UInt16 _scrnum;                          //屏体的个数
        internal Version _version;                          //工程文件的版本信息
        internal List<ScreenData> _scrlist;             //屏体节目的链表

        /// <summary>
        /// 工程文件的索引
        /// </summary>
        public int Index
        {
            get
            {
                return _Index;
            }
        }
        /// <summary>
        /// 屏体的个数
        /// </summary>
        public UInt16 ScrNum
        {
            get
            {
                return _scrnum;
            }
        }
        /// <summary>
        /// 工程的版本号
        /// </summary>
        public Version Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }
        /// <summary>
        /// 屏体数据的链表
        /// </summary>
        public List<ScreenData> Scrlist
        {
            get
            {
                return _scrlist;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LEDProject()
        {
            _Index = 0;
            // new Version() is 0.0, and _scrnum stays at its default of 0.
            _version = new System.Version();
            _scrlist = new List<ScreenData>();
        }

        /// <summary>
        /// 获取屏体的当前序列号
        /// </summary>
        /// <returns>屏体的序号</returns>
        protected int GetScrIndex()
        {
            // Same scan as BaseProgram.GetElemIndex: it returns the first j from 1 to 64 that no
            // screen holds. For example, screens 1 and 3 give 2. The result is 0 only when all 64
            // are taken.
            int fei = 0;
            bool hasnum = false;

            for (int i = MaxNum, j = 1; j <= i; j++)
            {
                hasnum = false;
                for (int z = 0; z < _scrnum; z++)
                {
                    if (_scrlist[z].Index == j)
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

        #region 工程中屏体的增减操作
        /// <summary>
        /// 获取屏体数据
        /// </summary>
        /// <param name="pindex">当前屏体的索引</param>
        /// <returns></returns>
        public ScreenData GetScreen(string pindex)
        {
            ScreenData fscr = null;
            try
            {
                // Text that is not an integer is rejected with a fixed message rather than an
                // ErrorCode value. A valid number that matches no screen's Index returns null.
                Convert.ToInt32(pindex);
            }
            catch
            {
                throw new Exception("error 10010");
            }
            for (int z = 0; z < _scrnum; z++)
            {
                if (_scrlist[z].Index == Convert.ToInt32(pindex))
                {
                    fscr = _scrlist[z];
                    break;
                }
            }
            return fscr;
        }
        /// <summary>
        /// 获取屏体数据
        /// </summary>
        /// <param name="pindex">当前屏体的索引</param>
        /// <returns></returns>
        public ScreenData GetScreen(int pindex)
        {
            // pindex is a list position from 0 to _scrnum - 1, not a screen's assigned index.
            if (pindex < 0)
            {
                throw new Exception(ErrorCode.LEDProject.ToString());
            }
            if (pindex >= _scrnum)
            {
                throw new Exception(ErrorCode.LEDProject.ToString());
            }
            return _scrlist[pindex];
        }
        /// <summary>
        /// 增加虚拟屏体
        /// </summary>
        /// <param name="pscr">向工程中增加一块屏体</param>
        public void AddScreen(ScreenData pscr)
        {
            try
            {
                // With 64 screens, 65 > 64 throws and the catch replaces it with the same
                // ErrorCode.LEDProject message. Assigning _Index before Add keeps the new screen
                // out of the scan and replaces any index it already had.
                if (_scrnum + 1 > MaxNum)
                {
                    throw new Exception(ErrorCode.LEDProject.ToString());
                }
                pscr._Index = GetScrIndex();
                _scrlist.Add(pscr);
                _scrnum++;
            }
            catch
            {
                throw new Exception(ErrorCode.LEDProject.ToString());
            }
        }
        /// <summary>
        /// 删除虚拟屏体
        /// </summary>
        /// <param name="pindex">要删除的屏体索引</param>
        public bool DelScreen(int pindex)
        {
            try
            {
                // Matches the assigned _Index and removes only the first match. It returns true
                // whether or not a screen was found.
                int n = _scrlist.Count;
                for (int i = 0; i < n; i++)
                {
                    if (_scrlist[i]._Index == pindex)
                    {
                        _scrlist.RemoveAt(i);
                        _scrnum--;

                        break;
                    }
                }
                return true;
            }
            catch
            {
                throw new Exception(ErrorCode.LEDProject.ToString());
            }
        }
        /// <summary>
        /// 删除虚拟屏体
        /// </summary>
        /// <param name="pscr">要删除的屏体</param>
        public void DelScreen(ScreenData pscr)
        {
            try
            {
                // Removal is by object equality.
                _scrlist.Remove(pscr);
                _scrnum--;
            }
            catch
            {
                throw new Exception(ErrorCode.LEDProject.ToString());
            }
        }
        /// <summary>
        /// 根据索引查询出满足条件的对象
        /// </summary>
        /// <param name="pindex">当前对象的索引</param>
        /// <returns>当前的屏体数据</returns>
        public ScreenData QueryList(int pindex)
        {
            ScreenData fscreen = null;
            try
            {
                // Same _Index match as DelScreen(int), but bounded by the list's own Count.
                // Returns null when no screen has that index.
                int n = _scrlist.Count;
                for (int i = 0; i < n; i++)
                {
                    if (_scrlist[i]._Index == pindex)
                    {
                        fscreen = _scrlist[i];
                        break;
                    }
                }
            }
            catch
            {
                throw new Exception(ErrorCode.LEDProject.ToString());
            }
            return fscreen;
        }

        /// <summary>
        /// 作用：获取当前对象在List中的索引
        /// </summary>
        /// <param name="pscr">获取的对象的索引</param>
        /// <returns>当前对象在List中的索引</returns>
        public int GetIndexOf(ScreenData pscr)
        {
            // Gives the list position by object equality, or -1 if absent; that position is what
            // GetScreen(int) accepts.
            return _scrlist.IndexOf(pscr);
        }
        #endregion
        #region 文件操作
        /// <summary>
        /// 保存工程（_scrlist）对象到pfile文件
        /// </summary>
        /// <param name="pfile">文件名</param>
        /// <reutrn>true 函数执行成功，false 函数执行失败</reutrn>
        public bool SaveFile(string pfile)
        {
            try
            {
                //如果原来的文件已经存在，删除它
                if (File.Exists(pfile)) File.Delete(pfile);
                //创建新文件
                System.Runtime.Serialization.IFormatter fformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Serializes this project with everything it references, so every reachable type
                // must be marked [Serializable], as the project, screen and program classes here
                // are. Any I/O or serialization failure becomes ErrorCode.LEDProject.
                using (System.IO.Stream foper = new System.IO.FileStream(pfile, FileMode.Create, FileAccess.Write))
                {
                    fformatter.Serialize(foper, this);
                }
                // Failure never yields false; it throws instead.
                return true;
            }
            catch
            {
                throw new Exception(ErrorCode.LEDProject.ToString());
            }
        }
        /// <summary>
        /// 打开工程文件，方法是把文件中的内容赋值给对象
        /// </summary>
        /// <param name="pfile">文件名称</param>
        /// <reutrn>生成的对象实例</reutrn>
        public LEDProject OpenFile(string pfile)
        {
            try
            {
                // A missing file is not an error: the current instance is returned untouched.
                if (!File.Exists(pfile)) return this;


                System.Runtime.Serialization.IFormatter fformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // Setting the binder before Deserialize makes every type named in the file pass
                // through ProjectBinder first.
                fformatter.Binder = new ProjectBinder();
                LEDProject fLE;
                using (Stream foper = new FileStream(pfile, FileMode.Open, FileAccess.ReadWrite))
                {
                    fLE = (LEDProject)fformatter.Deserialize(foper);
                }
                //               -----简易的克隆------
                _Index = fLE._Index;
                // Copies the loaded fields into this instance, so holders of this object see the
                // file's contents. The returned object and this one then share the same screen
                // list.
                _version = fLE._version;
                _scrnum = fLE._scrnum;
                _scrlist = fLE._scrlist;
                return fLE;
            }
            catch
            {
                // A rejected type, a corrupt file and an unreadable stream all end here with the
                // same message.
                throw new Exception(ErrorCode.LEDProject.ToString());
            }
        }
        /// <summary>
        /// Lets a project file name only the project's own types, the drawing types, and lists and
        /// arrays of them, so that reading a file builds no other type.
        /// </summary>
        private sealed class ProjectBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Resolves the name as typeName plus assemblyName, the assembly-qualified form
                // that Type.GetType accepts. A name that cannot be resolved is treated like a
                // refused type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Allowed(type))
                {
                    // Throwing here makes Deserialize fail, which OpenFile reports as
                    // ErrorCode.LEDProject.
                    throw new System.Runtime.Serialization.SerializationException(typeName);
                }
                return type;
            }

            private static bool Allowed(Type type)
            {
                // Arrays and List<T> are judged by their element type, recursively. For example,
                // List<ScreenData>[] reduces to ScreenData, which is accepted because it is
                // declared in this assembly. Any other generic type, such as a dictionary, is
                // refused.
                if (type.IsArray)
                {
                    return Allowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    return type.GetGenericTypeDefinition() == typeof(List<>) && Allowed(type.GetGenericArguments()[0]);
                }
                // A non-generic, non-array type passes if it is declared in this assembly, is
                // primitive, is string or Version, or lies in the System.Drawing namespace of the
                // assembly that defines Bitmap.
                return type.Assembly == typeof(LEDProject).Assembly || type.IsPrimitive || type == typeof(string) || type == typeof(Version)
                    || (type.Assembly == typeof(System.Drawing.Bitmap).Assembly && type.Namespace == "System.Drawing");
            }
        }
        #endregion

        [Serializable]
        public class ScreenData
        {
            internal int _Index;                        //屏体索引，主要用于免遍历判断屏体是否存在
            internal BaseScreen _scr;                      //当前屏体的基本数据，通信参数，屏体尺寸，当前屏体上的节目数
            /// <summary>
            /// Count of _prolist, copied into _scr._pronum on every add, remove and clear.
            /// </summary>
            internal UInt16 _pronum;
            internal List<BaseProgram> _prolist;            //屏体中节目的链表

            /// <summary>
            /// 屏体的索引
            /// </summary>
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
            /// <summary>
            /// 返回设置的环体数据
            /// </summary>
            /// <returns></returns>
            public BaseScreen Scr
            {
                get
                {
                    return _scr;
                }
                set
                {
                    _scr = value;
                }
            }
            /// <summary>
            ///	屏体中节目的个数
            /// </summary>
            public UInt16 Pronum
            {
                get
                {
                    return _pronum;
                }
            }
            /// <summary>
            /// 一块屏体上，所有形状的队列数据
            /// </summary>
            public List<BaseProgram> ProList
            {
                get
                {
                    return _prolist;
                }
            }
            /// <summary>
            /// 构造函数
            /// </summary>
            public ScreenData()
            {
                _Index = 0;
                // _scr starts null. AddProg and both RemoveProg overloads write through it, so Scr
                // must be assigned before programs are added or removed; ClearProg alone checks
                // for null.
                _scr = null;
                _pronum = 0;
                _prolist = new List<BaseProgram>();
            }
            /// <summary>
            /// 获取屏体的当前序列号
            /// </summary>
            /// <returns>屏体的序号</returns>
            protected int GetProgIndex()
            {
                int fei = 0;
                bool hasnum = false;

                // Same free-index scan from 1 to MaxNum against the programs' Index, using the
                // enclosing class's constant.
                for (int i = MaxNum, j = 1; j <= i; j++)
                {
                    hasnum = false;
                    for (int z = 0; z < _pronum; z++)
                    {
                        if (_prolist[z].Index == j)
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

            #region 工程中屏体的增删改操作
            /// <summary>
            /// 清空当前屏体数据
            /// </summary>
            public virtual void ClearProg()
            {
                _prolist.Clear();
                _pronum = 0;
                if (_scr != null) _scr._pronum = _pronum;
            }
            /// <summary>
            /// 增加节目
            /// </summary>
            /// <param name="pprog">添加的节目数据</param>
            public virtual void AddProg(BaseProgram pprog)
            {
                // The cap is checked outside the try, so a 65th program throws
                // ErrorCode.ScreenData before anything changes.
                if (_pronum + 1 > MaxNum)
                {
                    throw new Exception(ErrorCode.ScreenData.ToString());
                }
                try
                {
                    pprog.Index = GetProgIndex();
                    _prolist.Add(pprog);
                    _pronum++;
                    _scr._pronum = _pronum;
                }
                catch
                {
                    throw new Exception(ErrorCode.ScreenData.ToString());
                }
            }
            /// <summary>
            /// 移除已经存在的节目
            /// </summary>
            /// <param name="pprog">要移除的节目</param>
            public virtual void RemoveProg(BaseProgram pprog)
            {
                _prolist.Remove(pprog);
                _pronum--;
                _scr._pronum = _pronum;
            }
            /// <summary>
            /// 移除已经存在的节目
            /// </summary>
            /// <param name="pindex">要移除的节目索引</param>
            public virtual void RemoveProg(int pindex)
            {
                // pindex is a list position; an out-of-range value throws from RemoveAt before the
                // counter changes.
                _prolist.RemoveAt(pindex);
                _pronum--;
                _scr._pronum = _pronum;
            }
            /// <summary>
            /// 查询该导引屏体上指定节目的全部数据
            /// </summary>
            /// <param name="pindex">节目索引</param>
            /// <returns>节目对象</returns>
            public virtual BaseProgram GetProg(int pindex)
            {
                // Position-based like GetScreen(int), with bounds taken from _pronum.
                if (pindex < 0)
                {
                    throw new Exception(ErrorCode.ScreenData.ToString());
                }
                if (pindex >= _pronum)
                {
                    throw new Exception(ErrorCode.ScreenData.ToString());
                }
                return _prolist[pindex];
            }
            public virtual BaseProgram GetProg(string pindex)
            {
                BaseProgram fprog = null;
                try
                {
                    // Non-numeric text throws ErrorCode.ScreenData; a number that matches no
                    // program's Index returns null.
                    Convert.ToInt32(pindex);
                }
                catch
                {
                    throw new Exception(ErrorCode.ScreenData.ToString());
                }
                for (int z = 0; z < _pronum; z++)
                {
                    if (_prolist[z].Index == Convert.ToInt32(pindex))
                    {
                        fprog = _prolist[z];
                        break;
                    }
                }
                return fprog;
            }
            /// <summary>
            /// 返回当前的对象在List列表的中的索引
            /// </summary>
            /// <param name="ppro">要获取的当前对象</param>
            /// <returns>索引值</returns>
            public virtual int GetIndexOf(BaseProgram ppro)
            {
                return _prolist.IndexOf(ppro);
            }


            #endregion

            /// <summary>
            /// 重新组合节目中数据
            /// </summary>
            public void CombinationProgram()
            {
                // Runs CombinationProgram on each program in list order, which passes it on to
                // every entity of that program.
                for (int zpro = 0; zpro < _pronum; zpro++)
                {
                    _prolist[zpro].CombinationProgram();
                }
            }
        }
    }


}
