using System;
using System.Drawing;

namespace LEDShowCX.UserClass
{
    public class AviFile : IDisposable
    {
        public AviFile(string fileName) { }
        public Bitmap GetFrame(int index) { return null; }
        public int GetMaxFrameCount() { return 0; }
        public void Dispose() { }
    }
}
