// Stand-in of a NinjaTrader 8 chart hosting one indicator: it loads the indicator over 1-minute bars,
// each stamped with its closing time, replays them with Calculate.OnBarClose, renders once, and removes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.Gui.Chart
{
    public class Chart
    {
        private readonly Indicator indicator;
        private readonly ChartPanel chartPanel = new ChartPanel { X = 0, Y = 0, W = 1200, H = 600 };

        /// <summary>
        /// Calls SetDefaults; the caller may then change the indicator's settings before Load.
        /// </summary>
        public Chart(Indicator indicator, IEnumerable<(DateTime Time, double Open, double High, double Low, double Close)> minuteBars)
        {
            this.indicator = indicator;
            indicator.LogEntries = Log;

            Bars primary = new Bars(BarsPeriodType.Minute, 1);
            foreach (var bar in minuteBars)
                primary.Add(bar.Time, bar.Open, bar.High, bar.Low, bar.Close);
            indicator.BarsArray.Add(primary);

            SetState(State.SetDefaults);
        }

        public ChartControl ChartControl { get; } = new ChartControl { BarWidth = 3, CanvasRight = 1200, PresentationSource = new PresentationSource(), Properties = { BarMarginRight = 8, BarDistance = 9 } };

        public SharpDX.Direct2D1.RenderTarget RenderTarget { get; } = new SharpDX.Direct2D1.RenderTarget();

        /// <summary>
        /// What the indicator logged, each entry led by its level.
        /// </summary>
        public List<string> Log { get; } = new List<string>();

        /// <summary>
        /// Configure; builds every added series from the primary bars; DataLoaded; replays all bars in time order,
        /// the primary first where two close at the same time; then hands over the render target and renders.
        /// </summary>
        public void Load()
        {
            SetState(State.Configure);

            Bars primary = indicator.BarsArray[0];
            foreach (Bars bars in indicator.BarsArray.Skip(1))
                for (int i = 0; i < primary.Time.Values.Count; i++)
                    bars.Add(bars.CloseOf(primary.Time.Values[i]), primary.Open.Values[i], primary.High.Values[i], primary.Low.Values[i], primary.Close.Values[i]);

            int last = primary.Time.Values.Count - 1;
            int barsInView = (int)((ChartControl.CanvasRight - ChartControl.Properties.BarMarginRight) / ChartControl.Properties.BarDistance);
            ChartBars chartBars = new ChartBars { FromIndex = Math.Max(0, last - barsInView + 1), ToIndex = last };

            indicator.ChartControl = ChartControl;
            indicator.ChartPanel = chartPanel;
            indicator.ChartBars = chartBars;
            SetState(State.DataLoaded);

            var updates = indicator.BarsArray
                .SelectMany((bars, series) => bars.Time.Values.Select((time, index) => (time, series, index)))
                .OrderBy(update => update.time).ThenBy(update => update.series);

            foreach (var update in updates)
            {
                indicator.BarsArray[update.series].CurrentBar = update.index;
                indicator.BarsInProgress = update.series;
                indicator.CurrentBar = update.index;
                indicator.IsFirstTickOfBar = true;
                indicator.OnBarUpdate();
            }

            indicator.RenderTarget = RenderTarget;
            indicator.OnRenderTargetChanged();

            IEnumerable<int> inView = Enumerable.Range(chartBars.FromIndex, last - chartBars.FromIndex + 1);
            ChartScale chartScale = new ChartScale(chartPanel, inView.Min(i => primary.Low.Values[i]), inView.Max(i => primary.High.Values[i]));
            indicator.OnRender(ChartControl, chartScale);
        }

        /// <summary>
        /// Removes the indicator from the chart.
        /// </summary>
        public void Remove()
        {
            SetState(State.Terminated);
        }

        private void SetState(State state)
        {
            indicator.State = state;
            indicator.OnStateChange();
        }
    }
}
