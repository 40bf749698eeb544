/*
 * Sends and receives UDP datagrams on the local network and builds the byte frames sent over them.
 * LEDBaseSocket pairs a UDP_Server, which listens through a chain of one-shot receive threads,
 * with a UDP_Client that opens a new socket for every send. BaseSocket is a second pair: a
 * listening socket read by an endless loop thread, and a sending socket that is either kept open
 * or made per message. GenerateData builds frames whose bytes 0 and 1 hold the total length, low
 * byte first, and whose byte 2 is a fixed code per frame kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
// 局域网通信协议
namespace PelvoMex
{
    /// <summary>
    /// Outer holder of the nested socket and frame types; an instance carries no state.
    /// </summary>
    public class LEDCommunication
    {
        public LEDCommunication()
        {
        }
        /// <summary>
        /// Wraps one UDP_Server and one UDP_Client with shared defaults: both ports start at 10101,
        /// and the send address has every bit set, so all four bytes are 255. The server is created
        /// here but does not listen until StartAccept runs or ServerPort is set.
        /// </summary>
        public class LEDBaseSocket
        {
            /// <summary>
            /// Keeps only a destination address and port, with no socket living between sends. They
            /// default to IPAddress.Any and port 0 until set.
            /// </summary>
            public class UDP_Client
            {//客户端
                IPAddress _ClientAddress = IPAddress.Any;
                private int _ClientPort = 0;

                /// <summary>
                /// UDP Client
                /// </summary>
                public System.Net.IPEndPoint Client
                {
                    get
                    {
                        // Built anew from the two fields on each read, so a change to
                        // ClientAddress or ClientPort takes effect on the next send.
                        return new System.Net.IPEndPoint(_ClientAddress, _ClientPort);
                    }
                    set
                    {
                        _ClientAddress = value.Address;
                        _ClientPort = value.Port;
                    }
                }
                public IPAddress ClientAddress
                {
                    get
                    {
                        return _ClientAddress;
                    }
                    set
                    {
                        _ClientAddress = value;
                    }
                }
                public int ClientPort
                {
                    get { return _ClientPort; }
                    set { _ClientPort = value; }
                }
                byte[] _data = new byte[0] { };

                /// <summary>
                /// Send failures reach the caller as the exception raised by UdpClient, and the
                /// byte count returned by SendUDPMessage is discarded.
                /// </summary>
                public void SendMessage(byte[] message)
                {
                    this._data = message;
                    try
                    {
                        SendUDPMessage(this._data);
                    }
                    catch (System.Exception exception)
                    {
                        throw exception;
                    }
                }

                private int SendUDPMessage(byte[] _data)
                {
                    // A new socket is made per call. Connect fixes the destination, Send returns
                    // the number of bytes sent, and the finally block closes the socket on success
                    // and on failure alike.
                    UdpClient client = null;
                    try
                    {
                        client = new UdpClient();
                        client.Connect(this.Client);
                        return client.Send(_data, _data.Length);
                    }
                    catch (System.Exception exception)
                    {
                        throw exception;
                    }
                    finally
                    {
                        if (client != null)
                        {
                            client.Close();
                        }
                    }
                }
            }
            /// <summary>
            /// Listens on ClientPort. Start binds the socket and starts a thread that takes one
            /// datagram, and before ending, that thread starts the next one. A running server
            /// therefore hands over from one receive thread to the next.
            /// </summary>
            public class UDP_Server
            {// 服务端接收端口配置
                public delegate void OnReceivedDataHandler(object sender, DataReceivedEventArgs e);
                /// <summary>
                /// Both events are raised on the receive thread, not on the thread that called
                /// Start.
                /// </summary>
                public event OnReceivedDataHandler OnReceivedData;                 // 收到数据时产生的事件
                public delegate void OnStateChangedHandler(object sender, ServerStateChangeEventArgs e);
                public event OnStateChangedHandler OnStateChanged;
                private Thread _ThreadReceive;
                /// <summary>
                /// Passed by ref to Receive, which overwrites it with the sender's endpoint. The
                /// same instance then goes to handlers as the sender, so successive receives share
                /// it.
                /// </summary>
                private IPEndPoint _Server = new IPEndPoint(IPAddress.Any, 0);
                /// <summary>
                /// Sizes only the initial array in DataReceiveProc; Receive returns its own array
                /// sized to the datagram.
                /// </summary>
                private int _bufferSize = 1024;
                private int _ClientPort;
                private string _Message;
                private UdpClient _UDPClient = null;
                private int _BytesReceived;
                /// <summary>
                /// True from the first Start until Stop. DataReceiveProc checks it to decide
                /// whether to start the next receive thread, and StartAccept checks it to decide
                /// whether to stop first.
                /// </summary>
                private bool _IsInit = false;

                /// <summary>
                /// UDP Receive Buffer's Size
                /// </summary>
                public int BufferSize
                {
                    get { return _bufferSize; }
                    set { _bufferSize = value; }
                }
                /// <summary>
                /// The Amount of Data that is Received From Server
                /// </summary>
                public int BytesReceived
                {
                    get { return _BytesReceived; }
                }
                public string Message
                {
                    get { return _Message; }
                }

                /// <summary>
                /// UDP Server
                /// </summary>
                public int ClientPort
                {
                    get { return _ClientPort; }
                    set { _ClientPort = value; }
                }

                public bool IsInit
                {
                    get { return _IsInit; }
                }

                /// <summary>
                /// Handles exactly one datagram per thread. If _UDPClient is null, no receive
                /// happens and handlers get the zero-filled initial array of BufferSize bytes.
                /// </summary>
                private void DataReceiveProc()
                {
                    //清除接收端缓冲字符串
                    this._Message = "";
                    //定义端小队，用于接收UDP信息
                    byte[] _Data = new byte[BufferSize];
                    try
                    {
                        if (_UDPClient != null)
                        {
                            //接收UDP服务器端点
                            _Data = _UDPClient.Receive(ref _Server);
                        }

                        if (OnReceivedData != null)
                        {
                            //调用收到数据时产生事件
                            OnReceivedData(_Server, new DataReceivedEventArgs(_Data));
                        }
                        //线程进程100ms延时，主要用来等待数据接收结束，时间不能修改。
                        Thread.Sleep(100);

                    }
                    catch (System.Exception)
                    {
                        if (OnStateChanged != null)
                        {
                            // Running = false is reported, and the exception ends here: on this
                            // thread nothing could catch it, and the process would end. The
                            // finally block may still start a new thread.
                            OnStateChanged(this, new ServerStateChangeEventArgs(false));
                        }
                    }
                    finally
                    {
                        //线程再次启动
                        lock (this)
                        {
                            // The next thread starts only while _IsInit is true and from the
                            // current receive thread. Stop clears the flag first, and a Start
                            // that follows at once starts its own thread, so an old thread
                            // starts none.
                            if (_IsInit && _ThreadReceive == Thread.CurrentThread)
                            {
                                InitializeThread();
                            }
                        }
                    }
                }
                /// <summary>
                /// Creates the socket only if none exists, so a second Start without a Stop keeps
                /// the old port. Stop nulls the field so that the next Start binds ClientPort
                /// again, and binding a port already in use throws here.
                /// </summary>
                private void InitializeClient()
                {
                    if (_UDPClient == null)
                    {
                        _IsInit = true;
                        //创建UDP Client Instance,指定接收端口
                        _UDPClient = new UdpClient(ClientPort);
                    }
                }
                /// <summary>
                /// Replaces _ThreadReceive with the new thread. DataReceiveProc compares against
                /// this field, so only the newest thread goes on to start another.
                /// </summary>
                private void InitializeThread()
                {
                    //创建线程，并启动
                    try
                    {
                        _ThreadReceive = new Thread(new ThreadStart(DataReceiveProc));
                        _ThreadReceive.Start();
                    }
                    catch (System.Exception exception)
                    {
                        throw exception;
                    }


                }

                /// <summary>
                /// Locking on the instance serializes Start with the restart step in
                /// DataReceiveProc's finally block. Calling Start again while running reuses the
                /// socket and replaces _ThreadReceive, so the older thread ends after its current
                /// receive instead of continuing its chain.
                /// </summary>
                public void Start()
                {
                    lock (this)
                    {
                        //服务器初始化
                        InitializeClient();
                        //启动线程
                        InitializeThread();
                    }
                }
                /// <summary>
                /// After the flag is cleared, the thread is aborted and the socket closed. Nulling
                /// _UDPClient lets the next Start bind again, possibly on a new ClientPort.
                /// </summary>
                public void Stop()
                {
                    try
                    {
                        _IsInit = false;
                        //停止线程执行
                        if (this._ThreadReceive != null)
                        {
                            this._ThreadReceive.Abort();
                        }
                        //停止监听，释放资源
                        if (_UDPClient != null)
                        {
                            _UDPClient.Close();
                            _UDPClient = null;
                        }

                    }
                    catch (System.Exception exception)
                    {
                        throw exception;
                    }
                }


                /// <summary>
                /// Runs on the finalizer thread when the object is collected, which stops the
                /// receive chain and closes the socket if Stop was not called.
                /// </summary>
                ~UDP_Server()
                {
                    Stop();
                }
            }

            public delegate void OnReceivedDataHandler(object sender, DataReceivedEventArgs e);

            public event OnReceivedDataHandler OnReceivedData;

            public LEDBaseSocket()
            {

                _udpserver = new UDP_Server();
                _udpclient = new UDP_Client();
                _serverport = 10101;
                this._udpserver.ClientPort = this._serverport;
                // Data received by the inner server is passed on through this object's
                // OnReceivedData event.
                this._udpserver.OnReceivedData += new LEDCommunication.LEDBaseSocket.UDP_Server.OnReceivedDataHandler(this.Udpserver_OnReceivedData);
                _clientport = 10101;
                _clientip = new System.Net.IPAddress(0xffffffff);
                _udpclient.ClientAddress = _clientip;
                _udpclient.ClientPort = _clientport;
            }
            internal UDP_Server _udpserver;
            internal UDP_Client _udpclient;

            internal int _serverport;
            internal int _clientport;
            internal IPAddress _clientip;
            public virtual int ServerPort
            {
                get
                {
                    return _serverport;
                }
                // Setting the port restarts listening even if it never started: StartAccept stops
                // a running server and starts it on the new port, so a bind failure surfaces from
                // this setter.
                set
                {
                    _serverport = value;
                    this.StartAccept();
                }
            }
            public virtual int ClientPort
            {
                get
                {
                    return _clientport;
                }
                // Forwarded to the client at once, and the next SendData uses it because
                // UDP_Client builds its endpoint per send.
                set
                {
                    _clientport = value;
                    _udpclient.ClientPort = _clientport;
                }
            }
            public virtual IPAddress ClientIP
            {
                get
                {
                    return _clientip;
                }
                set
                {
                    // Like ClientPort, the new address takes effect on the next send.
                    _clientip = value;
                    _udpclient.ClientAddress = _clientip;
                }
            }
            public void StopAccept()
            {
                if (_udpserver != null)
                {
                    this._udpserver.Stop();
                }
            }
            /// <summary>
            /// _serverport is copied into the server before Start because UDP_Server binds its own
            /// ClientPort, and the Stop before it has released any earlier socket.
            /// </summary>
            public void StartAccept()
            {
                if (_udpserver.IsInit)
                {
                    this._udpserver.Stop();
                }
                this._udpserver.ClientPort = this._serverport;
                this._udpserver.Start();
            }
            /// <summary>
            /// Blocking send to ClientIP and ClientPort on the caller's thread; socket errors reach
            /// the caller.
            /// </summary>
            public void SendData(byte[] pbytes)
            {
                this._udpclient.SendMessage(pbytes);
            }
            /// <summary>
            /// Relays the server's event. The sender is the remote endpoint passed by UDP_Server,
            /// not this object, and the call runs on the receive thread.
            /// </summary>
            protected virtual void Udpserver_OnReceivedData(object sender, DataReceivedEventArgs e)
            {
                if (this.OnReceivedData != null)
                {
                    this.OnReceivedData(sender, e);
                }
            }
            ~LEDBaseSocket()
            {
                this._udpserver.Stop();
            }

            /// <summary>
            /// Carries the datagram bytes as received; the array is handed over by reference, so
            /// all handlers share it.
            /// </summary>
            public class DataReceivedEventArgs : EventArgs
            {
                #region Variable
                private byte[] m_Data;
                #endregion Variable

                #region Constructor
                public DataReceivedEventArgs(byte[] data)
                {
                    this.Data = data;
                }

                #endregion Constructor


                #region Property
                public byte[] Data
                {
                    get { return m_Data; }
                    set { m_Data = value; }
                }

                #endregion Property
            }

            /// <summary>
            /// Carries a running state; UDP_Server reports false with it when a receive fails.
            /// </summary>
            public class ServerStateChangeEventArgs : EventArgs
            {
                #region Variable
                private bool m_Running;
                #endregion Variable

                #region Constructor
                public ServerStateChangeEventArgs(bool state)
                {
                    this.Running = state;
                }

                #endregion Constructor


                #region Property
                public bool Running
                {
                    get { return m_Running; }
                    set { m_Running = value; }
                }

                #endregion Property
            }
        }



        /// <summary>
        /// Fixed layout: the constructor binds the listening socket to port 10101, and sends go to
        /// ClientIP port 10101. A sending socket bound to LocalIP uses local port 10302. Start runs
        /// the receive loop. OpenClient, SendClientData and CloseClient form a long-lived send
        /// path, while SendMessage is a one-shot path that shares the same _client field and closed
        /// flag.
        /// </summary>
        public class BaseSocket
        {
            public delegate void ReceiveHandle(IPEndPoint pipendpoint, byte[] pdata);
            private Thread _receivethread;
            private UdpClient _client;
            private UdpClient _server;
            private IPAddress _clientIP;
            public IPAddress ClientIP
            {
                get { return _clientIP; }
                set { _clientIP = value; }
            }
            private IPAddress _localIP;
            public IPAddress LocalIP
            {
                get { return _localIP; }
                set { _localIP = value; }
            }
            private int _clientport;

            /// <summary>
            /// Starts true, so SendClientData refuses to send before OpenClient runs.
            /// </summary>
            private bool _isclientclose = true;
            public bool IsCloseClient
            {
                get { return _isclientclose; }
            }
            private bool _isserverclose;
            public bool IsCloseServer
            {
                get { return _isserverclose; }
            }

            public event ReceiveHandle ReceiveEvent;

            /// <summary>
            /// Binding happens here, so creating a second instance while port 10101 is already
            /// bound fails with the ErrorCode.BaseSocket exception.
            /// </summary>
            public BaseSocket()
            {
                try
                {
                    _clientIP = new IPAddress(0xffffffff);
                    _clientport = 10101;
                    _server = new UdpClient(_clientport);
                    _isserverclose = false;
                }
                catch
                {
                    // On failure the half-made server socket is closed and the state is marked
                    // closed before rethrowing as ErrorCode.BaseSocket.
                    if (_server != null)
                    {
                        _server.Close(); 
                    }
                    _isserverclose = true;
                    throw new Exception(ErrorCode.BaseSocket.ToString());
                }
            }
            /// <summary>
            /// Without LocalIP the socket takes any free local port; with it, the socket binds
            /// LocalIP port 10302. Connect fixes the destination as of this call, so a later change
            /// to ClientIP needs another OpenClient.
            /// </summary>
            public void OpenClient()
            {
                if (_localIP == null)
                {
                    _client = new UdpClient();
                }
                else
                {
                    IPEndPoint p = new IPEndPoint(_localIP, 10302);
                    _client = new UdpClient(p);
                }
     
               
                _client.Connect(new IPEndPoint(_clientIP, _clientport));
                _isclientclose = false;
            }
            /// <summary>
            /// Needs a prior OpenClient or SendMessage, because _client starts null.
            /// </summary>
            public void CloseClient()
            {
                _client.Close();
                _isclientclose = true;
            }
            /// <summary>
            /// Uses the socket from OpenClient. Once SendMessage or CloseClient has run, the flag
            /// reads closed and this throws until OpenClient is called again.
            /// </summary>
            public void SendClientData(byte[] pdata)
            {
                if (_isclientclose)
                {
                    throw new Exception(ErrorCode.BaseSocket.ToString());
                }
                _client.Send(pdata, pdata.Length);
            }
            /// <summary>
            /// Opens, connects, sends and closes a new socket on each call, replacing whatever
            /// socket _client held. The flag afterwards reads closed.
            /// </summary>
            public void SendMessage(byte[] pdata)
            {
                try
                {
                    if (pdata == null)
                    {
                        // Null data sends nothing, but the finally block still runs: if a socket
                        // from OpenClient is open, it is closed and the flag is set.
                        return;
                    }
                    if (_localIP == null)
                    {
                        _client = new UdpClient();
                    }
                    else
                    {
                        IPEndPoint p = new IPEndPoint(_localIP, 10302);
                        _client = new UdpClient(p);
                    }
                    _isclientclose = false;
                    _client.Connect(new IPEndPoint(_clientIP, _clientport));
                    _client.Send(pdata, pdata.Length);
                }
                catch
                {
                    // Every failure, such as a bind conflict on port 10302 or a send error, is
                    // replaced by an exception whose message is the ErrorCode.BaseSocket text. The
                    // original exception is not attached.
                    throw new Exception(ErrorCode.BaseSocket.ToString());
                }
                finally
                {
                    if (!_isclientclose)
                    {
                        _client.Close();
                    }
                    _isclientclose = true;
                }
            }
            /// <summary>
            /// Each call starts another loop thread on the same listening socket. After Close,
            /// _server is null, so this instance cannot receive again.
            /// </summary>
            public void Start()
            {
                _receivethread = new Thread(new ThreadStart(DataReceiveProc));
                _receivethread.Start();
            }
            /// <summary>
            /// Aborts the loop thread before closing the socket; nothing on this instance reopens
            /// the listening socket.
            /// </summary>
            public void Close()
            {
                if (_receivethread != null)
                {
                    _receivethread.Abort();
                    _receivethread = null;
                }
                if (_server != null)
                {
                    _server.Close();
                    _server = null;
                }
                _isserverclose = true;
            }
            /// <summary>
            /// Endless loop on its own thread. Receive blocks and then overwrites ip, whose
            /// starting value is never used, with the sender's endpoint. ReceiveEvent runs
            /// synchronously on this thread, so a slow handler delays the next receive.
            /// </summary>
            private void DataReceiveProc()
            {
                IPEndPoint ip = new IPEndPoint(IPAddress.Any, 10101);
                byte[] buffer;
                while (true)
                {
                    buffer = _server.Receive(ref ip);
                    if (ReceiveEvent != null)
                    {
                        ReceiveEvent(ip, buffer);
                    }
                }
                
            }

        }
        /// <summary>
        /// Each method returns a new array. Variable-length frames write the total length into
        /// bytes 0 and 1, low byte first, so only the low 16 bits of the length are kept; with 5
        /// parameter bytes the length is 8, giving 08 00 followed by the code byte and the
        /// parameters.
        /// </summary>
        public static class GenerateData
        {
            /// <summary>
            /// 询问帧
            /// </summary>
            /// <returns></returns>
            public static byte[] pGetQueryFrame()
            {
                // Fixed three-byte frame whose length field reads 3.
                byte[] buffer = new byte[3];
                buffer[0] = 0x03;
                buffer[1] = 0x00;
                buffer[2] = 0x46;
                return buffer;
            }
            /// <summary>
            /// 设置IP帧
            /// </summary>
            /// <param name="pmac">MAC地址</param>
            /// <param name="ppara">IP参数</param>
            /// <returns></returns>
            public static byte[] pGetIPSetFrame(byte[] pmac, byte[] ppara)
            {
                // Layout: length 22, code byte, MAC from byte 3, and parameters from byte 9. ppara
                // needs exactly 13 bytes: the checks read indexes 1 to 12, and more would not fit.
                byte[] buffer = new byte[22];
                buffer[0] = 0x16;
                buffer[1] = 0x00;
                buffer[2] = 0x53;
                pmac.CopyTo(buffer, 3);
                ppara.CopyTo(buffer, 9);
                // Each of the four-byte groups at ppara[1..4], [5..8] and [9..12] must be neither
                // all 0x00 nor all 0xFF. Any such group makes the method return null instead of a
                // frame, so callers have to test for null. ppara[0] is not checked.
                if ((ppara[1] == 0) && (ppara[2] == 0) && (ppara[3] == 0) && (ppara[4] == 0))
                {
                    return null;
                }
                if ((ppara[5] == 0) && (ppara[6] == 0) && (ppara[7] == 0) && (ppara[8] == 0))
                {
                    return null;
                }
                if ((ppara[9] == 0) && (ppara[10] == 0) && (ppara[11] == 0) && (ppara[12] == 0))
                {
                    return null;
                }
                if ((ppara[1] == 0xff) && (ppara[2] == 0xff) && (ppara[3] == 0xff) && (ppara[4] == 0xff))
                {
                    return null;
                }
                if ((ppara[5] == 0xff) && (ppara[6] == 0xff) && (ppara[7] == 0xff) && (ppara[8] == 0xff))
                {
                    return null;
                }
                if ((ppara[9] == 0xff) && (ppara[10] == 0xff) && (ppara[11] == 0xff) && (ppara[12] == 0xff))
                {
                    return null;
                }
                return buffer;
            }
            /// <summary>
            /// 屏幕控制
            /// </summary>
            /// <param name="ppara"></param>
            /// <returns></returns>
            public static byte[] pGetScreenFrame(byte[] ppara)
            {
                // With 4 parameter bytes, len is 7 and the frame starts 07 00 43.
                int len = (3 + ppara.Length);
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x43;
                ppara.CopyTo(buffer, 3);
                return buffer;
            }
            /// <summary>
            /// 节目编排
            /// </summary>
            /// <param name="pcount"></param>
            /// <param name="current"></param>
            /// <param name="ppara"></param>
            /// <returns></returns>
            public static byte[] pGetProgramFrame(byte[] pcount, byte[] current, byte[] ppara)
            {
                // The 11-byte header puts pcount from byte 3 and current from byte 7, four bytes
                // each, with ppara from byte 11. A longer pcount or current is overwritten by the
                // next copy, and a copy that runs past the end throws.
                byte[] buffer = new byte[11 + ppara.Length];
                buffer[0] = (byte)buffer.Length;
                buffer[1] = (byte)(buffer.Length >> 8);
                buffer[2] = 0x44;
                pcount.CopyTo(buffer, 3);
                current.CopyTo(buffer, 7);
                ppara.CopyTo(buffer, 11);
                return buffer;
            }
            /// <summary>
            /// 校时
            /// </summary>
            /// <param name="ptime"></param>
            /// <returns></returns>
            public static byte[] pGetTimingFrame(byte[] ptime)
            {
                // pGetTimingFrame, pGetBrightFrame, pGetSwitchFrame and pGetONOFFFrame share the
                // pGetScreenFrame layout and differ only in the code byte.
                int len = (3 + ptime.Length);
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x37;
                ptime.CopyTo(buffer, 3);
                return buffer;
            }
            /// <summary>
            /// 设置亮度
            /// </summary>
            /// <param name="plight"></param>
            /// <returns></returns>
            public static byte[] pGetBrightFrame(byte[] plight)
            {
                int len = (3 + plight.Length);
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x38;
                plight.CopyTo(buffer, 3);
                return buffer;
            }
            /// <summary>
            /// 自动时开关屏
            /// </summary>
            /// <param name="pswitch"></param>
            /// <returns></returns>
            public static byte[] pGetSwitchFrame(byte[] pswitch)
            {
                int len = (3 + pswitch.Length);
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x39;
                pswitch.CopyTo(buffer, 3);
                return buffer;
            }
            /// <summary>
            /// 手动开关屏
            /// </summary>
            /// <param name="pswitch"></param>
            /// <returns></returns>
            public static byte[] pGetONOFFFrame(byte[] pswitch)
            {
                int len = (3 + pswitch.Length);
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x3A;
                pswitch.CopyTo(buffer, 3);
                return buffer;
            }
            /// <summary>
            /// 固件升级
            /// </summary>
            /// <param name="pmac"></param>
            /// <returns></returns>
            public static byte[] pGetUpgradeFrame(byte[] pmac)
            {
                // A fixed length of 9 leaves bytes 3 to 8 for the MAC, so pmac can hold at most 6
                // bytes; a shorter one leaves trailing zeros.
                int len = 9;
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x3B;
                pmac.CopyTo(buffer, 3);
                return buffer;
            }
            /// <summary>
            /// 格式化
            /// </summary>
            /// <param name="ppara"></param>
            /// <returns></returns>
            public static byte[] pGetFormatFrame(byte ppara)
            {
                // Four bytes: the three-byte header plus the single parameter byte.
                int len = 4;
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x3C;
                buffer[3] = ppara;
                return buffer;
            }
            /// <summary>
            /// 区域操作
            /// </summary>
            /// <returns></returns>
            public static byte[] pGetBlockFrame()
            {
                // Header only; pGetStateFrame and pGetClearFrame have the same three-byte shape
                // with their own code bytes.
                int len = 3;
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x3D;
                return buffer;
            }
            /// <summary>
            /// 状态查询
            /// </summary>
            /// <returns></returns>
            public static byte[] pGetStateFrame()
            {
                int len = 3;
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x3E;
                return buffer;
            }
            /// <summary>
            /// 清屏
            /// </summary>
            /// <returns></returns>
            public static byte[] pGetClearFrame()
            {
                int len = 3;
                byte[] buffer = new byte[len];
                buffer[0] = (byte)len;
                buffer[1] = (byte)(len >> 8);
                buffer[2] = 0x3F;
                return buffer;
            }
  
            
            
            /// <summary>
            ///  // 不进行分包处理
            /// </summary>
            /// <returns></returns>
            public static byte[] GetQueryFrame()
            {
                // Same shape as pGetQueryFrame, with a different code byte.
                byte[] buffer = new byte[3];
                buffer[0] = 0x03;
                buffer[1] = 0x00;
                buffer[2] = 0xA0;
                return buffer;
            }
            
            /// <summary>
            /// // 不进行分包处理
            /// </summary>
            /// <param name="pmac"></param>
            /// <param name="ppara"></param>
            /// <returns></returns>
            public static byte[] GetIPSetFrame(byte[] pmac, byte[] ppara)
            {
                // Same layout as pGetIPSetFrame, but with a different code byte and without the
                // group checks. It never returns null and accepts any ppara of up to 13 bytes.
                byte[] bytes = new byte[22];
                bytes[0] = 0x16;
                bytes[1] = 0x00;
                bytes[2] = 0xA1;
                pmac.CopyTo(bytes, 3);
                ppara.CopyTo(bytes, 9);
                return bytes;
            }
            

            public static byte[] GetSetup1(byte[] pmac, byte[] ppackagenum)     // 开始传送文本  发送 A2
            {
                // Thirteen bytes: MAC at bytes 3 to 8 and package number at bytes 9 to 12, so
                // ppackagenum holds at most four bytes.
                byte[] bytes = new byte[0x0d];
                bytes[0] = 0x0d;
                bytes[1] = 0x00;
                bytes[2] = 0xa2;
                pmac.CopyTo(bytes, 3);
                ppackagenum.CopyTo(bytes, 9);
                return bytes;
            }
            public static byte[] GetSetup2(byte[] pmac, byte[] pdata, byte[] ppackagenum)   // 传输数据
            {
                // The 13-byte header matches GetSetup1, and the data starts at byte 13; for 512
                // data bytes the length is 525, written as 0D 02.
                byte[] bytes = new byte[0x0d + pdata.Length];
                bytes[0] = (byte)bytes.Length;
                bytes[1] = (byte)(bytes.Length >> 8);
                bytes[2] = 0xa3;
                pmac.CopyTo(bytes, 3);
                ppackagenum.CopyTo(bytes, 9);
                pdata.CopyTo(bytes, 13);
                return bytes;
            }
            public static byte[] GetSetup3(byte[] pmac)                         // 传输文本结束
            {
                // Nine bytes: the header and the MAC only.
                byte[] bytes = new byte[0x09];
                bytes[0] = 9;
                bytes[1] = 0;
                bytes[2] = 0xa4;
                pmac.CopyTo(bytes, 3);
                return bytes;
            }
        }
        public class Operation
        {
            public Operation()
            {

            }


        }
    }
}
