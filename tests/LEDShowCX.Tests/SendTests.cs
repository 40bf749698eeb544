using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LEDShowCX.UserClass;
using LEDShowCX.UserForms;
using PelvoMex;
using Xunit;

namespace LEDShowCX.Tests
{
    public class SendTests
    {
        [Fact]
        public void SendingGivesTheScreenFrameAndEveryPacketInOrderAndAPacketAgainWhenAsked()
        {
            MainForm form = MainFormHost.Form;
            var received = new List<byte[]>();
            var card = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            card.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            card.Bind(new IPEndPoint(IPAddress.Parse("127.0.0.6"), 10101));
            bool askedAgain = false;
            var thread = new Thread(() =>
            {
                var buffer = new byte[65536];
                try
                {
                    while (true)
                    {
                        EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        int n = card.ReceiveFrom(buffer, ref from);
                        byte[] frame = buffer.Take(n).ToArray();
                        lock (received) received.Add(frame);
                        // The normal reply is 4 bytes: 4, 0, the frame's byte 2 with its top bit
                        // set, then 0.
                        byte[] reply = { 4, 0, (byte)(frame[2] | 0x80), 0 };
                        // The first time packet 2 arrives, the card asks for it again.
                        if (frame[2] == 0x44 && BitConverter.ToInt32(frame, 7) == 2 && !askedAgain)
                        {
                            askedAgain = true;
                            reply = new byte[] { 8, 0, 0xC4, 1, 2, 0, 0, 0 };
                        }
                        // The reply goes to port 10101 on the sender's address, not to the port
                        // the datagram came from.
                        card.SendTo(reply, new IPEndPoint(((IPEndPoint)from).Address, 10101));
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true };
            thread.Start();
            ConstPara.LocalIP = IPAddress.Parse("127.0.0.1");
            ConstPara.CurSocket.LocalIP = ConstPara.LocalIP;
            ConstPara.CurSocket.ClientIP = IPAddress.Parse("127.0.0.6");

            byte[] header = Enumerable.Range(0, 324).Select(i => (byte)i).ToArray();
            // The program is PacketData * 2 + 100 bytes, which the asserts expect as three packets
            // numbered 1 to 3, each with the total 3 at offset 3.
            byte[] program = Enumerable.Range(0, ProgressForm.PacketData * 2 + 100).Select(i => (byte)(i * 7)).ToArray();
            bool sent;
            using (var dialog = new ProgressForm())
                sent = dialog.SendData(header, program);
            card.Close();

            Assert.True(sent);
            Assert.Equal(0x43, received[0][2]);
            // The first frame has 0x43 at byte 2, followed from offset 3 by the 324 header bytes.
            Assert.Equal(header, received[0].Skip(3).ToArray());
            int[] numbers = received.Skip(1).Select(f => BitConverter.ToInt32(f, 7)).ToArray();
            Assert.Equal(new[] { 1, 2, 2, 3 }, numbers);
            Assert.All(received.Skip(1), f => Assert.Equal(3, BitConverter.ToInt32(f, 3)));
            // The payload starts at offset 11. Dropping the first copy of packet 2 (index 1 after
            // the header frame) leaves packets 1, 2 and 3, whose joined payloads must equal the
            // program bytes.
            byte[] assembled = received.Skip(1).Where((f, i) => i != 1).SelectMany(f => f.Skip(11)).ToArray();
            Assert.Equal(program, assembled);
        }

        [Fact]
        public void ExportWritesTheScreenHeaderAndProgramData()
        {
            MainForm form = MainFormHost.Form;
            var screen = new LEDProject.ScreenData();
            screen.Scr = ModelTests.NewScreen(128, 32);
            var program = new BaseProgram();
            var clock = new BaseEntity { EntityType = 8, Name = "Clock-1" };
            program.AddData(clock);
            // A temperature element gets no source file; it still gets its record, at its place.
            var temperature = new BaseEntity { EntityType = 10, Name = "Temp-1", X = 64, Y = 16, Width = 32, Height = 16 };
            program.AddData(temperature);
            screen.AddProg(program);
            ConstPara.CurScreen = screen;
            File.Delete(ConstPara.AppProjPath + "01.bin");
            string folder = Path.Combine(Path.GetTempPath(), "ledshow-export-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            using (var dialog = new ExportForm())
                Assert.True(dialog.Export(folder));
            // Bytes 0-7 of screen.bin are the ASCII text V1.00.01, and bytes 8-9 hold the width
            // 128 as a little-endian 16-bit value.
            byte[] header = File.ReadAllBytes(Path.Combine(folder, "screen.bin"));
            Assert.Equal("V1.00.01", System.Text.Encoding.ASCII.GetString(header, 0, 8));
            Assert.Equal(128, header[8] | header[9] << 8);
            Assert.Equal(1, header[36] | header[37] << 8);
            byte[] data = File.ReadAllBytes(Path.Combine(folder, "program.bin"));
            Assert.Equal(2, data[13]);
            // At 50 + 64 + 2 the temperature's record holds four 16-bit values: X 64, Y 16, X +
            // Width - 1 = 95 and Y + Height - 1 = 31.
            Assert.Equal(new[] { 64, 16, 95, 31 }, Enumerable.Range(0, 4).Select(i => (int)BitConverter.ToUInt16(data, 50 + 64 + 2 + 2 * i)).ToArray());
            // The temperature's data starts where the clock's ends: at the end of the file.
            Assert.Equal(data.Length, BitConverter.ToInt32(data, 50 + 64 + 10));
        }
    }
}
