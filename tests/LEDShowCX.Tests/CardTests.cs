using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CardStandIn;
using LEDShowCX.UserClass;
using PelvoMex;
using Xunit;

namespace LEDShowCX.Tests
{
    public class CardTests
    {
        /// <summary>
        /// receiveBytes is set before the call, and reply[2], the command code, picks which reply
        /// the parser handles.
        /// </summary>
        private static void Reply(params byte[] reply)
        {
            MainForm.receiveBytes = reply;
            MainFormHost.Call("BsocketResolve", reply[2]);
        }

        [Fact]
        public void TheReplyParserSetsFlagsAndAddressesFromReplies()
        {
            MainForm form = MainFormHost.Form;
            MainForm.psendtiming = false;
            // 0xB7 answers the time setting, with the status in byte 3.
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
            // A folder of its own per run keeps earlier entries out of card.log.
            string folder = Path.Combine(Path.GetTempPath(), "ledshow-card-" + Guid.NewGuid());
            // The Card skips frames from its own address and answers the sender on port 10101, so
            // the program's address on loopback comes out as 127.0.0.1.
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
                // Closing both sockets ends the Card's listening threads and frees port 10101.
                card.Stop();
            }
        }

        /// <summary>
        /// Binding to port 0 lets the system choose an unused port, which is released again when
        /// the client is disposed.
        /// </summary>
        private static int FreePort()
        {
            using (var probe = new UdpClient(0))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        [Fact]
        public void UdpServersListenPastAFailingHandlerAndStopForGood()
        {
            int port = FreePort();
            var server = new LEDCommunication.LEDBaseSocket.UDP_Server { ClientPort = port };
            var got = new System.Collections.Concurrent.ConcurrentQueue<byte>();
            server.OnReceivedData += (sender, e) =>
            {
                got.Enqueue(e.Data[0]);
                if (e.Data[0] == 1) throw new InvalidOperationException("handler fails");
            };
            server.Start();
            using (var client = new UdpClient())
            {
                client.Send(new byte[] { 1 }, 1, "127.0.0.1", port);
                Thread.Sleep(300);
                client.Send(new byte[] { 2 }, 1, "127.0.0.1", port);
            }
            // Waits at most 30 × 100 ms for both datagrams.
            for (int i = 0; i < 30 && got.Count < 2; i++) Thread.Sleep(100);
            server.Stop();
            Assert.Equal(new byte[] { 1, 2 }, got.ToArray());

            var other = new TELVENOBaseSocket.UDP_Server { ClientPort = FreePort() };
            int events = 0;
            // The handler runs on the server's own thread, so the count goes up through
            // Interlocked.
            other.OnReceivedData += (sender, e) => Interlocked.Increment(ref events);
            other.Start();
            Thread.Sleep(200);
            other.Stop();
            Thread.Sleep(300);
            // Any event counted after this point would mean the server was still receiving after
            // Stop.
            int stopped = events;
            Thread.Sleep(500);
            Assert.Equal(stopped, events);
            // A server that never started stops without error.
            new TELVENOBaseSocket.UDP_Server().Stop();
        }
    }
}
