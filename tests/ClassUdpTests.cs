/*
 * Exercises ClassUdp on loopback: a receiver listens on a free port, and a sender either listens
 * itself or connects a socket to the receiver. Calls return 0 on success, -999 on a receive
 * timeout, -100 when no usable port or address is set up, and -1 on other failures. Each
 * datagram's size is kept in intReceiveByteLength.
 */
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace total.Tests
{
    public class ClassUdpTests
    {
        /// <summary>
        /// Binding port 0 lets the system choose a port. The client is disposed on return, which
        /// frees the port for the test.
        /// </summary>
        static int FreePort()
        {
            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            }
        }

        [Fact]
        public void ListenerReceivesBytesAndStringsSentThroughAListener()
        {
            int intPort = FreePort();
            ClassUdp receiver = new ClassUdp();
            Assert.Equal(0, receiver.FuncCreateListener(intPort));
            ClassUdp sender = new ClassUdp(2);
            sender.FuncSetLocalPort(FreePort());
            // Without an argument, the listener uses the port set by FuncSetLocalPort.
            Assert.Equal(0, sender.FuncCreateListener());

            Assert.Equal(0, sender.FuncSendByteMsg(new byte[] { 9, 8, 7, 6 }, 3, "127.0.0.1", intPort));
            byte[] byteMsg = new byte[2];
            // Only two bytes fit the array, yet intReceiveByteLength reports all three that
            // arrived.
            Assert.Equal(0, receiver.FuncReceiveByteMsg(byteMsg));
            Assert.Equal(new byte[] { 9, 8 }, byteMsg);
            Assert.Equal(3, receiver.intReceiveByteLength);

            Assert.Equal(0, sender.FuncSendStringMsg("ping", "127.0.0.1", intPort));
            string strMsg = "";
            Assert.Equal(0, receiver.FuncReceiveStringMsg(ref strMsg));
            Assert.Equal("ping", strMsg);

            Assert.Equal(0, sender.FuncSendStringMsg("again", "127.0.0.1", intPort));
            Assert.Equal(0, receiver.FuncReceiveStringMsgByTimeout(1000, ref strMsg));
            Assert.Equal("again", strMsg);
            // A timeout gives -999, not the previous message.
            Assert.Equal(-999, receiver.FuncReceiveStringMsgByTimeout(100, ref strMsg));
            receiver.FuncCloseListener();
            sender.FuncCloseListener();
        }

        [Fact]
        public void ClosedListenerSendsThroughTheConnectedSocket()
        {
            int intPort = FreePort();
            ClassUdp receiver = new ClassUdp();
            receiver.FuncSetLocalPort(intPort);
            receiver.FuncCreateListener();
            ClassUdp sender = new ClassUdp();
            sender.FuncCreateListener(FreePort());
            sender.FuncCloseListener();
            // The listener was closed before connecting, so sends go through the connected socket
            // to the receiver.
            Assert.Equal(0, sender.FuncCreateConnect("127.0.0.1", intPort));
            Assert.Equal(0, sender.FuncSendStringMsg("via socket"));
            Assert.Equal(0, receiver.FuncReceiveByteMsgByTimeout(1000));
            // "via socket" is ten ASCII bytes.
            Assert.Equal(10, receiver.intReceiveByteLength);
            Assert.Equal(0, sender.FuncSendByteMsg(new byte[] { 9, 8, 7, 6 }, 3));
            Assert.Equal(0, receiver.FuncReceiveByteMsgByTimeout(1000));
            Assert.Equal(3, receiver.intReceiveByteLength);

            // A sender that never listened sends through its socket too.
            ClassUdp senderOnly = new ClassUdp();
            Assert.Equal(0, senderOnly.FuncCreateConnect("127.0.0.1", intPort));
            Assert.Equal(0, senderOnly.FuncSendStringMsg("only"));
            Assert.Equal(0, receiver.FuncReceiveByteMsgByTimeout(1000));
            Assert.Equal(4, receiver.intReceiveByteLength);
            receiver.FuncCloseListener();
        }

        [Fact]
        public void TimeoutAndBadSetupGiveTheirCodes()
        {
            ClassUdp udp = new ClassUdp();
            Assert.Equal(-100, udp.FuncCreateListener());
            // Port 0 is refused like an unset port.
            Assert.Equal(-100, udp.FuncCreateListener(0));
            Assert.Equal(-100, udp.FuncReceiveByteMsgByTimeout(10));
            // The plain receive reports -1, where the timed one gave -100.
            Assert.Equal(-1, udp.FuncReceiveByteMsg(new byte[1]));
            Assert.Equal(-100, udp.FuncCreateConnect("", 1));
            // Empty address text gives -100, and text that does not parse gives -1.
            Assert.Equal(-1, udp.FuncCreateConnect("no ip", 1));

            Assert.Equal(0, udp.FuncCreateListener(FreePort()));
            // The socket is listening, but nothing was sent, so the timed receive returns -999
            // after 100 ms.
            Assert.Equal(-999, udp.FuncReceiveByteMsgByTimeout(100));
            udp.FuncCloseListener();
        }
    }
}
