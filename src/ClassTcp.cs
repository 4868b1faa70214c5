/*
 * Provides a TCP client side and a server side that holds one connection, plus helpers to ping a
 * host, find a gateway that answers and check IPv4 text. Setup runs through a constructor or
 * FuncSetPort and FuncSetOppositIP, then FuncCreateClient or FuncCreateServer and
 * FuncCreateServerIP; after that, the receive and send methods are called repeatedly. The server
 * accepts a waiting connection inside its receive and send calls, and flagServerHasConnect keeps
 * it to one client until that client is closed. Most methods return codes: 0 for success, -1 for a
 * caught exception or an unwritable client stream, and -200 for no connection, a closed peer or an
 * unreadable stream.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace total
{
    class ClassTcp
    {
        string strOppositeIP = "";
        int intTcpPort;
        IPAddress localAddress;
        TcpClient localServerTcpClient;
        TcpClient localClientTcpClient;
        NetworkStream localServerNetworkStream;
        NetworkStream localClientNetworkStream;
        TcpListener localTcpListener;
        /// <summary>
        /// Fixed 64 KiB buffers. One Read fills byteReceiveBuffer with at most that many bytes, and
        /// intReceiveByteLength tells how many are valid.
        /// </summary>
        public byte[] byteSendBuffer = new byte[MAX_TCP_BUF_LENGTH];
        public byte[] byteReceiveBuffer = new byte[MAX_TCP_BUF_LENGTH];
        public bool flagListener = false;
        public bool flagClient = false;
        public bool flagServerHasConnect = false;
        public int intReceiveByteLength;
        public int intReceiveStringLength;
        public int intID;
        public int intCSType; //1：client，2：server

        public ClassTcp() 
        {

        }

        public ClassTcp(int intParaID)
        {
            intID = intParaID;
        }

        public ClassTcp(string strParaOppositeIP, int intParaTcpPort)
        {
            strOppositeIP = strParaOppositeIP;
            intTcpPort = intParaTcpPort;
        }

        public int FuncSetPort(int intParaTcpPort)
        {
            intTcpPort = intParaTcpPort;
            return 0;
        }

        public int FuncSetOppositIP(string strParaOppositIP)
        {
            strOppositeIP = strParaOppositIP;
            return 0;
        }

        /// <summary>
        /// Sends one ICMP echo, and the call blocks for up to 1000 ms.
        /// </summary>
        public static bool isPingIP(string strIP)
        {
            try
            {
                using (Ping p = new Ping())
                {
                    // Only a reply with status Success gives true; a timeout or an exception gives false.
                    return p.Send(strIP, 1000).Status == IPStatus.Success;
                }
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first gateway address that answers a ping, taking network interfaces in
        /// order, or "" if none answers. Each gateway that does not answer can cost up to one
        /// second.
        /// </summary>
        public string GetGateway()
        {
            string gateway = "";
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {

                IPInterfaceProperties adapterProperties = adapter.GetIPProperties();


                GatewayIPAddressInformationCollection addresses = adapterProperties.GatewayAddresses;

                foreach (GatewayIPAddressInformation address in addresses)
                {
                    if (isPingIP(address.Address.ToString()))
                    {
                        gateway = address.Address.ToString();
                        break;
                    }
                }

                // The inner break leaves only the address loop, so this check stops the interface
                // loop once a gateway is found.
                if (gateway.Length > 0)
                {
                    break;
                }
            }

            return gateway;
        }

        /// <summary>
        /// The pattern forces four dotted groups of one to three digits, and the range test then
        /// rejects any group of 256 or more. A group such as 300 passes the pattern but fails the
        /// range test.
        /// </summary>
        public bool IsRightIP(string ip)
        {
            if (!Regex.IsMatch(ip, @"^[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}$"))
            {
                return false;
            }
            string[] ips = ip.Split('.');
            if (ips.Length != 4 && ips.Length != 6)
                return false;
            if (int.Parse(ips[0]) < 256 && int.Parse(ips[1]) < 256 & int.Parse(ips[2]) < 256 & int.Parse(ips[3]) < 256)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Picks the first IPv4 address of the local host, or, when strServiceLike is not empty,
        /// the first one whose text contains it, and listens there on intTcpPort. If no address
        /// matches, localAddress keeps its earlier value, which is null on first use; the
        /// TcpListener constructor then throws and the method returns -1.
        /// </summary>
        public int FuncCreateServer(string strServiceLike)
        {
            try
            {
                IPAddress[] ips = Dns.GetHostEntry("").AddressList;
                for (int i = 0; i < ips.Length; i++)
                {
                    IPAddress ip = ips[i];
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        if (strServiceLike != "")
                        {
                            if (ip.ToString().Contains(strServiceLike))
                            {
                                localAddress = ip; break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            localAddress = ip; break;
                        }
                    }
                }
                localTcpListener = new TcpListener(localAddress, intTcpPort);
                localTcpListener.Start();
                flagListener = true;
            }
            catch
            {
                flagListener = false;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The local variable hides the localAddress field, which stays unchanged. Text that does
        /// not parse returns -1.
        /// </summary>
        public int FuncCreateServerIP(string strIP)
        {
            try
            {
                IPAddress localAddress = IPAddress.Parse(strIP); 
                localTcpListener = new TcpListener(localAddress, intTcpPort);
                localTcpListener.Start();
                flagListener = true;
            }
            catch
            {
                flagListener = false;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Stopping the listener does not close an accepted client; FuncServerCloseClient does
        /// that.
        /// </summary>
        public int FuncCloseServer()
        {
            if (localTcpListener != null)
            {
                localTcpListener.Stop();
            }
            flagListener = false;
            return 0;
        }

        /// <summary>
        /// Dropping the stream and clearing the flag frees the single-client slot, so the next
        /// waiting connection can be accepted.
        /// </summary>
        public int FuncServerCloseClient()
        {
            if (localServerTcpClient != null)
            {
                localServerTcpClient.Close();
                localServerNetworkStream = null;
                flagServerHasConnect = false;
            }
            return 0;
        }

        /// <summary>
        /// The TcpClient constructor connects synchronously and blocks until it succeeds or fails.
        /// On failure, whatever was opened is closed and -1 is returned.
        /// </summary>
        public int FuncCreateClient()
        {
            try
            {
                localClientTcpClient = new TcpClient(strOppositeIP, intTcpPort);
                localClientNetworkStream = localClientTcpClient.GetStream();
                flagClient = true;
            }
            catch
            {
                if (localClientNetworkStream != null)
                {
                    localClientNetworkStream.Close();
                }
                if (localClientTcpClient != null)
                {
                    localClientTcpClient.Close();
                }
                return -1;
            }
            return 0;
        }

        public int FuncCloseClient()
        {
            if (localClientTcpClient != null)
            {
                localClientTcpClient.Close();
                flagClient = false;
            }
            return 0;
        }

        public const int MAX_TCP_BUF_LENGTH = 65536;

        /// <summary>
        /// Blocks in one Read until data arrives, and a Read result of 0 means the peer closed the
        /// connection. TCP keeps no message boundaries, so one read may hold part of a message or
        /// several messages; intReceiveByteLength gives the valid byte count. Before
        /// FuncCreateClient succeeds, the stream is null, and the resulting exception yields -1.
        /// </summary>
        public int FuncClientReceiveByteMsg()
        {
            try
            {
                if (!localClientNetworkStream.CanRead)
                {
                    localClientNetworkStream.Close();
                    FuncCloseClient();
                    flagClient = false;
                    return -200;
                }

                intReceiveByteLength = localClientNetworkStream.Read(byteReceiveBuffer, 0, byteReceiveBuffer.Length);
                if (intReceiveByteLength == 0) // has closed
                {
                    localClientNetworkStream.Close();
                    FuncCloseClient();
                    flagClient = false;
                    return -200;
                }
            }
            catch
            {
                if (localClientNetworkStream != null)
                {
                    localClientNetworkStream.Close();
                }
                if (localClientTcpClient != null)
                {
                    localClientTcpClient.Close();
                }
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Writes the first byteMsgLength bytes. The check of flagClient comes first, so the stream
        /// is not used before a connection exists.
        /// </summary>
        public int FuncClientSendByteMsg(byte[] byteMsg, int byteMsgLength)
        {
            try
            {
                if (!flagClient)
                {
                    return -200;
                }
                if (localClientNetworkStream.CanWrite)
                {
                    localClientNetworkStream.Write(byteMsg, 0, byteMsgLength);
                }
                else
                {
                    if (localClientNetworkStream != null)
                    {
                        localClientNetworkStream.Close();
                    }
                    if (localClientTcpClient != null)
                    {
                        localClientTcpClient.Close();
                    }
                    return -1;
                }
            }
            catch
            {
                if (localClientNetworkStream != null)
                {
                    localClientNetworkStream.Close();
                }
                if (localClientTcpClient != null)
                {
                    localClientTcpClient.Close();
                }
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// ASCII encoding turns each non-ASCII character into "?" before sending.
        /// </summary>
        public int FuncClientSendStringMsg(string strMsg)
        {
            byte[] byteMsgToBeSend = System.Text.Encoding.ASCII.GetBytes(strMsg);
            int SendByteLength = byteMsgToBeSend.Length;
            int i = 0;
            try
            {
                i = FuncClientSendByteMsg(byteMsgToBeSend, SendByteLength);
            }
            catch
            {
                i = -1;
            }
            return i;
        }

        /// <summary>
        /// Accepts a waiting connection when no client is held, then blocks in one Read on that
        /// client. With no client it returns -200 at once, so it can be called in a polling loop.
        /// Before the listener is started, the exception from Pending gives -1.
        /// </summary>
        public int FuncServerReceiveByteMsg()
        {
            try
            {
                // While one client is held, further connection requests stay queued in the
                // listener and are not accepted.
                if (localTcpListener.Pending())  // has request
                {
                    if (!flagServerHasConnect) //only accept one client
                    {
                        localServerTcpClient = localTcpListener.AcceptTcpClient();
                        flagServerHasConnect = true;
                    }
                }
                if (flagServerHasConnect)  // recieve
                {
                    localServerNetworkStream = localServerTcpClient.GetStream();

                    if (!localServerNetworkStream.CanRead)
                    {
                        localServerNetworkStream.Close();
                        FuncServerCloseClient();
                        flagServerHasConnect = false;
                        return -200;
                    }

                    intReceiveByteLength = localServerNetworkStream.Read(byteReceiveBuffer, 0, byteReceiveBuffer.Length);
                    // A 0-byte read means the client disconnected, and closing it frees the slot
                    // for the next waiting connection.
                    if (intReceiveByteLength == 0) // has closed
                    {
                        localServerNetworkStream.Close();
                        FuncServerCloseClient();
                        flagServerHasConnect = false;
                        return -200;
                    }
                }
                else
                {
                    return -200;
                }
            }
            catch
            {
                if (localServerNetworkStream != null)
                {
                    localServerNetworkStream.Close();
                }
                if (localServerTcpClient != null)
                {
                    FuncServerCloseClient();
                }
                flagServerHasConnect = false;
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Accepts a waiting client in the same way as FuncServerReceiveByteMsg, so either call can
        /// take the connection. It then writes byteMsgLength bytes to that client.
        /// </summary>
        public int FuncServerSendByteMsg(byte[] byteMsg, int byteMsgLength)
        {
            try
            {
                if (localTcpListener.Pending())  // has request
                {
                    if (!flagServerHasConnect) //only accept one client
                    {
                        localServerTcpClient = localTcpListener.AcceptTcpClient();
                        flagServerHasConnect = true;
                    }
                }
                if (flagServerHasConnect) // send
                {
                    // The cached stream is dropped when its client is closed, so after a reconnect
                    // the new client's stream is fetched here.
                    if (localServerNetworkStream == null)
                    {
                        localServerNetworkStream = localServerTcpClient.GetStream();
                    }

                    if (!localServerNetworkStream.CanWrite)
                    {
                        localServerNetworkStream.Close();
                        FuncServerCloseClient();
                        flagServerHasConnect = false;
                    }
                    localServerNetworkStream.Write(byteMsg, 0, byteMsgLength);
                }
                else
                {
                    return -200;
                }
            }
            catch
            {
                if (localServerNetworkStream != null)
                {
                    localServerNetworkStream.Close();
                }
                if (localServerTcpClient != null)
                {
                    FuncServerCloseClient();
                }
                flagServerHasConnect = false;
                return -1;
            }
            return 0;
        }


        /// <summary>
        /// Uses the same ASCII encoding as FuncClientSendStringMsg, and send failures come back
        /// through the codes of FuncServerSendByteMsg.
        /// </summary>
        public int FuncServerSendStringMsg(string strMsg)
        {
            byte[] byteMsgToBeSend = System.Text.Encoding.ASCII.GetBytes(strMsg);
            int SendByteLength = byteMsgToBeSend.Length;
            return FuncServerSendByteMsg(byteMsgToBeSend, SendByteLength);
        }


    }
}
