// Stand-in of NinjaScript's indicator base in NinjaTrader 8: the members that FenlaLio uses,
// driven by the stand-in chart (Chart.cs) as NinjaTrader drives an indicator on a chart.
using System;
using System.Collections.Generic;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;

namespace NinjaTrader.NinjaScript
{
    /// <summary>
    /// Imitates NinjaScript's indicator base, whose state, bars in progress and chart objects the
    /// chart sets before each call. Its State enum has only four of NinjaTrader's values, and
    /// Calculate has only OnBarClose. NinjaTrader also has states such as Historical and Realtime,
    /// and the OnEachTick and OnPriceChange modes.
    /// </summary>
    public enum State { SetDefaults, Configure, DataLoaded, Terminated }

    public enum Calculate { OnBarClose }

    /// <summary>
    /// Values by bar index, read bars ago from the bar in view. A series that computes its values
    /// (an indicator) computes them in order, up to the bar that is read.
    /// </summary>
    public class Series<T>
    {
        internal readonly List<T> Values = new List<T>();
        internal readonly Func<int> InView;

        internal Series(Func<int> barInView)
        {
            InView = barInView;
        }

        public T this[int barsAgo]
        {
            get { return GetValueAt(InView() - barsAgo); }
        }

        public T GetValueAt(int barIndex)
        {
            while (Values.Count <= barIndex)
                Values.Add(Compute(Values.Count));
            return Values[barIndex];
        }

        public bool IsValidDataPointAt(int barIndex)
        {
            return barIndex >= 0 && barIndex <= InView();
        }

        protected virtual T Compute(int barIndex)
        {
            throw new ArgumentOutOfRangeException(nameof(barIndex));
        }
    }
}

namespace NinjaTrader.NinjaScript.Indicators
{
    public class Indicator
    {
        public readonly List<Bars> BarsArray = new List<Bars>();
        internal List<string> LogEntries;
        private readonly Dictionary<object, object> indicatorCache = new Dictionary<object, object>();

        #region Settings
        public string Description { get; set; }
        public string Name { get; set; }
        public Calculate Calculate { get; set; }
        public bool IsOverlay { get; set; }
        public bool DisplayInDataBox { get; set; }
        public bool DrawOnPricePanel { get; set; }
        public bool PaintPriceMarkers { get; set; }
        public ScaleJustification ScaleJustification { get; set; }
        public bool IsSuspendedWhileInactive { get; set; }
        #endregion

        #region Set by the chart
        public State State { get; internal set; }
        public int BarsInProgress { get; internal set; }
        public int CurrentBar { get; internal set; }
        public bool IsFirstTickOfBar { get; internal set; }
        public ChartControl ChartControl { get; internal set; }
        public ChartPanel ChartPanel { get; internal set; }
        public ChartBars ChartBars { get; internal set; }
        public SharpDX.Direct2D1.RenderTarget RenderTarget { get; internal set; }
        #endregion

        /// <summary>
        /// The objects drawn on the chart, by tag.
        /// </summary>
        public Dictionary<string, DrawingTool> DrawObjects { get; } = new Dictionary<string, DrawingTool>();

        #region Series in progress
        public Series<double> Open
        {
            get { return BarsArray[BarsInProgress].Open; }
        }

        public Series<double> High
        {
            get { return BarsArray[BarsInProgress].High; }
        }

        public Series<double> Low
        {
            get { return BarsArray[BarsInProgress].Low; }
        }

        public Series<double> Close
        {
            get { return BarsArray[BarsInProgress].Close; }
        }

        public Series<DateTime> Time
        {
            get { return BarsArray[BarsInProgress].Time; }
        }
        #endregion

        /// <summary>
        /// Adds an empty series that Chart.Load later fills from the primary 1-minute bars, whereas
        /// NinjaTrader loads the added series' own data from its data source.
        /// </summary>
        protected void AddDataSeries(BarsPeriodType barsPeriodType, int barsPeriodTypeValue)
        {
            BarsArray.Add(new Bars(barsPeriodType, barsPeriodTypeValue));
        }

        public void Log(string message, LogLevel logLevel)
        {
            LogEntries.Add(logLevel + ": " + message);
        }

        #region System indicators, one instance for the same arguments, on the primary series unless given bars
        public SMA SMA(Series<double> input, int period)
        {
            return Cached(("SMA", input, period), () => new SMA(input, period));
        }

        public MACD MACD(int fast, int slow, int smooth)
        {
            return MACD(BarsArray[0], fast, slow, smooth);
        }

        public MACD MACD(Bars input, int fast, int slow, int smooth)
        {
            return Cached(("MACD", input, fast, slow, smooth), () => new MACD(input.Close, fast, slow, smooth));
        }

        public RSI RSI(Bars input, int period, int smooth)
        {
            return Cached(("RSI", input, period, smooth), () => new RSI(input.Close, period, smooth));
        }

        public DM DM(Bars input, int period)
        {
            return Cached(("DM", input, period), () => new DM(input, period));
        }

        private T Cached<T>(object key, Func<T> create)
        {
            if (!indicatorCache.TryGetValue(key, out object indicator))
                indicatorCache[key] = indicator = create();
            return (T)indicator;
        }
        #endregion

        /// <summary>
        /// The time of the bar that lies barsAgo back on the series in progress; beyond its bars, counted on from the nearest by its bar length.
        /// </summary>
        internal DateTime TimeAt(int barsAgo)
        {
            Bars bars = BarsArray[BarsInProgress];
            int index = CurrentBar - barsAgo;
            int known = Math.Max(0, Math.Min(index, bars.Time.Values.Count - 1));
            return bars.Time.Values[known].AddMinutes((index - known) * bars.Minutes);
        }

        protected internal virtual void OnStateChange()
        {
        }

        protected internal virtual void OnBarUpdate()
        {
        }

        protected internal virtual void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
        }

        public virtual void OnRenderTargetChanged()
        {
        }
    }
}
