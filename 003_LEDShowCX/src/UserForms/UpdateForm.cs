using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class UpdateForm : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
