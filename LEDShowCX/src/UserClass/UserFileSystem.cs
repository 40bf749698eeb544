/*
 * Copies file contents in chunks of at most ConstSubLength bytes (1 MiB), reading each chunk into
 * a new buffer and writing it straight out. Three overloads share the same chunking loop. The
 * first copies one file over a destination that must already exist. The second joins several
 * sources behind a header into a new file and can invert every byte. The third writes several
 * sources into an existing file from a given offset.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace LEDShowCX.UserClass
{
    /// <summary>
    /// 文件复制类
    /// </summary>
    public static class UserFileSystem
    {
        #region 设计思路
        /*
         *            1,文件读写，由于文件不是太大。可以采 分段方式， 比如4M 的数据，我们分4个段，也就是一次性就读取1M的数据
         *            读取1M的数据从硬盘到内存将很快的完成。
         */
        #endregion
        #region 字段
        /// <summary>
        /// 定义子段的大小
        /// </summary>
        private const int ConstSubLength = 1024 * 1024;
        #endregion
        #region 方法
        #region 文件拷贝  ReadWriteFile()
        /// <summary>
        /// 文件拷贝
        /// </summary>
        /// <param name="psourname">原始文件路径</param>
        /// <param name="pdestname">目的文件路径</param>
        public static void ReadWriteFile(string psourname, string pdestname)
        {
            FileStream vSourFileStream = null;       //原始文件
            FileStream vDestFileStream = null;         //目的文件
            //参数检查
            if (!System.IO.File.Exists(psourname))
            {
                throw new Exception("UserFileSystem.ReadWriteFile.psourname=null");
            }
            // Both existence checks sit outside the try, so their exceptions reach the caller as
            // thrown. The existing destination is then truncated by FileMode.Create.
            if (!System.IO.File.Exists(pdestname))
            {
                throw new Exception("UserFileSystem.ReadWriteFile.pdestname=null");
            }
            try
            {
                int vFileLength = 0;                             //原始文件长度
                int vSubCount = 0;              //存储分片总数
                byte[] vBuffer = null;          //字节容器
                //引用内存
                vSourFileStream = new FileStream(psourname, FileMode.Open);
                vDestFileStream = new FileStream(pdestname, FileMode.Create);
                vFileLength = (int)vSourFileStream.Length;
                //计算分片的总数
                vSubCount = vFileLength / ConstSubLength;
                // The chunk count is the length divided by 1 MiB, rounded up. An empty source
                // gives 0 chunks and leaves an empty destination.
                if (vFileLength % ConstSubLength != 0) vSubCount++; //有余数
                for (int i = 0; i < vSubCount; i++)
                {
                    // vFileLength now counts what remains after this chunk. While it stays
                    // positive, a full chunk is read. Once it drops to zero or below, the last
                    // chunk is ConstSubLength minus the overshoot. For 2,621,440 bytes the third
                    // chunk leaves -524,288, so it is 524,288 bytes long. An exact 2 MiB ends at
                    // 0, so the last chunk is a full 1 MiB.
                    vFileLength = vFileLength - ConstSubLength;
                    if (vFileLength > 0) //不是最后1片
                    {
                        vBuffer = new byte[ConstSubLength];
                    }
                    else                        //最后1片
                    {
                        vBuffer = new byte[ConstSubLength - Math.Abs(vFileLength)];
                    }
                    vSourFileStream.Read(vBuffer, 0, vBuffer.Length);
                    vDestFileStream.Write(vBuffer, 0, vBuffer.Length);
                }
                vSourFileStream.Close();
                vDestFileStream.Close();
                vSourFileStream = null;
                vDestFileStream = null;
            }
            catch
            {
                // Any exception from opening, reading or writing lands here. The streams still
                // open are disposed, and a new Exception with a fixed message is thrown, without
                // the original attached.
                if (vSourFileStream != null) vSourFileStream.Dispose();
                if (vDestFileStream != null) vDestFileStream.Dispose();
                throw new Exception("UserFileSystem.ReadWriteFile.Opne");
            }
        }
        /// <summary>
        /// 文件拷贝
        /// </summary>
        /// <param name="psournames">原始文件数组</param>
        /// <param name="pdestname">目的文件路径</param>
        /// <param name="fileheader">文件头</param>
        /// <param name="pbreversion">是否字节非</param>
        public static void ReadWriteFile(string[] psournames, string pdestname,byte[] fileheader,bool pbreversion)
        {
            FileStream vSourFileStream = null;       //原始文件
            FileStream vDestFileStream = null;         //目的文件
            //参数检查
            if (psournames == null)
            {
                throw new Exception("UserFileSystem.ReadWriteFile.psourname=null");
            }
            try
            {
                int vFileLength = 0;                             //原始文件长度
                int vSubCount = 0;              //存储分片总数
                int vSourCount=0;                 //原始文件数目
                byte[] vBuffer = null;          //字节容器
                //引用内存
                vSourCount = psournames.Length;
                //创建目的文件，并且写入文件头
                 vDestFileStream = new FileStream(pdestname, FileMode.Create);
                 // The destination is created or truncated and the header is written first, so
                 // source data starts at offset fileheader.Length. A null fileheader fails here
                 // and is reported through the catch.
                 vDestFileStream.Write(fileheader, 0, fileheader.Length);
                 //遍历每一个文件
                for(int j = 0; j < vSourCount;j++)
                {
                    //检查文件是否存在
                    if (!System.IO.File.Exists(psournames[j]))
                    {
                        throw new Exception("UserFileSystem.ReadWriteFile.pdestname=null");
                    }
                    vSourFileStream = new FileStream(psournames[j], FileMode.Open);
                    // Each source is chunked on its own, with vFileLength and vSubCount recomputed
                    // per file. The bytes are appended in array order.
                    vFileLength = (int)vSourFileStream.Length;
                    //计算分片的总数
                    vSubCount = vFileLength / ConstSubLength;
                    if (vFileLength % ConstSubLength != 0) vSubCount++; //有余数
                      for (int i = 0; i < vSubCount; i++)
                         {
                            vFileLength = vFileLength - ConstSubLength;
                             if (vFileLength > 0) //不是最后1片
                             {
                                  vBuffer = new byte[ConstSubLength];
                              }
                              else                        //最后1片
                              {
                                  vBuffer = new byte[ConstSubLength - Math.Abs(vFileLength)];
                              }
                              int vLength = vBuffer.Length;
                              //读取文件
                              vSourFileStream.Read(vBuffer, 0, vLength);
                              //计算反码
                              if (pbreversion)
                              {
                                  // With pbreversion set, each byte is replaced by its bitwise
                                  // complement, so 0x0F becomes 0xF0. The cast is needed because ~
                                  // on a byte yields an int. The header is never inverted.
                                  for (int b = 0; b < vLength; b++)
                                  {
                                      vBuffer[b] = (byte)~vBuffer[b];
                                  }
                              }
                              vDestFileStream.Write(vBuffer, 0, vLength);
                          }
                     // Nulling the closed source means the catch disposes only a stream that is
                     // still open.
                     vSourFileStream.Close();
                     vSourFileStream = null;
                }
                vDestFileStream.Flush();
                vDestFileStream.Close();
                vDestFileStream = null;
            }
            catch
            {
                if (vSourFileStream != null) vSourFileStream.Dispose();
                if (vDestFileStream != null) vDestFileStream.Dispose();
                throw new Exception("UserFileSystem.ReadWriteFile.Opne");
            }
        }
        /// <summary>
        /// 文件拷贝
        /// </summary>
        /// <param name="psournames"></param>
        /// <param name="pdestname"></param>
        /// <param name="pseek"></param>
        public static void ReadWriteFile(string[] psournames, string pdestname, int pseek)
        {
            FileStream vSourFileStream = null;       //原始文件
            FileStream vDestFileStream = null;         //目的文件
            //参数检查
            if (psournames == null)
            {
                throw new Exception("UserFileSystem.ReadWriteFile.psourname=null");
            }
            if (!System.IO.File.Exists(pdestname))
            {
                throw new Exception("UserFileSystem.ReadWriteFile.pdestname=null");
            }
            try
            {
                // Writing starts at byte pseek of the destination and runs straight through all
                // the sources, overwriting what is there. Bytes beyond the last one written keep
                // their old values. Example: pseek 16 with two 100-byte sources overwrites bytes
                // 16–215.
                int vFileLength = 0;                             //原始文件长度
                int vSubCount = 0;              //存储分片总数
                int vSourCount = 0;                 //原始文件数目
                byte[] vBuffer = null;          //字节容器
                //引用内存
                vSourCount = psournames.Length;
                //打开目的文件
                vDestFileStream = new FileStream(pdestname, FileMode.Open);
                //文件指向pseek
                vDestFileStream.Seek(pseek, SeekOrigin.Begin);
                //遍历每一个文件
                for (int j = 0; j < vSourCount; j++)
                {
                    //检查文件是否存在
                    if (!System.IO.File.Exists(psournames[j]))
                    {
                        // A missing source throws inside the try, so it surfaces as the generic
                        // exception, leaving earlier sources already written.
                        throw new Exception("UserFileSystem.ReadWriteFile.pdestname=null");
                    }
                    vSourFileStream = new FileStream(psournames[j], FileMode.Open);
                    vFileLength = (int)vSourFileStream.Length;
                    //计算分片的总数
                    vSubCount = vFileLength / ConstSubLength;
                    if (vFileLength % ConstSubLength != 0) vSubCount++; //有余数
                    for (int i = 0; i < vSubCount; i++)
                    {
                        // Chunks are sized as in the other overloads, but nothing is inverted and
                        // no header is added.
                        vFileLength = vFileLength - ConstSubLength;
                        if (vFileLength > 0) //不是最后1片
                        {
                            vBuffer = new byte[ConstSubLength];
                        }
                        else                        //最后1片
                        {
                            vBuffer = new byte[ConstSubLength - Math.Abs(vFileLength)];
                        }
                        //读取文件
                        vSourFileStream.Read(vBuffer, 0, vBuffer.Length);
                        vDestFileStream.Write(vBuffer, 0, vBuffer.Length);
                    }
                    vSourFileStream.Close();
                    vSourFileStream = null;
                }
                vDestFileStream.Flush();
                vDestFileStream.Close();
                vDestFileStream = null;
            }
            catch
            {
                // Failures are wrapped as in the other overloads, and the destination keeps
                // whatever was written before the failure.
                if (vSourFileStream != null) vSourFileStream.Dispose();
                if (vDestFileStream != null) vDestFileStream.Dispose();
                throw new Exception("UserFileSystem.ReadWriteFile.Opne");
            }
        }
        #endregion
        #endregion
    }
}
