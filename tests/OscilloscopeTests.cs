/*
 * Drives the main window end to end: it loads a DBC, opens CAN on a replayed frame file, opens the
 * oscilloscope and picks a signal. It then checks that the chart receives consecutive decoded
 * values in batches until graphing is switched off again.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace total.Tests
{
    public class OscilloscopeTests
    {
        [Fact]
        public void ChosenSignalIsPlottedBatchAfterBatch()
        {
            Ui.NewFolder();
            // EngineSpeed of 0x123 counts 0, 0.25, 0.5 ...; the 0x400 frames carry no point.
            StringBuilder sbReplay = new StringBuilder();
            for (int k = 0; k < 40; k++)
            {
                // Each 0x123 frame carries k in its first byte, so its EngineSpeed is k * 0.25 for
                // k from 0 to 39.
                sbReplay.AppendFormat("123 {0:X2} 00 00\n400 12 34\n", k);
            }
            using (Main main = new Main())
            {
                main.Show();
                Ui.Get<TextBox>(main, "textBox_dbcPath").Text = DbcTests.WriteDbc();
                Ui.Get<Button>(main, "button_loadDBC").PerformClick();
                Environment.SetEnvironmentVariable("CONTROLCAN_REPLAY", Ui.WriteFile("replay.txt", sbReplay.ToString()));
                Ui.Get<Button>(main, "button_openCAN").PerformClick();
                // The replay path is set only around the open click, so it is read when CAN is
                // opened.
                Environment.SetEnvironmentVariable("CONTROLCAN_REPLAY", null);
                Ui.Get<Button>(main, "button_oscilloscope").PerformClick();
                OscilloscopeForm scope = Application.OpenForms.OfType<OscilloscopeForm>().Single();

                ComboBox comboBox_CanID = Ui.Get<ComboBox>(scope, "comboBox_CanID");
                Assert.Equal(new object[] { "0x123", "0x400" }, comboBox_CanID.Items.Cast<object>());
                comboBox_CanID.SelectedIndex = 0;
                ComboBox comboBox_sigName = Ui.Get<ComboBox>(scope, "comboBox_sigName");
                Assert.Equal(new object[] { "EngineSpeed", "EngineTemp", "Mode", "ModeVal" }, comboBox_sigName.Items.Cast<object>());
                Assert.Equal("EngineData", Ui.Get<ComboBox>(scope, "comboBox_canName").Text);
                comboBox_sigName.Text = "EngineSpeed";

                CheckBox checkBox = Ui.Get<CheckBox>(scope, "checkBox_showGraph");
                checkBox.Checked = true;
                // Ticking the box turns graphing on, selects the first signal index and locks the
                // ID choice until the box is unticked.
                Assert.True(Main.flagGraphON);
                Assert.Equal(0, OscilloscopeForm.intGraphSigIndex);
                Assert.False(comboBox_CanID.Enabled);

                Series series = Ui.Get<Chart>(scope, "chart1").Series[0];
                Assert.True(Ui.WaitFor(() => series.Points.listY.Count >= 2 * OscilloscopeForm.MAX_batch_LEN, 20000));
                double[] dblPoints = series.Points.listY.Take(2 * OscilloscopeForm.MAX_batch_LEN).ToArray();
                double dblFirst = dblPoints[0];
                // Points must be consecutive EngineSpeed values that wrap after 40 frames, so the
                // replay is expected to restart. For example, a first point of 9.75 (k 39) is
                // followed by 0, 0.25 and so on, and no 0x400 frame adds a point.
                Assert.Equal(Enumerable.Range(0, dblPoints.Length).Select(i => (dblFirst / 0.25 + i) % 40 * 0.25), dblPoints);

                checkBox.Checked = false;
                Assert.False(Main.flagGraphON);
                Assert.True(comboBox_CanID.Enabled);
                scope.Close();
                Ui.Get<Button>(main, "button_closeCAN").PerformClick();
            }
        }
    }
}
