// One test a job of FenlaLio (../shared/JOBS.md): a real FenlaLio on the stand-in chart, as the example puts it there,
// over 1-minute bars built from a price path, read through what the chart shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;
using Xunit;

namespace FenlaLioTests
{
    public class FenlaLioTests
    {
        private static readonly DateTime Monday = new DateTime(2026, 11, 30);

        #region Price paths
        // Monday rises 100 to 200; Tuesday falls to 140 by 20:00, climbs slowly, then fast, and drops in its last three minutes.
        private static double MixedTrend(int i)
        {
            // The pieces meet: 100 + 1440 / 14.4 = 200 at 1440, 200 - 1200 / 20 = 140 at 2640, 140
            // + 225 * 0.1 = 162.5 at 2865, and 162.5 + 12 * 0.5 = 168.5 at 2877.
            return i < 1440 ? 100 + i / 14.4 : i < 2640 ? 200 - (i - 1440) / 20.0 : i < 2865 ? 140 + (i - 2640) * 0.1 : i < 2877 ? 162.5 + (i - 2865) * 0.5 : 168.5 - (i - 2877) * 4.0;
        }

        // Rises 20 minutes (RSI 100), falls 10 (RSI 26), then zig-zags up past the first trend bar's high with RSI near 55.
        private static double Swing(int i)
        {
            // (i - 30) / 2 is integer division, so the base climbs 0.2 every two minutes and odd
            // minutes add 1: 95, 96, 95.2, 96.2 from minute 30 on.
            return i < 20 ? 100 + i * 0.5 : i < 30 ? 110 - (i - 20) * 1.5 : 95 + (i - 30) / 2 * 0.2 + (i - 30) % 2;
        }

        private static double Wave(int i)
        {
            // One full wave takes 2π * 15, about 94 minutes, so 600 minutes hold several turns
            // each way.
            return 100 + 5 * Math.Sin(i / 15.0);
        }
        #endregion

        /// <summary>
        /// Loads a FenlaLio with the given settings over 1-minute bars from Monday 00:00, each closing at price(i),
        /// opening at the last close and reaching a quarter beyond both.
        /// </summary>
        private static (FenlaLio Indicator, Chart Chart, List<(DateTime Time, double Open, double High, double Low, double Close)> Bars) Load(int minutes, Func<int, double> price, Action<FenlaLio> settings = null)
        {
            var bars = Enumerable.Range(0, minutes).Select(i =>
            {
                // The first bar opens at its own close, since there is no earlier price.
                double open = price(Math.Max(0, i - 1)), close = price(i);
                // Bars are stamped with their closing minute: bar 0 closes at 00:01, and bar 1439
                // closes at Tuesday 00:00 and still belongs to Monday.
                return (Monday.AddMinutes(i + 1), open, Math.Max(open, close) + 0.25, Math.Min(open, close) - 0.25, close);
            }).ToList();

            FenlaLio indicator = new FenlaLio();
            Chart chart = new Chart(indicator, bars);
            settings?.Invoke(indicator);
            chart.Load();
            return (indicator, chart, bars);
        }

        private static string[] Squares(Chart chart)
        {
            // Fill colours, in the order the squares are painted.
            return chart.RenderTarget.Calls.Where(call => call.Method == "FillRectangle").Select(call => call.Color).ToArray();
        }

        [Fact]
        public void TrendBarFillsEachSquareFromItsOwnSeries()
        {
            var (indicator, chart, bars) = Load(2880, MixedTrend, fenlaLio => fenlaLio.pBullBrushSerializable = "Blue");

            // W up, D down, 4 up, 15 down, M up, I down, C up, Y up.
            Assert.Equal(new[] { "Blue", "Red", "Blue", "Red", "Blue", "Red", "Blue", "Blue" }, Squares(chart));
            // Without the labels, each square leaves two calls, a fill then an orange outline, so
            // square i sits at 2i and 2i + 1.
            var squares = chart.RenderTarget.Calls.Where(call => call.Method != "DrawText").ToList();
            for (int i = 0; i < 8; i++)
            {
                Assert.Equal(new SharpDX.RectangleF(40 + 40 * i, 40, 40, 40), squares[2 * i].Rect);
                Assert.Equal(("DrawRectangle", squares[2 * i].Rect, "Orange"), (squares[2 * i + 1].Method, squares[2 * i + 1].Rect, squares[2 * i + 1].Color));
            }
            var labels = chart.RenderTarget.Calls.Where(call => call.Method == "DrawText").ToList();
            Assert.Equal(new[] { "W", "D", "4", "15", "M", "I", "C", "Y" }, labels.Select(call => call.Text));
            Assert.All(labels, call => Assert.Equal("White", call.Color));
            Assert.Empty(chart.Log);

            // With the trend bar hidden, nothing at all is rendered.
            Assert.Empty(Load(2880, MixedTrend, fenlaLio => fenlaLio.DisplayTrendBar = false).Chart.RenderTarget.Calls);
        }

        [Fact]
        public void SwingTurnsOnRsiAndAggressivelyOnTheStopLine()
        {
            // RSI at or above 70 on a trend bar turns Y up.
            Assert.Equal("Green", Squares(Load(20, Swing, fenlaLio => fenlaLio.Aggressive = false).Chart)[7]);
            // Then RSI at or below 30 turns it down, and without Aggressive it stays down while RSI stays between.
            Assert.Equal("Red", Squares(Load(200, Swing, fenlaLio => fenlaLio.Aggressive = false).Chart)[7]);
            // With Aggressive, a trend bar closing above the stop line, the high where Y last turned up, turns it up; not before.
            Assert.Equal("Red", Squares(Load(100, Swing).Chart)[7]);
            Assert.Equal("Green", Squares(Load(200, Swing).Chart)[7]);
            // RSI is that of the trend bars: each closes higher, though within it the price falls until its last minute.
            Assert.Equal("Green", Squares(Load(200, i => 100 + i / 10 - (i % 10 == 9 ? -1 : i % 10), fenlaLio => fenlaLio.Aggressive = false).Chart)[7]);
        }

        [Fact]
        public void DailyRangeLinesLieAtThePreviousDaysHighAndLow()
        {
            // Each day steps the base up by 3, and a sine of amplitude 4 moves it within the day.
            Func<int, double> days = i => 100 + i / 1440 * 3 + 4 * Math.Sin(i / 50.0);
            var (indicator, chart, bars) = Load(5 * 1440, days, fenlaLio =>
            {
                fenlaLio.pDailyRangeColorSerialize = "Gold";
                fenlaLio.DailyRangeLineStyle = DashStyleHelper.Solid;
                fenlaLio.DailyRangeLineWidth = 3;
            });

            // Friday's daily bar draws Thursday's range, from Thursday's bar, stamped at its close, to seven days on.
            var thursday = bars.Where(bar => bar.Time > Monday.AddDays(3) && bar.Time <= Monday.AddDays(4)).ToList();
            foreach (var (tag, price) in new[] { ("pdh", thursday.Max(bar => bar.High)), ("pdl", thursday.Min(bar => bar.Low)) })
            {
                DrawingTool line = indicator.DrawObjects[tag];
                Assert.Equal(("Line", Monday.AddDays(4), price, Monday.AddDays(11), price), (line.Kind, line.StartTime, line.StartY, line.EndTime, line.EndY));
                Assert.Equal(("Gold", DashStyleHelper.Solid, 3), (line.Brush.ToString(), line.DashStyle, line.Width));
            }

            var hidden = Load(5 * 1440, days, fenlaLio => fenlaLio.DisplayDailyRange = false).Indicator;
            Assert.DoesNotContain("pdh", hidden.DrawObjects.Keys);
            Assert.DoesNotContain("pdl", hidden.DrawObjects.Keys);
        }

        [Fact]
        public void MarkersShowEachTurnInItsColour()
        {
            var (indicator, chart, bars) = Load(600, Wave, fenlaLio => fenlaLio.pInitiationSellColorSerialize = "Gold");

            // Tag of the line, of the text, the text, minutes a bar, buy and sell colours.
            var kinds = new[]
            {
                ("mom", "mdi", "M", 5, "LavenderBlush", "Blue"),
                ("di", "dit", "INC", 2, "BlueViolet", "Gold"),
                ("MD", "dcama", "C", 1, "Orange", "LightBlue"),
            };
            foreach (var (lineTag, textTag, text, minutes, buy, sell) in kinds)
            {
                // The digit check keeps text tags out, such as "dit" under the prefix "di".
                var turns = indicator.DrawObjects.Values.Where(tool => tool.Tag.StartsWith(lineTag) && char.IsDigit(tool.Tag[lineTag.Length]))
                    .Select(line => int.Parse(line.Tag.Substring(lineTag.Length))).OrderBy(bar => bar).ToList();
                Assert.True(turns.Count >= 4, lineTag);

                for (int k = 0; k < turns.Count; k++)
                {
                    int bar = turns[k];
                    DrawingTool line = indicator.DrawObjects[lineTag + bar];
                    DrawingTool label = indicator.DrawObjects[textTag + bar];
                    // bar counts bars of this kind's own time frame: for 5 minutes, bar 3 spans
                    // 1-minute bars 15 to 19, so it opens at bars[15] and closes at bars[19].Time,
                    // Monday 00:20.
                    double open = bars[minutes * bar].Open;
                    DateTime time = bars[minutes * bar + minutes - 1].Time;
                    // Turns alternate, the first one up: buy, sell, buy ...
                    string color = k % 2 == 0 ? buy : sell;

                    // A line runs five of its own bars ahead; its label stands one bar back, at
                    // the previous bar's close.
                    Assert.Equal((time, open, time.AddMinutes(5 * minutes), open, color), (line.StartTime, line.StartY, line.EndTime, line.EndY, line.Brush.ToString()));
                    Assert.Equal((text, time.AddMinutes(-minutes), open, color), (label.Text, label.StartTime, label.StartY, label.Brush.ToString()));
                }
            }
            // A direction marker in the buy colour stands where MACD has turned above 0.
            Assert.True(indicator.sMACD.GetValueAt(indicator.DrawObjects.Values.Where(tool => tool.Tag.StartsWith("MD")).Select(line => int.Parse(line.Tag.Substring(2))).Min()) > 0);

            // Momentum and initiation turn on their own time frame: on 3-minute bars as on 1-minute bars with the same prices.
            Func<int, Action<FenlaLio>> timeFrames = minutes => fenlaLio => fenlaLio.MomentumTimeFrameInMinutes = fenlaLio.InitiationTimeFrameinMinutes = minutes;
            Func<FenlaLio, string[]> turnsOf = fenlaLio => fenlaLio.DrawObjects.Values.Where(tool => tool.Tag.StartsWith("mom") || tool.Tag.StartsWith("di")).Select(tool => tool.Tag + " " + tool.Brush).OrderBy(turn => turn).ToArray();
            // Wave(i / 3) holds each price for three minutes, so 1800 minutes in 3-minute bars
            // close at the same prices as 600 one-minute bars.
            Assert.Equal(turnsOf(Load(600, Wave, timeFrames(1)).Indicator), turnsOf(Load(1800, i => Wave(i / 3), timeFrames(3)).Indicator));

            var settings = new (string Tag, Action<FenlaLio> Hide)[]
            {
                ("mom", fenlaLio => fenlaLio.DisplayMomentum = false),
                ("di", fenlaLio => fenlaLio.DisplayInitiation = false),
                ("MD", fenlaLio => fenlaLio.DisplayDirection = false),
            };
            foreach (var (tag, hide) in settings)
            {
                var shown = Load(600, Wave, hide).Indicator.DrawObjects.Keys;
                // Hiding one kind removes only that kind's turn lines; the other two stay.
                Assert.Equal(new[] { "mom", "di", "MD" }.Where(other => other != tag), new[] { "mom", "di", "MD" }.Where(kind => shown.Any(key => key.StartsWith(kind) && char.IsDigit(key[kind.Length]))));
            }
        }

        [Fact]
        public void AdjustBarMarginsWidensTheMarginWhileOnTheChart()
        {
            var (indicator, chart, bars) = Load(30, Wave, fenlaLio => fenlaLio.bAdjustBarMargins = true);
            // BarWidth 3 x (RegionDisplacement 26 + 2) x 2.
            Assert.Equal(168, chart.ChartControl.Properties.BarMarginRight);
            chart.Remove();
            Assert.Equal(8, chart.ChartControl.Properties.BarMarginRight);

            Assert.Equal(8, Load(30, Wave).Chart.ChartControl.Properties.BarMarginRight);
        }

        [Fact]
        public void AnEmptyColourIsLoggedWhenTheRenderTargetChanges()
        {
            var (indicator, chart, bars) = Load(30, Wave, fenlaLio => fenlaLio.pNeutralBrushSerializable = "");

            // An empty string gives a null brush, and the exception is logged once instead of
            // being thrown.
            Assert.Single(chart.Log);
            Assert.StartsWith("Error: System.NullReferenceException", chart.Log[0]);
        }

        [Fact]
        public void SettingsAreClampedAndColoursSavedWithTheirOpacity()
        {
            var (indicator, chart, bars) = Load(600, Wave, fenlaLio =>
            {
                // Zero is clamped to 1, so momentum runs on 1-minute bars and its line ends five
                // of them, 5 minutes, after it starts.
                fenlaLio.MomentumTimeFrameInMinutes = 0;
                fenlaLio.MomentumLineWidth = 0;
                // An opacity of 60 percent is saved as 0.6 after the colour; the default of 40
                // percent gives 0.4.
                fenlaLio.nRegionColorOpacity = 60;
                fenlaLio.RegionColorUpSerializable = "Blue";
            });

            // Momentum on 1-minute bars, its lines 1 wide.
            DrawingTool line = indicator.DrawObjects.Values.First(tool => tool.Tag.StartsWith("mom"));
            Assert.Equal((line.StartTime.AddMinutes(5), 1), (line.EndTime, line.Width));
            Assert.Equal("Blue 0.6", indicator.RegionColorUpSerializable);
            Assert.Equal("Green 0.4", Load(30, Wave).Indicator.RegionColorUpSerializable);
            // The opacity goes on a copy, so the shared Brushes.Green stays at 1.
            Assert.Equal(1, Brushes.Green.Opacity);
        }
    }
}
