/*
 * Holds a name and a value as two strings, set through the properties or one of three
 * constructors. None of them checks its input.
 */
namespace LEDShowCX.UserClass
{
    /// <summary>
    /// 背景效果结构体
    /// </summary>
    public class BackEffStruct
    {
        #region 字段
        /// <summary>
        /// 名字
        /// </summary>
        private string _name;
        /// <summary>
        /// 值
        /// </summary>
        private string _value;
        #endregion
        #region 属性
        /// <summary>
        /// 名字
        /// </summary>
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            set { _value = value; }
            get { return _value; }
        }
        #endregion
        #region 构造方法
        public BackEffStruct()
        {

        }

        public BackEffStruct(string pname,string pvalue)
        {
            _name = pname;
            _value = pvalue;
        }
        /// <summary>
        /// string数组
        /// </summary>
        /// <param name="ppara"></param>
        public BackEffStruct(string[] ppara)
        {
            // The array order is value first, then name: ppara[0] becomes the value and ppara[1]
            // the name. An array shorter than two elements makes the indexing throw.
            _name = ppara[1];
            _value = ppara[0];
        }
        #endregion
    }
}
