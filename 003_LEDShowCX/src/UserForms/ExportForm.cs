using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class ExportForm : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
