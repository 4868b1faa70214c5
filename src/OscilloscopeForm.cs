/*
 * Windows Forms window that plots sampled values on a line chart. On load it fills the ID box from
 * ClassFileAnalysis.myCtpCanMsg, builds one chart area and one red series, then starts a polling
 * loop on a background thread. Whenever Main.flagGraphDataFinish is set and the show box is
 * checked, the loop copies MAX_batch_LEN values of testDataArray into the series on the window's
 * thread, sets the X axis for the chosen view and clears the flag. The show box's handler picks
 * intGraphSigIndex and mirrors its state into Main.flagGraphON, and closing the window sets
 * cmdThreadClose to end the loop. A separate timer handler plots random test values with its own
 * axis logic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Threading;
using System.Security.Cryptography;
using System.Resources;

namespace total
{
    /// <summary>
    /// Window that plots one selected CAN signal. A background thread has each data batch appended
    /// to chart1 on the window's thread while checkBox_showGraph is checked, and comboBox1 picks
    /// the "OverView" or "Follow" view.
    /// </summary>
    public class OscilloscopeForm : Form 
    {
        bool flagChangeAim;
        /// <summary>
        /// Formats message IDs as hex text in FuncFillSendCanID.
        /// </summary>
        ClassTypeConvert myTypeconvert = new ClassTypeConvert();
        public static int intGrow = 0;
        /// <summary>
        /// Index into ClassFileAnalysis.myCanSig of the signal matched when the show box last
        /// changed; static, so every instance of this window shares it.
        /// </summary>
        public static int intGraphSigIndex = 0;
        /// <summary>
        /// Used only by timer1_Tick: the width of its Follow view and the step for its OverView
        /// tick interval.
        /// </summary>
        public static int MAX_Abscissa_LEN = 100;
        /// <summary>
        /// Values copied from testDataArray per batch; testDataArray must hold at least this many,
        /// or Array.Copy throws.
        /// </summary>
        public static int MAX_batch_LEN = 100;
        /// <summary>
        /// Pause in milliseconds after each plotted batch.
        /// </summary>
        public static int intGraphSleepTime = 100;
        Chart chart1 = new Chart();
        double dbleNewData = 0;
        /// <summary>
        /// Loop delays in milliseconds: 0 while the show box is checked, 500 while it is not.
        /// </summary>
        public const int intGraphSleepQuickTime = 0;
        public const int intGraphSleepSlowTime = 500;

        /// <summary>
        /// Fixed seed 200, so the timer's test values follow the same sequence on every run.
        /// </summary>
        public static Random myRandom = new Random(200);
        /// <summary>
        /// Batch source read by showGraph; static, so it is shared by all windows of this type, and
        /// it starts with one element.
        /// </summary>
        public static double[] testDataArray = new double[1];
        public static double[] testTimeArray = new double[1];
        /// <summary>
        /// Set on close; showGraph checks it after each sleep and leaves its loop.
        /// </summary>
        public bool cmdThreadClose = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.CheckBox checkBox_showGraph;
        private System.Windows.Forms.ComboBox comboBox_sigName;
        private System.Windows.Forms.ComboBox comboBox_canName;
        private System.Windows.Forms.ComboBox comboBox_CanID;
        private System.Windows.Forms.Button button_enSmall;
        private System.Windows.Forms.Button button_enLarge;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ComboBox comboBox1;

        public OscilloscopeForm()
        {
            InitializeComponent();
        }

        #region init part
        /// <summary>
        /// Order matters: the chart area and the series must exist before the thread starts,
        /// because showGraph reads chart1.Series and ChartAreas[0]. As a background thread it does
        /// not keep the process alive.
        /// </summary>
        private void OscilloscopeForm_Load(object sender, EventArgs e)
        {
            FuncFillSendCanID();
            InitChart();
            AddSeries("aTest", Color.Red);
            Thread thread1 = new Thread(showGraph);
            thread1.IsBackground = true;
            thread1.Start();
        }
        #endregion

        #region 主曲线显示函数
        /// <summary>
        /// Runs on the background thread; it reads the check box and Main.flagGraphDataFinish
        /// directly from here and touches the chart only through Invoke.
        /// </summary>
        void showGraph()
        {
            while (true)
            {
                if (!checkBox_showGraph.Checked)
                {
                    Thread.Sleep(intGraphSleepSlowTime);
                }
                else
                {
                    // A 0 ms sleep only yields the time slice, so while checked the loop keeps
                    // polling the flag without pause.
                    Thread.Sleep(intGraphSleepQuickTime);
                }
                if (cmdThreadClose)
                {
                    break;
                }
                if (checkBox_showGraph.Checked)
                {
                    if (Main.flagGraphDataFinish)
                    {
                        // sum counts batches and asum counts values consumed; sum is shared with
                        // timer1_Tick, which also increments it.
                        sum++;
                        asum+=MAX_batch_LEN;
                        // With no series the method returns and the loop is gone for good;
                        // rechecking the box does not restart it.
                        if (chart1.Series.Count <= 0)
                        {
                            return;
                        }
                        // The chart and the view box belong to the window's thread, so the batch is
                        // added there, and this thread waits until it is.
                        Invoke((MethodInvoker)delegate
                        {
                            Series series = chart1.Series[0];
                            // The view is read from the box's text, which typing can leave without
                            // a selected item.
                            if (comboBox1.Text == "OverView")
                            {
                                double[] newDataArray = new double[MAX_batch_LEN];
                                // The copy throws if testDataArray is shorter than MAX_batch_LEN,
                                // and Invoke passes that exception back to this thread.
                                Array.Copy(testDataArray, newDataArray, MAX_batch_LEN);
                                // One point for each value of the batch.
                                foreach (double dbleData in newDataArray)
                                {
                                    series.Points.Add(dbleData);
                                }
                                // Position 1 keeps the OverView anchored at the first point.
                                chart1.ChartAreas[0].AxisX.ScaleView.Position = 1;
                                // Tick step grows by one every MAX_batch_LEN batches through
                                // integer division: with 100, sum 2 gives d1 = (0+1)*100 = 100 and
                                // interval 1, sum 150 gives (1+1)*100 = 200 and interval 2.
                                if (asum>MAX_batch_LEN)
                                {
                                    double d1;
                                    d1 = ((sum/MAX_batch_LEN)+1)*MAX_batch_LEN;
                                    chart1.ChartAreas[0].AxisX.Interval = d1 /MAX_batch_LEN;
                                }
                                // View width is all values consumed plus 1%, e.g. asum 300 with
                                // MAX_batch_LEN 100 gives 303.
                                chart1.ChartAreas[0].AxisX.ScaleView.Size = asum*(1+(1.0/MAX_batch_LEN));
                            }
                            // If the text matches neither view, the batch is dropped: no points
                            // are added, yet the counters advance and the flag is still cleared.
                            if (comboBox1.Text == "Follow")
                            {
                                double[] newDataArray = new double[MAX_batch_LEN];
                                Array.Copy(testDataArray,newDataArray,MAX_batch_LEN);
                                foreach (double dbleData in newDataArray)
                                {
                                    series.Points.Add(dbleData);
                                }
                                // Follow shows MAX_batch_LEN points with a tick at each; the view
                                // position is not moved here.
                                chart1.ChartAreas[0].AxisX.Interval = 1;
                                chart1.ChartAreas[0].AxisX.ScaleView.Size = MAX_batch_LEN;
                            }
                        });
                        // Cleared only after Invoke returns, so the flag stays set until the batch
                        // is on the chart.
                        Main.flagGraphDataFinish = false;
                        Thread.Sleep(intGraphSleepTime);
                    }
                }
            }
        }
        #endregion
        #region 测试的刷新函数
        /// <summary>
        /// Count of batches and timer ticks since load; asum below is the total of values consumed
        /// and starts at 0.
        /// </summary>
        int sum = 0;
        int asum;
        /// <summary>
        /// Test path on the window's thread, so no Invoke is needed: each tick appends one random
        /// value with the current time as X to every series, then sets the view.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            sum++;
            dbleNewData = myRandom.Next();
            DateTime newDate = DateTime.Now;
            if (chart1.Series.Count > 0)
            {
                for (int i = 0; i < chart1.Series.Count; i++)
                {


                    Series series = chart1.Series[i];
                    // With IsXValueIndexed set on the series, points are placed by their order,
                    // not by this time value.
                    series.Points.AddXY(newDate, dbleNewData.ToString());

                    // Requires a selected item, because SelectedItem is null otherwise; showGraph
                    // reads Text instead.
                    if (comboBox1.SelectedItem.ToString() == "OverView")
                    {
                        chart1.ChartAreas[0].AxisX.ScaleView.Position = 1;
                        // With MAX_Abscissa_LEN 100, sum 150 gives d = (1+1)*100 = 200 and
                        // interval 2.
                        if (sum > MAX_Abscissa_LEN)
                        {
                            double d;
                            d = ((sum / MAX_Abscissa_LEN) + 1) * MAX_Abscissa_LEN;
                            chart1.ChartAreas[0].AxisX.Interval = d / MAX_Abscissa_LEN;
                        }
                        // Width is ticks so far plus 1%, e.g. sum 200 gives 202.
                        chart1.ChartAreas[0].AxisX.ScaleView.Size = sum * 1.01;
                    }
                    if (comboBox1.SelectedItem.ToString() == "Follow")
                    {
                        chart1.ChartAreas[0].AxisX.Interval = 1;
                        chart1.ChartAreas[0].AxisX.ScaleView.Size = MAX_Abscissa_LEN;
                        // Until MAX_Abscissa_LEN ticks the view stays at 1; after that it slides
                        // to show the last MAX_Abscissa_LEN points, e.g. sum 130 gives position
                        // 30.
                        if (sum <= chart1.ChartAreas[0].AxisX.ScaleView.Size)
                        {
                            chart1.ChartAreas[0].AxisX.ScaleView.Position = 1;
                        }
                        else
                        {
                            chart1.ChartAreas[0].AxisX.ScaleView.Position = sum - chart1.ChartAreas[0].AxisX.ScaleView.Size;
                        }
                    }

                }
            }

        }
        #endregion
        #region case func

        /// <summary>
        /// Lists the signal_name of each myCtpCanSig row whose message_id equals the hex ID in
        /// comboBox_CanID. Convert.ToUInt64 with base 16 accepts a 0x prefix and throws on text
        /// that is not hex; it runs once per row, so with no rows nothing is parsed.
        /// </summary>
        private void FuncFillSendMsgName()
        {
            int i = 0;
            // Sized for every row, so matches cannot overflow it; i counts the matches.
            int[] index = new int[Main.intCtpSGLines];
            for (int j = 0; j < Main.intCtpSGLines; j++)
            {
                if (ClassFileAnalysis.myCtpCanSig[j].message_id == Convert.ToUInt64(comboBox_CanID.Text, 16))
                {
                    index[i++] = j;
                }
            }
            comboBox_sigName.Items.Clear();
            for (int j = 0; j < i; j++)
            {
                comboBox_sigName.Items.Add(ClassFileAnalysis.myCtpCanSig[index[j]].signal_name);
            }
            // The last match becomes the shown text; with no match the list is left empty and the
            // text unchanged.
            if (i > 0)
            {
                comboBox_sigName.Text = ClassFileAnalysis.myCtpCanSig[index[i - 1]].signal_name;
            }
        }
        #endregion
        #region event part
        /// <summary>
        /// Shows the name of the message with the selected ID; if several match the last wins, and
        /// with none the name box keeps its old text. Then refills the signal list.
        /// </summary>
        private void comboBox_CanID_SelectedIndexChanged(object sender, EventArgs e)
        {
            for (uint i = 0; i < Main.intCtpBOLines; i++)
            {
                if (ClassFileAnalysis.myCtpCanMsg[i].message_id == Convert.ToUInt64(comboBox_CanID.Text, 16))
                {
                    comboBox_canName.Text = ClassFileAnalysis.myCtpCanMsg[i].message_name;
                }
            }
            FuncFillSendMsgName();
        }
        #endregion
        /// <summary>
        /// intGraphSigIndex keeps the last matching index. If nothing matches, it keeps its
        /// previous value.
        /// </summary>
        private void checkBox_showGraph_CheckedChanged(object sender, EventArgs e)
        {
            int i = 0;
            // Searches myCanSig, not the myCtp tables that fill the boxes, and compares names
            // after trimming; the lookup runs on both check and uncheck.
            for (i = 0; i < Main.intSGLines; i++)
            {
                if ((ClassFileAnalysis.myCanSig[i].message_id == Convert.ToUInt64(comboBox_CanID.Text, 16)) &&
                    (ClassFileAnalysis.myCanSig[i].signal_name.Trim() == comboBox_sigName.Text.Trim()))
                {
                    intGraphSigIndex = i;
                }
            }
            // Locks the three selection boxes while plotting, so intGraphSigIndex stays matched to
            // what they show; Main.flagGraphON follows the box.
            if (checkBox_showGraph.Checked)
            {
                comboBox_CanID.Enabled = false;
                comboBox_canName.Enabled = false;
                comboBox_sigName.Enabled = false;
                Main.flagGraphON = true;
            }
            else
            {
                comboBox_CanID.Enabled = true;
                comboBox_canName.Enabled = true;
                comboBox_sigName.Enabled = true;
                Main.flagGraphON = false;
            }

        }

        private void OscilloscopeForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Same effect on Main.flagGraphON as unchecking the box. The plotting thread of this
            // window ends within one sleep period.
            Main.flagGraphON = false;
            cmdThreadClose = true;
        }

        /// <summary>
        /// Adds one 0x-prefixed entry per myCtpCanMsg row and leaves the last one as the box's
        /// text.
        /// </summary>
        private void FuncFillSendCanID()
        {
            string str1 = "";
            for (uint i = 0; i < Main.intCtpBOLines; i++)
            {
                // str1 is overwritten by ref with each formatted ID before the prefix is added.
                myTypeconvert.FuncULong2ByteString(ClassFileAnalysis.myCtpCanMsg[i].message_id, ref str1);
                str1 = "0x" + str1;
                comboBox_CanID.Items.Add(str1);
            }
            comboBox_CanID.Text = str1;
        }

        private void InitChart()
        {
            CreateChart();
            chart1.ChartAreas[0].AxisX.ScaleView.Scroll(ScrollType.Last);//设置图表直接进入最后位置
        }
        /// <summary>
        /// Builds the only ChartArea, index 0, which showGraph and timer1_Tick address as
        /// ChartAreas[0].
        /// </summary>
        private void CreateChart()
        {
            //设置Char属性
            panel1.Controls.Add(chart1);
            chart1.Dock = System.Windows.Forms.DockStyle.Fill; //将图表放入窗体
            chart1.Visible = true;

            //ChartArea 区域属性
            ChartArea chartArea1 = new ChartArea();
            chartArea1.CursorX.IsUserEnabled = true;
            chartArea1.CursorX.IsUserSelectionEnabled = true;
            chartArea1.CursorX.SelectionColor = Color.SkyBlue;

            chartArea1.CursorY.IsUserEnabled = true;
            chartArea1.CursorY.AutoScroll = true;
            chartArea1.CursorY.IsUserSelectionEnabled = true;
            chartArea1.CursorY.SelectionColor = Color.SkyBlue;

            chartArea1.CursorX.IntervalType = DateTimeIntervalType.Auto;

            chartArea1.AxisX.LabelStyle.Format = "hh:mm:ss";
            chartArea1.AxisX.ScaleView.Zoomable = false;
            chartArea1.AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.All;//设置图上下角标

            chartArea1.BackColor = Color.BlueViolet;
            chartArea1.BackSecondaryColor = Color.White;
            chartArea1.BackGradientStyle = GradientStyle.TopBottom;
            chartArea1.BackHatchStyle = ChartHatchStyle.None;

            chartArea1.BorderDashStyle = ChartDashStyle.NotSet;
            chartArea1.BorderWidth = 1;
            chartArea1.BorderColor = Color.Black;


            chartArea1.AxisX.MajorGrid.Enabled = true;//主网格线
            chartArea1.AxisY.MajorGrid.Enabled = true;
            chartArea1.AxisY.Title = "Value";
            chartArea1.AxisY.LineWidth = 2;

            chartArea1.AxisY.LineColor = Color.Black;
            chartArea1.AxisY.Enabled = AxisEnabled.True;

            chartArea1.AxisX.Title = "Time";
            chartArea1.AxisX.IsLabelAutoFit = true;
            chartArea1.AxisX.LabelAutoFitMinFontSize = 5;
            chartArea1.AxisX.LabelStyle.Angle = -15;
            chartArea1.AxisX.LabelStyle.IsEndLabelVisible = true;
            // Starting tick step only; both plotting paths overwrite AxisX.Interval.
            chartArea1.AxisX.Interval = 10;
            chartArea1.AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;

            chartArea1.AxisX.IntervalType = DateTimeIntervalType.NotSet;
            chartArea1.AxisX.TextOrientation = TextOrientation.Auto;
            chartArea1.AxisX.LineWidth = 2;

            chartArea1.AxisX.LineColor = Color.Black;
            chartArea1.AxisX.Enabled = AxisEnabled.True;

            chartArea1.AxisX.ScaleView.MinSizeType = DateTimeIntervalType.Months;
            chartArea1.AxisX.Crossing = 0;
            // Positions are percentages of the chart: 85% high and wide, starting 13% down from
            // the top.
            chartArea1.Position.Height = 85;
            chartArea1.Position.Width = 85;
            chartArea1.Position.X = 0;
            chartArea1.Position.Y = 13;
            chart1.ChartAreas.Add(chartArea1);


            chart1.BackGradientStyle = GradientStyle.TopBottom;
            chart1.BorderlineColor = Color.FromArgb(26, 59, 105);
            chart1.BorderlineDashStyle = ChartDashStyle.Solid;
            chart1.BorderlineWidth = 2;
            chart1.BorderSkin.SkinStyle = BorderSkinStyle.Emboss;
        }
        /// <summary>
        /// With IsXValueIndexed, points are spaced by their order rather than by their X values,
        /// and markers are small black circles.
        /// </summary>
        private void AddSeries(string seriesName, Color seriesColor)//增加序列
        {
            Series series = new Series(seriesName);

            series.ChartType = SeriesChartType.Line;//图形类型,折线图
            series.IsXValueIndexed = true;
            series.XValueType = ChartValueType.Time;
            series.MarkerStyle = MarkerStyle.Circle;
            series.MarkerColor = Color.Black;
            series.MarkerSize = 3;
            series.Color = seriesColor;
            series.BorderWidth = 1;
            series.CustomProperties = "PointWidth=1";
            series.IsValueShownAsLabel = false;//不显示数值标签

            chart1.Series.Add(series);
        }

        /// <summary>
        /// chart1 sits in panel1's controls, so it is disposed with them and not through
        /// components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: places the controls, wires the CheckedChanged, SelectedIndexChanged,
        /// Tick, FormClosed and Load handlers, and fills the view box with OverView and Follow,
        /// showing Follow. timer1 is created but not started here, and the two buttons and textBox1
        /// get no handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.checkBox_showGraph = new System.Windows.Forms.CheckBox();
            this.comboBox_sigName = new System.Windows.Forms.ComboBox();
            this.comboBox_canName = new System.Windows.Forms.ComboBox();
            this.comboBox_CanID = new System.Windows.Forms.ComboBox();
            this.button_enSmall = new System.Windows.Forms.Button();
            this.button_enLarge = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(12, 12);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1340, 561);
            this.panel1.TabIndex = 0;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(874, 618);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(81, 25);
            this.textBox1.TabIndex = 611;
            // 
            // checkBox_showGraph
            // 
            this.checkBox_showGraph.AutoSize = true;
            this.checkBox_showGraph.Location = new System.Drawing.Point(754, 617);
            this.checkBox_showGraph.Name = "checkBox_showGraph";
            this.checkBox_showGraph.Size = new System.Drawing.Size(74, 19);
            this.checkBox_showGraph.TabIndex = 610;
            this.checkBox_showGraph.Text = "示波器";
            this.checkBox_showGraph.UseVisualStyleBackColor = true;
            this.checkBox_showGraph.CheckedChanged += new System.EventHandler(this.checkBox_showGraph_CheckedChanged);
            // 
            // comboBox_sigName
            // 
            this.comboBox_sigName.FormattingEnabled = true;
            this.comboBox_sigName.Location = new System.Drawing.Point(559, 615);
            this.comboBox_sigName.Margin = new System.Windows.Forms.Padding(4);
            this.comboBox_sigName.Name = "comboBox_sigName";
            this.comboBox_sigName.Size = new System.Drawing.Size(144, 23);
            this.comboBox_sigName.TabIndex = 609;
            // 
            // comboBox_canName
            // 
            this.comboBox_canName.FormattingEnabled = true;
            this.comboBox_canName.Location = new System.Drawing.Point(407, 615);
            this.comboBox_canName.Margin = new System.Windows.Forms.Padding(4);
            this.comboBox_canName.Name = "comboBox_canName";
            this.comboBox_canName.Size = new System.Drawing.Size(144, 23);
            this.comboBox_canName.TabIndex = 608;
            // 
            // comboBox_CanID
            // 
            this.comboBox_CanID.FormattingEnabled = true;
            this.comboBox_CanID.Location = new System.Drawing.Point(255, 615);
            this.comboBox_CanID.Margin = new System.Windows.Forms.Padding(4);
            this.comboBox_CanID.Name = "comboBox_CanID";
            this.comboBox_CanID.Size = new System.Drawing.Size(144, 23);
            this.comboBox_CanID.TabIndex = 607;
            this.comboBox_CanID.SelectedIndexChanged += new System.EventHandler(this.comboBox_CanID_SelectedIndexChanged);
            // 
            // button_enSmall
            // 
            this.button_enSmall.Location = new System.Drawing.Point(1059, 609);
            this.button_enSmall.Name = "button_enSmall";
            this.button_enSmall.Size = new System.Drawing.Size(88, 33);
            this.button_enSmall.TabIndex = 606;
            this.button_enSmall.Text = "缩小";
            this.button_enSmall.UseVisualStyleBackColor = true;
            // 
            // button_enLarge
            // 
            this.button_enLarge.Location = new System.Drawing.Point(68, 609);
            this.button_enLarge.Name = "button_enLarge";
            this.button_enLarge.Size = new System.Drawing.Size(88, 33);
            this.button_enLarge.TabIndex = 605;
            this.button_enLarge.Text = "放大";
            this.button_enLarge.UseVisualStyleBackColor = true;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "OverView",
            "Follow"});
            this.comboBox1.Location = new System.Drawing.Point(1294, 609);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 23);
            this.comboBox1.TabIndex = 612;
            this.comboBox1.Text = "Follow";
            // 
            // OscilloscopeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1432, 651);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.checkBox_showGraph);
            this.Controls.Add(this.comboBox_sigName);
            this.Controls.Add(this.comboBox_canName);
            this.Controls.Add(this.comboBox_CanID);
            this.Controls.Add(this.button_enSmall);
            this.Controls.Add(this.button_enLarge);
            this.Controls.Add(this.panel1);
            this.Name = "oscii";
            this.Text = "oscii";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OscilloscopeForm_FormClosed);
            this.Load += new System.EventHandler(this.OscilloscopeForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
