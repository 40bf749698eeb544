using System;

namespace LEDShowCX.UserControls
{
    using System.Windows.Forms;

    public class TimerControl : UserControl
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
