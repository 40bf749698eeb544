using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class AVIForm : Form
    {
        public void LoadLanguage()
        {
        }

        public void ReDrawForm()
        {
        }
    }
}
