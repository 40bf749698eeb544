using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class BrightFrom : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
