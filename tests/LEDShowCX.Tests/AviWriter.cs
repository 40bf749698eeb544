/*
 * Builds the movi list in memory first, so its length is known when the RIFF, hdrl and movi sizes
 * are written ahead of it. Every frame is read at the first frame's width and height and stored as
 * blue, green, red bytes with each row padded to four bytes.
 */
using System.Drawing;
using System.IO;
using System.Text;

namespace LEDShowCX.Tests
{
    /// <summary>
    /// Writes a small uncompressed 24-bit AVI: RIFF AVI, hdrl (avih, one vids strl), movi of 00db chunks.
    /// </summary>
    internal static class AviWriter
    {
        internal static void Write(string path, Bitmap[] frames, int fps)
        {
            // For a width of 5, the 15 bytes of pixels round up to a stride of 16, so size is 16 ×
            // h. An empty frame array throws at frames[0].
            int w = frames[0].Width, h = frames[0].Height, stride = (w * 3 + 3) / 4 * 4, size = stride * h;
            var movi = new MemoryStream();
            var m = new BinaryWriter(movi);
            foreach (Bitmap f in frames)
            {
                m.Write(Encoding.ASCII.GetBytes("00db")); m.Write(size);
                // Rows go out from the bottom one up because the positive height in strf marks a
                // bottom-up bitmap.
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++) { Color c = f.GetPixel(x, y); m.Write(c.B); m.Write(c.G); m.Write(c.R); }
                    for (int p = w * 3; p < stride; p++) m.Write((byte)0);
                }
            }
            var s = new BinaryWriter(File.Create(path));
            // The hdrl tag (4), the avih chunk (64) and the strl list (8 + 4 + 64 + 48 = 124) give
            // 192.
            int hdrl = 4 + (8 + 56) + (8 + 4 + (8 + 56) + (8 + 40));
            s.Write(Encoding.ASCII.GetBytes("RIFF")); s.Write(4 + (8 + hdrl) + (8 + 4 + (int)movi.Length)); s.Write(Encoding.ASCII.GetBytes("AVI "));
            s.Write(Encoding.ASCII.GetBytes("LIST")); s.Write(hdrl); s.Write(Encoding.ASCII.GetBytes("hdrl"));
            s.Write(Encoding.ASCII.GetBytes("avih")); s.Write(56);
            // At 25 fps a frame lasts 40000 microseconds. An fps of 0 throws DivideByZeroException
            // here.
            foreach (int v in new[] { 1000000 / fps, 0, 0, 0, frames.Length, 0, 1, size, w, h, 0, 0, 0, 0 }) s.Write(v);
            s.Write(Encoding.ASCII.GetBytes("LIST")); s.Write(4 + (8 + 56) + (8 + 40)); s.Write(Encoding.ASCII.GetBytes("strl"));
            s.Write(Encoding.ASCII.GetBytes("strh")); s.Write(56); s.Write(Encoding.ASCII.GetBytes("vidsDIB "));
            foreach (int v in new[] { 0, 0, 0, 1, fps, 0, frames.Length, size, -1, 0, 0, w | h << 16 }) s.Write(v);
            s.Write(Encoding.ASCII.GetBytes("strf")); s.Write(40);
            s.Write(40); s.Write(w); s.Write(h); s.Write((short)1); s.Write((short)24); s.Write(0); s.Write(size); s.Write(0); s.Write(0); s.Write(0); s.Write(0);
            s.Write(Encoding.ASCII.GetBytes("LIST")); s.Write(4 + (int)movi.Length); s.Write(Encoding.ASCII.GetBytes("movi"));
            s.Write(movi.ToArray());
            s.Close();
        }
    }
}
