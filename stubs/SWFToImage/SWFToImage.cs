// Stand-in for the third-party SWF-to-image COM component (namespace SWFToImage), which cannot be had here.
// It reads the SWF file's header for the frame size and frame count, and hands back blank frames of that
// size: Flash itself is not rendered.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;

namespace SWFToImage
{
    public enum TImageOutputType
    {
        iotJPG = 1,
        ioJPEG = 1,
    }

    public class SWFToImageObjectClass
    {
        private string _fileName;
        private int _width = 1;
        private int _height = 1;
        private int _frames;
        private Bitmap _image;

        public string LibraryName { get; private set; }
        public string LibraryKey { get; private set; }
        public TImageOutputType ImageOutputType { get; set; }
        public int FrameIndex { get; set; }
        public int FramesCount { get { return _frames; } }

        public void InitLibrary(string name, string key)
        {
            LibraryName = name;
            LibraryKey = key;
        }

        public string InputSWFFileName
        {
            get { return _fileName; }
            set { _fileName = value; ReadHeader(); }
        }

        private void ReadHeader()
        {
            byte[] head = File.ReadAllBytes(_fileName);
            if (head.Length < 8 || head[1] != 'W' || head[2] != 'S')
                throw new InvalidDataException("not an SWF file: " + _fileName);
            byte[] body;
            if (head[0] == 'F')
                body = head;
            else if (head[0] == 'C')
            {
                // zlib stream after the 8-byte header: skip its 2-byte prefix and inflate.
                using (var ms = new MemoryStream(head, 10, head.Length - 10))
                using (var z = new DeflateStream(ms, CompressionMode.Decompress))
                using (var outMs = new MemoryStream())
                {
                    outMs.Write(head, 0, 8);
                    try { z.CopyTo(outMs); } catch (InvalidDataException) { }
                    body = outMs.ToArray();
                }
            }
            else
                throw new InvalidDataException("unsupported SWF compression: " + _fileName);
            // RECT: 5 bits of field size, then Xmin, Xmax, Ymin, Ymax in twips.
            int bit = 8 * 8;
            Func<int, int> read = n =>
            {
                int v = 0;
                for (int i = 0; i < n; i++, bit++)
                    v = (v << 1) | ((body[bit >> 3] >> (7 - (bit & 7))) & 1);
                return v;
            };
            int nbits = read(5);
            Func<int> signed = () => { int v = read(nbits); return (nbits > 0 && (v & (1 << (nbits - 1))) != 0) ? v - (1 << nbits) : v; };
            int xmin = signed(), xmax = signed(), ymin = signed(), ymax = signed();
            int pos = (bit + 7) >> 3;
            _width = Math.Max(1, (xmax - xmin) / 20);
            _height = Math.Max(1, (ymax - ymin) / 20);
            _frames = body[pos + 2] | (body[pos + 3] << 8);
        }

        public void Execute_Begin()
        {
        }

        public void Execute_GetImage()
        {
            if (_image != null) _image.Dispose();
            _image = new Bitmap(_width, _height);
            using (Graphics g = Graphics.FromImage(_image))
                g.Clear(Color.Black);
        }

        public void SaveToFile(string fileName)
        {
            _image.Save(fileName, ImageFormat.Jpeg);
        }

        public void Execute_End()
        {
            if (_image != null) _image.Dispose();
            _image = null;
        }
    }
}
