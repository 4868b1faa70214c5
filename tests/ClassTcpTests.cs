/*
 * Exercises ClassTcp as a loopback server and client on a port from FreePort. Sends and receives
 * return 0 on success and -200 when there is no peer, it has not connected yet or it has gone.
 * Connecting or listening fails with -1. Received data lands in byteReceiveBuffer with its size in
 * intReceiveByteLength. The last test checks IP text and ping by toggling a Linux kernel setting.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace total.Tests
{
    public class ClassTcpTests
    {
        /// <summary>
        /// Port 0 asks the system for a free port. The listener is stopped before returning, so
        /// nothing listens there when the caller uses it.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int intPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return intPort;
        }

        [Fact]
        public void ClientAndServerTradeStringsAndBytesUntilThePeerCloses()
        {
            int intPort = FreePort();
            ClassTcp server = new ClassTcp();
            server.FuncSetPort(intPort);
            Assert.Equal(0, server.FuncCreateServerIP("127.0.0.1"));
            Assert.Equal(-200, server.FuncServerReceiveByteMsg());   // no client yet

            ClassTcp client = new ClassTcp("127.0.0.1", intPort);
            // Sending before FuncCreateClient gives the same -200 as a missing peer.
            Assert.Equal(-200, client.FuncClientSendStringMsg("early"));
            Assert.Equal(0, client.FuncCreateClient());
            Assert.Equal(0, client.FuncClientSendStringMsg("hello"));
            Assert.Equal(0, server.FuncServerReceiveByteMsg());
            Assert.Equal("hello", Encoding.ASCII.GetString(server.byteReceiveBuffer, 0, server.intReceiveByteLength));

            // The count limits the send to the first three of the four bytes.
            Assert.Equal(0, server.FuncServerSendByteMsg(new byte[] { 1, 2, 3, 4 }, 3));
            Assert.Equal(0, client.FuncClientReceiveByteMsg());
            Assert.Equal(3, client.intReceiveByteLength);
            Assert.Equal(new byte[] { 1, 2, 3 }, new[] { client.byteReceiveBuffer[0], client.byteReceiveBuffer[1], client.byteReceiveBuffer[2] });

            Assert.Equal(0, server.FuncServerSendStringMsg("back"));
            Assert.Equal(0, client.FuncClientReceiveByteMsg());
            Assert.Equal("back", Encoding.ASCII.GetString(client.byteReceiveBuffer, 0, client.intReceiveByteLength));

            client.FuncCloseClient();
            // After the client closes, the server's read gives -200 and clears
            // flagServerHasConnect.
            Assert.Equal(-200, server.FuncServerReceiveByteMsg());
            Assert.False(server.flagServerHasConnect);

            // A new client is written through its own stream, not the closed one's.
            ClassTcp clientAgain = new ClassTcp("127.0.0.1", intPort);
            Assert.Equal(0, clientAgain.FuncCreateClient());
            // The pause lets the new connection reach the server before it sends.
            System.Threading.Thread.Sleep(100);
            Assert.Equal(0, server.FuncServerSendStringMsg("again"));
            Assert.Equal(0, clientAgain.FuncClientReceiveByteMsg());
            Assert.Equal("again", Encoding.ASCII.GetString(clientAgain.byteReceiveBuffer, 0, clientAgain.intReceiveByteLength));
            server.FuncCloseServer();
        }

        [Fact]
        public void ServerSendsToAClientItHasNotYetAccepted()
        {
            int intPort = FreePort();
            // This server is built with 7, and the client is set up through setters instead of the
            // two-argument constructor.
            ClassTcp server = new ClassTcp(7);
            server.FuncSetPort(intPort);
            server.FuncCreateServerIP("127.0.0.1");
            ClassTcp client = new ClassTcp();
            client.FuncSetOppositIP("127.0.0.1");
            client.FuncSetPort(intPort);
            client.FuncCreateClient();
            System.Threading.Thread.Sleep(100);
            Assert.Equal(0, server.FuncServerSendStringMsg("hi"));
            Assert.Equal(0, client.FuncClientReceiveByteMsg());
            Assert.Equal("hi", Encoding.ASCII.GetString(client.byteReceiveBuffer, 0, client.intReceiveByteLength));

            // The server going away ends the client's read with -200.
            server.FuncServerCloseClient();
            server.FuncCloseServer();
            Assert.Equal(-200, client.FuncClientReceiveByteMsg());
            Assert.False(client.flagClient);
        }

        [Fact]
        public void ConnectOrListenFailuresGiveMinusOne()
        {
            ClassTcp client = new ClassTcp("127.0.0.1", FreePort());
            // FreePort's listener is already stopped, so nothing accepts and the connect fails
            // with -1.
            Assert.Equal(-1, client.FuncCreateClient());
            ClassTcp server = new ClassTcp();
            Assert.Equal(-1, server.FuncCreateServerIP("not an ip"));
            // Text that is not an IP address fails with -1 and leaves flagListener false.
            Assert.False(server.flagListener);
        }

        [Fact]
        public void IpTextCheckAndPing()
        {
            ClassTcp tcp = new ClassTcp();
            Assert.True(tcp.IsRightIP("127.0.0.1"));
            Assert.True(tcp.IsRightIP("255.255.255.255"));
            Assert.False(tcp.IsRightIP("256.0.0.1"));
            // IsRightIP wants four dot-separated numbers from 0 to 255.
            Assert.False(tcp.IsRightIP("1.2.3"));
            Assert.False(tcp.IsRightIP("a.b.c.d"));
            Assert.True(ClassTcp.isPingIP("127.0.0.1"));

            // With echo requests ignored 127.0.0.1 gives no answer: the ping times out.
            string strIgnoreEcho = "/proc/sys/net/ipv4/icmp_echo_ignore_all";
            string strOldValue = File.ReadAllText(strIgnoreEcho);
            // Writing under /proc/sys needs root on Linux. The finally block restores the old
            // value, so the machine answers pings again even if the assertion fails.
            File.WriteAllText(strIgnoreEcho, "1");
            try
            {
                Assert.False(ClassTcp.isPingIP("127.0.0.1"));
            }
            finally
            {
                File.WriteAllText(strIgnoreEcho, strOldValue);
            }
        }
    }
}
