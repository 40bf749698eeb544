using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;
using static PelvoMex.LEDCommunication;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Firmware upgrade: the card is asked for its MAC (0xA0) and told to upgrade (0x3B), then the
    /// chosen file goes over in numbered packets: 0xA2 with the packet count, 0xA3 for each packet
    /// (from 1), each answered with the number of the packet the card wants next, and 0xA4 at the end.
    /// </summary>
    public class UpdateForm : CardForm
    {
        /// <summary>
        /// Firmware bytes in one 0xA3 packet.
        /// </summary>
        public const int PacketData = 1024;

        private readonly Button fileButton = new Button();
        private readonly Label fileLabel = new Label();
        private string fileName;

        public UpdateForm()
        {
            fileButton.AutoSize = fileLabel.AutoSize = true;
            fileButton.Click += delegate
            {
                using (OpenFileDialog dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        fileName = dialog.FileName;
                        fileLabel.Text = fileName;
                    }
                }
            };
            options.Controls.AddRange(new Control[] { fileButton, fileLabel });
        }

        public void LoadLanguage()
        {
            LoadLanguage("//Language/UpdateForm/Title");
            fileButton.Text = Words("//Language/UpdateForm/File");
        }

        protected override void Run()
        {
            if (fileName == null || !FindCard())
            {
                return;
            }
            button1.Enabled = false;
            Finish(Upgrade(File.ReadAllBytes(fileName)));
            button1.Enabled = true;
        }

        public bool Upgrade(byte[] firmware)
        {
            MainForm.sendQuery = false;
            if (!Send(GenerateData.GetQueryFrame(), () => MainForm.sendQuery))
            {
                return false;
            }
            byte[] mac = (byte[])ConstPara.CurMAC.Clone();
            ConstPara.CurSocket.OpenClient();
            ConstPara.CurSocket.SendClientData(GenerateData.pGetUpgradeFrame(mac));
            ConstPara.CurSocket.CloseClient();
            int count = Math.Max(1, (firmware.Length + PacketData - 1) / PacketData);
            MainForm.sendSetup1 = false;
            if (!Send(GenerateData.GetSetup1(mac, Int32Bytes(count)), () => MainForm.sendSetup1))
            {
                return false;
            }
            int number = 1;
            while (number <= count)
            {
                progressBar1.Value = (number - 1) * 100 / count;
                MainForm.sendSetup2 = false;
                byte[] data = firmware.Skip((number - 1) * PacketData).Take(PacketData).ToArray();
                if (!Send(GenerateData.GetSetup2(mac, data, Int32Bytes(number)), () => MainForm.sendSetup2))
                {
                    return false;
                }
                number = BitConverter.ToInt32(MainForm.packageNum, 0);
            }
            MainForm.sendSetup3 = false;
            return Send(GenerateData.GetSetup3(mac), () => MainForm.sendSetup3);
        }
    }
}
