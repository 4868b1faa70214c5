/*
 * Checks DBC loading through the Main form and through ClassFileAnalysis directly, then decodes
 * signals from raw frame bytes. The loaded messages, signals and counts sit in static tables and
 * Main counters. Each test therefore loads the DBC text again, and a failed load leaves the
 * previous tables in place.
 */
using System.Windows.Forms;
using Xunit;

namespace total.Tests
{
    public class DbcTests
    {
        public const string DBC = @"VERSION """"

BU_: ECU1 ECU2

BO_ 291 EngineData: 8 ECU1
 SG_ EngineSpeed : 0|16@1+ (0.25,0) [0|16383.75] ""rpm"" ECU2
 SG_ EngineTemp : 16|8@1- (1,-40) [-40|215] ""degC"" ECU2
 SG_ Mode M : 24|2@1+ (1,0) [0|3] """" ECU2
 SG_ ModeVal m1 : 32|8@1+ (1,0) [0|255] """" ECU2

BO_ 2147484672 ExtMsg: 8 ECU2
 SG_ Pressure : 7|12@0+ (0.1,0) [0|409.5] ""kPa"" ECU1
 SG_ Slope : 19|12@0- (1,0) [-2048|2047] """" ECU1

CM_ SG_ 291 EngineSpeed ""speed"";
";

        /// <summary>
        /// Returns what Ui.WriteFile gives, which the tests pass on as the DBC path.
        /// </summary>
        public static string WriteDbc()
        {
            return Ui.WriteFile("test.dbc", DBC);
        }

        [Fact]
        public void LoadButtonShowsTheCountsOrAnError()
        {
            Ui.NewFolder();
            using (Main main = new Main())
            {
                main.Show();
                Ui.Get<TextBox>(main, "textBox_dbcPath").Text = WriteDbc();
                Ui.Get<Button>(main, "button_loadDBC").PerformClick();
                Assert.Equal("报文数：2  信号数：6", Ui.Get<Label>(main, "label_dbcInfo").Text);

                Ui.Get<TextBox>(main, "textBox_dbcPath").Text = "no-such.dbc";
                Ui.Get<Button>(main, "button_loadDBC").PerformClick();
                Assert.StartsWith("DBC文件无法读取", Ui.Get<Label>(main, "label_state").Text);
                // The failed load keeps the message count from the earlier one.
                Assert.Equal(2u, Main.intCtpBOLines);
            }
        }

        [Fact]
        public void ReaderTakesMessagesAndSignalsWithTheirMessageIds()
        {
            Ui.NewFolder();
            Assert.Equal(0, ClassFileAnalysis.FuncReadDBC(WriteDbc()));
            Assert.Equal(2u, Main.intCtpBOLines);
            Assert.Equal(6u, Main.intCtpSGLines);
            Assert.Equal(6u, Main.intSGLines);
            Assert.Equal("EngineData", ClassFileAnalysis.myCtpCanMsg[0].message_name);
            Assert.Equal(0x123u, ClassFileAnalysis.myCtpCanMsg[0].message_id);
            // The extended ID is stored without bit 31.
            Assert.Equal(0x400u, ClassFileAnalysis.myCtpCanMsg[1].message_id);

            // Multiplexor and multiplexed signals keep their own bits.
            ClassFileAnalysis.CanSig sig = ClassFileAnalysis.myCanSig[3];
            Assert.Equal("ModeVal", sig.signal_name);
            Assert.Equal(0x123u, sig.message_id);
            Assert.Equal(32, sig.start_bit);
            Assert.Equal(8, sig.signal_length);
            Assert.Equal("Mode", ClassFileAnalysis.myCtpCanSig[2].signal_name);
            Assert.Equal(0x400u, ClassFileAnalysis.myCtpCanSig[4].message_id);
        }

        [Fact]
        public void UnreadableFileLeavesTheTablesAlone()
        {
            Ui.NewFolder();
            ClassFileAnalysis.FuncReadDBC(WriteDbc());
            Assert.Equal(-1, ClassFileAnalysis.FuncReadDBC("no-such.dbc"));
            Assert.Equal(6u, Main.intSGLines);
            Assert.Equal("Pressure", ClassFileAnalysis.myCanSig[4].signal_name);
        }

        [Fact]
        public void IntelSignalsDecodeWithSignFactorAndOffset()
        {
            Ui.NewFolder();
            ClassFileAnalysis.FuncReadDBC(WriteDbc());
            byte[] data = { 0x10, 0x27, 0xFE, 0x01, 0x7F, 0, 0, 0 };
            Assert.Equal(2500.0, ClassFileAnalysis.FuncGetSignalValue(0, data));   // 0x2710 * 0.25
            Assert.Equal(-42.0, ClassFileAnalysis.FuncGetSignalValue(1, data));    // -2 - 40
            // Mode is the low two bits of byte 3 (0x01 gives 1), and ModeVal is the whole of byte
            // 4 (0x7F gives 127).
            Assert.Equal(1.0, ClassFileAnalysis.FuncGetSignalValue(2, data));
            Assert.Equal(127.0, ClassFileAnalysis.FuncGetSignalValue(3, data));
        }

        [Fact]
        public void MotorolaSignalsDecodeFromTheMostSignificantBit()
        {
            Ui.NewFolder();
            ClassFileAnalysis.FuncReadDBC(WriteDbc());
            // Pressure: bits 7..0 of byte 0, then 7..4 of byte 1; Slope: bits 3..0 of byte 2, then byte 3.
            byte[] data = { 0x12, 0x34, 0x0F, 0xFE, 0, 0, 0, 0 };
            // Pressure reads 0x12, then the high nibble 3 of 0x34: 0x123 = 291, and times 0.1 that
            // is 29.1. It is compared to six decimal places because 0.1 is inexact in binary.
            Assert.Equal(29.1, ClassFileAnalysis.FuncGetSignalValue(4, data), 6);
            // Slope reads 0xF, then 0xFE: 0xFFE as a signed 12-bit value is 4094 - 4096 = -2.
            Assert.Equal(-2.0, ClassFileAnalysis.FuncGetSignalValue(5, data));
        }
    }
}
