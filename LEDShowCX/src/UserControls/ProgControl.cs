/*
 * Edits the selected program, ConstPara.SubProgram: its name, description, play length and count,
 * date and time window, and weekdays. Each row reads and writes that object when it runs. Changes
 * are reported under the program's name.
 */
using System;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of the selected program (ConstPara.SubProgram): its name and when and how long it plays.
    /// </summary>
    public class ProgControl : AttrPanel
    {
        public ProgControl()
        {
            TextRow("//Language/ProgPanel/Name", () => ConstPara.SubProgram.Name, v => ConstPara.SubProgram.Name = v);
            TextRow("//Language/ProgPanel/Desc", () => ConstPara.SubProgram.Desc, v => ConstPara.SubProgram.Desc = v);
            CheckRow("//Language/ProgPanel/UseLong", () => ConstPara.SubProgram.IsUseLong, v => ConstPara.SubProgram.IsUseLong = v);
            // PlayLong and PlayNum are stored as ushort and byte; the ranges 0-65535 and 0-255
            // match those types.
            NumberRow("//Language/ProgPanel/PlayLong", 0, 65535, () => ConstPara.SubProgram.PlayLong, v => ConstPara.SubProgram.PlayLong = (ushort)v);
            NumberRow("//Language/ProgPanel/PlayNum", 0, 255, () => ConstPara.SubProgram.PlayNum, v => ConstPara.SubProgram.PlayNum = (byte)v);
            CheckRow("//Language/ProgPanel/UseDate", () => ConstPara.SubProgram.IsUseDate, v => ConstPara.SubProgram.IsUseDate = v);
            CheckRow("//Language/ProgPanel/UseTime", () => ConstPara.SubProgram.IsUseTime, v => ConstPara.SubProgram.IsUseTime = v);
            TimeRow("//Language/ProgPanel/TurnOn", "yyyy-MM-dd HH:mm", () => ConstPara.SubProgram.TurnOn, v => ConstPara.SubProgram.TurnOn = v);
            TimeRow("//Language/ProgPanel/TurnOff", "yyyy-MM-dd HH:mm", () => ConstPara.SubProgram.TurnOff, v => ConstPara.SubProgram.TurnOff = v);
            CheckRow("//Language/ProgPanel/UseWeek", () => ConstPara.SubProgram.IsUseWeek, v => ConstPara.SubProgram.IsUseWeek = v);
            for (int day = 0; day < 7; day++)
            {
                // Each weekday is one bit of WeekOn: day 0 is bit 1 and day 6 is bit 64, so WeekOn
                // 5 checks days 0 and 2. Each loop pass captures its own bit.
                int bit = 1 << day;
                CheckRow("//Language/Disarray/Week/Week" + (day + 1), () => (ConstPara.SubProgram.WeekOn & bit) != 0,
                    v => ConstPara.SubProgram.WeekOn = (ushort)(v ? ConstPara.SubProgram.WeekOn | bit : ConstPara.SubProgram.WeekOn & ~bit));
            }
        }

        protected override string ObjectName
        {
            // The name is read when the event is raised, so a renamed program is reported under
            // its new name.
            get { return ConstPara.SubProgram.Name; }
        }
    }
}
