using System;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserControls
{
    /// <summary>
    /// Attributes of the selected screen (ConstPara.SubScreen).
    /// </summary>
    public class ScreenControl : AttrPanel
    {
        public ScreenControl()
        {
            TextRow("//Language/ScreenPanel/Name", () => ConstPara.SubScreen.Name, v => ConstPara.SubScreen.Name = v);
            NumberRow("//Language/ScreenPanel/Width", 8, 4096, () => (int)ConstPara.SubScreen.Width, v => ConstPara.SubScreen.Width = (uint)v);
            NumberRow("//Language/ScreenPanel/Height", 8, 4096, () => (int)ConstPara.SubScreen.Height, v => ConstPara.SubScreen.Height = (uint)v);
            ChoiceRow("//Language/ScreenPanel/Card", () => ConstPara.CardList.ConvertAll(c => c.s_name),
                () => ConstPara.CardList.FindIndex(c => c.s_index == ConstPara.SubScreen.CardIndex),
                v => ConstPara.SubScreen.GetCardStruct = new CardXmlStruct(ConstPara.CardList[v]));
            ChoiceRow("//Language/ScreenPanel/Unit", () => ConstPara.UnitList.ConvertAll(u => u.s_name),
                () => ConstPara.UnitList.FindIndex(u => u.s_index == ConstPara.SubScreen.UnitIndex),
                v => ConstPara.SubScreen.GetUnitStruct = new UnitXmlStruct(ConstPara.UnitList[v]));
            NumberRow("//Language/ScreenPanel/Light", 0, 5, () => ConstPara.SubScreen.Light, v => ConstPara.SubScreen.Light = (ushort)v);
            NumberRow("//Language/ScreenPanel/Datapol", 0, 1, () => ConstPara.SubScreen.Datapol, v => ConstPara.SubScreen.Datapol = (byte)v);
            NumberRow("//Language/ScreenPanel/OEpol", 0, 1, () => ConstPara.SubScreen.OEepol, v => ConstPara.SubScreen.OEepol = (byte)v);
            CheckRow("//Language/ScreenPanel/VorH", () => ConstPara.SubScreen.VorH, v => ConstPara.SubScreen.VorH = v);
            CheckRow("//Language/ScreenPanel/Serrate", () => ConstPara.SubScreen.Serrate, v => ConstPara.SubScreen.Serrate = v);
            CheckRow("//Language/ScreenPanel/Switchoff", () => ConstPara.SubScreen.Switchoff, v => ConstPara.SubScreen.Switchoff = v);
            TimeRow("//Language/ScreenPanel/TimeOn", "HH:mm", () => ConstPara.SubScreen.TimeON, v => ConstPara.SubScreen.TimeON = v);
            TimeRow("//Language/ScreenPanel/TimeOff", "HH:mm", () => ConstPara.SubScreen.TimeOFF, v => ConstPara.SubScreen.TimeOFF = v);
        }

        protected override string ObjectName
        {
            get { return ConstPara.SubScreen.Name; }
        }
    }
}
