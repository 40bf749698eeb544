/*
 * Builds the attribute panel of a text element. An Edit button opens the text editor, and each row
 * reads and writes one property of the element's text data through a getter and setter pair.
 * Text() casts ConstPara.SubEntity.Data on every call, so the rows always act on whichever element
 * is current.
 */
using System;
using PelvoMex;
using LEDShowCX.UserClass;
using LEDShowCX.UserForms;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of a single-line, multi-line or table text element and its text (BaseEntity.Text).
    /// </summary>
    public class TextControl : AttrPanel
    {
        public TextControl()
        {
            ButtonRow("//Language/TextPanel/Edit", EditText);
            ElementRows(true);
            CheckRow("//Language/TextPanel/IsBorder", () => Text().IsBorder, v => Text().IsBorder = v);
            NumberRow("//Language/TextPanel/BorderWidth", 1, 10, () => Text().BorderWidth, v => Text().BorderWidth = v);
            ColorRow("//Language/TextPanel/BorderColor", () => Text().BorderColor, v => Text().BorderColor = v);
            CheckRow("//Language/TextPanel/Scattered", () => Text().Scattered, v => Text().Scattered = v);
            NumberRow("//Language/TextPanel/Offset", -100, 100, () => Text().Offset, v => Text().Offset = v);
        }

        /// <summary>
        /// The new modifier hides the inherited Text member. The cast throws InvalidCastException
        /// when the current element's data is not a BaseEntity.Text.
        /// </summary>
        private static new BaseEntity.Text Text()
        {
            return (BaseEntity.Text)ConstPara.SubEntity.Data;
        }

        // Opens the text editor the way the main window does.
        private void EditText()
        {
            EditTextForm editTextForm = new EditTextForm();
            editTextForm.LoadLanguage();
            // Subscribed before ShowDialog, so this panel refreshes each time the editor raises
            // AttrChangeEvent.
            editTextForm.AttrChangeEvent += ControlRefresh;
            editTextForm.ReDrawForm();
            editTextForm.ShowDialog(this);
        }
    }
}
