using System;
using PelvoMex;
using LEDShowCX.UserClass;
using LEDShowCX.UserForms;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of a picture element and its picture (BaseEntity.Picture).
    /// </summary>
    public class PictControl : AttrPanel
    {
        public PictControl()
        {
            ButtonRow("//Language/PictPanel/Edit", EditPicture);
            ElementRows(true);
            ChoiceRow("//Language/PictPanel/Layout", Layouts, () => Picture().ImageLayout, v => Picture().ImageLayout = v);
            CheckRow("//Language/PictPanel/Zoom", () => Picture().IsZoom, v => Picture().IsZoom = v);
            ChoiceRow("//Language/PictPanel/Rotate", Rotations, () => Picture().RotateAngle, v => Picture().RotateAngle = v);
            NumberRow("//Language/PictPanel/StartX", -4096, 4096, () => Picture().StartPoint.X, v => Picture().StartPoint = new System.Drawing.Point(v, Picture().StartPoint.Y));
            NumberRow("//Language/PictPanel/StartY", -4096, 4096, () => Picture().StartPoint.Y, v => Picture().StartPoint = new System.Drawing.Point(Picture().StartPoint.X, v));
        }

        private static BaseEntity.Picture Picture()
        {
            return (BaseEntity.Picture)ConstPara.SubEntity.Data;
        }

        /// <summary>
        /// The ImageLayout codes 0-4 by their names in the language file.
        /// </summary>
        internal static string[] Layouts()
        {
            return Names("//Language/Disarray/ImageLayout/Layout{0}", 5);
        }

        /// <summary>
        /// The RotateAngle codes 0-5: turns by 0, 90, 180 and 270 degrees, then the two mirrorings.
        /// </summary>
        internal static string[] Rotations()
        {
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            string[] names = { "0", "90", "180", "270", culture.GetElemName("//Language/ElemPanel/FlipH"), culture.GetElemName("//Language/ElemPanel/FlipV") };
            culture.Close();
            return names;
        }

        // Opens the picture dialog the way the main window does.
        private void EditPicture()
        {
            PictForm pictForm = new PictForm();
            pictForm.LoadLanguage();
            pictForm.ReDrawForm();
            pictForm.ShowDialog(this);
            ControlRefresh();
        }
    }
}
