// Stand-in for the LED controller card: a UDP peer on port 10101 at the address given on the command
// line (and on 255.255.255.255 for the discovery broadcast), answering each request the program sends
// with the reply its parser expects, from its own address to the sender's port 10101.
// It keeps what it receives in its folder: card.log (each request as hex, with what it means), the
// download data of a program send (screen.bin from the 0x43 frame, program.bin from the 0x44 packets)
// and a firmware upgrade (firmware.bin from the 0xA3 packets).
// Usage: mono Card.exe 127.0.0.5 [folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CardStandIn
{
    public class Card
    {
        public const int Port = 10101;
        private readonly IPAddress address;
        private readonly string folder;
        private readonly byte[] mac;
        private readonly Socket unicast, broadcast;
        private readonly SortedDictionary<int, byte[]> packets = new SortedDictionary<int, byte[]>();
        private readonly List<byte> firmware = new List<byte>();
        private readonly object sync = new object();

        public static void Main(string[] args)
        {
            Card card = new Card(IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.5"), args.Length > 1 ? args[1] : ".");
            Console.WriteLine("card at " + card.address + ":" + Port + ", files in " + Path.GetFullPath(card.folder));
            card.Run();
            Thread.Sleep(Timeout.Infinite);
        }

        public Card(IPAddress address, string folder)
        {
            this.address = address;
            this.folder = folder;
            byte[] ip = address.GetAddressBytes();
            mac = new byte[] { 0x02, 0x00, ip[0], ip[1], ip[2], ip[3] };
            Directory.CreateDirectory(folder);
            unicast = Open(address);
            broadcast = Open(IPAddress.Broadcast);
        }

        private static Socket Open(IPAddress at)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
            socket.Bind(new IPEndPoint(at, Port));
            return socket;
        }

        /// <summary>
        /// Answers on both sockets on background threads until the process ends or Stop is called.
        /// </summary>
        public void Run()
        {
            foreach (Socket socket in new[] { unicast, broadcast })
            {
                Socket s = socket;
                new Thread(() => Listen(s)) { IsBackground = true }.Start();
            }
        }

        public void Stop()
        {
            unicast.Close();
            broadcast.Close();
        }

        private void Listen(Socket socket)
        {
            byte[] buffer = new byte[65536];
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try
                {
                    n = socket.ReceiveFrom(buffer, ref from);
                }
                catch (Exception)
                {
                    return;
                }
                byte[] frame = buffer.Take(n).ToArray();
                IPAddress sender = ((IPEndPoint)from).Address;
                if (n < 3 || sender.Equals(address))
                {
                    continue;
                }
                byte[] reply;
                lock (sync)
                {
                    reply = Answer(frame);
                }
                if (reply != null)
                {
                    reply[0] = (byte)reply.Length;
                    reply[1] = (byte)(reply.Length >> 8);
                    unicast.SendTo(reply, new IPEndPoint(sender, Port));
                }
            }
        }

        private void Log(byte[] frame, string meaning)
        {
            File.AppendAllText(Path.Combine(folder, "card.log"),
                BitConverter.ToString(frame.Take(64).ToArray()).Replace("-", " ") + (frame.Length > 64 ? " ..." : "") + " | " + meaning + Environment.NewLine);
        }

        private static int Int32At(byte[] b, int at)
        {
            return b[at] | b[at + 1] << 8 | b[at + 2] << 16 | b[at + 3] << 24;
        }

        private static int Bcd(byte b)
        {
            return (b >> 4) * 10 + (b & 0x0F);
        }

        private static byte[] Status(byte code, byte status)
        {
            return new byte[] { 0, 0, code, status };
        }

        // The reply to one request, or null where the program reads none.
        private byte[] Answer(byte[] f)
        {
            byte cmd = f[2];
            byte[] ip = address.GetAddressBytes();
            switch (cmd)
            {
                case 0x46:
                    Log(f, "query");
                    byte[] c6 = new byte[52];
                    c6[2] = 0xC6;
                    ip.CopyTo(c6, 34);
                    new byte[] { 255, 0, 0, 0 }.CopyTo(c6, 38);
                    new byte[] { ip[0], 0, 0, 1 }.CopyTo(c6, 42);
                    mac.CopyTo(c6, 46);
                    return c6;
                case 0x53:
                    Log(f, "set IP " + string.Join(".", f.Skip(10).Take(4)) + " mask " + string.Join(".", f.Skip(14).Take(4)) + " gateway " + string.Join(".", f.Skip(18).Take(4)));
                    return Status(0xD3, 0);
                case 0x37:
                    Log(f, f.Length >= 10
                        ? string.Format("time 20{0:00}-{1:00}-{2:00} {3:00}:{4:00}:{5:00} weekday {6}", Bcd(f[3]), Bcd(f[4]), Bcd(f[5]), Bcd(f[6]), Bcd(f[7]), Bcd(f[8]), f[9])
                        : "time");
                    return Status(0xB7, 0);
                case 0x38:
                    Log(f, "brightness " + (f.Length > 3 ? f[3].ToString() : "?"));
                    return Status(0xB8, 0);
                case 0x39:
                    Log(f, f.Length == 4 ? (f[3] == 1 ? "turn on" : f[3] == 2 ? "turn off" : "switch " + f[3])
                        : f.Length >= 9 ? string.Format("timed on {0:00}:{1:00} off {2:00}:{3:00} weekdays {4:X4}", Bcd(f[3]), Bcd(f[4]), Bcd(f[5]), Bcd(f[6]), f[7] | f[8] << 8)
                        : "switch");
                    return Status(0xB9, 0);
                case 0x3A:
                    Log(f, "on/off " + (f.Length > 3 ? f[3].ToString() : "?"));
                    return Status(0xBA, 0);
                case 0x3F:
                    Log(f, "clear");
                    return Status(0xBF, 0);
                case 0x3B:
                    Log(f, "upgrade");
                    return null;
                case 0x3D:
                    Log(f, "bad-block check");
                    return null;
                case 0x43:
                    Log(f, "screen header, " + (f.Length - 3) + " bytes");
                    File.WriteAllBytes(Path.Combine(folder, "screen.bin"), f.Skip(3).ToArray());
                    packets.Clear();
                    return Status(0xC3, 0);
                case 0x44:
                    int count = Int32At(f, 3), current = Int32At(f, 7);
                    Log(f, "program packet " + current + " of " + count + ", " + (f.Length - 11) + " bytes");
                    packets[current] = f.Skip(11).ToArray();
                    if (packets.Count == count)
                    {
                        File.WriteAllBytes(Path.Combine(folder, "program.bin"), packets.Values.SelectMany(p => p).ToArray());
                        Log(f, "program data complete");
                    }
                    return Status(0xC4, 0);
                case 0xA0:
                    Log(f, "query (upgrade)");
                    byte[] a0 = new byte[22];
                    a0[2] = 0xA0;
                    ip.CopyTo(a0, 4);
                    new byte[] { 255, 0, 0, 0 }.CopyTo(a0, 8);
                    new byte[] { ip[0], 0, 0, 1 }.CopyTo(a0, 12);
                    mac.CopyTo(a0, 16);
                    return a0;
                case 0xA1:
                    Log(f, "set IP (upgrade)");
                    return Status(0xA1, 0);
                case 0xA2:
                    Log(f, "upgrade start");
                    firmware.Clear();
                    return Status(0xA2, 0);
                case 0xA3:
                    int number = Int32At(f, 9);
                    Log(f, "upgrade packet " + number + ", " + (f.Length - 13) + " bytes");
                    firmware.AddRange(f.Skip(13));
                    byte[] a3 = new byte[8];
                    a3[2] = 0xA3;
                    BitConverter.GetBytes(number + 1).CopyTo(a3, 4);
                    return a3;
                case 0xA4:
                    Log(f, "upgrade end, " + firmware.Count + " bytes");
                    File.WriteAllBytes(Path.Combine(folder, "firmware.bin"), firmware.ToArray());
                    return Status(0xA4, 0);
                default:
                    Log(f, "command " + cmd.ToString("X2"));
                    return cmd < 0x80 ? Status((byte)(cmd | 0x80), 0) : null;
            }
        }
    }
}
