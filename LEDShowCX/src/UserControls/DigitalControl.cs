/*
 * Builds the digital time element's panel. It adds the shared element rows without effects, then a
 * single-line flag and a font. The text, date, weekday and time each get a show flag, a text or
 * format, and a colour. Each row casts the selected element's Data to BaseEntity.Diaitall when it
 * runs, so the selection must hold that type.
 */
using System;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of a digital time element (BaseEntity.Diaitall): its text, date, weekday and time,
    /// each with its format and colour.
    /// </summary>
    public class DigitalControl : AttrPanel
    {
        public DigitalControl()
        {
            // With effects off, ElementRows adds only the name, position, size, speed and stay
            // rows.
            ElementRows(false);
            CheckRow("//Language/DigitalPanel/Singleline", () => Digital().Singleline, v => Digital().Singleline = v);
            FontRow("//Language/DigitalPanel/Font", () => Digital().TextFont, v => Digital().TextFont = v);
            CheckRow("//Language/DigitalPanel/TextShow", () => Digital().Textshow, v => Digital().Textshow = v);
            TextRow("//Language/DigitalPanel/Text", () => Digital().Text, v => Digital().Text = v);
            ColorRow("//Language/DigitalPanel/TextColor", () => Digital().TextColor, v => Digital().TextColor = v);
            CheckRow("//Language/DigitalPanel/DateShow", () => Digital().Dateshow, v => Digital().Dateshow = v);
            TextRow("//Language/DigitalPanel/DateFormat", () => Digital().Dateformat, v => Digital().Dateformat = v);
            ColorRow("//Language/DigitalPanel/DateColor", () => Digital().DateColor, v => Digital().DateColor = v);
            CheckRow("//Language/DigitalPanel/WeekShow", () => Digital().Weekshow, v => Digital().Weekshow = v);
            TextRow("//Language/DigitalPanel/WeekFormat", () => Digital().Weekformat, v => Digital().Weekformat = v);
            ColorRow("//Language/DigitalPanel/WeekColor", () => Digital().WeekColor, v => Digital().WeekColor = v);
            CheckRow("//Language/DigitalPanel/TimeShow", () => Digital().Timeshow, v => Digital().Timeshow = v);
            TextRow("//Language/DigitalPanel/TimeFormat", () => Digital().Timeformat, v => Digital().Timeformat = v);
            ColorRow("//Language/DigitalPanel/TimeColor", () => Digital().TimeColor, v => Digital().TimeColor = v);
        }

        private static BaseEntity.Diaitall Digital()
        {
            // If the selected element's Data is any other type, every row throws
            // InvalidCastException when it loads or saves.
            return (BaseEntity.Diaitall)ConstPara.SubEntity.Data;
        }
    }
}
