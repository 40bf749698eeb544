using System;
using System.IO;
using System.Net;
using CardStandIn;
using LEDShowCX.UserClass;
using Xunit;

namespace LEDShowCX.Tests
{
    public class CardTests
    {
        private static void Reply(params byte[] reply)
        {
            MainForm.receiveBytes = reply;
            MainFormHost.Call("BscoketResolve", reply[2]);
        }

        [Fact]
        public void TheReplyParserSetsFlagsAndAddressesFromReplies()
        {
            MainForm form = MainFormHost.Form;
            MainForm.psendtiming = false;
            Reply(4, 0, 0xB7, 1);
            Assert.False(MainForm.psendtiming);   // an error status acknowledges nothing
            Reply(4, 0, 0xB7, 0);
            Assert.True(MainForm.psendtiming);

            var c6 = new byte[52];
            c6[0] = 52; c6[2] = 0xC6;
            new byte[] { 10, 1, 2, 3, 255, 255, 0, 0, 10, 1, 0, 1, 2, 0, 0, 0, 0, 9 }.CopyTo(c6, 34);
            Reply(c6);
            Assert.True(MainForm.psendQuery);
            Assert.Equal(new byte[] { 10, 1, 2, 3 }, ConstPara.CurIP);
            Assert.Equal(new byte[] { 255, 255, 0, 0 }, ConstPara.CurMask);
            Assert.Equal(new byte[] { 2, 0, 0, 0, 0, 9 }, ConstPara.CurMAC);

            // The program packets: 0 moves on to the next packet, 1 asks for the one it names again.
            MainForm.ppackageNum = new byte[] { 4, 0, 0, 0 };
            Reply(4, 0, 0xC4, 0);
            Assert.Equal(5, BitConverter.ToInt32(MainForm.ppackageNum, 0));
            Reply(8, 0, 0xC4, 1, 2, 0, 0, 0);
            Assert.Equal(2, BitConverter.ToInt32(MainForm.ppackageNum, 0));
            MainForm.psendSetupErr2 = false;
            Reply(4, 0, 0xC4, 2);
            Assert.True(MainForm.psendSetupErr2);
        }

        [Fact]
        public void QueryFindsACardThatAnswersOnLoopback()
        {
            MainForm form = MainFormHost.Form;
            string folder = Path.Combine(Path.GetTempPath(), "ledshow-card-" + Guid.NewGuid());
            var card = new Card(IPAddress.Parse("127.0.0.5"), folder);
            card.Run();
            try
            {
                Assert.True(LocalNetWork.QueryCurNet());
                Assert.Equal(new byte[] { 127, 0, 0, 5 }, ConstPara.CurIP);
                Assert.Equal(IPAddress.Parse("127.0.0.1"), ConstPara.LocalIP);
                Assert.Contains("query", File.ReadAllText(Path.Combine(folder, "card.log")));
            }
            finally
            {
                card.Stop();
            }
        }
    }
}
