using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class CorrTimeForm : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
