using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Common part of the dialogs that talk to the card: the dialog's own settings at the top, then a
    /// status line, a progress bar and the Send and Close buttons. The card is found as the clear
    /// dialog finds it, and each frame waits for its reply for the usual 3 seconds.
    /// </summary>
    public class CardForm : Form
    {
        protected readonly FlowLayoutPanel options = new FlowLayoutPanel();
        protected readonly Label label1 = new Label();
        protected readonly ProgressBar progressBar1 = new ProgressBar();
        protected readonly Button button1 = new Button();
        protected readonly Button button3 = new Button();

        public CardForm()
        {
            options.Dock = DockStyle.Fill;
            options.Padding = new Padding(8);
            label1.Dock = DockStyle.Bottom;
            label1.Height = 24;
            label1.ForeColor = Color.Blue;
            progressBar1.Dock = DockStyle.Bottom;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.AddRange(new Control[] { button3, button1 });
            button1.Click += delegate { Run(); };
            button3.Click += delegate { Close(); };
            Controls.Add(options);
            Controls.Add(label1);
            Controls.Add(progressBar1);
            Controls.Add(buttons);
            ClientSize = new Size(420, 220);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The title and the texts of the common buttons; the dialogs add their own.
        /// </summary>
        protected void LoadLanguage(string title)
        {
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            Text = culture.GetElemName(title);
            button1.Text = culture.GetElemName("//Language/ClearProForm/Btn2");
            button3.Text = culture.GetElemName("//Language/ClearProForm/Btn3");
            culture.Close();
        }

        protected static string Words(string key)
        {
            CustomCultureInfo culture = new CustomCultureInfo(ConstPara.AppLanguageFile);
            string text = culture.GetElemName(key);
            culture.Close();
            return text;
        }

        /// <summary>
        /// What the Send button does.
        /// </summary>
        protected virtual void Run()
        {
        }

        /// <summary>
        /// Finds the card as the clear dialog does: queries the networks unless the card is already
        /// known and answers again, offers a new address where it is on another network, and points the
        /// socket at it. False, with the reason shown, when there is no card to talk to.
        /// </summary>
        protected bool FindCard()
        {
            if (ConstPara.LocalIP == null || ConstPara.LocalIP.Address == 0 || ConstPara.LocalSubnet == null
                || ConstPara.LocalSubnet.Address == 0 || new IPAddress(ConstPara.CurIP).Address == 0 || !LocalNetWork.ReQueryCurNet())
            {
                if (!LocalNetWork.QueryCurNet())
                {
                    return false;
                }
            }
            if (new IPAddress(ConstPara.CurIP).Address == 0 || ConstPara.LocalIP == null || ConstPara.LocalSubnet == null
                || ConstPara.LocalIP.Address == 0 || ConstPara.LocalSubnet.Address == 0)
            {
                label1.Text = Words("//Language/ClearProForm/Label2");
                return false;
            }
            long curNet = new IPAddress(ConstPara.CurIP).Address & new IPAddress(ConstPara.CurMask).Address;
            long localNet = ConstPara.LocalIP.Address & ConstPara.LocalSubnet.Address;
            if (localNet != curNet)
            {
                if (MessageBox.Show(Words("//Language/Disarray/MessageTip/Tip11"), Words("//Language/Disarray/MessageTip/Tip1"),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK || !LocalNetWork.SetCurIP())
                {
                    return false;
                }
            }
            ConstPara.CurSocket.LocalIP = ConstPara.LocalIP;
            ConstPara.CurSocket.ClientIP = new IPAddress(ConstPara.CurIP);
            label1.Text = Words("//Language/ClearProForm/Label3");
            return true;
        }

        /// <summary>
        /// Sends one frame to the card and waits up to 3 seconds for the reply that acknowledges it.
        /// </summary>
        protected static bool Send(byte[] frame, Func<bool> acknowledged)
        {
            ConstPara.CurSocket.OpenClient();
            ConstPara.CurSocket.SendClientData(frame);
            ConstPara.CurSocket.CloseClient();
            int start = Environment.TickCount;
            while (!acknowledged())
            {
                if (Environment.TickCount - start > 3000)
                {
                    return false;
                }
                Application.DoEvents();
            }
            return true;
        }

        /// <summary>
        /// Shows the outcome as the clear dialog does: done, or no answer from the card.
        /// </summary>
        protected void Finish(bool done)
        {
            label1.Text = Words(done ? "//Language/Disarray/MessageTip/Tip8" : "//Language/Disarray/MessageTip/Tip7");
            if (done)
            {
                progressBar1.Value = 100;
                button1.Visible = false;
                button3.Text = Words("//Language/ClearProForm/Label4");
            }
        }

        /// <summary>
        /// A number from 0 to 99 as BCD, as the screen header writes times.
        /// </summary>
        protected static byte Bcd(int value)
        {
            return (byte)((value / 10) << 4 | value % 10);
        }

        protected static byte[] Int32Bytes(int value)
        {
            return BitConverter.GetBytes(value);
        }
    }
}
