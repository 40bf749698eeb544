using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class ProgressFrom : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
