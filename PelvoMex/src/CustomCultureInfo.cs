/*
 * Loads one XML file at construction and returns the text of nodes selected by XPath, for labels
 * shown in the user interface.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace PelvoMex
{
    public class CustomCultureInfo
    {
        private XmlDocument _doc;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pxmlfile">读取的XML文件名</param>
        public CustomCultureInfo(string pxmlfile)
        {
            _doc = new XmlDocument();
            // XmlDocument.Load throws when the file is missing or not well-formed, so construction
            // fails.
            _doc.Load(pxmlfile);
        }

        /// <summary>
        /// 返回设置的字符值用于用户界面的显示
        /// </summary>
        /// <param name="pname">读取的节点名称</param>
        /// <returns>节点内容</returns>
        public string GetElemName(string pname)
        {
            // pname is an XPath expression. A missing node shows a message box and returns the
            // text "Null" instead of throwing.
            System.Xml.XmlNode xnode = _doc.SelectSingleNode(pname);

            if (xnode != null)
            {
                return xnode.InnerText;
            }
            else
            {
                MessageBox.Show(pname + "Null");
                return "Null";
            }
        }
        public void Close()
        {
            // Only forces a garbage collection; the loaded document stays referenced.
            GC.Collect();
        }
    }
}
