// 替身（stand-in）：System.Windows.Forms.DataVisualization.Charting 图表控件的替身，不是框架的程序集。
// Mono自带的该程序集是空壳（CursorX、BorderSkin为null，不绘图），NuGet也没有可用于net48的版本，
// 故非Windows下编译进total.exe。只含OscilloscopeForm用到的类型、成员与枚举值，真实绘制：
// 背景、按Position百分比放置的图表区、坐标轴及标题、各序列的折线与标记点。
// 点按序号从1计（IsXValueIndexed）；ScaleView.Size为NaN时显示全部点；
// Scroll(ScrollType.Last)或从未设置Position时显示最新的Size个点。
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum ScrollType { Last }
    public enum DateTimeIntervalType { Auto, NotSet, Months }
    public enum ScrollBarButtonStyles { All }
    public enum GradientStyle { None, TopBottom }
    public enum ChartHatchStyle { None }
    public enum ChartDashStyle { NotSet, Solid }
    public enum AxisEnabled { True }
    public enum IntervalAutoMode { FixedCount }
    public enum TextOrientation { Auto }
    public enum BorderSkinStyle { Emboss }
    public enum SeriesChartType { Line }
    public enum ChartValueType { Time }
    public enum MarkerStyle { Circle }

    public class Cursor
    {
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public bool AutoScroll { get; set; }
        public Color SelectionColor { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
    }

    public class LabelStyle
    {
        public string Format { get; set; }
        public int Angle { get; set; }
        public bool IsEndLabelVisible { get; set; }
    }

    public class AxisScrollBar
    {
        public ScrollBarButtonStyles ButtonStyle { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; }
    }

    public class BorderSkin
    {
        public BorderSkinStyle SkinStyle { get; set; }
    }

    public class ElementPosition
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; } = 100;
        public float Height { get; set; } = 100;
    }

    /// <summary>
    /// 可见范围：Position为左边第一个点的序号，Size为点数；改动后重绘
    /// </summary>
    public class AxisScaleView
    {
        internal Chart chart;
        double dblPosition = double.NaN;
        double dblSize = double.NaN;

        public bool Zoomable { get; set; }
        public DateTimeIntervalType MinSizeType { get; set; }
        public double Position
        {
            get { return dblPosition; }
            set { dblPosition = value; chart?.FuncRepaint(); }
        }
        public double Size
        {
            get { return dblSize; }
            set { dblSize = value; chart?.FuncRepaint(); }
        }
        public void Scroll(ScrollType ParaScrollType)
        {
            Position = double.NaN;
        }
    }

    public class Axis
    {
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();
        public Grid MajorGrid { get; } = new Grid();
        public string Title { get; set; } = "";
        public int LineWidth { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Black;
        public AxisEnabled Enabled { get; set; }
        public bool IsLabelAutoFit { get; set; }
        public int LabelAutoFitMinFontSize { get; set; }
        public double Interval { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public TextOrientation TextOrientation { get; set; }
        public double Crossing { get; set; }
    }

    public class ChartArea
    {
        public Cursor CursorX { get; } = new Cursor();
        public Cursor CursorY { get; } = new Cursor();
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public ElementPosition Position { get; } = new ElementPosition();
        public Color BackColor { get; set; } = Color.White;
        public Color BackSecondaryColor { get; set; } = Color.White;
        public GradientStyle BackGradientStyle { get; set; }
        public ChartHatchStyle BackHatchStyle { get; set; }
        public ChartDashStyle BorderDashStyle { get; set; }
        public int BorderWidth { get; set; }
        public Color BorderColor { get; set; } = Color.Black;
    }

    /// <summary>
    /// 点的Y值，按加入顺序；可由绘图线程加入，加入后重绘。
    /// Add每次只加一个点，折线只画它的第一个Y值
    /// </summary>
    public class DataPointCollection
    {
        internal Chart chart;
        internal List<double> listY = new List<double>();

        public void Add(params double[] ParaDbleY)
        {
            lock (listY)
            {
                listY.Add(ParaDbleY[0]);
            }
            chart?.FuncRepaint();
        }

        public void AddXY(object ParaX, params object[] ParaY)
        {
            Add(Convert.ToDouble(ParaY[0]));
        }
    }

    public class Series
    {
        public Series(string ParaStrName)
        {
            Name = ParaStrName;
        }
        public string Name { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
        public SeriesChartType ChartType { get; set; }
        public bool IsXValueIndexed { get; set; }
        public ChartValueType XValueType { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public Color MarkerColor { get; set; } = Color.Black;
        public int MarkerSize { get; set; }
        public Color Color { get; set; } = Color.Blue;
        public int BorderWidth { get; set; } = 1;
        public string CustomProperties { get; set; }
        public bool IsValueShownAsLabel { get; set; }
    }

    public class ChartAreaCollection : Collection<ChartArea>
    {
        internal Chart chart;
        protected override void InsertItem(int index, ChartArea item)
        {
            item.AxisX.ScaleView.chart = chart;
            item.AxisY.ScaleView.chart = chart;
            base.InsertItem(index, item);
            chart.FuncRepaint();
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        internal Chart chart;
        protected override void InsertItem(int index, Series item)
        {
            item.Points.chart = chart;
            base.InsertItem(index, item);
            chart.FuncRepaint();
        }
    }

    public class Chart : Control
    {
        public Chart()
        {
            ChartAreas = new ChartAreaCollection { chart = this };
            Series = new SeriesCollection { chart = this };
            BackColor = Color.White;
            DoubleBuffered = true;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public ChartAreaCollection ChartAreas { get; }
        public SeriesCollection Series { get; }
        public BorderSkin BorderSkin { get; } = new BorderSkin();
        public GradientStyle BackGradientStyle { get; set; }
        public Color BorderlineColor { get; set; } = Color.Black;
        public ChartDashStyle BorderlineDashStyle { get; set; }
        public int BorderlineWidth { get; set; } = 1;

        /// <summary>
        /// 任一线程调用均可：非界面线程时转到界面线程重绘
        /// </summary>
        internal void FuncRepaint()
        {
            if (!IsHandleCreated)
            {
                return;
            }
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke((MethodInvoker)Invalidate);
                }
                else
                {
                    Invalidate();
                }
            }
            catch (InvalidOperationException)
            {
                // 窗口已关闭
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (BorderlineDashStyle == ChartDashStyle.Solid && BorderlineWidth > 0)
            {
                using (Pen pen = new Pen(BorderlineColor, BorderlineWidth))
                {
                    g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
            foreach (ChartArea area in ChartAreas)
            {
                FuncDrawArea(g, area);
            }
        }

        void FuncDrawArea(Graphics g, ChartArea area)
        {
            RectangleF rectArea = new RectangleF(Width * area.Position.X / 100, Height * area.Position.Y / 100,
                Width * area.Position.Width / 100, Height * area.Position.Height / 100);
            if (rectArea.Width < 80 || rectArea.Height < 60)
            {
                return;
            }
            Color colorEnd = area.BackGradientStyle == GradientStyle.TopBottom ? area.BackSecondaryColor : area.BackColor;
            using (Brush brush = new LinearGradientBrush(rectArea, area.BackColor, colorEnd, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, rectArea);
            }
            if (area.BorderWidth > 0)
            {
                using (Pen pen = new Pen(area.BorderColor, area.BorderWidth))
                {
                    g.DrawRectangle(pen, rectArea.X, rectArea.Y, rectArea.Width, rectArea.Height);
                }
            }

            // 可见的点序号范围 [intFirst, intLast]，从1计
            List<double[]> listPoints = new List<double[]>();
            int intCount = 0;
            foreach (Series series in Series)
            {
                lock (series.Points.listY)
                {
                    listPoints.Add(series.Points.listY.ToArray());
                }
                intCount = Math.Max(intCount, listPoints[listPoints.Count - 1].Length);
            }
            AxisScaleView view = area.AxisX.ScaleView;
            int intSize = double.IsNaN(view.Size) ? intCount : Math.Max(1, (int)view.Size);
            int intFirst = double.IsNaN(view.Position) ? Math.Max(1, intCount - intSize + 1) : Math.Max(1, (int)view.Position);
            int intLast = intFirst + intSize - 1;

            double dbleMin = double.MaxValue, dbleMax = double.MinValue;
            foreach (double[] points in listPoints)
            {
                for (int i = intFirst; i <= Math.Min(intLast, points.Length); i++)
                {
                    dbleMin = Math.Min(dbleMin, points[i - 1]);
                    dbleMax = Math.Max(dbleMax, points[i - 1]);
                }
            }
            if (dbleMin > dbleMax)
            {
                dbleMin = 0;
                dbleMax = 1;
            }
            if (dbleMax - dbleMin < 1e-9)
            {
                dbleMin -= 1;
                dbleMax += 1;
            }

            RectangleF rectPlot = new RectangleF(rectArea.X + 70, rectArea.Y + 10, rectArea.Width - 85, rectArea.Height - 50);
            Func<int, float> FuncX = i => rectPlot.X + (intSize <= 1 ? 0 : (i - intFirst) * rectPlot.Width / (intSize - 1));
            Func<double, float> FuncY = v => (float)(rectPlot.Bottom - (v - dbleMin) * rectPlot.Height / (dbleMax - dbleMin));

            using (Pen penGrid = new Pen(Color.Gray) { DashStyle = DashStyle.Dot })
            using (Font font = new Font(FontFamily.GenericSansSerif, 8F))
            {
                int intStep = Math.Max(1, (int)Math.Ceiling(intSize / 10.0));
                for (int i = intFirst; i <= intLast; i += intStep)
                {
                    if (area.AxisX.MajorGrid.Enabled)
                    {
                        g.DrawLine(penGrid, FuncX(i), rectPlot.Top, FuncX(i), rectPlot.Bottom);
                    }
                    g.DrawString(i.ToString(), font, Brushes.Black, FuncX(i) - 6, rectPlot.Bottom + 4);
                }
                for (int j = 0; j <= 5; j++)
                {
                    double v = dbleMin + (dbleMax - dbleMin) * j / 5;
                    if (area.AxisY.MajorGrid.Enabled)
                    {
                        g.DrawLine(penGrid, rectPlot.Left, FuncY(v), rectPlot.Right, FuncY(v));
                    }
                    g.DrawString(v.ToString("G5"), font, Brushes.Black, rectPlot.Left - 55, FuncY(v) - 6);
                }
                g.DrawString(area.AxisX.Title, font, Brushes.Black, rectPlot.X + rectPlot.Width / 2, rectPlot.Bottom + 20);
                GraphicsState state = g.Save();
                g.TranslateTransform(rectArea.X + 2, rectPlot.Y + rectPlot.Height / 2);
                g.RotateTransform(-90);
                g.DrawString(area.AxisY.Title, font, Brushes.Black, 0, 0);
                g.Restore(state);
            }
            using (Pen penX = new Pen(area.AxisX.LineColor, area.AxisX.LineWidth))
            using (Pen penY = new Pen(area.AxisY.LineColor, area.AxisY.LineWidth))
            {
                g.DrawLine(penX, rectPlot.Left, rectPlot.Bottom, rectPlot.Right, rectPlot.Bottom);
                g.DrawLine(penY, rectPlot.Left, rectPlot.Top, rectPlot.Left, rectPlot.Bottom);
            }

            GraphicsState stateClip = g.Save();
            g.SetClip(RectangleF.Inflate(rectPlot, 4, 4));
            for (int s = 0; s < listPoints.Count; s++)
            {
                Series series = Series[s];
                double[] points = listPoints[s];
                int intEnd = Math.Min(intLast, points.Length);
                if (intEnd < intFirst)
                {
                    continue;
                }
                PointF[] pts = new PointF[intEnd - intFirst + 1];
                for (int i = intFirst; i <= intEnd; i++)
                {
                    pts[i - intFirst] = new PointF(FuncX(i), FuncY(points[i - 1]));
                }
                using (Pen pen = new Pen(series.Color, series.BorderWidth))
                using (Brush brushMarker = new SolidBrush(series.MarkerColor))
                {
                    if (pts.Length > 1)
                    {
                        g.DrawLines(pen, pts);
                    }
                    float r = series.MarkerSize / 2f;
                    foreach (PointF p in pts)
                    {
                        g.FillEllipse(brushMarker, p.X - r, p.Y - r, 2 * r, 2 * r);
                    }
                }
            }
            g.Restore(stateClip);
        }
    }
}
