/*
 * Hosts one rich-text editor control bound to the sub-entity held in UserClass.ConstPara.
 * ReDrawForm copies that entity's text, vertical offset and scattered flag into the editor. Each
 * FirstBmpChanged event from the editor copies the edited values back and raises AttrChangeEvent
 * so listeners can refresh. LoadLanguage fills the editor's tip strings from the language file,
 * and a double-click on the title area closes the form.
 */
using System;
using System.Windows.Forms;
using PelvoMex;

namespace LEDShowCX.UserForms
{
    public partial class EditTextForm : Form
    {
        /// <summary>
        /// Takes no arguments, so subscribers must read the sub-entity themselves to see what
        /// changed.
        /// </summary>
        public delegate void AttrEventHandler();
        public event AttrEventHandler AttrChangeEvent;

        public EditTextForm()
        {
            InitializeComponent();
        }

        #region Form方法
        /// <summary>
        /// Reads 35 consecutive nodes, so index i holds Label(i+1): strRs[0] comes from Label1 and
        /// strRs[34] from Label35. The reader is closed only after all the strings are handed to
        /// the editor.
        /// </summary>
        public void LoadLanguage()
        {
            CustomCultureInfo CCI = new CustomCultureInfo(UserClass.ConstPara.AppLanguageFile);
            string[] strRs = new string[35];
            strRs[0] = CCI.GetElemName("//Language/EditTextFrom/Label1");
            strRs[1] = CCI.GetElemName("//Language/EditTextFrom/Label2");
            strRs[2] = CCI.GetElemName("//Language/EditTextFrom/Label3");
            strRs[3] = CCI.GetElemName("//Language/EditTextFrom/Label4");
            strRs[4] = CCI.GetElemName("//Language/EditTextFrom/Label5");
            strRs[5] = CCI.GetElemName("//Language/EditTextFrom/Label6");
            strRs[6] = CCI.GetElemName("//Language/EditTextFrom/Label7");
            strRs[7] = CCI.GetElemName("//Language/EditTextFrom/Label8");
            strRs[8] = CCI.GetElemName("//Language/EditTextFrom/Label9");
            strRs[9] = CCI.GetElemName("//Language/EditTextFrom/Label10");
            strRs[10] = CCI.GetElemName("//Language/EditTextFrom/Label11");
            strRs[11] = CCI.GetElemName("//Language/EditTextFrom/Label12");
            strRs[12] = CCI.GetElemName("//Language/EditTextFrom/Label13");
            strRs[13] = CCI.GetElemName("//Language/EditTextFrom/Label14");
            strRs[14] = CCI.GetElemName("//Language/EditTextFrom/Label15");
            strRs[15] = CCI.GetElemName("//Language/EditTextFrom/Label16");
            strRs[16] = CCI.GetElemName("//Language/EditTextFrom/Label17");
            strRs[17] = CCI.GetElemName("//Language/EditTextFrom/Label18");
            strRs[18] = CCI.GetElemName("//Language/EditTextFrom/Label19");
            strRs[19] = CCI.GetElemName("//Language/EditTextFrom/Label20");
            strRs[20] = CCI.GetElemName("//Language/EditTextFrom/Label21");
            strRs[21] = CCI.GetElemName("//Language/EditTextFrom/Label22");
            strRs[22] = CCI.GetElemName("//Language/EditTextFrom/Label23");
            strRs[23] = CCI.GetElemName("//Language/EditTextFrom/Label24");
            strRs[24] = CCI.GetElemName("//Language/EditTextFrom/Label25");
            strRs[25] = CCI.GetElemName("//Language/EditTextFrom/Label26");
            strRs[26] = CCI.GetElemName("//Language/EditTextFrom/Label27");
            strRs[27] = CCI.GetElemName("//Language/EditTextFrom/Label28");
            strRs[28] = CCI.GetElemName("//Language/EditTextFrom/Label29");
            strRs[29] = CCI.GetElemName("//Language/EditTextFrom/Label30");
            strRs[30] = CCI.GetElemName("//Language/EditTextFrom/Label31");
            strRs[31] = CCI.GetElemName("//Language/EditTextFrom/Label32");
            strRs[32] = CCI.GetElemName("//Language/EditTextFrom/Label33");
            strRs[33] = CCI.GetElemName("//Language/EditTextFrom/Label34");
            strRs[34] = CCI.GetElemName("//Language/EditTextFrom/Label35");
            this.editRText1.TipTextStr = strRs;
            CCI.Close();
        }

        /// <summary>
        /// 0xA3 is the Win32 non-client left-button double-click message. Close is requested, and
        /// the base handler still processes the message afterwards.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0xA3)
            {
                Close();
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Requires ConstPara.SubEntity to be set and its Data to be a BaseEntity.Text. Any other
        /// Data type makes the cast throw InvalidCastException.
        /// </summary>
        public void ReDrawForm()
        {
            this.Text = UserClass.ConstPara.SubEntity.Name;
            BaseEntity.Text baseTxt = (BaseEntity.Text)UserClass.ConstPara.SubEntity.Data;
            this.editRText1.ScatEnable = true;
            this.editRText1.VertOff = baseTxt.Offset;
            this.editRText1.Scattered = baseTxt.Scattered;
            // ElemType is reset to 3 on each redraw, so the high bit added for Single never
            // carries over to a later Scrolling entity.
            this.editRText1.ElemType = 3u;
            switch (UserClass.ConstPara.SubEntity.EntityType)
            {
                case EntityType.Single:
                    this.editRText1.ElemType |= 0x80000000u;
                    this.editRText1.LoadRtfText(baseTxt.RTF, UserClass.ConstPara.SubEntity.Width,
                        UserClass.ConstPara.SubEntity.Height);
                    break;
                case EntityType.Scrolling:
                    this.editRText1.LoadRtfText(baseTxt.RTF, UserClass.ConstPara.SubEntity.Width,
                        UserClass.ConstPara.SubEntity.Height);
                    break;
                // No text is loaded for Paging, so the editor keeps whatever it held before.
                case EntityType.Paging:
                    break;
            }
        }

        /// <summary>
        /// With an empty body, closing is never cancelled here.
        /// </summary>
        private void EditTextForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        #endregion

        #region Form控件方法
        /// <summary>
        /// Runs on every change notification from the editor, and pagNum is not used.
        /// </summary>
        private void editRText1_FirstBmpChanged(int pagNum)
        {
            BaseEntity.Text bt = (BaseEntity.Text)UserClass.ConstPara.SubEntity.Data;
            // For an empty editor only RTF is cleared, while Offset and Scattered keep their
            // previous values.
            if (this.editRText1.ElemEmpty)
            {
                bt.RTF = string.Empty;
            }
            else
            {
                bt.RTF = this.editRText1.ElemRtf;
                bt.Offset = this.editRText1.VertOff;
                bt.Scattered = this.editRText1.Scattered;
            }
            // Stores the edited text on the sub-entity before listeners are notified, so
            // AttrChangeEvent handlers read the new values.
            UserClass.ConstPara.SubEntity.Data = bt;
            // The null check skips the call when nothing has subscribed.
            if (AttrChangeEvent != null)
            {
                AttrChangeEvent();
            }
        }
        #endregion Form控件方法
        /// <summary>
        /// Left empty, so closing changes no entity data.
        /// </summary>
        private void EditTextForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
    }
}
