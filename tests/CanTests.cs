/*
 * Exercises ClassCan's device calls directly and then through the Main form. OpenChannel runs the
 * open, initialise and start steps, and SetFrame fills m_sendobj, so vci_send, vci_getReceiveNum
 * and vci_receiveH can show a sent frame coming back on the same channel. The Main tests drive the
 * form's text boxes, combo boxes and buttons, then check the state label, the receive list and the
 * ClassLog files. CONTROLCAN_REPLAY is set only around an open and removed straight after.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace total.Tests
{
    public class CanTests
    {
        /// <summary>
        /// Each step must return 0 or an assertion ends the test. The finally block removes
        /// CONTROLCAN_REPLAY even then, so a replay path set here cannot reach a later open. The
        /// default null leaves the variable unset during the open.
        /// </summary>
        static ClassCan OpenChannel(uint ParaIntCANInd, string ParaStrReplay = null)
        {
            ClassCan can = new ClassCan();
            Environment.SetEnvironmentVariable("CONTROLCAN_REPLAY", ParaStrReplay);
            try
            {
                Assert.Equal(0u, can.vci_openDevice(ClassCan.deviceType, 0, 0));
                Assert.Equal(0u, can.vci_initCan(ClassCan.deviceType, 0, ParaIntCANInd, 4));
                Assert.Equal(0u, can.vci_startCan());
            }
            finally
            {
                Environment.SetEnvironmentVariable("CONTROLCAN_REPLAY", null);
            }
            return can;
        }

        /// <summary>
        /// Data and Reserved get new arrays on each call, so no byte of an earlier frame lingers.
        /// The payload goes to the front and DataLen counts only it: (0x123, 1) gives Data
        /// {1,0,0,0,0,0,0,0} and DataLen 1. More than eight bytes makes CopyTo throw.
        /// </summary>
        static void SetFrame(ClassCan ParaCan, uint ParaIntID, params byte[] ParaByteData)
        {
            ParaCan.m_sendobj.ID = ParaIntID;
            ParaCan.m_sendobj.Data = new byte[8];
            ParaCan.m_sendobj.Reserved = new byte[3];
            ParaByteData.CopyTo(ParaCan.m_sendobj.Data, 0);
            ParaCan.m_sendobj.DataLen = (byte)ParaByteData.Length;
        }

        [Fact]
        public void SentFrameComesBackOnItsChannel()
        {
            ClassCan can = OpenChannel(1);
            SetFrame(can, 0x18FF0011, 0xA1, 0xB2, 0xC3);
            can.m_sendobj.ExternFlag = 1;
            Assert.Equal(0u, can.vci_send());
            Assert.Equal(1u, can.vci_getReceiveNum());
            // One frame is read into m_recobj. The five unused data bytes come back as zeros, and
            // the pending count then drops to 0.
            Assert.Equal(1, can.vci_receiveH(ClassCan.MAX_CAN_REC_BUFF, 0));
            Assert.Equal(0x18FF0011u, can.m_recobj.ID);
            Assert.Equal(1, can.m_recobj.ExternFlag);
            Assert.Equal(3, can.m_recobj.DataLen);
            Assert.Equal(new byte[] { 0xA1, 0xB2, 0xC3, 0, 0, 0, 0, 0 }, can.m_recobj.Data);
            Assert.Equal(0u, can.vci_getReceiveNum());
            // The first close succeeds. A second close of the same channel gives 2000, the code
            // the next test gets for steps taken out of order.
            Assert.Equal(0u, can.vci_closeCan(ClassCan.deviceType, 0));
            Assert.Equal(2000u, can.vci_closeCan(ClassCan.deviceType, 0));
        }

        [Fact]
        public void ChannelMustBeOpenedInitialisedAndStartedInTurn()
        {
            ClassCan can = new ClassCan();
            // Each step taken before the one it needs fails with 2000: init before open, open with
            // another device type, and start before init.
            Assert.Equal(2000u, can.vci_initCan(ClassCan.deviceType, 0, 0, 2));
            Assert.Equal(2000u, can.vci_openDevice(3, 0, 0));
            Assert.Equal(0u, can.vci_openDevice(ClassCan.deviceType, 0, 0));
            Assert.Equal(2000u, can.vci_startCan());
            Assert.Equal(0u, can.vci_initCan(ClassCan.deviceType, 0, 0, 2));
            SetFrame(can, 0x123, 1);
            // Not started yet: the send fails with "device not open".
            Assert.Equal(0x0400u, can.vci_send());
            Assert.Equal(0x0400u, can.vci_send(ClassCan.deviceType, 0, 1));
            Assert.Equal(0u, can.vci_startCan());
            Assert.Equal(0u, can.vci_send());
            can.vci_closeCan(ClassCan.deviceType, 0);
        }

        [Fact]
        public void MainSendsListsAndLogsFrames()
        {
            Ui.NewFolder();
            using (Main main = new Main())
            {
                main.Show();
                Label label_state = Ui.Get<Label>(main, "label_state");
                ListBox listBox = Ui.Get<ListBox>(main, "listBox_receive");
                Ui.Get<TextBox>(main, "textBox_sendID").Text = "123";
                Ui.Get<TextBox>(main, "textBox_sendData").Text = "01 02 03";
                Button button_send = Ui.Get<Button>(main, "button_send");
                // No channel is open yet, so the form reports a send failure with code 0x0400.
                button_send.PerformClick();
                Assert.Equal("发送失败，错误码：0x0400", label_state.Text);

                // Channel index 1 and speed index 3 appear in the label as CAN2 at 500k.
                Ui.Get<ComboBox>(main, "comboBox_canChannel").SelectedIndex = 1;
                Ui.Get<ComboBox>(main, "comboBox_canSpeed").SelectedIndex = 3;
                Ui.Get<Button>(main, "button_openCAN").PerformClick();
                Assert.Equal("打开CAN2成功，波特率500k", label_state.Text);
                button_send.PerformClick();
                Assert.Equal("发送成功", label_state.Text);
                // The sent frame comes back on the open channel. It is listed as the eight-digit
                // hex ID followed by the data bytes.
                Assert.True(Ui.WaitFor(() => listBox.Items.Count == 1));
                Assert.Equal("00000123 01 02 03", listBox.Items[0]);

                Ui.Get<TextBox>(main, "textBox_sendData").Text = "01 0G";
                button_send.PerformClick();
                Assert.StartsWith("ID或数据格式错误", label_state.Text);

                Ui.Get<Button>(main, "button_closeCAN").PerformClick();
                Assert.Equal("关闭CAN成功", label_state.Text);
                // Only the successful send reaches the send and receive logs, and the trim drops a
                // byte order mark and the line's leading space. The first failure goes to the
                // error log behind an ERROR: prefix.
                Assert.Equal("00000123 01 02 03", Ui.ReadLog(Ui.Get<ClassLog>(main, "mySendLog")).Trim('\uFEFF', ' ', '\n'));
                Assert.Equal("00000123 01 02 03", Ui.ReadLog(Ui.Get<ClassLog>(main, "myRecLog")).Trim('\uFEFF', ' ', '\n'));
                Assert.Contains("ERROR: 发送失败，错误码：0x0400", Ui.ReadLog(Ui.Get<ClassLog>(main, "myErrLog")));
                Assert.Contains("打开CAN2成功", Ui.ReadLog(Ui.Get<ClassLog>(main, "myLog")));
            }
        }

        [Fact]
        public void MainListsAndRecordsReplayedFrames()
        {
            Ui.NewFolder();
            using (Main main = new Main())
            {
                main.Show();
                Environment.SetEnvironmentVariable("CONTROLCAN_REPLAY", Ui.WriteFile("replay.txt", "7E5 11 22\n"));
                Ui.Get<Button>(main, "button_openCAN").PerformClick();
                Environment.SetEnvironmentVariable("CONTROLCAN_REPLAY", null);
                ListBox listBox = Ui.Get<ListBox>(main, "listBox_receive");
                Assert.True(Ui.WaitFor(() => listBox.Items.Count >= 3));
                // Closing stops the list from growing, so its count can be compared with the log.
                Ui.Get<Button>(main, "button_closeCAN").PerformClick();
                Assert.Equal("000007E5 11 22", listBox.Items[2]);
                string[] strLines = Ui.ReadLog(Ui.Get<ClassLog>(main, "myRecLog")).Trim('\uFEFF').Split('\n');
                Assert.Equal(" 000007E5 11 22", strLines[0]);
                // Split leaves an empty piece after the final newline, hence Length - 1. Each
                // listed frame has one log line, written with a leading space.
                Assert.Equal(listBox.Items.Count, strLines.Length - 1);
            }
        }
    }
}
