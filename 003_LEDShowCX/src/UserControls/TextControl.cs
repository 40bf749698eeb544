using System;

namespace LEDShowCX.UserControls
{
    using System.Windows.Forms;

    public class TextControl : UserControl
    {
        public event LEDShowCX.UserForms.DispllayForm.NameEventHandle uRefreshEvent;

        public void LoadLanguage()
        {
        }

        public void ControlRefresh()
        {
        }
    }
}
