/*
 * Finds the local machine's IPv4 addresses and uses them to broadcast device query frames. It also
 * picks a free address on the local subnet and sends that address to a device as its new IP
 * configuration. GetLocalIPList fills a static list that QueryCurNet then walks: for each address
 * it sets ConstPara.LocalIP and LocalSubnet, then broadcasts a query. ReQueryCurNet and SetCurIP
 * reuse whatever ConstPara values are left behind by that walk. Replies are detected only through
 * the MainForm.psendQuery and psendSetIP flags, which these methods clear and then poll while
 * pumping the message queue.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using static PelvoMex.LEDCommunication;
using Microsoft.Win32;

namespace LEDShowCX.UserClass
{
    public static class LocalNetWork
    {
        /// <summary>
        /// Holds a peripheral device's version and its address bytes; nothing in these methods
        /// fills it.
        /// </summary>
        public struct DeviceStruct
        {
            public string dver;
            public byte[] dipaddr;		// IP地址
            public byte[] dipsubnet;		// 子网掩码
            public byte[] dipgateway;		// 网关
            public byte[] dipMAC;
        }
        /// <summary>
        /// Describes one local IPv4 address; GetLocalIPList sets ipaddr, ipsubnet and ipMAC and
        /// leaves ipgateway null.
        /// </summary>
        public struct QueryStruct
        {
            public string ipaddr;
            public string ipsubnet;
            public string ipgateway;	// 不用填充
            public byte[] ipMAC;
        }
        /// <summary>
        /// Pairs a local address with the device reached through it, which is the element type of
        /// LinkIPList.
        /// </summary>
        public struct LinkIPStruct
        {
            public QueryStruct linklocal;
            public DeviceStruct linkdevice;
            /// <summary>
            ///构造体构造函数
            /// </summary>
            /// <param name="pqs">计算机IP</param>
            /// <param name="pds">周边设备IP</param>
            public LinkIPStruct(QueryStruct pqs, DeviceStruct pds)
            {
                this.linklocal = pqs;
                this.linkdevice = pds;
            }
        }
        /// <summary>
        /// Stays null until GetLocalIPList runs; QueryCurNet uses that null to decide whether to
        /// fill the list.
        /// </summary>
        static List<QueryStruct> LocalIPList = null;		// 本机IP地址列表
        public static QueryStruct CurLocalQuery;		// 当前选择计算机IP
        public static List<LinkIPStruct> LinkIPList = null;		// 周边设备地址列表
        /// <summary>
        /// 搜索本机IP
        /// </summary>
        public static void GetLocalIPList()
        {
            try
            {
                int niCount = 0;
                LocalIPList = new List<QueryStruct>();
                NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
                if (adapters == null)
                {
                    throw new Exception("error 10333");
                }
                niCount = adapters.Length;
                for (int i = 0; i < niCount; i++)
                {
                    NetworkInterface ni = adapters[i];
                    // Adapters with no Connection key under this registry path are skipped
                    // entirely.
                    string subKey = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + ni.Id + @"\Connection";
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(subKey, false);
                    if (rk != null)
                    {
                        string componentId = rk.GetValue("PnpInstanceID", "").ToString();
                        int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
                        rk.Close();
                        // An adapter is kept when its PnpInstanceID starts with "PCI" or when its
                        // MediaSubType is 2.
                        if ((componentId.Length > 3 && componentId.Substring(0, 3) == "PCI") || (mediaSubType != 1 && mediaSubType == 2))
                        {
                            IPInterfaceProperties adapterProperties = ni.GetIPProperties();
                            UnicastIPAddressInformationCollection uniCast = adapterProperties.UnicastAddresses;
                            if (uniCast != null)
                            {
                                int uniCastCount = uniCast.Count;
                                for (int j = 0; j < uniCastCount; j++)
                                {
                                    QueryStruct tqs = new QueryStruct();
                                    UnicastIPAddressInformation unicastIPAddressInformation = uniCast[j];
                                    // Only IPv4 unicast entries with a mask are recorded, so each
                                    // one has both an address and a subnet.
                                    if (unicastIPAddressInformation != null && unicastIPAddressInformation.IPv4Mask != null)
                                    {
                                        if (unicastIPAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                                        {
                                            tqs.ipaddr = unicastIPAddressInformation.Address.ToString();
                                            tqs.ipsubnet = unicastIPAddressInformation.IPv4Mask.ToString();
                                            // The adapter's MAC is stored with each of its
                                            // addresses, so an adapter with two IPv4 addresses
                                            // adds two entries.
                                            tqs.ipMAC = ni.GetPhysicalAddress().GetAddressBytes();
                                            LocalIPList.Add(tqs);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including the one thrown above, is replaced by a plain Exception
                // with a fixed message, and the original exception is discarded.
                throw new Exception("error 10333");
            }
        }
        /// <summary>
        /// 开始查询周边设备IP地址
        /// </summary>
        /// <returns>true or false</returns>
        public static bool QueryCurNet()
        {
            bool lret = false;
            int count = 0;
            // A non-null list is reused as is, so adapters added after the first call are not seen
            // until the list is rebuilt.
            if (LocalIPList == null)
            {
                GetLocalIPList();
            }
            count = LocalIPList.Count;
            if (count <= 0)
            {
                return (lret);
            }
            // LinkIPList is replaced with an empty list before each scan.
            LinkIPList = new List<LinkIPStruct>();
            LinkIPList.Clear();
            for (int i = 0; i < count; i++)
            {
                // Each pass overwrites CurLocalQuery and the ConstPara address fields, so after
                // the loop they describe the last local address, not the one that answered.
                CurLocalQuery = LocalIPList[i];
                MainForm.psendQuery = false;
                ConstPara.LocalIP = IPAddress.Parse(LocalIPList[i].ipaddr);
                ConstPara.LocalSubnet = IPAddress.Parse(LocalIPList[i].ipsubnet);
                ConstPara.CurSocket.LocalIP = ConstPara.LocalIP;
                // The query is sent to the limited broadcast address from the selected local
                // interface. The client socket is opened and closed around the single send.
                ConstPara.CurSocket.ClientIP = IPAddress.Parse("255.255.255.255");
                ConstPara.CurSocket.OpenClient();
                ConstPara.CurSocket.SendClientData(GenerateData.pGetQueryFrame());
                ConstPara.CurSocket.CloseClient();
                int normalTimeCount = System.Environment.TickCount;
                // Waits up to 3000 ms for psendQuery to become true. This loop never sets it, and
                // Application.DoEvents keeps messages flowing so that other handlers can run
                // meanwhile.
                while (!MainForm.psendQuery)
                {
                    if ((System.Environment.TickCount - normalTimeCount) > 3000)
                    {
                        break;
                    }
                    Application.DoEvents();
                }
                // lret only ever goes from false to true, so the method returns true if any one of
                // the local addresses saw a reply.
                if (MainForm.psendQuery == true)
                {
                    lret = MainForm.psendQuery;
                }
            }
            MainForm.psendQuery = false;
            return (lret);
        }
        /// <summary>
        /// 重新查询周边设备IP地址
        /// </summary>
        /// <returns>true or false</returns>
        public static bool ReQueryCurNet()
        {
            bool lret = false;
            MainForm.psendQuery = false;
            // IPAddress.Address holds the first octet in its lowest byte, so this constant is the
            // loopback address and no broadcast is sent from it.
            if (ConstPara.LocalIP.Address == 0x0100007FL)
            {
                return (lret);	// 127.0.0.1
            }
            ConstPara.CurSocket.LocalIP = ConstPara.LocalIP;
            ConstPara.CurSocket.ClientIP = IPAddress.Parse("255.255.255.255");
            ConstPara.CurSocket.OpenClient();
            ConstPara.CurSocket.SendClientData(GenerateData.pGetQueryFrame());
            ConstPara.CurSocket.CloseClient();
            int normalTimeCount = System.Environment.TickCount;
            // Same wait as in QueryCurNet, but with a 2000 ms limit on the single current address.
            while (!MainForm.psendQuery)
            {
                if ((System.Environment.TickCount - normalTimeCount) > 2000)
                {
                    break;
                }
                Application.DoEvents();
            }
            lret = MainForm.psendQuery;
            MainForm.psendQuery = false;
            return (lret);
        }
        /// <summary>
        /// 发送新IP地址
        /// </summary>
        /// <returns>true or false</returns>
        public static bool SetCurIP()
        {
            bool lret = false;
            // The free address comes from pinging candidates on the current local subnet, so
            // ConstPara.LocalIP must be set first.
            string availableIP = CheckExistIP();
            if (availableIP == null)
            {
                return (lret);
            }
            IPAddress tmpIP = IPAddress.Parse(availableIP);
            if (tmpIP.Address == 0 || tmpIP.Address == 0xFFFFFFFF)
            {
                return (lret);
            }
            byte[] tmpByteArr = IPAddress.Parse(availableIP).GetAddressBytes();
            // pipConfig layout is byte 0 set to zero, bytes 1 to 4 the IP, 5 to 8 the mask, and 9
            // to 12 the gateway. The same values are mirrored into ConstPara.CurIP, CurMask and
            // CurGateway.
            MainForm.pipConfig[0] = 0x00;
            MainForm.pipConfig[1] = tmpByteArr[0];		// IP地址
            MainForm.pipConfig[2] = tmpByteArr[1];
            MainForm.pipConfig[3] = tmpByteArr[2];
            MainForm.pipConfig[4] = tmpByteArr[3];
            ConstPara.CurIP[0] = tmpByteArr[0];
            ConstPara.CurIP[1] = tmpByteArr[1];
            ConstPara.CurIP[2] = tmpByteArr[2];
            ConstPara.CurIP[3] = tmpByteArr[3];
            byte[] tmpNetmaskArr = ConstPara.LocalSubnet.GetAddressBytes();
            // This check comes after CurIP has already been written, so a rejected mask still
            // leaves the new IP in ConstPara.CurIP.
            if (ConstPara.LocalSubnet.Address == 0 || ConstPara.LocalSubnet.Address == 0xFFFFFFFF)
            {
                return (lret);
            }
            MainForm.pipConfig[5] = tmpNetmaskArr[0];		// 子网掩码
            MainForm.pipConfig[6] = tmpNetmaskArr[1];
            MainForm.pipConfig[7] = tmpNetmaskArr[2];
            MainForm.pipConfig[8] = tmpNetmaskArr[3];
            ConstPara.CurMask[0] = tmpNetmaskArr[0];
            ConstPara.CurMask[1] = tmpNetmaskArr[1];
            ConstPara.CurMask[2] = tmpNetmaskArr[2];
            ConstPara.CurMask[3] = tmpNetmaskArr[3];
            MainForm.pipConfig[9] = tmpByteArr[0];		// 网关
            MainForm.pipConfig[10] = tmpByteArr[1];
            MainForm.pipConfig[11] = tmpByteArr[2];
            MainForm.pipConfig[12] = 0x01;
            ConstPara.CurGateway[0] = tmpByteArr[0];
            ConstPara.CurGateway[1] = tmpByteArr[1];
            ConstPara.CurGateway[2] = tmpByteArr[2];
            ConstPara.CurGateway[3] = 0x01;
            MainForm.psendSetIP = false;
            // The frame is addressed by ConstPara.CurMAC and carries pipConfig, and psendSetIP is
            // cleared first so that only a reply arriving after this send counts.
            ConstPara.CurSocket.SendMessage(GenerateData.pGetIPSetFrame(ConstPara.CurMAC, MainForm.pipConfig));
            int normalTimeCount = System.Environment.TickCount;
            while (!MainForm.psendSetIP)
            {
                if ((System.Environment.TickCount - normalTimeCount) > 3000)	// 大概三秒左右
                {
                    break;
                }
                Application.DoEvents();
            }
            if (MainForm.psendSetIP)
            {
                lret = true;
            }
            MainForm.psendSetIP = false;
            return (lret);
        }
        /// <summary>
        /// 检测可用IP地址
        /// </summary>
        /// <returns>可用IP地址，没有则返回 null</returns>
        public static string CheckExistIP()
        {
            int startCount = 21;
            int endCount = 255;
            string localIP = ConstPara.LocalIP.ToString();
            string[] ipStr = localIP.Split('.');
            // Candidates are .21, .26, and so on up to .251, which is 47 addresses, all with the
            // first three octets of LocalIP.
            for (int i = startCount; i <= endCount; i += 5) // 每隔5个取一个
            {
                string newIP = ipStr[0] + "." + ipStr[1] + "." + ipStr[2] + "." + i;
                IPAddress ipAddress = IPAddress.Parse(newIP);
                Ping ping = new Ping();
                // The 20 ms timeout keeps the scan short, and any status other than Success,
                // including a timeout, counts as free. An exception from Send is not caught here
                // and goes to the caller.
                PingReply reply = ping.Send(ipAddress, 20);
                if (reply.Status != IPStatus.Success)
                {
                    return (newIP);
                }
            }
            // null means every candidate answered, and SetCurIP treats that as failure.
            return (null);
        }
    }
}
