/*
 * Keeps one TCP connection to a game server and frames every message in both directions.
 * StartClient resolves the host and waits up to five seconds for the connect. On success it starts
 * a three-second ping coroutine on Unity's side and a background thread that reads the socket. The
 * many small sender methods each build a body of packet-ID bytes followed by the packet's
 * serialized fields, and SendPacket puts a 3-byte SHeader in front of it. Incoming bytes are cut
 * into frames by SplitPackage, which reads a 4-byte command ID from each frame body and passes the
 * rest to a PacketHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

public class SocketClient : MonoBehaviour
{

    /// <summary>
    /// Awake copies these into IP and Port, so the parameterless StartClient connects here unless a
    /// caller changes IP or Port first.
    /// </summary>
    public const string DEFAULT_GAME_SERVER_IP = "game-server.example";
    public const int DEFAULT_GAME_SERVER_PORT = 9988;
    /// <summary>
    /// Seconds between pings sent by heartBeatRoutine.
    /// </summary>
    private const float heartBeat = 3f;
    private const float checkReceive = 0.01f;
    private const float checkReconnect = 3f;
    /// <summary>
    /// Size of the receive buffer in ReceiveSocket; any partial frame carried over plus the next
    /// read have to fit in these 65536 bytes.
    /// </summary>
    private const int MAX_MSG_LEN = 65536;
    /// <summary>
    /// Sent inside the login body built by LoginToSocketGameServer.
    /// </summary>
    private const int PROTOCOL_VERSION = 20150724;
    private const int AUTH_PROTOCOL_VERSION = 20151203;

    /// <summary>
    /// Pack = 1 with a one-byte and a two-byte field makes Marshal.SizeOf give 3, with no padding.
    /// That matches the 3 bytes Serialize writes, so headerSize and the header on the wire agree.
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SHeader
    {
        /// <summary>
        /// Header tag; SendPacket always writes 1 here, and SplitPackage reads it without checking
        /// it.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte id;
        /// <summary>
        /// Count of bytes after the header in the same frame, so a whole frame is 3 + size bytes;
        /// the UInt16 type caps a body at 65535 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 size;

        /// <summary>
        /// BinaryWriter writes the byte, then the UInt16 little-endian, so id 1 with size 300
        /// becomes the bytes 01 2C 01.
        /// </summary>
        public byte[] Serialize()
        {
            // Pack struct into byte buffer.
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms))
            {
                writer.Write(id);
                writer.Write(size);
                return ms.ToArray();
            }
        }

        /// Deserializes object properties from raw byte buffer.
        public void Deserialize(byte[] data, int position)
        {
            // The stream covers data from position to the end; fewer than 3 bytes there makes the
            // reads below throw EndOfStreamException.
            using (MemoryStream ms = new MemoryStream(data, position, data.Length - position))
            using (BinaryReader reader = new BinaryReader(ms)){
                id = reader.ReadByte();
                size = reader.ReadUInt16();
            }
        }
    }


    /// <summary>
    /// StartClient and Closed write this on the caller's thread, while the receive thread and every
    /// send method read it. Send methods check socket.Connected first, so StartClient must have run
    /// and Closed must not have cleared the field.
    /// </summary>
    Socket socket;

    /// <summary>
    /// Created in Awake; SplitPackage hands each complete frame's command ID and payload to it from
    /// the receive thread.
    /// </summary>
    PacketHandler handler;
    bool isReconnecting;
    /// <summary>
    /// Set true once a connect succeeds; heartBeatRoutine keeps pinging while it stays true and
    /// ends its loop at the first tick that finds it false.
    /// </summary>
    public bool isConnected;

    /// <summary>
    /// Evaluates to 3 with SHeader's packed layout; SplitPackage needs at least this many bytes
    /// before it reads a header.
    /// </summary>
    int headerSize = Marshal.SizeOf(typeof(SHeader));
	
    public int Port { get; set; }

    public string IP { get; set; }


//on iOS, we must get isIPv6 by api 'getaddrinfo();'
    [DllImport("__Internal", EntryPoint="getIPv6")]
    extern static string getIPv6 (string mHost, string mPort);
	
	
    //init ip and port
    void Awake()
    {
        // These are only defaults; a caller can overwrite IP and Port before the parameterless
        // StartClient reads them.
        IP = DEFAULT_GAME_SERVER_IP;
        Port = DEFAULT_GAME_SERVER_PORT;
        handler = new PacketHandler();
    }
	

	
    public void StartClient()
    {
        // Uses IP and Port as they stand at call time.
        StartClient(IP, Port);
    }
	
    public void StartClient(string host, int port)
    {
        UnityEngine.Debug.Log("init socket host = " + host);
        UnityEngine.Debug.Log("init socket port = " + port);

        //1.get IP address
        IPAddress ipAddress;
        // A literal IPv4 or IPv6 address is used as is; any other string goes through a blocking
        // DNS lookup on the calling thread.
        if (!IPAddress.TryParse(host, out ipAddress))
        {
            IPAddress[] addressList = Dns.GetHostEntry(host).AddressList;
            foreach (IPAddress i in addressList)
            {
                // The loop body runs at most once and takes the first entry, so when a host
                // resolves to several addresses, only addressList[0] is tried.
                ipAddress = addressList[0];
                UnityEngine.Debug.Log("ipAddress = " + ipAddress);
                break;
            }
        }

        //2.create network info 
        AddressFamily mIPType = ipAddress.AddressFamily;
        // The socket below is created with this address's own family, so an IPv6 address gets an
        // IPv6 socket and an IPv4 address an IPv4 one.
        IPEndPoint remoteEP = new IPEndPoint(ipAddress, port);

        //3.start socket connect
        socket = new Socket(mIPType, SocketType.Stream, ProtocolType.Tcp);
        // connectCallback only logs, so the outcome is read from the wait and from
        // socket.Connected below.
        IAsyncResult asyncConnect = socket.BeginConnect(remoteEP, new AsyncCallback(connectCallback), socket);
        // Blocks the calling thread for up to 5000 ms; false means the connect had not finished in
        // that time.
        bool success = asyncConnect.AsyncWaitHandle.WaitOne(5000, true);

        //4.judge socket connect state
        if (!success)
        {
            //5.failed
            UnityEngine.Debug.Log("socket connect time out");
            // Closing ends the pending connect; a send called after a timeout finds the socket
            // not connected.
            socket.Close();
            // After a timeout, neither isConnected nor the ping coroutine nor the reader thread is
            // started.
            Messenger.Broadcast("ConnectTimeout");
        }
        else if (!socket.Connected)
        {
            // The wait ended in time but left the socket unconnected, so this outcome is reported
            // apart from a timeout.
            Messenger.Broadcast("ConnectFailed");
        }
        else
        {
            UnityEngine.Debug.Log("start new thread");
            //6: start heartBeatRoutine
            isConnected = true;
            // isConnected is set before the coroutine starts, so its first tick sends a ping
            // instead of leaving the loop.
            StartCoroutine(heartBeatRoutine());
            // Receiving gets its own thread because socket.Receive blocks; as a background thread,
            // it does not keep the process alive on exit.
            Thread thread = new Thread(new ThreadStart(ReceiveSocket));
            thread.IsBackground = true;
            //7: start receive handle thread routine
            thread.Start();
            // Broadcast only after the ping coroutine and the reader thread are both running.
            Messenger.Broadcast("StartClientSuccess");
			
        }
    }

    public static string GetIPv6 (string mHost, string mPort)
    {
        return mHost + "&&ipv4";
    }
    ///Parser function we rebuild it
    /// 把ip类型解析出来
    void getIPType( string serverIP, string serverPorts, out string newServerIP, out AddressFamily mIPType ){
        // These defaults stand when the lookup result is empty, has no second piece, or carries
        // any tag but "ipv6", and also when the lookup throws.
        mIPType = AddressFamily.InterNetwork;
        newServerIP = serverIP;
        try{
            string mIPv6 = GetIPv6( serverIP, serverPorts );
            if( !string.IsNullOrEmpty(mIPv6) ){
                // Regex.Split on "&&" cuts "host&&ipv6" into "host" and "ipv6". Only the second
                // piece picks the family, and only the "ipv6" tag replaces the address with the
                // first piece.
                string[] m_StrTemp = System.Text.RegularExpressions.Regex.Split(mIPv6, "&&");
                if( m_StrTemp != null && m_StrTemp.Length >= 2 ){
                    string IPType = m_StrTemp[1];
                    UnityEngine.Debug.Log("IPType = " + IPType );
                    if( IPType == "ipv6" ){
                        newServerIP = m_StrTemp[0];
                        UnityEngine.Debug.Log( "newServerIP = " + newServerIP );
                        mIPType = AddressFamily.InterNetworkV6;
                    }
                }
            }
        }catch( Exception e ){
            UnityEngine.Debug.Log( "GETIPv6 Error :" + e );
        }
    }
    /// <summary>
    /// Runs when the connect attempt ends, whether it succeeded or not, so this log line alone does
    /// not show that the socket connected.
    /// </summary>
    void connectCallback(IAsyncResult asyncConnect)
    {
        UnityEngine.Debug.Log("connectSuccess");
    }


    /// <summary>
    /// Runs as a Unity coroutine on the main thread, so each ping's SendPacket can hold a frame for
    /// up to five seconds on the header send and five on the body send.
    /// </summary>
    IEnumerator heartBeatRoutine()
    {
        while( true )
        {
            // The wait comes first, so the first ping goes out heartBeat (3) seconds after the
            // connect, not at once.
            yield return new WaitForSeconds(heartBeat);
            if( isConnected )
            {
                // The body is the ping's ID bytes followed by its serialized fields. Every sender
                // below builds its body in this ID-then-fields order before SendPacket adds the
                // header.
                Packet.PingPacket packet = new Packet.PingPacket();
                byte[] id  = System.BitConverter.GetBytes(packet.ID);
                byte[] data = packet.Serialize();
                byte[] newByte = new byte[id.Length + data.Length];
                System.Array.Copy(id, 0, newByte, 0, id.Length);
                System.Array.Copy(data, 0, newByte, id.Length, data.Length);

                SendPacket( ref newByte );
            }
            else
            {
                // Once isConnected is false, the loop exits; in this class, a new ping coroutine
                // starts only on a later successful StartClient.
                break;
            }
        }
    }


    /// receive socket data routine
    public void ReceiveSocket()
    {
        Socket socket = this.socket;    // Closed() nulls the field while this thread still reads
        byte[] bytes = new byte[MAX_MSG_LEN];
        int kept = 0;    // bytes of a frame not yet whole, at the buffer's start
        while (true)
        {
            // A socket closed by Closed or by a timed-out send reports not connected here, which
            // ends the thread on its next pass. A close during a blocked Receive shows up as an
            // exception in the catch below instead.
            if ( !socket.Connected )
            {
                UnityEngine.Debug.Log("[in Receive Socket 1] faild to connect to server");
                socket.Close();
                break;
            }

            try
            {
                //1.receive socket data
                // A TCP read can return part of a frame or several frames. The part of a frame a
                // read leaves is kept at the buffer's start, and the next read goes on after it.
                int msgRead = socket.Receive(bytes, kept, bytes.Length - kept, SocketFlags.None);
                // Zero bytes means the server closed its side. The thread closes the socket and
                // ends, and it does not change isConnected, so pinging goes on until isConnected
                // turns false.
                if ( msgRead <= 0 )
                {
                    socket.Close();
                    break;
                }
                if( bytes.Length >= headerSize ){
                    // Scans from 0 to kept + msgRead, the end of valid data. For example, kept 2
                    // plus 10 new bytes gives an end of 12. If one 8-byte frame is consumed,
                    // SplitPackage returns 8, kept becomes 12 - 8 = 4, and bytes 8 to 11 move to
                    // the front.
                    int used = SplitPackage( bytes, 0, kept + msgRead );
                    kept = kept + msgRead - used;
                    // Array.Copy copes with source and destination overlapping in the same array,
                    // so the unfinished tail can be moved to the front in place.
                    Array.Copy( bytes, used, bytes, 0, kept );
                }
                else
                {
                    UnityEngine.Debug.Log("length is not > header size");
                    socket.Close();
                    break;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("[in Receive Socket] Exception e msg is: " + e.Message);
                UnityEngine.Debug.Log("[in Receive Socket] faild to connect to server");
                // Any exception in the receive or in the frame handling called from here closes
                // the socket and ends the thread.
                socket.Close();
                break;
            }
        }
    }


    //split socket package; returns where the first frame not yet whole begins
    public int SplitPackage( byte[] bytes, int index, int msgRead ){
        // msgRead here is the end offset of valid data. Each pass needs a whole 3-byte header plus
        // header.size body bytes before it consumes anything.
        while( true )
        {
            // Stops when fewer than headerSize bytes remain after index, which also covers index
            // == msgRead once every frame has been used.
            if ( index < 0 || msgRead > bytes.Length || msgRead - index < headerSize )
            {
                break;
            }
            byte[] headBuff = new byte[headerSize];
            int offset = index + headerSize;
            Array.Copy( bytes, index, headBuff, 0, headerSize );
            SHeader header;
            header = new SHeader();
            header.Deserialize(headBuff, 0);
            // With an end of 12, index 0 and size 5, offset is 3 and 12 - 3 = 9 >= 5, so the frame
            // is whole. With size 20 it is not, and the loop stops with index at the frame's start
            // for the next read to complete.
            if ( (msgRead - offset) >= header.size )
            {
                //1. get pack data length
                ushort len = header.size;

                //2. msg not null, than resolve
                if ( len>=4 )
                {
                    // The first 4 body bytes are the command ID, read in the machine's byte order
                    // by BitConverter; the other len - 4 bytes are the payload.
                    int id = BitConverter.ToInt32(bytes,offset);
                    UnityEngine.Debug.Log("cmd = " + id);
                    byte[] msgByte = new byte[len-4];
                    Array.Copy(bytes,offset+4,msgByte,0,len-4);
                    // Called on the receive thread, so whatever Process does runs off Unity's main
                    // thread.
                    handler.Process((Packet.PACKET)id, ref msgByte);
                    // Moves past header and body: with offset 3 and len 5, the next frame starts
                    // at 8.
                    index = offset + len;
                }else{
                    // A body shorter than 4 bytes has no room for a command ID; the loop stops,
                    // and the returned index points at this frame's start.
                    break;
                }
            }else{
                break;
            }
        }
        // Where unconsumed data begins; ReceiveSocket moves everything from here to the buffer's
        // front.
        return index;
    }


    /// <summary>
    /// Sends the UTF-8 bytes of str with no SHeader and no packet ID, so the receiver gets no frame
    /// length for it.
    /// </summary>
    public void SendNotifyMessage( string str )
    {
        UnityEngine.Debug.Log("SendMessage str");
        byte[] data = System.Text.Encoding.UTF8.GetBytes(str);
        // An already unconnected socket is closed, and the call returns without sending.
        if( !socket.Connected )
        {
            UnityEngine.Debug.Log("not connected");
            socket.Close();
            return;
        }

        try
        {
            IAsyncResult asyncSend = socket.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(sendCallback), socket);
            // Blocks the caller up to 5000 ms; on timeout, the socket is closed, so later sends
            // find it unconnected and return early.
            bool success = asyncSend.AsyncWaitHandle.WaitOne(5000, true);
            if (!success)
            {
                socket.Close();
                UnityEngine.Debug.Log("failed to sendmessage server");
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("send message error :" + e.Message);
        }
    }


    /// send socket message
    public void SendPacket( ref byte[] data )
    {
        // Nothing is sent on an unconnected socket; it is closed, and no event is broadcast.
        if ( !socket.Connected )
        {
            UnityEngine.Debug.Log("Connect Close");
            socket.Close();
            return;
        }
		
        // id is fixed at 1 and size is the body length. The UInt16 cast keeps only the low 16
        // bits, so size matches the body only up to 65535 bytes.
        SHeader header;
        header.id = 1;
        header.size = (UInt16)data.Length;
        byte[] headBytes = header.Serialize();
        try
        {
            // Header and body go out as two separate sends, and each is waited on for up to 5000
            // ms before the next step.
            IAsyncResult asyncHeadSend = socket.BeginSend(headBytes, 0,  headBytes.Length, SocketFlags.None, new AsyncCallback(sendCallback), socket);
            bool headSuc = asyncHeadSend.AsyncWaitHandle.WaitOne(5000, true);
            if (!headSuc)
            {
                    // A header timeout only broadcasts and logs; the body is still sent below, and
                    // unlike SendNotifyMessage, the socket stays open.
                    Messenger.Broadcast("ConnectTimeout");
                    UnityEngine.Debug.Log("Time out!");
            }
        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log("SendHead error:" + e);
        }

		
        try
        {
            IAsyncResult asyncSend = socket.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(sendCallback), socket);
            bool success = asyncSend.AsyncWaitHandle.WaitOne(5000, true);
            if (!success)
            {
                // As with the header, a body timeout broadcasts ConnectTimeout but leaves the
                // socket open.
                Messenger.Broadcast("ConnectTimeout");
                UnityEngine.Debug.Log("Time out!");
            }
        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log("SendData error:" + e);
        }
    }


    /// <summary>
    /// Frames obj as a 2-byte length from Marshal.SizeOf followed by its marshaled bytes, with no
    /// SHeader or packet ID. On a little-endian machine, a 12-byte struct goes out as 0C 00 and
    /// then its 12 bytes.
    /// </summary>
    public void SendMessage(object obj)
    {
        if ( !socket.Connected ){
            socket.Close();
            return;
        }
        try{
            //1.head
            short size = (short)Marshal.SizeOf(obj);
            UnityEngine.Debug.Log("size = " + size);
            byte[] sizeBytes = BitConverter.GetBytes(size);
            //2.body
            byte[] dataBytes = StructToBytes(obj);
			
            byte[] allData = new byte[sizeBytes.Length+dataBytes.Length];
            Array.Copy(sizeBytes,0,allData,0,sizeBytes.Length);
            Array.Copy(dataBytes,0,allData,sizeBytes.Length,dataBytes.Length);

            // Only logged: 2 for the short plus the struct size, the same count as allData.Length.
            int pSize = Marshal.SizeOf(size)+ Marshal.SizeOf(obj);
            UnityEngine.Debug.Log("length = " + pSize);

            IAsyncResult asyncHeadSend = socket.BeginSend(allData, 0, allData.Length, SocketFlags.None, new AsyncCallback(sendCallback), socket);
            bool sendSuccess = asyncHeadSend.AsyncWaitHandle.WaitOne(5000, true);
            if ( !sendSuccess ){
                socket.Close();
                UnityEngine.Debug.Log("Time out!");
            }
        }catch(Exception e){
            UnityEngine.Debug.Log("send message error:" + e);
        }
    }

    /// <summary>
    /// structObj must be a struct or a formatted class that Marshal can size and lay out; the
    /// unmanaged buffer is freed in finally, even when marshaling throws.
    /// </summary>
    public byte[] StructToBytes(object structObj)
    {
        //get object size
        int size = Marshal.SizeOf(structObj);
        UnityEngine.Debug.Log("StructToBytes size = " +size);
        //alloc space 
        IntPtr bufferIntPtr = Marshal.AllocHGlobal(size);
        try
        {
            //object -> stream
            Marshal.StructureToPtr(structObj, bufferIntPtr, false);
            byte[] bytes = new byte[size];
            //stream -> byte[]
            Marshal.Copy(bufferIntPtr, bytes, 0, size);
            return bytes;
        }
        finally
        {
            Marshal.FreeHGlobal(bufferIntPtr);
        }
    }
	
    /// <summary>
    /// Reads the first Marshal.SizeOf(structType) bytes of the array; a shorter array makes
    /// Marshal.Copy throw, and the buffer is still freed.
    /// </summary>
    public object BytesToStruct(byte[] bytes, Type structType)
    {
        //get object size
        int size = Marshal.SizeOf(structType);
        IntPtr bufferIntPtr = Marshal.AllocHGlobal(size);
        try
        {
            //byte[] -> stream
            Marshal.Copy(bytes, 0, bufferIntPtr, size);
            //stream -> object
            return Marshal.PtrToStructure(bufferIntPtr, structType);
        }
        finally
        {
            Marshal.FreeHGlobal(bufferIntPtr);
        }
    }

    private void sendCallback(IAsyncResult asyncSend)
    {
        //do nothing
    }
	
    /// <summary>
    /// Broadcasts ConnectTimeout only when the socket was connected, then shuts down both
    /// directions and closes it. The field is cleared in every case; the receive thread keeps its
    /// own reference.
    /// </summary>
    public void Closed()
    {
        if (socket != null && socket.Connected)
        {
                Messenger.Broadcast("ConnectTimeout");
				socket.Shutdown(SocketShutdown.Both);
				socket.Close();
        }
        socket = null;
    }

    //login game server
    public void LoginToAuthServer(string openId, string token, string nickName, string headUrl, int protocolVersion)
    {
        return;
    }

    public void LoginToSocketGameServer(string openId, string token, string url, string nickName)
    {
        UnityEngine.Debug.Log("LoginToSocketGameServer");
        Packet.LoginPacket msg = new Packet.LoginPacket(openId, token, url, nickName, PROTOCOL_VERSION);
        // Same ID-then-fields body as the ping; PROTOCOL_VERSION travels inside the login fields.
        byte[] id = System.BitConverter.GetBytes(msg.ID);
        byte[] data = msg.Serialize();
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);

        SendPacket( ref newByte );
    }

    public void SendChatMsg(int type, int playerId, string msg)
    {
        Packet.C2SChat packet = new Packet.C2SChat(type, playerId, msg);
        byte[] data = packet.Serialize();
        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );

        return;
    }

    /// <summary>
    /// Sends a packet the caller already filled in; only the ID bytes and the header are added
    /// here.
    /// </summary>
    public void SendUserAttr(Packet.PacketSyncPlayer packet){
        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );
    }

    /// <summary>
    /// Same as SendUserAttr, for a money sync packet the caller built.
    /// </summary>
    public void SendMoneyAttr(Packet.PacketSyncMoney packet){
        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );
    }

    public void DeleteMail(int mailId){
        Packet.DelMailPacket packet = new Packet.DelMailPacket(mailId);
        byte[] data = packet.Serialize();
        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );
    }

    public void AnswerAskForVigorMail(int targetId, int result){
        Packet.C2SAskVigorResult packet = new Packet.C2SAskVigorResult( targetId, result );
        byte[] data = packet.Serialize();
        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );
    }

    public void GetGuildInfo(int id){
        Packet.C2SGuildInfo packet = new Packet.C2SGuildInfo( id );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void CreateGuild(string name, int icon, int posId, string key){
        Packet.C2SCreateGuild packet = new Packet.C2SCreateGuild( name, icon, posId, key );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void EnterGuild(int guildId){
        Packet.C2SEnterGuild packet = new Packet.C2SEnterGuild( guildId );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void LeaveGuild(int guildId){
        Packet.C2SLeaveGuild packet = new Packet.C2SLeaveGuild( guildId );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    /// <summary>
    /// Builds the same C2SLeaveGuild packet as LeaveGuild from guildId, so both calls put identical
    /// bytes on the wire.
    /// </summary>
    public void DissmissGuild(int guildId){
        Packet.C2SLeaveGuild packet = new Packet.C2SLeaveGuild( guildId );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void KickGuildMember(int memberId){
        Packet.C2SGuildKick packet = new Packet.C2SGuildKick( memberId );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void Promotion(int memberId){
        // Promotion, Demotion and ReplaceAsLeader differ only in the Def.GuildPower value sent
        // with the member ID.
        Packet.C2SGuildChangeProperty packet = new Packet.C2SGuildChangeProperty( memberId, (int)Def.GuildPower.DeputyCEO );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void Demotion(int memberId){
        Packet.C2SGuildChangeProperty packet = new Packet.C2SGuildChangeProperty( memberId, (int)Def.GuildPower.Member );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void ReplaceAsLeader(int memberId){
        Packet.C2SGuildChangeProperty packet = new Packet.C2SGuildChangeProperty( memberId, (int)Def.GuildPower.CEO);
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void AskVigor(int memberId){
        Packet.C2SAskVigor packet = new Packet.C2SAskVigor(memberId);
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }
	
    public void ChangeGuildInfo( string name, int icon, int posId ){
        UnityEngine.Debug.Log("ChangeGuildInfo name = " + name + " icon " + icon + "posID = " + posId );
        Packet.C2SGuildChangeInfo packet = new Packet.C2SGuildChangeInfo( name, icon, posId );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void ChangeGuildDesc( string desc ){
        Packet.C2SGuildChangeDesc packet = new Packet.C2SGuildChangeDesc( desc );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }
    public void SendChatMessage(string message, int type)
    {
        return;
    }

    /// <summary>
    /// 发送单机模式下的最终得分
    /// </summary>
    /// <param name="matchId"></param>
    /// <param name="score"></param>
    public void SendSingleMatchScore(int matchId,int score,bool isWin)
    {
        UnityEngine.Debug.Log("Send Single Match Score");
        Packet.C2SSingleData packet = new Packet.C2SSingleData(1, matchId, score,isWin);
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length + data.Length];
        System.Array.Copy(type, 0, newByte, 0, type.Length);
        System.Array.Copy(data, 0, newByte, type.Length, data.Length);
        SendPacket( ref newByte );
    }
    public void EnterMatchRoom( int matchID ){
        UnityEngine.Debug.Log("CurMatchId = " + matchID);
        Def.TmpData tdtmp = new Def.TmpData();
        // Splits the decimal digits of matchID: 3020512 gives subject 3, version 20512 / 10000 =
        // 2, grade 512 / 100 = 5 and chapter 12. Each Byte cast keeps only the low 8 bits, so
        // subject is exact only for matchID below 256000000.
        tdtmp.Subject = (Byte)(matchID / 1000000);
        tdtmp.Version = (Byte)((matchID % 1000000) / 10000);
        tdtmp.Grade = (Byte)((matchID % 10000) / 100);
        tdtmp.Chapter = (Byte)(matchID % 100);
        tdtmp.ClassIdx = 0;
        UnityEngine.Debug.Log("subject = " + tdtmp.Subject + " version = " + tdtmp.Version + " grade = " + tdtmp.Grade + " chapter = " + tdtmp.Chapter );
        // Hands off to the overload below, so both entry points send the same C2SInNameBrand
        // packet.
        EnterMatchRoom( tdtmp );
    }

    public void EnterMatchRoom(Def.TmpData td)
    {
        // Only Subject, Version, Grade and Chapter go into the packet; td.ClassIdx is not passed.
        Packet.C2SInNameBrand packet = new Packet.C2SInNameBrand(td.Subject, td.Version, td.Grade, td.Chapter);
        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );
    }

    public void ExitMatchRoom(){
        Packet.C2SOutNameBrand packet = new Packet.C2SOutNameBrand();
        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );
    }

    public void AskBattle(int targetID, int matchID)
    {
        // Same digit split of matchID as EnterMatchRoom(int); the battle type is all zeros and
        // ClassIdx is 0.
        Def.TmpData tdtmp = new Def.TmpData();
        tdtmp.Subject  = (Byte)(matchID / 1000000);
        tdtmp.Version = (Byte)((matchID % 1000000) / 10000);
        tdtmp.Grade = (Byte)((matchID % 10000) / 100);
        tdtmp.Chapter = (Byte)(matchID % 100);
        tdtmp.ClassIdx = 0;
        Def.BattleTypeInfo BattleTypetemp = new Def.BattleTypeInfo();
        BattleTypetemp.Type = 0;
        BattleTypetemp.Min = 0;
        BattleTypetemp.Max = 0;

        Packet.AskBattlePKPacket packet = new Packet.AskBattlePKPacket();
        packet.TargetServerId = targetID;
        packet.PKType = BattleTypetemp;
        packet.TD = tdtmp;

        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );
    }

    public void AskGuildWar(int matchID){
        Def.TmpData tdtmp = new Def.TmpData();
        tdtmp.Subject  = (Byte)(matchID / 1000000);
        tdtmp.Version = (Byte)((matchID % 1000000) / 10000);
        tdtmp.Grade = (Byte)((matchID % 10000) / 100);
        tdtmp.Chapter = (Byte)(matchID % 100);
        tdtmp.ClassIdx = 0;
        Def.BattleTypeInfo BattleTypetemp = new Def.BattleTypeInfo();
        BattleTypetemp.Type = 0;
        BattleTypetemp.Min = 0;
        BattleTypetemp.Max = 0;

        // Built like AskBattle's packet, but with no target server ID set.
        Packet.C2SAskGuildWar packet = new Packet.C2SAskGuildWar();
        packet.PKType = BattleTypetemp;
        packet.TD = tdtmp;

        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );    
    }
    
    public void SendPKAnswer(int correct, int remainTime, int hp){
        UnityEngine.Debug.Log("SendPKAnswer correct = " + correct + " remainTime = " + remainTime + " hp = " + hp );
        Packet.PKAnswerPacket packet = new Packet.PKAnswerPacket();
        // The three answer values go into Param1 to Param3 in the order correct, remainTime, hp.
        packet.Info.Param1 = correct;
        packet.Info.Param2 = remainTime;
        packet.Info.Param3 = hp;

        byte[] id = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[id.Length + data.Length];
        System.Array.Copy(id, 0, newByte, 0, id.Length);
        System.Array.Copy(data, 0, newByte, id.Length, data.Length);
        SendPacket( ref newByte );    
    }
    
    public void GetGuildRegularRankList(int id){
        UnityEngine.Debug.Log("Send GetGuildRegularRankList Packet match id is " + id.ToString());
        // GetGuildRegularRankList and GetGuildRegularMemberRankList differ only in the second
        // argument, 1 or 2.
        Packet.C2SGuildBossRank packet = new Packet.C2SGuildBossRank( id, 1 );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );   
    }

    public void GetGuildRegularMemberRankList(int id){
        UnityEngine.Debug.Log("Send GetGuildRegularMemberRankList Packet match id is " + id.ToString());
        Packet.C2SGuildBossRank packet = new Packet.C2SGuildBossRank( id, 2 );
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );   
    }

    public void AskRewardedActivityList()
    {
        // Only the packet ID bytes are sent, with no serialized fields, so the frame body is just
        // the ID.
        Packet.C2SActivityListInfo packet = new Packet.C2SActivityListInfo();
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        SendPacket(ref type);
    }

    //领取活动奖励
    public void DrawActivityReward(int matchId,int rankIdx)
    {
        Packet.C2SActivityDraw packet=new Packet.C2SActivityDraw(matchId,rankIdx);
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte ); 
    }
    public void UpdateLocationToServer( int locationId ){
        Packet.PacketSyncPlayer PacketSyncPlayertemp = new Packet.PacketSyncPlayer();
        // Only attribute 21 is set on this sync packet, to locationId, before it is framed and
        // sent.
        PacketSyncPlayertemp.SetAttr( 21, locationId );
        byte[] type = System.BitConverter.GetBytes(PacketSyncPlayertemp.ID);
        byte[] data = PacketSyncPlayertemp.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte ); 
    }

    /// <summary>
    /// Sends a caller-built packet; the ID bytes come first, then its serialized fields.
    /// </summary>
    public void GiveVigor(Packet.C2SGiveVigor packet){
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );
    }

    public void AskRecord(){
        UnityEngine.Debug.Log("AskRecord");
        Packet.C2SAskRecord packet = new Packet.C2SAskRecord();
        // Flag is set to 0 before serializing; the packet carries no other value from the caller.
        packet.Flag = 0;
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte ); 
    }

    public void GetRecordCount(){
        Packet.C2SGetRecordCount packet = new Packet.C2SGetRecordCount();
        // Type is set to 0 before serializing; the method takes no arguments to vary it.
        packet.Type = 0;
        byte[] type = System.BitConverter.GetBytes(packet.ID);
        byte[] data = packet.Serialize();
        byte[] newByte = new byte[type.Length+data.Length];
        System.Array.Copy( type, 0, newByte, 0, type.Length );
        System.Array.Copy( data, 0, newByte, type.Length, data.Length );
        SendPacket( ref newByte );  
    }

}
