using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class TrunTimgingForm : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
