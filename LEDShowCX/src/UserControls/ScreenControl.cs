/*
 * Edits a screen's settings through a getter called each time a row loads or saves. This lets the
 * same panel follow the current selection or a screen held by a dialog. The card and unit choices
 * list ConstPara.CardList and UnitList by name and find the current entry by the screen's index.
 * Choosing one stores a new struct built from that entry.
 */
using System;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of a screen: the selected one (ConstPara.SubScreen), or the one the screen
    /// settings dialog edits.
    /// </summary>
    public class ScreenControl : AttrPanel
    {
        /// <summary>
        /// The getter is called on every access and its result is never kept, so the target can
        /// change between refreshes.
        /// </summary>
        private readonly Func<BaseScreen> screen;

        public ScreenControl() : this(() => ConstPara.SubScreen)
        {
        }

        public ScreenControl(Func<BaseScreen> screen)
        {
            this.screen = screen;
            TextRow("//Language/ScreenPanel/Name", () => screen().Name, v => screen().Name = v);
            // Width and height are uint on the screen; the 8-4096 range keeps the int casts exact.
            NumberRow("//Language/ScreenPanel/Width", 8, 4096, () => (int)screen().Width, v => screen().Width = (uint)v);
            NumberRow("//Language/ScreenPanel/Height", 8, 4096, () => (int)screen().Height, v => screen().Height = (uint)v);
            // If no card has the screen's CardIndex, FindIndex gives -1 and nothing is selected.
            ChoiceRow("//Language/ScreenPanel/Card", () => ConstPara.CardList.ConvertAll(c => c.s_name),
                () => ConstPara.CardList.FindIndex(c => c.s_index == screen().CardIndex),
                v => screen().GetCardStruct = new CardXmlStruct(ConstPara.CardList[v]));
            ChoiceRow("//Language/ScreenPanel/Unit", () => ConstPara.UnitList.ConvertAll(u => u.s_name),
                () => ConstPara.UnitList.FindIndex(u => u.s_index == screen().UnitIndex),
                v => screen().GetUnitStruct = new UnitXmlStruct(ConstPara.UnitList[v]));
            NumberRow("//Language/ScreenPanel/Light", 0, 5, () => screen().Light, v => screen().Light = (ushort)v);
            // The polarity values take only 0 or 1.
            NumberRow("//Language/ScreenPanel/Datapol", 0, 1, () => screen().Datapol, v => screen().Datapol = (byte)v);
            NumberRow("//Language/ScreenPanel/OEpol", 0, 1, () => screen().OEepol, v => screen().OEepol = (byte)v);
            NumberRow("//Language/ScreenPanel/Speed", 0, 255, () => screen().Speed, v => screen().Speed = (ushort)v);
            NumberRow("//Language/ScreenPanel/Rate", 0, 65535, () => screen().Rate, v => screen().Rate = (ushort)v);
            NumberRow("//Language/ScreenPanel/Collv", 0, 255, () => screen().Collv, v => screen().Collv = (ushort)v);
            CheckRow("//Language/ScreenPanel/VorH", () => screen().VorH, v => screen().VorH = v);
            CheckRow("//Language/ScreenPanel/Serrate", () => screen().Serrate, v => screen().Serrate = v);
            CheckRow("//Language/ScreenPanel/Switchoff", () => screen().Switchoff, v => screen().Switchoff = v);
            TimeRow("//Language/ScreenPanel/TimeOn", "HH:mm", () => screen().TimeON, v => screen().TimeON = v);
            TimeRow("//Language/ScreenPanel/TimeOff", "HH:mm", () => screen().TimeOFF, v => screen().TimeOFF = v);
        }

        protected override string ObjectName
        {
            get { return screen().Name; }
        }
    }
}
