/*
 * Builds the timer element's attribute panel from rows. Each row pairs a language key with a
 * getter and setter on the timer data, which Timer() fetches by casting ConstPara.SubEntity.Data
 * on every access.
 */
using System;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of a timer element (BaseEntity.Timer): the target time it counts to, its text and
    /// the units it shows.
    /// </summary>
    public class TimerControl : AttrPanel
    {
        public TimerControl()
        {
            ElementRows(false);
            // The picker format covers every unit from year down to second.
            TimeRow("//Language/TimerPanel/DestTime", "yyyy-MM-dd HH:mm:ss", () => Timer().DestTime, v => Timer().DestTime = v);
            ColorRow("//Language/TimerPanel/TimeColor", () => Timer().TimeColor, v => Timer().TimeColor = v);
            CheckRow("//Language/TimerPanel/TextShow", () => Timer().TextShow, v => Timer().TextShow = v);
            TextRow("//Language/TimerPanel/Text", () => Timer().Text, v => Timer().Text = v);
            ColorRow("//Language/TimerPanel/TextColor", () => Timer().TextColor, v => Timer().TextColor = v);
            // Label3 to Label6 are only language keys; the bindings show that they switch the day,
            // hour, minute and second units on or off.
            CheckRow("//Language/TimerPanel/Label3", () => Timer().DayShow, v => Timer().DayShow = v);
            CheckRow("//Language/TimerPanel/Label4", () => Timer().HourShow, v => Timer().HourShow = v);
            CheckRow("//Language/TimerPanel/Label5", () => Timer().MinuteShow, v => Timer().MinuteShow = v);
            CheckRow("//Language/TimerPanel/Label6", () => Timer().SecondShow, v => Timer().SecondShow = v);
            // UnitTime is one more on/off setting, stored the same way.
            CheckRow("//Language/TimerPanel/UnitTime", () => Timer().UnitTime, v => Timer().UnitTime = v);
        }

        private static BaseEntity.Timer Timer()
        {
            return (BaseEntity.Timer)ConstPara.SubEntity.Data;
        }
    }
}
