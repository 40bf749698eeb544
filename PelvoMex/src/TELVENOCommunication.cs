/*
 * Provides serial-port–based communication classes and UDP send and receive helpers.
 * TELVENOCommunication extends SerialPort with an 8-byte version buffer, a 4-byte capacity buffer,
 * interrupt flags, and progress events kept in the component's inherited Events list. The
 * per-transport subclasses add only constructors. TELVENOBaseSocket nests a UDP client that opens,
 * sends on and closes a new UdpClient for every message. It also nests a UDP server that binds one
 * UdpClient at Start and receives one datagram per thread, each thread starting the next until
 * Stop closes and clears the client.
 */
using System;
using System.Text;
using System.Diagnostics;

using System.ComponentModel;

using System.IO.Ports;

using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PelvoMex
{
    #region TELVENOCommunication

    /// <summary>
    /// Deriving from SerialPort, and so from Component, supplies the Events list that the
    /// SendProgress and ReceiveProgress accessors store their handlers in.
    /// </summary>
    public abstract class TELVENOCommunication : SerialPort
    {
        /// <summary>
        /// None is listed first, so it has the value 0 and is what a field of this type holds
        /// before assignment.
        /// </summary>
        public enum ONOFFType : int
        {
            None,
            ON,
            OFF
        }

        #region 成员变量

        /// <summary>
        /// Handlers are looked up by these objects' identity, not their value, and being static
        /// they are shared by every instance, so adding and raising must use the same field.
        /// </summary>
        static readonly object EVENT_SENDPROGRESS = new object();
        static readonly object EVENT_RECEIVEPROGRESS = new object();

        /// <summary>
        /// These flags are read and written through InterruptSend and InterruptReceive.
        /// </summary>
        protected bool sendInterrupt;
        protected bool receInterrupt;

        /// <summary>
        /// HardVersion decodes these 8 bytes, and HardCapacity reads the 4 capacity bytes
        /// little-endian.
        /// </summary>
        protected byte[] _HardVersion = new byte[8];
        protected byte[] _HardCapacity = new byte[4];

        #endregion

        #region 成员属性

        /// <summary>
        /// 设备版本
        /// </summary>
        public virtual string HardVersion
        {
            // All 8 bytes are decoded, so zero bytes after a shorter version text stay in the
            // string as '\0' characters.
            get { return Encoding.Default.GetString(_HardVersion); }
        }
        /// <summary>
        /// 设备容量
        /// </summary>
        public virtual int HardCapacity
        {
            get
            {
                // Byte 0 is the least significant: bytes {0x00, 0x10, 0x00, 0x00} give 0 + (0x10
                // << 8) = 4096, and a top byte of 0x80 or more sets the sign bit and yields a
                // negative number.
                int _capcapacity = _HardCapacity[0];
                _capcapacity += _HardCapacity[1] << 8;
                _capcapacity += _HardCapacity[2] << 16;
                _capcapacity += _HardCapacity[3] << 24;
                return _capcapacity;
            }
        }

        public virtual bool InterruptReceive
        {
            // The setter only stores the value when it differs and raises no event.
            set { if (value != receInterrupt) { receInterrupt = value; } }
            get { return receInterrupt; }
        }

        public virtual bool InterruptSend
        {
            set { if (value != sendInterrupt) { sendInterrupt = value; } }
            get { return sendInterrupt; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOCommunication()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOCommunication(IContainer container)
            : base(container)
        {
        }

        #endregion

        #region 自定义事件

        /// <summary>
        /// 数据发送进度事件
        /// </summary>
        public event EventHandler SendProgress
        {
            // The handler is kept in the inherited Events list under the static key, so code
            // raising the event must fetch it with EVENT_SENDPROGRESS.
            add { Events.AddHandler(EVENT_SENDPROGRESS, value); }
            remove { Events.RemoveHandler(EVENT_SENDPROGRESS, value); }
        }
        /// <summary>
        /// 数据接收进度事件
        /// </summary>
        public event EventHandler ReceiveProgress
        {
            add { Events.AddHandler(EVENT_RECEIVEPROGRESS, value); }
            remove { Events.RemoveHandler(EVENT_RECEIVEPROGRESS, value); }
        }

        #endregion

        #region 成员方法

        /// <summary>
        /// 获取版本号
        /// </summary>
        [Conditional("DEBUG")]
        protected void GetVersion()
        {
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// 通信类-串口COM
    /// </summary>
    public class TELVENOBaseCom : TELVENOCommunication
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseCom()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseCom(IContainer container)
            : base(container)
        {
        }
    }

    /// <summary>
    /// 通信类-并口LPT
    /// </summary>
    public class TELVENOBaseLpt : TELVENOCommunication
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseLpt()
        {
        }
    }

    /// <summary>
    /// 通信类-红外控制
    /// </summary>
    public class TELVENOBaseInfrared : TELVENOCommunication
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseInfrared()
        {
        }
    }

    /// <summary>
    /// 通信类-蓝牙控制
    /// </summary>
    public class TELVENOBaseBluetooth : TELVENOCommunication
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseBluetooth()
        {
        }
    }

    /// <summary>
    /// 通信类-WIFI 控制
    /// </summary>
    public class TELVENOBaseWiFi : TELVENOCommunication
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseWiFi()
        {
        }
    }

    /// <summary>
    /// 通信类-ZigBee控制
    /// </summary>
    public class TELVENOBaseZigBee : TELVENOCommunication
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseZigBee()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseZigBee(IContainer container)
            : base(container)
        {
        }
    }

    /// <summary>
    /// 通信类-SOCKET控制
    /// </summary>
    public class TELVENOBaseSocket : TELVENOCommunication
    {
        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseSocket()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        public TELVENOBaseSocket(IContainer container)
            : base(container)
        {
        }

        #region 内部类-----UDP_Client

        /// <summary>
        /// Holds the destination endpoint for outgoing datagrams, which starts as IPAddress.Any
        /// with port 0 until Client, ClientAddress or ClientPort is set.
        /// </summary>
        public class UDP_Client
        {
            #region 成员变量
            private IPAddress _ClientAddress = IPAddress.Any;
            private int _ClientPort = 0;
            private byte[] _data = new byte[0];
            #endregion

            #region 成员属性

            public IPEndPoint Client
            {
                // The getter builds a fresh IPEndPoint from the two fields on every call, and the
                // setter copies the address and port out of the endpoint it is given.
                get { return new IPEndPoint(_ClientAddress, _ClientPort); }
                set { _ClientAddress = value.Address; _ClientPort = value.Port; }
            }
            public IPAddress ClientAddress
            {
                get { return _ClientAddress; }
                set { _ClientAddress = value; }
            }
            public int ClientPort
            {
                get { return _ClientPort; }
                set { _ClientPort = value; }
            }
            #endregion

            /// <summary>
            /// Stores the message in _data and sends it to the current Client endpoint, passing any
            /// socket exception on to the caller.
            /// </summary>
            public void SendMessage(byte[] message)
            {
                _data = message;
                try
                {
                    SendUDPMessage(_data);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            /// <summary>
            /// Connect fixes the default remote endpoint so Send needs no address, and the finally
            /// block closes the socket whether or not the send succeeded.
            /// </summary>
            private int SendUDPMessage(byte[] _data)
            {
                UdpClient _UDPClient = null;
                try
                {
                    _UDPClient = new UdpClient();
                    _UDPClient.Connect(Client);
                    return _UDPClient.Send(_data, _data.Length);
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    if (_UDPClient != null)
                    {
                        _UDPClient.Close();
                    }
                }
            }
        }

        #endregion

        #region 内部类-----UDP_Server

        /// <summary>
        /// Listens on ClientPort after Start and reports each received datagram through
        /// OnReceivedData, raised on the background receive thread.
        /// </summary>
        public class UDP_Server
        {
            #region 成员变量
            // 异步执行线程：
            private Thread _ThreadReceive;
            /// <summary>
            /// Receive overwrites this by reference with the sender's endpoint, so after a receive
            /// it holds the last sender, which is passed as the sender argument of OnReceivedData.
            /// </summary>
            private IPEndPoint _Server = new IPEndPoint(IPAddress.Any, 0);
            /// <summary>
            /// This is the local port the listener binds in InitializeClient, and 0 lets the system
            /// choose one; it must be set before Start, because a client that already exists is not
            /// rebuilt.
            /// </summary>
            private int _ClientPort = 0;
            private String _Message = null;
            private UdpClient _UDPClient;
            private int _bufferSize = 1024;
            private int _BytesReceived = 0;
            #endregion

            #region 事件与委托

            public delegate void OnReceivedDataHandler(Object sender, DataReceivedEventArgs e);
            public delegate void OnStateChangedHandler(Object sender, ServerStateChangeEventArgs e);

            public event OnReceivedDataHandler OnReceivedData;
            public event OnStateChangedHandler OnStateChanged;

            #endregion

            #region 成员属性
            public Int32 BufferSize
            {
                get { return _bufferSize; }
                set { _bufferSize = value; }
            }
            public Int32 BytesReceived
            {
                get { return _BytesReceived; }
            }
            public String Message
            {
                get { return _Message; }
            }
            public int ClientPort
            {
                get { return _ClientPort; }
                set { _ClientPort = value; }
            }
            #endregion

            /// <summary>
            /// Each pass clears Message, blocks for one datagram, hands the bytes and sender to
            /// subscribers, and then pauses before the finally block starts the next pass.
            /// </summary>
            private void DataReceiveProc()
            {
                _Message = "";
                byte[] data = new byte[BufferSize];
                try
                {
                    if (_UDPClient != null)
                    {
                        // This blocks until a datagram arrives, and closing the client in Stop
                        // makes it throw, which sends control into the catch block.
                        data = _UDPClient.Receive(ref _Server);
                    }
                    if (OnReceivedData != null)
                    {
                        // Handlers run on the receive thread, so UI code must marshal back to its
                        // own thread, and an exception thrown by a handler is reported as a stop
                        // through OnStateChanged.
                        OnReceivedData(_Server, new DataReceivedEventArgs(data));
                    }
                    // Together with thread start-up, this pause puts at least 100 ms between the
                    // end of one receive and the start of the next.
                    Thread.Sleep(100);
                }
                catch (Exception)
                {
                    // Subscribers learn that the server stopped running; the exception ends here,
                    // as on this thread nothing could catch it and the process would end.
                    if (OnStateChanged != null)
                    {
                        OnStateChanged(this, new ServerStateChangeEventArgs(false));
                    }
                }
                finally
                {
                    // The finally block starts a fresh receive thread after every pass, including
                    // one that ended in an exception, so each thread handles exactly one datagram
                    // and the loop continues until Stop has closed and cleared the client.
                    if (_UDPClient != null)
                    {
                        InitializeThread();
                    }
                }
            }
            /// <summary>
            /// Because the client is created only when null, calling Start twice reuses the bound
            /// socket but still starts a second receive thread.
            /// </summary>
            private void InitializeClient()
            {
                if (_UDPClient == null)
                {
                    _UDPClient = new UdpClient(ClientPort);
                }
            }
            /// <summary>
            /// Each call replaces _ThreadReceive, so Stop can reach only the most recently started
            /// thread.
            /// </summary>
            private void InitializeThread()
            {
                try
                {
                    _ThreadReceive = new Thread(new ThreadStart(DataReceiveProc));
                    _ThreadReceive.Start();
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            /// <summary>
            /// The client must exist before the thread runs: a pass with a null client skips
            /// Receive, reports a zero-filled BufferSize-length array, and starts no further
            /// thread.
            /// </summary>
            public void Start()
            {
                InitializeClient();
                InitializeThread();
            }
            public void Stop()
            {
                try
                {
                    // _ThreadReceive is only assigned by InitializeThread, so a server that was
                    // never started has no thread to abort.
                    if (_ThreadReceive != null)
                    {
                        _ThreadReceive.Abort();
                    }
                    if (_UDPClient != null)
                    {
                        _UDPClient.Close();
                        // Setting the client to null is what keeps the finally block in
                        // DataReceiveProc from starting another receive thread.
                        _UDPClient = null;
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            /// <summary>
            /// The finalizer runs Stop when the garbage collector reclaims the server, so the
            /// socket is closed even if Stop was never called.
            /// </summary>
            ~UDP_Server()
            {
                Stop();
            }
        }

        #endregion

        #region 内部类-----DataReceivedEventArgs

        /// <summary>
        /// The constructor stores the array reference as given, so the handler sees the same array
        /// that Receive returned.
        /// </summary>
        public class DataReceivedEventArgs : EventArgs
        {
            #region 成员变量
            private byte[] m_Data;
            #endregion
            public DataReceivedEventArgs(byte[] data)
            {
                Data = data;
            }
            #region 成员属性
            /// <summary>
            /// 获取服务器发回的数据.
            /// </summary>
            public byte[] Data
            {
                get
                {
                    return m_Data;
                }
                set
                {
                    m_Data = value;
                }
            }
            #endregion
        }

        #endregion

        #region 内部类-----ServerStateChangeEventArgs

        /// <summary>
        /// In this file the only place this is raised is DataReceiveProc, always with false.
        /// </summary>
        public class ServerStateChangeEventArgs : EventArgs
        {
            #region 成员变量
            private bool m_Running;
            #endregion
            public ServerStateChangeEventArgs(bool state)
            {
                Running = state;
            }
            #region 成员属性
            /// <summary>
            /// 服务器运行状态.
            /// </summary>
            public bool Running
            {
                get
                {
                    return m_Running;
                }
                set
                {
                    m_Running = value;
                }
            }
            #endregion
        }

        #endregion
    }
}
