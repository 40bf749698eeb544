/*
 * Builds a two-tab screen settings dialog in code and lets the user change a copy of the current
 * sub-screen. The constructor takes that copy through a serialize-and-read-back round trip, gives
 * the settings control a getter for it, and fills the address boxes from it on Load, so
 * LoadLanguage and PagNum can be set between construction and showing. Query shows what the card
 * search leaves in ConstPara, and the Use button copies those addresses into the boxes. Only OK
 * runs Store, which writes the parsed addresses into the copy and makes it both the current
 * screen's Scr and the sub-screen; Cancel leaves the original untouched.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;
using LEDShowCX.UserControls;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Screen settings: the screen's attributes on the first page, its network addresses and the card
    /// query on the second (PagNum 2 opens there). The dialog edits a copy of the screen; OK puts the
    /// copy in its place.
    /// </summary>
    public class SetScrForm : Form
    {
        private readonly TabControl tabs = new TabControl();
        private readonly TabPage screenPage = new TabPage(), netPage = new TabPage();
        /// <summary>
        /// Reads the screen through the getter passed in the constructor, so it works on whatever
        /// the edit field holds when it reads.
        /// </summary>
        private readonly ScreenControl settings;
        private readonly Label pcLabel = new Label(), cardLabel = new Label(), found = new Label();
        private readonly TextBox pcBox = new TextBox(), cardBox = new TextBox();
        private readonly Button queryButton = new Button(), useButton = new Button(), okButton = new Button(), cancelButton = new Button();
        /// <summary>
        /// The copy being edited; it stays apart from ConstPara.SubScreen until Store puts it in
        /// place.
        /// </summary>
        private BaseScreen edit;
        /// <summary>
        /// Set only by LoadLanguage, which has to run before Query formats with them.
        /// </summary>
        private string foundText, notFoundText;

        public SetScrForm()
        {
            // A deep copy, so Cancel discards every change: each object the serializer reaches
            // from the screen comes back as a new one.
            edit = Copy(ConstPara.SubScreen);
            settings = new ScreenControl(() => edit);
            settings.Dock = DockStyle.Fill;
            screenPage.Controls.Add(settings);
            FlowLayoutPanel net = new FlowLayoutPanel();
            net.Dock = DockStyle.Fill;
            net.FlowDirection = FlowDirection.TopDown;
            found.AutoSize = true;
            foreach (Control c in new Control[] { pcLabel, cardLabel })
            {
                c.AutoSize = true;
            }
            pcBox.Width = cardBox.Width = 160;
            queryButton.AutoSize = useButton.AutoSize = true;
            queryButton.Click += delegate { Query(); };
            // Stays off until a query gets an answer, because it copies the addresses that the
            // query fills in.
            useButton.Enabled = false;
            useButton.Click += delegate
            {
                // Puts this computer's address and the address of the card found by the last query
                // into the boxes; nothing reaches the screen until Store.
                pcBox.Text = ConstPara.LocalIP.ToString();
                cardBox.Text = new IPAddress(ConstPara.CurIP).ToString();
            };
            net.Controls.AddRange(new Control[] { pcLabel, pcBox, cardLabel, cardBox, queryButton, found, useButton });
            netPage.Controls.Add(net);
            tabs.TabPages.AddRange(new[] { screenPage, netPage, });
            tabs.Dock = DockStyle.Fill;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            // With right-to-left flow the first control added, Cancel, sits at the right edge and
            // OK sits to its left.
            buttons.Controls.AddRange(new Control[] { cancelButton, okButton });
            okButton.Click += delegate { Store(); DialogResult = DialogResult.OK; };
            cancelButton.Click += delegate { DialogResult = DialogResult.Cancel; };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // Docking runs from the last-added control backwards, so the bottom bar takes its
            // strip first and the tabs fill what remains.
            Controls.Add(tabs);
            Controls.Add(buttons);
            ClientSize = new System.Drawing.Size(720, 300);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            // Deferred to Load so that the settings control and the boxes show the copy after any
            // setup made between construction and showing.
            Load += delegate
            {
                settings.ControlRefresh();
                pcBox.Text = edit.ClientIPAddress;
                cardBox.Text = edit.ServerIPAddress;
            };
        }

        /// <summary>
        /// The page shown first: 2 is the network page with the card query.
        /// </summary>
        public int PagNum
        {
            // Any value of 2 or more opens the network page and anything else opens the screen
            // page; for example, 1 selects index 0 and 3 selects index 1.
            set { tabs.SelectedIndex = value >= 2 ? 1 : 0; }
        }

        public void LoadLanguage()
        {
            settings.LoadLanguage();
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            Text = culture.GetElemName("//Language/SetScrForm/Title");
            screenPage.Text = culture.GetElemName("//Language/SetScrForm/Page1");
            netPage.Text = culture.GetElemName("//Language/SetScrForm/Page2");
            pcLabel.Text = culture.GetElemName("//Language/SetScrForm/PcIP");
            cardLabel.Text = culture.GetElemName("//Language/SetScrForm/CardIP");
            queryButton.Text = culture.GetElemName("//Language/SetScrForm/Query");
            useButton.Text = culture.GetElemName("//Language/SetScrForm/Use");
            foundText = culture.GetElemName("//Language/SetScrForm/Found");
            notFoundText = culture.GetElemName("//Language/ClearProForm/Label2");
            okButton.Text = culture.GetElemName("//Language/PictForm/OK");
            cancelButton.Text = culture.GetElemName("//Language/PictForm/Cancel");
            culture.Close();
        }

        private static BaseScreen Copy(BaseScreen screen)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                // Needs BaseScreen and everything it references to be serializable; the stream is
                // rewound before the copy is read back.
                formatter.Serialize(stream, screen);
                stream.Position = 0;
                return (BaseScreen)formatter.Deserialize(stream);
            }
        }

        // Finds the cards on this computer's networks as the clear dialog does, and shows the one that answered.
        private void Query()
        {
            // Off while the search runs, then on again whatever the result.
            queryButton.Enabled = false;
            bool answered = LocalNetWork.QueryCurNet();
            queryButton.Enabled = true;
            useButton.Enabled = answered;
            // Shows the address, mask, gateway and MAC of the card that answered; BitConverter
            // writes the MAC as hex pairs joined by '-', and these become ':', so 00-1A-2B turns
            // into 00:1A:2B.
            found.Text = answered
                ? string.Format(foundText, new IPAddress(ConstPara.CurIP), new IPAddress(ConstPara.CurMask), new IPAddress(ConstPara.CurGateway),
                    BitConverter.ToString(ConstPara.CurMAC).Replace('-', ':'))
                : notFoundText;
        }

        private void Store()
        {
            // An address that does not parse stays out of the screen, which keeps the one it had.
            IPAddress parsed;
            if (IPAddress.TryParse(pcBox.Text.Trim(), out parsed))
            {
                edit.ClientIPAddress = pcBox.Text.Trim();
            }
            if (IPAddress.TryParse(cardBox.Text.Trim(), out parsed))
            {
                edit.ServerIPAddress = cardBox.Text.Trim();
            }
            // Both places get the same object, so later edits through either one reach the other.
            ConstPara.CurScreen.Scr = edit;
            ConstPara.SubScreen = edit;
        }
    }
}
