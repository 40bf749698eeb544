using System;
using System.Linq;
using System.Windows.Forms;
using PelvoMex;
using LEDShowCX.UserClass;
using static PelvoMex.LEDCommunication;

namespace LEDShowCX.UserForms
{
    /// <summary>
    /// Sends the current screen's programs to the card: the screen header in the 0x43 frame, then the
    /// program data in numbered 0x44 packets, each acknowledged before the next, the card naming a
    /// packet it wants again.
    /// </summary>
    public class ProgressForm : CardForm
    {
        /// <summary>
        /// Program bytes in one packet: what a UDP datagram carries (65507 bytes) less the 11 bytes
        /// of the 0x44 frame's own header; the frame's 16-bit length field allows this too.
        /// </summary>
        public const int PacketData = 65507 - 11;

        public ProgressForm()
        {
            Shown += delegate { Run(); };
        }

        public void LoadLanguage()
        {
            LoadLanguage("//Language/ProgressFrom/Title");
        }

        /// <summary>
        /// The download data of the current screen: each element made into its file (MakeClass), then
        /// the screen header and the program data that BaseGenerate builds from them. False where the
        /// screen has nothing to send; the empty-program message has then been shown.
        /// </summary>
        public static bool BuildDownloadData(out byte[] header, out byte[] program)
        {
            header = program = null;
            if (!new MakeClass().MakeOutData())
            {
                return false;
            }
            BaseGenerate generate = new BaseGenerate(ConstPara.CurScreen);
            header = generate.GetScrConfigBytes();
            program = generate.GetProgramBytes();
            return true;
        }

        protected override void Run()
        {
            byte[] header, program;
            if (!BuildDownloadData(out header, out program))
            {
                Close();
                return;
            }
            button1.Enabled = false;
            if (FindCard())
            {
                SendData(header, program);
            }
            button1.Enabled = true;
        }

        /// <summary>
        /// Sends the header and the program packets, and shows how it went.
        /// </summary>
        public bool SendData(byte[] header, byte[] program)
        {
            MainForm.psendSetup1 = false;
            if (!Send(GenerateData.pGetScreenFrame(header), () => MainForm.psendSetup1))
            {
                Finish(false);
                return false;
            }
            int count = Math.Max(1, (program.Length + PacketData - 1) / PacketData);
            int number = 1;
            while (number <= count)
            {
                progressBar1.Value = (number - 1) * 100 / count;
                MainForm.ppackageNum = Int32Bytes(number);
                MainForm.psendSetup2 = MainForm.psendSetupErr2 = false;
                byte[] data = program.Skip((number - 1) * PacketData).Take(PacketData).ToArray();
                if (!Send(GenerateData.pGetProgramFrame(Int32Bytes(count), Int32Bytes(number), data), () => MainForm.psendSetup2 || MainForm.psendSetupErr2))
                {
                    Finish(false);
                    return false;
                }
                if (MainForm.psendSetupErr2)
                {
                    label1.Text = Words("//Language/ProgressFrom/Error");
                    return false;
                }
                number = BitConverter.ToInt32(MainForm.ppackageNum, 0);
            }
            Finish(true);
            return true;
        }
    }
}
