/*
 * Opens a RIFF AVI file and indexes the frames of its first video stream, then decodes any frame
 * on request into a Bitmap. The constructor checks the header and walks every chunk once through
 * ReadChunks. That walk goes into LIST chunks, takes the video format from the first video
 * stream's strf and records each frame chunk's data offset and size. GetFrame seeks the one shared
 * FileStream to a recorded offset, so frames can be read in any order. The file stays open until
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace LEDShowCX.UserClass
{
    /// <summary>
    /// Reads the video frames of an AVI file: uncompressed (24 or 32-bit) and Motion-JPEG video of its
    /// first video stream.
    /// </summary>
    public class AviFile : IDisposable
    {
        private FileStream _file;
        /// <summary>
        /// These two lists run in parallel: entry i holds frame i's data offset in the file and its
        /// byte size.
        /// </summary>
        private readonly List<long> _frames = new List<long>();
        private readonly List<int> _sizes = new List<int>();
        private int _width, _height, _bitCount;
        private string _compression;
        private string _streamId;
        private int _strl;          // stream headers seen so far: the number of the stream being read
        private string _lastType;   // the type (vids, auds) of that stream

        public AviFile(string fileName)
        {
            _file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader reader = new BinaryReader(_file);
            if (Id(reader) != "RIFF")
            {
                throw new InvalidDataException("not an AVI file: " + fileName);
            }
            // Skips the RIFF size, because the walk is bounded by the real file length.
            reader.ReadUInt32();
            if (Id(reader) != "AVI ")
            {
                throw new InvalidDataException("not an AVI file: " + fileName);
            }
            ReadChunks(reader, _file.Length);
            // _streamId is set only when a strf follows a strh of type vids, so a file with only
            // audio is rejected here.
            if (_streamId == null)
            {
                throw new InvalidDataException("no video stream: " + fileName);
            }
        }

        private static string Id(BinaryReader reader)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }

        // Walks the chunks up to end; lists are entered, the video format and frames are noted.
        private void ReadChunks(BinaryReader reader, long end)
        {
            // A chunk needs its 8-byte id and size header inside the bound, so a shorter tail ends
            // the walk.
            while (_file.Position + 8 <= end)
            {
                string id = Id(reader);
                uint size = reader.ReadUInt32();
                // Chunk data is padded to an even length: a 5-byte chunk whose data starts at 100
                // gives next = 100 + 5 + 1 = 106.
                long next = _file.Position + size + (size & 1);
                if (id == "LIST")
                {
                    // The list's 4-byte type is read first, so the nested walk starts at its first
                    // sub-chunk, and its bound is clipped to the parent's end.
                    string type = Id(reader);
                    ReadChunks(reader, Math.Min(next, end));
                    // The count goes up only after the strl list has been walked, so the strf in
                    // the first stream sees 0 and gets the id "00".
                    if (type == "strl")
                    {
                        _strl++;
                    }
                }
                else if (id == "strh")
                {
                    // The first four data bytes of strh hold the stream type, which the strf after
                    // it in the same list checks.
                    _lastType = Id(reader);
                }
                else if (id == "strf" && _lastType == "vids" && _streamId == null)
                {
                    // Reads the BITMAPINFOHEADER in order: it skips biSize, reads width and
                    // height, skips biPlanes, then reads biBitCount and biCompression.
                    reader.ReadUInt32();
                    _width = reader.ReadInt32();
                    _height = reader.ReadInt32();
                    reader.ReadUInt16();
                    _bitCount = reader.ReadUInt16();
                    uint compression = reader.ReadUInt32();
                    // A value of 0 is BI_RGB. Any other value becomes its four-character code,
                    // with the bytes taken in little-endian order.
                    _compression = compression == 0 ? "RGB" : Encoding.ASCII.GetString(BitConverter.GetBytes(compression));
                    _streamId = _strl.ToString("00");
                }
                else if (_streamId != null && id.StartsWith(_streamId) && (id.EndsWith("db") || id.EndsWith("dc")) && size > 0)
                {
                    // The position is now past the 8-byte header, at the frame data.
                    _frames.Add(_file.Position);
                    _sizes.Add((int)size);
                }
                _file.Position = next;
            }
        }

        public int GetMaxFrameCount()
        {
            return _frames.Count;
        }

        public Bitmap GetFrame(int index)
        {
            // An index outside 0 to GetMaxFrameCount()-1 throws from the list indexer.
            _file.Position = _frames[index];
            byte[] data = new byte[_sizes[index]];
            _file.Read(data, 0, data.Length);
            if (_compression == "RGB")
            {
                return FromDib(data);
            }
            // The comparison ignores case, so "mjpg" also decodes. Each such frame is a JPEG that
            // GDI+ loads.
            if (_compression.ToUpperInvariant() == "MJPG")
            {
                using (MemoryStream ms = new MemoryStream(data))
                using (Image image = Image.FromStream(ms))
                {
                    // Copying into a new Bitmap frees it from the memory stream, which is disposed
                    // on leaving.
                    return new Bitmap(image);
                }
            }
            throw new NotSupportedException("AVI video compression " + _compression);
        }

        // An uncompressed frame: rows of 24 or 32-bit pixels, each padded to 4 bytes, bottom-up
        // unless the height is negative.
        private Bitmap FromDib(byte[] data)
        {
            int height = Math.Abs(_height);
            int bytesPerPixel = _bitCount / 8;
            // Rows are padded to 4 bytes: width 10 at 24 bits gives (240 + 31) / 32 * 4 = 32
            // bytes, not 30.
            int stride = (_width * _bitCount + 31) / 32 * 4;
            Bitmap bmp = new Bitmap(_width, height, PixelFormat.Format32bppArgb);
            BitmapData bits = bmp.LockBits(new Rectangle(0, 0, _width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            byte[] row = new byte[_width * 4];
            for (int y = 0; y < height; y++)
            {
                // With a positive height the bottom row comes first in the data, so output row y
                // reads source row height-1-y.
                int src = (_height > 0 ? height - 1 - y : y) * stride;
                for (int x = 0; x < _width; x++)
                {
                    int p = src + x * bytesPerPixel;
                    // Copies the bytes as B, G, R, which is also Format32bppArgb's byte order in
                    // memory, and sets alpha to 255. A 32-bit source's fourth byte is ignored.
                    row[x * 4] = data[p];
                    row[x * 4 + 1] = data[p + 1];
                    row[x * 4 + 2] = data[p + 2];
                    row[x * 4 + 3] = 255;
                }
                // Each row is placed at its own offset using the locked bitmap's stride.
                Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, row.Length);
            }
            bmp.UnlockBits(bits);
            return bmp;
        }

        public void Dispose()
        {
            // Setting the stream to null lets Dispose be called more than once.
            if (_file != null)
            {
                _file.Dispose();
                _file = null;
            }
        }
    }
}
