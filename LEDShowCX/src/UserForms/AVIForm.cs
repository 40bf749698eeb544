using System;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Video dialog of an AVI element: the animation dialog, which reads AVI files with AviFile, under
    /// its own title. The main window opens it without loading its language, so it loads it itself.
    /// </summary>
    public class AVIForm : AnimationForm
    {
        public AVIForm()
        {
            LoadLanguage();
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            Text = culture.GetElemName("//Language/AVIForm/Title");
            culture.Close();
        }
    }
}
