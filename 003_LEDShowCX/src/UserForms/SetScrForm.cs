using System;
using System.Windows.Forms;

namespace LEDShowCX.UserForms
{
    public class SetScrForm : Form
    {
        public void LoadLanguage()
        {
        }

        public int PagNum { get; set; }
    }
}
