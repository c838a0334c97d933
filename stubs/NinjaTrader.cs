// Stand-in of the parts of NinjaTrader 8 that FenlaLio names, beside the indicator base (Indicator.cs),
// the system indicators (SystemIndicators.cs) and the chart (Chart.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.Cbi
{
    public enum LogLevel { Error }
}

namespace NinjaTrader.Data
{
    public enum BarsPeriodType { Minute, Day, Week }

    /// <summary>
    /// One series of bars, each stamped with its closing time, and the bar in view while it is replayed.
    /// </summary>
    public class Bars
    {
        public Bars(BarsPeriodType periodType, int value)
        {
            PeriodType = periodType;
            Value = value;
            Open = new Series<double>(() => CurrentBar);
            High = new Series<double>(() => CurrentBar);
            Low = new Series<double>(() => CurrentBar);
            Close = new Series<double>(() => CurrentBar);
            Time = new Series<DateTime>(() => CurrentBar);
        }

        public BarsPeriodType PeriodType { get; private set; }
        public int Value { get; private set; }
        public int CurrentBar { get; set; } = -1;
        public Series<double> Open { get; private set; }
        public Series<double> High { get; private set; }
        public Series<double> Low { get; private set; }
        public Series<double> Close { get; private set; }
        public Series<DateTime> Time { get; private set; }

        public int Minutes
        {
            get { return PeriodType == BarsPeriodType.Week ? 7 * 1440 : PeriodType == BarsPeriodType.Day ? 1440 : Value; }
        }

        /// <summary>
        /// The closing time of this series' bar that holds a 1-minute bar closing at the given time:
        /// the next N-minute mark of the day, the next midnight, or the next Monday's midnight.
        /// </summary>
        public DateTime CloseOf(DateTime minuteClose)
        {
            DateTime tInside = minuteClose.AddTicks(-1);

            if (PeriodType == BarsPeriodType.Week)
                return tInside.Date.AddDays(7 - ((int)tInside.DayOfWeek + 6) % 7);

            int nMarks = (int)tInside.TimeOfDay.TotalMinutes / Minutes + 1;
            return tInside.Date.AddMinutes(Math.Min(1440, nMarks * Minutes));
        }

        /// <summary>
        /// Adds a bar, or folds it into the last bar when both close at the same time.
        /// </summary>
        public void Add(DateTime time, double open, double high, double low, double close)
        {
            int last = Time.Values.Count - 1;

            if (last >= 0 && Time.Values[last] == time)
            {
                High.Values[last] = Math.Max(High.Values[last], high);
                Low.Values[last] = Math.Min(Low.Values[last], low);
                Close.Values[last] = close;
                return;
            }

            Time.Values.Add(time);
            Open.Values.Add(open);
            High.Values.Add(high);
            Low.Values.Add(low);
            Close.Values.Add(close);
        }
    }
}

namespace NinjaTrader.Core
{
    public static class Globals
    {
        public static SharpDX.Direct2D1.Factory D2DFactory { get; } = new SharpDX.Direct2D1.Factory();
        public static SharpDX.DirectWrite.Factory DirectWriteFactory { get; } = new SharpDX.DirectWrite.Factory();
    }
}

namespace NinjaTrader.Custom
{
    /// <summary>
    /// NinjaTrader's resource strings for display names; here the names are shown as they are written.
    /// </summary>
    public class Resource
    {
    }
}

namespace NinjaTrader.Gui
{
    public enum DashStyleHelper { Dash, DashDot, DashDotDot, Dot, Solid }

    /// <summary>
    /// Saves a brush as its colour, with its opacity where that is not 1, and restores it; an empty string is no brush.
    /// </summary>
    public static class Serialize
    {
        public static string BrushToString(Brush brush)
        {
            return brush.ToString();
        }

        public static Brush StringToBrush(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;

            string[] parts = value.Split(' ');
            Brush brush = new Brush(parts[0]);
            if (parts.Length > 1)
                brush.Opacity = double.Parse(parts[1], CultureInfo.InvariantCulture);
            brush.Freeze();
            return brush;
        }
    }

    public static class DxExtensions
    {
        public static SharpDX.Direct2D1.Brush ToDxBrush(this Brush brush, SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            // The render target is ignored here; in NinjaTrader the brush is created for that
            // render target.
            return new SharpDX.Direct2D1.Brush(brush.ToString());
        }
    }
}

namespace NinjaTrader.Gui.Chart
{
    public enum ScaleJustification { Right }

    public class ChartControlProperties
    {
        public int BarMarginRight { get; set; }
        public float BarDistance { get; set; }
    }

    public class ChartControl
    {
        public ChartControlProperties Properties { get; } = new ChartControlProperties();
        public double BarWidth { get; set; }
        public double CanvasRight { get; set; }
        public PresentationSource PresentationSource { get; set; }

        /// <summary>
        /// Bars stand BarDistance apart, the last in view at the right margin.
        /// </summary>
        public int GetXByBarIndex(ChartBars chartBars, int barIndex)
        {
            return (int)(CanvasRight - Properties.BarMarginRight - (chartBars.ToIndex - barIndex) * Properties.BarDistance);
        }
    }

    public class ChartPanel
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int W { get; set; }
        public int H { get; set; }
    }

    public class ChartBars
    {
        public int FromIndex { get; set; }
        public int ToIndex { get; set; }
    }

    /// <summary>
    /// The price scale of a panel: MaxValue at its top, MinValue at its bottom.
    /// </summary>
    public class ChartScale
    {
        private readonly ChartPanel panel;
        private readonly double dMinValue;
        private readonly double dMaxValue;

        public ChartScale(ChartPanel panel, double minValue, double maxValue)
        {
            this.panel = panel;
            dMinValue = minValue;
            dMaxValue = maxValue;
        }

        public int GetYByValue(double value)
        {
            return (int)(panel.Y + (dMaxValue - value) / (dMaxValue - dMinValue) * panel.H);
        }
    }

    public static class ChartingExtensions
    {
        public static int ConvertToHorizontalPixels(this double wpfUnits, PresentationSource target)
        {
            return (int)Math.Round(wpfUnits * target.DpiScaleX);
        }
    }
}

namespace NinjaTrader.NinjaScript.DrawingTools
{
    /// <summary>
    /// What the chart keeps of a drawn line or text.
    /// </summary>
    public class DrawingTool
    {
        public string Kind { get; set; }
        public string Tag { get; set; }
        public string Text { get; set; }
        public DateTime StartTime { get; set; }
        public double StartY { get; set; }
        public DateTime EndTime { get; set; }
        public double EndY { get; set; }
        public Brush Brush { get; set; }
        public DashStyleHelper DashStyle { get; set; }
        public int Width { get; set; }
    }

    /// <summary>
    /// Keeps each drawn object by its tag on its owner, a later one with the same tag replacing the earlier.
    /// Bars ago count on the series in progress; a negative count lies that many of its bars ahead.
    /// </summary>
    public static class Draw
    {
        public static DrawingTool Line(Indicator owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY, Brush brush, DashStyleHelper dashStyle, int width)
        {
            return owner.DrawObjects[tag] = new DrawingTool { Kind = "Line", Tag = tag, StartTime = startTime, StartY = startY, EndTime = endTime, EndY = endY, Brush = brush, DashStyle = dashStyle, Width = width };
        }

        /// <summary>
        /// isAutoScale and drawOnPricePanel are ignored here; in NinjaTrader they decide whether
        /// the line counts in the chart's automatic scaling and whether it goes on the price panel.
        /// </summary>
        public static DrawingTool Line(Indicator owner, string tag, bool isAutoScale, int startBarsAgo, double startY, int endBarsAgo, double endY, Brush brush, DashStyleHelper dashStyle, int width, bool drawOnPricePanel)
        {
            return Line(owner, tag, isAutoScale, owner.TimeAt(startBarsAgo), startY, owner.TimeAt(endBarsAgo), endY, brush, dashStyle, width);
        }

        public static DrawingTool Text(Indicator owner, string tag, string text, int barsAgo, double y, Brush textBrush)
        {
            DateTime time = owner.TimeAt(barsAgo);
            return owner.DrawObjects[tag] = new DrawingTool { Kind = "Text", Tag = tag, Text = text, StartTime = time, StartY = y, EndTime = time, EndY = y, Brush = textBrush };
        }
    }
}
