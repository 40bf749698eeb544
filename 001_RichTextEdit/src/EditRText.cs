using System;
using System.Windows.Forms;

namespace EidtTextLibrary
{
    public class EditRText : UserControl
    {
        public delegate void BmpChangedEventHandler(int pagNum);
        public event BmpChangedEventHandler FirstBmpChanged;
        public uint ElemType { get; set; }
        public bool Scattered { get; set; }
        public bool ScatEnable { get; set; }
        public int VertOff { get; set; }
        public string[] TipTextStr { get; set; }
        public bool ElemEmpty { get; private set; }
        public string ElemRtf { get; private set; }
        public void LoadRtfText(string rtf, int width, int height)
        {
        }
    }
}
