using System;
using PelvoMex;
using LEDShowCX.UserClass;
using LEDShowCX.UserForms;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of an animation, flash or video element and its frames (BaseEntity.Animation).
    /// </summary>
    public class VideoControl : AttrPanel
    {
        public VideoControl()
        {
            ButtonRow("//Language/VideoPanel/Edit", EditAnimation);
            ElementRows(true);
            ChoiceRow("//Language/VideoPanel/Layout", PictControl.Layouts, () => Animation().ImageLayout, v => Animation().ImageLayout = v);
            CheckRow("//Language/VideoPanel/Zoom", () => Animation().IsZoom, v => Animation().IsZoom = v);
            NumberRow("//Language/VideoPanel/PlaySpeed", 1, 1000, () => Animation().PlaySpeed, v => Animation().PlaySpeed = v);
            ChoiceRow("//Language/VideoPanel/Rotate", PictControl.Rotations, () => Animation().RotateAngle, v => Animation().RotateAngle = v);
        }

        private static BaseEntity.Animation Animation()
        {
            return (BaseEntity.Animation)ConstPara.SubEntity.Data;
        }

        // Opens the element's dialog the way the main window does: the AVI dialog for a video,
        // the animation dialog otherwise.
        private void EditAnimation()
        {
            if (ConstPara.SubEntity.EntityType == (ushort)BaseEntity.ENTITYTYPE.AVIANIMA)
            {
                AVIForm f = new AVIForm();
                f.ReDrawForm();
                f.ShowDialog();
            }
            else
            {
                AnimationForm animationForm = new AnimationForm();
                animationForm.LoadLanguage();
                animationForm.ReDrawForm();
                animationForm.ShowDialog(this);
            }
            ControlRefresh();
        }
    }
}
