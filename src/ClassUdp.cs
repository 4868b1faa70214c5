/*
 * Sends and receives UDP datagrams. FuncCreateListener binds a UdpClient on the local port and
 * sets localIPEndPoint, which the receive methods require and then overwrite with each sender's
 * endpoint. Sending goes through that UdpClient when one is open; otherwise FuncSendByteMsg first
 * calls FuncCreateConnect, which stores the target endpoint and opens a separate datagram Socket.
 * Methods return 0 on success. Missing setup or arguments give -100 or -1, caught exceptions give
 * -1, and the timed receives give -200 for a socket error and -999 for a timeout.
 */
using System.Net;
using System.Net.Sockets;

namespace total
{
    class ClassUdp
    {
        string strOppositeIP = "";
        int intListenPort;
        int intOppositePort;
        UdpClient localUdpClient;
        IPEndPoint localIPEndPoint;
        IPEndPoint oppositeIPEndPoint;
        IPAddress oppositeIPAddress;
        Socket localSocket;

        /// <summary>
        /// Each receive replaces it with the exact bytes of the datagram, so its length is the
        /// datagram size.
        /// </summary>
        public byte[] byteReceiveBuffer;
        public bool flagReceiveOK;
        public bool flagWork = true;
        public bool flagSendOK;
        public int intReceiveByteLength;
        public int intReceiveStringLength;
        public int intID;

        public ClassUdp()
        {

        }

        public ClassUdp(int intParaID)
        {
            intID = intParaID;
        }

        public int FuncSetLocalPort(int intParaListenPort)
        {
            intListenPort = intParaListenPort;
            return 0;
        }

        public int FuncSetOppositePort(int intParaOppositePort)
        {
            intOppositePort = intParaOppositePort;
            return 0;
        }


        /// <summary>
        /// A new UdpClient is created only when none exists or its socket is null, so an existing
        /// one is reused. Binding a port that is already in use throws and gives -1.
        /// </summary>
        public int FuncCreateListener() // listen on local machine
        {
            if (intListenPort == 0)
            {
                return -100;
            }
            try
            {
                if (localUdpClient == null)
                {
                    localUdpClient = new UdpClient(intListenPort);
                }
                if (localUdpClient.Client == null)
                {
                    localUdpClient = new UdpClient(intListenPort);
                }
                if (localIPEndPoint == null)
                {
                    localIPEndPoint = new IPEndPoint(IPAddress.Any, intListenPort);
                }

            }
            catch
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Stores a positive port, then works like the overload without parameters. If a UdpClient
        /// already exists, it is kept as is, bound to its earlier port.
        /// </summary>
        public int FuncCreateListener(int intParaListenPort)
        {
            if (intParaListenPort <= 0)
            {
                return -100;
            }
            else
            {
                intListenPort = intParaListenPort;
            }
            try
            {
                if (localUdpClient == null)
                {
                    localUdpClient = new UdpClient(intListenPort);
                }
                if (localUdpClient.Client == null)
                {
                    localUdpClient = new UdpClient(intListenPort);
                }
                if (localIPEndPoint == null)
                {
                    localIPEndPoint = new IPEndPoint(IPAddress.Any, intListenPort);
                }

            }
            catch
            {
                return -1;
            }
            return 0;
        }

        public int FuncCloseListener()
        {
            if (localUdpClient != null)
            {
                localUdpClient.Close();
            }
            return 0;
        }

        /// <summary>
        /// Blocks until a datagram arrives, copies at most byteMsg.Length bytes into the caller's
        /// array and stores the full size in intReceiveByteLength. Example: a 10-byte datagram with
        /// a 4-byte array copies 4 bytes and sets the length to 10, and the whole datagram stays in
        /// byteReceiveBuffer. A call with no arguments passes an empty array, so nothing is copied.
        /// Exceptions from Receive reach the caller.
        /// </summary>
        public int FuncReceiveByteMsg(params byte[] byteMsg)
        {
            if (localIPEndPoint != null)
            {
                // Receive replaces localIPEndPoint with the sender's endpoint, so after the first
                // datagram it no longer holds the Any address.
                byteReceiveBuffer = localUdpClient.Receive(ref localIPEndPoint);
                int intCopyLength = byteReceiveBuffer.Length;
                if (byteMsg == null)
                {
                    intCopyLength = 0;
                }
                else if (intCopyLength > byteMsg.Length)
                {
                    intCopyLength = byteMsg.Length;
                }
                for (int i = 0; i < intCopyLength; i++)
                {
                    byteMsg[i] = byteReceiveBuffer[i];
                }
                intReceiveByteLength = byteReceiveBuffer.Length;
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// ASCII decoding turns each byte above 127 into "?".
        /// </summary>
        public int FuncReceiveStringMsg(ref string strMsg)
        {
            if (localIPEndPoint != null)
            {
                byteReceiveBuffer = localUdpClient.Receive(ref localIPEndPoint);
                strMsg = System.Text.Encoding.ASCII.GetString(byteReceiveBuffer, 0, byteReceiveBuffer.Length);
                intReceiveStringLength = strMsg.Length;
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns 0 with the datagram in byteReceiveBuffer, or -100 when no listener endpoint
        /// exists.
        /// </summary>
        public int FuncReceiveByteMsgByTimeout(int intTimeoutMS)
        {
            if (localIPEndPoint != null)
            {
                // ReceiveTimeout is in milliseconds, and 0 means wait forever. The setting stays on
                // the socket for later plain receives.
                localUdpClient.Client.ReceiveTimeout = intTimeoutMS;
                try
                {
                    byteReceiveBuffer = localUdpClient.Receive(ref localIPEndPoint);
                    intReceiveByteLength = byteReceiveBuffer.Length;
                }
                catch (SocketException e)
                {
                    // A timeout with no datagram is reported separately from real errors.
                    if (e.SocketErrorCode == SocketError.TimedOut)
                    {
                        return -999; //not error
                    }
                    else
                    {
                        return -200; //error
                    }
                }
                return 0;
            }
            else
            {
                return -100;
            }
        }

        /// <summary>
        /// strMsg is left unchanged unless a datagram arrived.
        /// </summary>
        public int FuncReceiveStringMsgByTimeout(int intTimeoutMS, ref string strMsg)
        {
            if (localIPEndPoint != null)
            {
                localUdpClient.Client.ReceiveTimeout = intTimeoutMS;
                try
                {
                    byteReceiveBuffer = localUdpClient.Receive(ref localIPEndPoint);
                }
                catch (SocketException e)
                {
                    // A timeout with no datagram gives -999, as in FuncReceiveByteMsgByTimeout.
                    if (e.SocketErrorCode == SocketError.TimedOut)
                    {
                        return -999; //not error
                    }
                    else
                    {
                        return -200;
                    }
                }
                strMsg = System.Text.Encoding.ASCII.GetString(byteReceiveBuffer, 0, byteReceiveBuffer.Length);
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Checks the arguments, parses the target and opens a fresh datagram Socket, closing any
        /// earlier one. No packet is sent here. A null IP passes the empty check, but
        /// IPAddress.Parse then throws and the method returns -1, as it does for unparsable text.
        /// </summary>
        public int FuncCreateConnect(string strParaOppositeIP, int intParaOppositePort)
        {
            if (intParaOppositePort <= 0 || strParaOppositeIP == "")
            {
                return -100;
            }
            try
            {
                strOppositeIP = strParaOppositeIP;
                intOppositePort = intParaOppositePort;
                oppositeIPAddress = IPAddress.Parse(strParaOppositeIP);
                oppositeIPEndPoint = new IPEndPoint(oppositeIPAddress, intOppositePort);
                if (localSocket != null)
                {
                    localSocket.Close();
                }
                localSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            }
            catch
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Sends one datagram of intLenOfbyteMsg bytes. With a listener open, the datagram leaves
        /// from the listening port, so replies arrive where the receive methods read.
        /// </summary>
        public int FuncSendByteMsg(byte[] byteMsg, int intLenOfbyteMsg, string strParaOppositeIP, int intParaOppositePort)
        {
            // Without a listener, or with a closed one, the message goes through the socket of
            // FuncCreateConnect.
            if (localUdpClient == null || localUdpClient.Client == null)
            {
                // Without a listener this runs on every send, so localSocket is closed and
                // recreated each time.
                int i = FuncCreateConnect(strParaOppositeIP, intParaOppositePort);
                if (i != 0)
                {
                    return i;
                }
            }
            try
            {
                if (localUdpClient == null || localUdpClient.Client == null)
                {
                    // SendTo sends the first intLenOfbyteMsg bytes. The target is the endpoint
                    // stored by FuncCreateConnect.
                    localSocket.SendTo(byteMsg, intLenOfbyteMsg, SocketFlags.None, oppositeIPEndPoint);
                }
                else
                {
                    // This overload takes the host as text and sends from the bound listening
                    // port.
                    localUdpClient.Send(byteMsg, intLenOfbyteMsg, strParaOppositeIP, intParaOppositePort);
                }
            }
            catch
            {
                return -1;
            }
            return 0;
        }

        public int FuncSendStringMsg(string strMsg, string strParaOppositeIP, int intParaOppositePort)
        {
            byte[] byteMsgToBeSend = System.Text.Encoding.ASCII.GetBytes(strMsg);
            int SendByteLength = byteMsgToBeSend.Length;
            return FuncSendByteMsg(byteMsgToBeSend, SendByteLength, strParaOppositeIP, intParaOppositePort);
        }


        /// <summary>
        /// Uses the target stored by FuncSetOppositePort or FuncCreateConnect. strOppositeIP stays
        /// empty until FuncCreateConnect runs, and an empty IP returns -100 on the socket path.
        /// </summary>
        public int FuncSendByteMsg(byte[] byteMsg, int intMsgLength)
        {
            return FuncSendByteMsg(byteMsg, intMsgLength, strOppositeIP, intOppositePort);
        }

        public int FuncSendStringMsg(string strMsg)
        {
            byte[] byteMsgToBeSend = System.Text.Encoding.ASCII.GetBytes(strMsg);
            int SendByteLength = byteMsgToBeSend.Length;
            return FuncSendByteMsg(byteMsgToBeSend, SendByteLength, strOppositeIP, intOppositePort);
        }

    }
}
