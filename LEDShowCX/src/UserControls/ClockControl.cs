/*
 * Builds the dial clock's panel. It adds the shared element rows without effects, then rows that
 * read and write fields of the selected element's Data, cast to BaseEntity.Clock. The three mark
 * groups C, H and M each get a shape, a size and a colour. The three hands each get a size and a
 * colour, and the text, date and weekday get a show flag, a text or format where present, and a
 * colour. Data is cast again each time a row runs, so the panel follows the selection, which must
 * then hold a Clock.
 */
using System;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of a dial clock element (BaseEntity.Clock): its marks, hands, text, date and weekday.
    /// </summary>
    public class ClockControl : AttrPanel
    {
        public ClockControl()
        {
            ElementRows(false);
            // The mark shapes 0-3: custom, dot, diamond, square.
            Func<string[]> marks = () => Names("//Language/ClockPanel/Mark{0}", 4);
            // The size choices store their index 0-3, not the number shown: picking "0.5" stores 0
            // and "2" stores 2.
            string[] sizes = { "0.5", "1", "2", "3" };
            // The marks function reopens the language file on each refresh, so the shape names
            // follow the current language.
            ChoiceRow("//Language/ClockPanel/CType", marks, () => Clock().CType, v => Clock().CType = v);
            ChoiceRow("//Language/ClockPanel/CSize", () => sizes, () => Clock().CSize, v => Clock().CSize = v);
            ColorRow("//Language/ClockPanel/CColor", () => Clock().CColor, v => Clock().CColor = v);
            ChoiceRow("//Language/ClockPanel/HType", marks, () => Clock().HType, v => Clock().HType = v);
            ChoiceRow("//Language/ClockPanel/HSize", () => sizes, () => Clock().HSize, v => Clock().HSize = v);
            ColorRow("//Language/ClockPanel/HColor", () => Clock().HColor, v => Clock().HColor = v);
            ChoiceRow("//Language/ClockPanel/MType", marks, () => Clock().MType, v => Clock().MType = v);
            ChoiceRow("//Language/ClockPanel/MSize", () => sizes, () => Clock().MSize, v => Clock().MSize = v);
            ColorRow("//Language/ClockPanel/MColor", () => Clock().MColor, v => Clock().MColor = v);
            ChoiceRow("//Language/ClockPanel/HpinSize", () => sizes, () => Clock().HpinSize, v => Clock().HpinSize = v);
            ColorRow("//Language/ClockPanel/HpinColor", () => Clock().HpinColor, v => Clock().HpinColor = v);
            ChoiceRow("//Language/ClockPanel/MpinSize", () => sizes, () => Clock().MpinSize, v => Clock().MpinSize = v);
            ColorRow("//Language/ClockPanel/MpinColor", () => Clock().MpinColor, v => Clock().MpinColor = v);
            ChoiceRow("//Language/ClockPanel/SpinSize", () => sizes, () => Clock().SpinSize, v => Clock().SpinSize = v);
            ColorRow("//Language/ClockPanel/SpinColor", () => Clock().SpinColor, v => Clock().SpinColor = v);
            CheckRow("//Language/ClockPanel/TextShow", () => Clock().TextShow, v => Clock().TextShow = v);
            TextRow("//Language/ClockPanel/Text", () => Clock().Text, v => Clock().Text = v);
            ColorRow("//Language/ClockPanel/TextColor", () => Clock().TextColor, v => Clock().TextColor = v);
            CheckRow("//Language/ClockPanel/DateShow", () => Clock().DateShow, v => Clock().DateShow = v);
            TextRow("//Language/ClockPanel/DateFormat", () => Clock().DateFormat, v => Clock().DateFormat = v);
            ColorRow("//Language/ClockPanel/DateColor", () => Clock().DateColor, v => Clock().DateColor = v);
            CheckRow("//Language/ClockPanel/WeekShow", () => Clock().WeekShow, v => Clock().WeekShow = v);
            ColorRow("//Language/ClockPanel/WeekColor", () => Clock().WeekColor, v => Clock().WeekColor = v);
        }

        private static BaseEntity.Clock Clock()
        {
            // Throws InvalidCastException when the selected element's Data is not a Clock.
            return (BaseEntity.Clock)ConstPara.SubEntity.Data;
        }

    }
}
