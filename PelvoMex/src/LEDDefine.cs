using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Xml.Schema;

namespace PelvoMex
{
    /// <summary>
    /// object clipboard
    /// </summary>
    [Serializable]
    public class LEDClipboard : IDisposable
    {
        #region Public member
        public int LEDWidth;
        public int LEDHeight;
        public int LEDType;
        public Object LEDData;
        #endregion

        #region Constructors
        public LEDClipboard()
        {
            LEDWidth = 0;
            LEDHeight = 0;
            LEDType = 0;
            LEDData = null;
        }
        #endregion

        // Flag: Has Dispose already been called? 
        private bool IsDisposed = false;

        /// <summary>
        /// Release the clipboard data
        /// </summary>
        /// <param name="pdisposing"></param>
        protected void Dispose(bool pdisposing)
        {
            // Clears the data at most once, yet IsDisposed is set on every call, so repeated
            // Dispose calls do nothing further.
            if (!IsDisposed)
            {
                // A forced collection runs only on the explicit Dispose path; the finalizer path
                // passes false and skips it.
                if (pdisposing)
                {
                    GC.Collect();
                }
                LEDData = null;
            }
            IsDisposed = true;
        }

        //IDisposable
        /// <summary>
        /// Release the object resource memory space
        /// </summary>
        public void Dispose()
        {
            // Passing true marks this as a caller-driven release rather than one made from the
            // finalizer.
            Dispose(true);

            // Removes the object from the list awaiting the Finalize call
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///  Runs only if Dispose was not called.
        /// </summary>
        ~LEDClipboard()
        {
            Dispose(false);
        }

    }

    public class XmlOperation
    {
        /// <summary>
        /// Serialized XML file
        /// </summary>
        /// <param name="pfile">File name</param>
        /// <param name="pobj">Serialize object</param>
        public static void XmlWriteList(string pfile, Object pobj)
        {
            try
            {
                //Start serialization
                Type type = pobj.GetType();
                // The serializer is built from the runtime type of pobj, so a null object fails
                // here and surfaces as the rethrown exception.
                XmlSerializer serializer = new XmlSerializer(type);

                //Write the serialized XML file
                using (Stream writer = new FileStream(pfile, FileMode.Create,
                    FileAccess.Write, FileShare.None))
                {
                    // FileMode.Create truncates any existing file, so a failed Serialize can leave
                    // a partly written file behind; the file is closed either way.
                    serializer.Serialize(writer, pobj);
                }
            }
            catch (System.Exception ex)
            {
                // Rethrowing as a plain Exception keeps only the message; the original type and
                // stack trace are lost.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// De-sequence XML file
        /// </summary>
        /// <param name="pfile">XML file</param>
        /// <param name="ptype">De-sequence object type</param>
        public static Object XmlReadList(string pfile, Type ptype)
        {
            // Stays null when the file does not exist, so callers get null rather than an
            // exception for a missing file.
            Object results = null;
            try
            {
                //Open the deserialized XML file
                if (File.Exists(pfile))
                {
                    //Start deserialization
                    XmlSerializer serializer = new XmlSerializer(ptype);
                    // FileShare.None holds the file exclusively while reading, so a concurrent
                    // open of the same file fails.
                    using (Stream reader = new FileStream(pfile, FileMode.Open,
                        FileAccess.Read, FileShare.None))
                    {
                        // The result must be cast by the caller to ptype; a root element that does
                        // not match ptype throws, and the file is closed either way.
                        results = serializer.Deserialize(reader);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return results;
        }
    }

    /// <summary>
    /// Operation Card file class
    /// </summary>
    public class OperationCardFile
    {
        /// <summary>
        /// Initialize the card configuration file
        /// </summary>
        /// <param name="pfilename">File name</param>
        /// <returns></returns>
        public bool InitCardFile(string pfilename)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The declaration is created but never appended, so the saved file carries whatever
            // declaration XmlDocument.Save writes by default.
            xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
            XmlNode xmlElem = xmlDoc.CreateElement("CardList");
            XmlNode node = xmlDoc.CreateElement("Card");
            XmlAttribute xa = xmlDoc.CreateAttribute("index");
            // The single starting card is numbered from zero.
            xa.Value = "0";
            node.Attributes.Append(xa);
            xmlElem.AppendChild(node);
            xmlDoc.AppendChild(xmlElem);
            xmlDoc.Save(pfilename);
            // Returns true once the file is written; a failed Save throws instead.
            return true;
        }
    }

    /// <summary>
    /// Three groups (obj, back, rim) share the same layout: an offset followed by seven effect and
    /// timing fields.
    /// </summary>
    public struct ProgramDataStruct
    {
        public ushort s_framecon;
        /// <summary>
        /// Display left edge
        /// </summary>
        public ushort s_rectleft;
        /// <summary>
        /// Display top edge
        /// </summary>
        public ushort s_recttop;
        /// <summary>
        /// Display right edge
        /// </summary>
        public ushort s_rectright;
        /// <summary>
        /// Display the bottom edge
        /// </summary>
        public ushort s_rectbottom;
        public uint s_objoff;
        public ushort s_objruneff;
        public ushort s_objeffnum;
        public ushort s_objtmpnum;
        public ushort s_objrunsp;
        public ushort s_objrandsp;
        public ushort s_objstop;
        public ushort s_objrunt;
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
}
