using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class PictForm : Form
    {
        public void LoadLanguage()
        {
        }

        public void ReDrawForm()
        {
        }
    }
}
