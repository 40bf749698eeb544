using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class NewAbout : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
