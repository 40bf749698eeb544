using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class PreviewForm : Form
    {
        public void LoadLanguage()
        {
        }
    }
}
