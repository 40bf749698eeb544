using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class PSAbout : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
