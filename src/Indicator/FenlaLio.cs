/*
 * Draws a row of eight bullish or bearish squares in the chart's top-left corner, and marks
 * momentum, initiation and direction flips and the previous day's high and low on the price panel.
 * OnStateChange adds seven extra bar series, and their order fixes the BarsInProgress numbers 1 to
 * 7 that OnBarUpdate tests. OnBarUpdate runs for each series update and stores each test's result
 * in a shared bCondition field, including an RSI-driven swing state. OnRender reads those fields
 * to pick each square's brush, using the Direct2D brushes that OnRenderTargetChanged builds from
 * the WPF brushes kept in dxmBrushes. A separate polygon routine fills the area between two series
 * in two colours, split where they cross.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
using static NinjaTrader.Custom.Resource;

#endregion

//This namespace holds Indicators in this folder and is required. Do not change it.
namespace NinjaTrader.NinjaScript.Indicators.OBVIVAN
{
    /// <summary>
    /// Trend sentiment bar built from weekly, daily, 240 and 15 minute candles
    /// plus momentum, initiation, direction and swing conditions.
    /// </summary>
    public class FenlaLio : Indicator
    {
        #region Variables

        /// <summary>
        /// Treats p1→p2 and p3→p4 as lines and returns the point where they meet, found as the
        /// fraction tn along p1→p2. Example: p1=(0,0), p2=(10,10), p3=(0,10) and p4=(10,0) give
        /// m1=10, m2=10, m3=10, m4=-10, so d=100+100=200 and tn=(0·-10+10·10)/200=0.5, which gives
        /// (5,5). tn is not limited to 0–1, so lines that meet outside the segments still return a
        /// point.
        /// </summary>
        private SharpDX.Vector2 FindIntersection(SharpDX.Vector2 p1, SharpDX.Vector2 p2, SharpDX.Vector2 p3, SharpDX.Vector2 p4)
        {
            SharpDX.Vector2 intersectionPoint = new();

            // spots for imaginary line 2 points
            var m1 = p2.X - p1.X;
            var m2 = p2.Y - p1.Y;
            var m3 = p4.X - p3.X;
            // m1..m4 are the x and y steps of the two segments. The d below is their 2D cross
            // product, which is 0 when the segments are parallel or a segment has zero length.
            var m4 = p4.Y - p3.Y;

            // denominator t solution to find 0-1 value of each line
            // fractional spot between 2 points of the line
            var d = (m2 * m3) - (m1 * m4);

            // tn to find a 0-1 solution for intersection point
            var tn = ((p1.X - p3.X) * m4 + (p3.Y - p1.Y) * m3) / d;

            // A zero d with a non-zero numerator makes tn infinite. When both are 0 (collinear
            // lines), tn is NaN and this test is false.
            if (float.IsInfinity(tn))
                intersectionPoint = new SharpDX.Vector2(float.NaN, float.NaN);
            intersectionPoint = new SharpDX.Vector2(p1.X + (m1 * tn), p1.Y + (m2 * tn));

            return intersectionPoint;
        }

        /// <summary>
        /// Keyed by the brush property names. Each entry holds the WPF brush set through the
        /// properties and the Direct2D brush built from it. The keys are added in SetDefaults, and
        /// every brush property and OnRender lookup indexes this dictionary, so an unknown key
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, DXMediaMap> dxmBrushes;
        /// <summary>
        /// Chart right margin read in DataLoaded and written back in Terminated. It stays 0 when
        /// there is no chart, and then nothing is restored.
        /// </summary>
        private int nTmpMargin;
        private double iCumVolume;
        private double iCumTypicalVolume;
        private int nTrasitionRegionCount;
        private int nRingCount;
        private DateTime tRegionStartTime;
        private Brush pRegionColor;
        private bool bLineCrossed;
        private DateTime tRegionEndTime;
        private bool bCandleInCloud;
        private double AngleString;
        private double dEMA800Line;
        private EMA ema800;
        private EMA ema13;
        private EMA ema50;
        private EMA ema200;
        private bool b13Up;
        private bool b50Up;
        private bool bVWAPUp;
        private bool b200Up;
        private bool b800Up;
        /// <summary>
        /// bCondition1–7 and bCondition9 are the bullish flags behind the trend-bar squares. Each
        /// is set in OnBarUpdate by its own series and read in OnRender.
        /// </summary>
        private bool bCondition1;
        private bool bCondition2;
        private bool bCondition3;
        private bool bCondition4;
        private bool bCondition5;
        private bool bCondition6;
        private bool bCondition7;
        private bool bCondition8;
        private bool bCondition9;
        /// <summary>
        /// bLastCondition5–7 hold the last state a marker was drawn for, so a marker appears only
        /// when the state flips. They start false, so an initial bearish state draws no marker.
        /// </summary>
        private bool bLastCondition6;
        private bool bLastCondition7;
        private bool bLastCondition5;
        private bool bDayBullish;
        private SMA sma;
        private DM iDM;
        /// <summary>
        /// Previous momentum SMA value. It starts at 0, so the first comparison is made against 0.
        /// </summary>
        private double dOldSMA;
        public MACD sMACD;
        /// <summary>
        /// Swing state driven by series 7. Every branch that sets one of these two clears the
        /// other, so at most one is true, and both start false.
        /// </summary>
        private bool bUpTrend;
        private bool bDownTrend;
        /// <summary>
        /// dLowPrice and dHighPrice are the series-7 low or high on the bar where a down or up
        /// swing began. Each is updated only when its own swing starts.
        /// </summary>
        private double dLowPrice;
        private double dHighPrice;
        private DateTime tLastTime;
        /// <summary>
        /// In aggressive mode, a close through this level flips the swing. On an up swing it is the
        /// low that began the last down swing, and the reverse on a down swing. Until the opposite
        /// swing has happened it is 0.
        /// </summary>
        private double dStopLine;
        private DashStyleHelper eDailyRangeLineStyle;
        private DashStyleHelper eMomentumLineStyle;
        private DashStyleHelper eInitiationLineStyle;
        private DashStyleHelper eDirectionLineStyle;
        #endregion

        /// <summary>
        /// SetDefaults builds the brush dictionary and the defaults, and Configure adds the extra
        /// series. DataLoaded creates the indicators on those series and may widen the right
        /// margin, and Terminated restores that margin.
        /// </summary>
        protected override void OnStateChange()
        {
            if (State == State.SetDefaults)
            {
                Description = @"";
                Name = "FenlaLio";
                // Updates run when a bar closes, so Open and Close in OnBarUpdate belong to the
                // completed bar.
                Calculate = NinjaTrader.NinjaScript.Calculate.OnBarClose;
                IsOverlay = true;
                DisplayInDataBox = true;
                DrawOnPricePanel = true;
                PaintPriceMarkers = true;
                ScaleJustification = NinjaTrader.Gui.Chart.ScaleJustification.Right;
                //Disable this property if your indicator requires custom values that cumulate with each new market data event.
                //See Help Guide for additional information.
                IsSuspendedWhileInactive = false;

                // Must be filled before any brush property is assigned below, because the brush
                // property setters index into this dictionary.
                dxmBrushes = new Dictionary<string, DXMediaMap>();

                // These keys must match the strings used by the brush properties and by OnRender's
                // lookups.
                string[] brushNames = new string[] { "RegionColorUp", "RegionAreaColorDown", "pBullBrush", "pBearBrush", "pNeutralBrush", "pFontBrush", "pOutLineBrush" };

                for (int iCounter = 0; iCounter < brushNames.Length; iCounter++)
                {
                    dxmBrushes.Add(brushNames[iCounter], new DXMediaMap());
                }

                bDisplayRegionOnly			= true;
                bAdjustBarMargins 			= false;
                // Set before the region colours, so SetOpacity, which their setters call, applies
                // 40/100 = 0.4 to them.
                nRegionColorOpacity 		= 40;

                RegionColorUp 				= Brushes.Green;
                RegionAreaColorDown 		= Brushes.Red;

                // Bar shift used by the right-margin adjustment in DataLoaded.
                nPlotsRegionDisplacement    = 26;

                pBullBrush 					= Brushes.Green;
                pBearBrush 					= Brushes.Red;
                pNeutralBrush 				= Brushes.Orange;
                pFontBrush 					= Brushes.White;
                pOutLineBrush 				= Brushes.Orange;
            }

            else if (State == State.Configure)
            {
                // The order of these calls fixes BarsInProgress in OnBarUpdate and the BarsArray
                // indexes in DataLoaded: 1 weekly, 2 daily, 3 240-minute, 4 15-minute, 5 momentum,
                // 6 initiation and 7 trend. Index 0 is the chart's own series.
                AddDataSeries(BarsPeriodType.Week, 1);
                AddDataSeries(BarsPeriodType.Day, 1);
                AddDataSeries(BarsPeriodType.Minute, 240);
                AddDataSeries(BarsPeriodType.Minute, 15);
                // These three minute periods come from the properties and are read only here, when
                // the series are added.
                AddDataSeries(BarsPeriodType.Minute, nMomentumTimeFrameInMinutes);
                AddDataSeries(BarsPeriodType.Minute, nInitiationTimeFrameinMinutes);
                AddDataSeries(BarsPeriodType.Minute, nTrendTimeInMinutes);
            }


            else if (State == State.DataLoaded)
            {
                // ChartControl is null when the indicator runs without a chart, so margin handling
                // is skipped.
                if (ChartControl != null)
                {
                    nTmpMargin = ChartControl.Properties.BarMarginRight;

                    // Example: with a bar width of 3 and a displacement of 26, this gives 3 × 28 ×
                    // 2 = 168 units, converted to device pixels for the chart's presentation
                    // source.
                    if (bAdjustBarMargins)
                        ChartControl.Properties.BarMarginRight = ChartingExtensions.ConvertToHorizontalPixels(ChartControl.BarWidth * (nPlotsRegionDisplacement + 2) * 2, ChartControl.PresentationSource);
                }

                // A 20-period SMA of MACD(12,26,9) computed on series 5. The BarsArray index must
                // match the AddDataSeries order in Configure.
                sma = SMA(MACD(BarsArray[5], 12, 26, 9), 20);
                // Built on series 6 with period 14. The initiation block compares its DiPlus and
                // DiMinus.
                iDM = DM(BarsArray[6], 14);
                // Built on the primary input. Its value is tested against 0 in the direction
                // block.
                sMACD = MACD(12, 26, 9);
            }
            else if (State == State.Terminated)
            {
                // Restores the margin only if one was read. An original margin of exactly 0 is
                // therefore never written back.
                if (ChartControl != null && nTmpMargin != 0)
                    ChartControl.Properties.BarMarginRight = nTmpMargin;
            }
        }

        /// <summary>
        /// Called for each update of every series. BarsInProgress tells which series updated, and
        /// Open, High, Low, Close, Time and CurrentBar refer to that series. Each block updates
        /// only its own flags, so OnRender shows the latest state of each timeframe side by side.
        /// </summary>
        protected override void OnBarUpdate()
        {
            // SWING CODE

            if (BarsInProgress == 7 && IsFirstTickOfBar && RSI(BarsArray[7], 14, 3)[0] >= 70.0 && !bUpTrend)
            {
                // When RSI(14,3) on series 7 reaches 70 or more and no up swing is active, an up
                // swing starts. Its stop line becomes the low that began the last down swing.
                bUpTrend = true;
                bDownTrend = false;
                dHighPrice = High[0];

                // bCondition9 mirrors the swing direction for the eighth trend-bar square.
                bCondition9 = true;

                tLastTime = Time[0];
                dStopLine = dLowPrice;
            }
            else if (BarsInProgress == 7 && IsFirstTickOfBar && RSI(BarsArray[7], 14, 3)[0] <= 30.0 && !bDownTrend)
            {
                // When RSI is at or below 30, a down swing starts. The branches are checked in
                // order, so an RSI signal takes precedence over the aggressive checks on the same
                // bar.
                bUpTrend = false;
                bDownTrend = true;
                bCondition9 = false;

                tLastTime = Time[0];
                dLowPrice = Low[0];
                dStopLine = dHighPrice;
            }
            else if (bUpTrend && bAggressive && BarsInProgress == 7 && IsFirstTickOfBar)// UP TREND but broke below low line
            {
                // In aggressive mode, a close below the stop line ends the up swing without an RSI
                // signal. Example: the up swing's stop is 99.5 and a bar closes at 99.2. The swing
                // flips down, records this bar's low and moves the stop to the high that began the
                // up swing.
                if (Close[0] < dStopLine)
                {
                    bUpTrend = false;
                    bDownTrend = true;
                    tLastTime = Time[0];
                    dLowPrice = Low[0];
                    dStopLine = dHighPrice;
                    bCondition9 = false;
                }
            }
            else if (bDownTrend && bAggressive && BarsInProgress == 7 && IsFirstTickOfBar && Close[0] > dStopLine)
            {
                // Mirror of the branch above. In a down swing, a close above the stop line starts
                // an up swing and moves the stop to the recorded low.
                bUpTrend = true;
                bDownTrend = false;
                bCondition9 = true;

                tLastTime = Time[0];
                dHighPrice = High[0];
                dStopLine = dLowPrice;
            }
            // END OF SWING CODE

            if (BarsInProgress == 1) //WEEKLY
            {
                // A candle counts as bullish only if it closed above its open, so a doji counts as
                // bearish. The daily, 240-minute and 15-minute blocks repeat this test.
                if (Open[0] < Close[0])
                    bCondition1 = true;
                else
                    bCondition1 = false;
            }

            if (BarsInProgress == 2) //DAILY
            {
                if (Open[0] < Close[0])
                    bCondition2 = true;
                else bCondition2 = false;

                // CurrentBar > 2 makes sure index [1] exists. Time[1], High[1] and Low[1] belong
                // to the previous daily bar.
                if (IsFirstTickOfBar && CurrentBar > 2 && bDisplayDailyRange)
                {
                    // The fixed tags "pdh" and "pdl" make each call redraw the same two lines, so
                    // only the latest previous-day high and low are shown. Each runs seven days
                    // from that bar's time.
                    Draw.Line(this, "pdh", false, Time[1], High[1], Time[1].AddDays(7), High[1], pDailyRangeColor, eDailyRangeLineStyle, nDailyRangeLineWidth);
                    Draw.Line(this, "pdl", false, Time[1], Low[1], Time[1].AddDays(7), Low[1], pDailyRangeColor, eDailyRangeLineStyle, nDailyRangeLineWidth);
                }
            }
            // Feeds the third square. The 15-minute block below feeds the fourth.
            if (BarsInProgress == 3) //240 MIN
            {
                if (Open[0] < Close[0])
                    bCondition3 = true;
                else
                    bCondition3 = false;
            }

            if (BarsInProgress == 4)  //15 MIN
            {
           if (Open[0] < Close[0])
                    bCondition4 = true;
                else
                    bCondition4 = false;
            }

            // Momentum is true when the SMA rose since the last series-5 update. An unchanged
            // value counts as down.
            if (BarsInProgress == 5 && IsFirstTickOfBar)  //MOMENTUM sma UP
            {
                if (dOldSMA < sma[0])
                    bCondition5 = true;
                else
                    bCondition5 = false;

                // Stored after the comparison, so the next bar compares against this one.
                dOldSMA = sma[0];

                if (bDisplayMomentum)
                {
                    // Draws only when the state differs from the last marked one, so each flip
                    // gives one marker. The line runs at this bar's open from barsAgo 0 to -5,
                    // with an "M" label at barsAgo 1. CurrentBar in the tag keeps earlier markers
                    // from being replaced.
                    if (bCondition5 && bLastCondition5 != bCondition5)
                    {
                        Draw.Line(this, "mom" + CurrentBar, false, 0, Open[0], -5, Open[0], pMomentumBuyColor, eMomentumLineStyle, nMomentumLineWidth, true);
                        Draw.Text(this, "mdi" + CurrentBar, "M", 1, Open[0], pMomentumBuyColor);
                        // bLastCondition5 changes only inside the display branch, so while markers
                        // are off it keeps its last value.
                        bLastCondition5 = bCondition5;
                    }
                    else if (!bCondition5 && bLastCondition5 != bCondition5)
                    {
                        Draw.Line(this, "mom" + CurrentBar, false, 0, Open[0], -5, Open[0], pMomentumSellColor, eMomentumLineStyle, nMomentumLineWidth, true);
                        Draw.Text(this, "mdi" + CurrentBar, "M", 1, Open[0], pMomentumSellColor);
                        bLastCondition5 = bCondition5;
                    }
                }
            }

            // Uses the DM built on series 6 in DataLoaded.
            if (BarsInProgress == 6) // INITITION
            {
                // True when DiPlus is greater than DiMinus, since halving both sides keeps their
                // order. A tie counts as bearish. The flag updates on every call, but the marker
                // is drawn only on a bar's first tick.
                if (iDM.DiPlus[0] / 2 > iDM.DiMinus[0] / 2)
                    bCondition6 = true;
                else
                    bCondition6 = false;

                if (IsFirstTickOfBar && bDisplayInitiation)
                {
                    // Same flip-only marker logic as momentum, with an "INC" label and "di"/"dit"
                    // tags.
                    if (bCondition6 && bLastCondition6 != bCondition6)
                    {
                        Draw.Line(this, "di" + CurrentBar, false, 0, Open[0], -5, Open[0], pInitiationBuyColor, eInitiationLineStyle, nInitiationLineWidth, true);
                        Draw.Text(this, "dit" + CurrentBar, "INC", 1, Open[0], pInitiationBuyColor);
                        bLastCondition6 = bCondition6;
                    }
                    else if (!bCondition6 && bLastCondition6 != bCondition6)
                    {
                        Draw.Line(this, "di" + CurrentBar, false, 0, Open[0], -5, Open[0], pInitiationSellColor, eInitiationLineStyle, nInitiationLineWidth, true);
                        Draw.Text(this, "dit" + CurrentBar, "INC", 1, Open[0], pInitiationSellColor);
                        bLastCondition6 = bCondition6;
                    }
                }
            }

            if (BarsInProgress == 0) // DIRECTION
            {
                // Direction is bullish while the primary MACD value is above 0. Exactly 0 counts
                // as bearish.
                if (sMACD[0] > 0)
                    bCondition7 = true;
                else
                    bCondition7 = false;

                if (IsFirstTickOfBar && bDisplayDirection)
                {
                    // Markers use "MD"/"dcama" tags and a "C" label, with the same flip logic as
                    // the blocks above.
                    if (bCondition7 && bLastCondition7 != bCondition7)
                    {
                        Draw.Line(this, "MD" + CurrentBar, false, 0, Open[0], -5, Open[0], pDirectionBuyColor, eDirectionLineStyle, nDirectionLineWidth, true);
                        Draw.Text(this, "dcama" + CurrentBar, "C", 1, Open[0], pDirectionBuyColor);
                        bLastCondition7 = bCondition7;
                    }
                    else if (!bCondition7 && bLastCondition7 != bCondition7)
                    {
                        Draw.Line(this, "MD" + CurrentBar, false, 0, Open[0], -5, Open[0], pDirectionSellColor, eDirectionLineStyle, nDirectionLineWidth, true);
                        Draw.Text(this, "dcama" + CurrentBar, "C", 1, Open[0], pDirectionSellColor);
                        bLastCondition7 = bCondition7;
                    }
                }
            }
        }

        /// <summary>
        /// On each render, draws the trend bar from the flags OnBarUpdate left behind. Nothing is
        /// drawn when DisplayTrendBar is off. Fills and outlines use the Direct2D brushes from
        /// dxmBrushes.
        /// </summary>
        protected override void OnRender(ChartControl chartControl, ChartScale chartScale)
        {
            base.OnRender(chartControl, chartScale);
            SharpDX.Direct2D1.AntialiasMode oldAntialiasMode = RenderTarget.AntialiasMode;
            RenderTarget.AntialiasMode = SharpDX.Direct2D1.AntialiasMode.PerPrimitive;
            RenderTarget.AntialiasMode = oldAntialiasMode;

            if (bDisplayTrendBar)
            {
                // CHART SMALL COLOR BARS
                SharpDX.RectangleF rect = new(40, 40, 40, 40);

                // Eight 40×40 squares start at x = 40 and step 40 to the right at y = 40, in this
                // order: weekly, daily, 240-minute, 15-minute, momentum, initiation, direction and
                // swing. Each is filled with the bull or bear brush by its flag and outlined 1
                // pixel wide.
                if (bCondition1)
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
                else
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);

                RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1);

                rect = new(80, 40, 40, 40);
                if (bCondition2)
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
                else
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);

                RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1);

                rect = new(120, 40, 40, 40);
                if (bCondition3)
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
                else
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);

                RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1);

                rect = new(160, 40, 40, 40);
                if (bCondition4)
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
                else
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);

                RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1);

                rect = new(200, 40, 40, 40);
                if (bCondition5)
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
                else
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);

                RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1);

                rect = new(240, 40, 40, 40);
                if (bCondition6)
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
                else
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);

                RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1);

                rect = new(280, 40, 40, 40);
                if (bCondition7)
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
                else
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);

                RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1);

                rect = new(320, 40, 40, 40);
                // The eighth square reads the swing flag bCondition9; bCondition8 is not shown.
                if (bCondition9)
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBullBrush"].DxBrush);
                else
                    RenderTarget.FillRectangle(rect, dxmBrushes["pBearBrush"].DxBrush);

                RenderTarget.DrawRectangle(rect, dxmBrushes["pOutLineBrush"].DxBrush, 1);

                // A TextFormat is created on every render with 30-point Arial and disposed at the
                // end of this block.
                var textFormat = new SharpDX.DirectWrite.TextFormat(Core.Globals.DirectWriteFactory, "Arial", 30);
                // Each label's left edge is the panel X plus an offset (46, 91, 131, 161, 206,
                // 256, 286, 330), and its top is the panel Y plus 43. The layout box is as large
                // as the panel.
                SharpDX.RectangleF layoutRect = new(ChartPanel.X + 46, ChartPanel.Y + 43, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("W", textFormat, layoutRect, dxmBrushes["pFontBrush"].DxBrush);

                layoutRect = new(ChartPanel.X + 91, ChartPanel.Y + 43, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("D", textFormat, layoutRect, dxmBrushes["pFontBrush"].DxBrush);

                layoutRect = new(ChartPanel.X + 131, ChartPanel.Y + 43, ChartPanel.W, ChartPanel.H);
                // "4" and "15" sit over the 240-minute and 15-minute squares.
                RenderTarget.DrawText("4", textFormat, layoutRect, dxmBrushes["pFontBrush"].DxBrush);

                layoutRect = new(ChartPanel.X + 161, ChartPanel.Y + 43, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("15", textFormat, layoutRect, dxmBrushes["pFontBrush"].DxBrush);

                layoutRect = new(ChartPanel.X + 206, ChartPanel.Y + 43, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("M", textFormat, layoutRect, dxmBrushes["pFontBrush"].DxBrush);

                layoutRect = new(ChartPanel.X + 256, ChartPanel.Y + 43, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("I", textFormat, layoutRect, dxmBrushes["pFontBrush"].DxBrush);

                layoutRect = new(ChartPanel.X + 286, ChartPanel.Y + 43, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("C", textFormat, layoutRect, dxmBrushes["pFontBrush"].DxBrush);

                layoutRect = new(ChartPanel.X + 330, ChartPanel.Y + 43, ChartPanel.W, ChartPanel.H);
                RenderTarget.DrawText("Y", textFormat, layoutRect, dxmBrushes["pFontBrush"].DxBrush);

                textFormat.Dispose();
            }
        }

        /// <summary>
        /// Called when the Direct2D render target changes. Disposes each cached Direct2D brush and
        /// rebuilds it from its WPF brush, because Direct2D brushes are tied to the target that
        /// created them. An exception is logged and ends the loop, so later entries in the
        /// dictionary are not rebuilt.
        /// </summary>
        public override void OnRenderTargetChanged()
        {
            try
            {
                foreach (KeyValuePair<string, DXMediaMap> entryDxm in dxmBrushes)
                {
                    if (entryDxm.Value.DxBrush != null)
                        entryDxm.Value.DxBrush.Dispose();

                    if (RenderTarget != null)
                        entryDxm.Value.DxBrush = entryDxm.Value.MediaBrush.ToDxBrush(RenderTarget);
                }
            }
            catch (Exception ex) { Log(ex.ToString(), LogLevel.Error); }

        }

        /// <summary>
        /// Applies nRegionColorOpacity to one brush, with 40 giving 0.4. A frozen WPF brush cannot
        /// be changed, so a clone is edited and then frozen again. A null brush is left alone.
        /// Opacity is applied only when a brush is assigned, so changing the opacity alone leaves
        /// already-set brushes as they are.
        /// </summary>
        private void SetOpacity(string brushName)
        {
            if (dxmBrushes[brushName].MediaBrush == null)
                return;

            if (dxmBrushes[brushName].MediaBrush.IsFrozen)
                dxmBrushes[brushName].MediaBrush = dxmBrushes[brushName].MediaBrush.Clone();

            dxmBrushes[brushName].MediaBrush.Opacity = nRegionColorOpacity / 100D;
            dxmBrushes[brushName].MediaBrush.Freeze();
        }

        /// <summary>
        /// Fills one polygon. It begins a filled figure at the first point, adds a line to each
        /// point, closes back to the first and fills with the Direct2D brush keyed by the figure's
        /// Color. Points must not be empty, because Points[0] is read. The path and the sink are
        /// disposed after the fill.
        /// </summary>
        private void DrawFigure(SharpDXFigure figure)
        {
            SharpDX.Direct2D1.PathGeometry path = new SharpDX.Direct2D1.PathGeometry(Core.Globals.D2DFactory);
            SharpDX.Direct2D1.GeometrySink sink = path.Open();

            sink.BeginFigure(figure.Points[0], SharpDX.Direct2D1.FigureBegin.Filled);
            for (int i = 0; i < figure.Points.Length; i++)
                sink.AddLine(figure.Points[i]);
            sink.AddLine(figure.Points[0]);
            sink.EndFigure(SharpDX.Direct2D1.FigureEnd.Closed);
            sink.Close();

            RenderTarget.FillGeometry(path, dxmBrushes[figure.Color].DxBrush);

            path.Dispose();
            sink.Dispose();
        }

        /// <summary>
        /// Fills the area between two series over the visible bars, split into polygons at each
        /// crossing. A polygon is coloured upperColor when firstSeries is drawn above secondSeries
        /// (smaller screen Y) and lowerColor otherwise. Both series are read at bar index i and
        /// drawn at the x of i + displacement.
        /// </summary>
        private void DrawRegionBetweenSeries(ChartScale chartScale, Series<double> firstSeries, Series<double> secondSeries, string upperColor, string lowerColor, int displacement)
        {
            List<SharpDX.Vector2> positiveList = new();
            List<SharpDX.Vector2> negativeList = new();
            List<SharpDX.Vector2> plots = new();
            List<SharpDXFigure> figures = new();

            // Starts displacement bars before the first visible bar, clamped at 0, so values
            // shifted into view are included. Example: FromIndex 100 with displacement 26 reads
            // bars 74 to ToIndex, and bar 74 is drawn at the x of bar 100.
            int fromIndex = (ChartBars.FromIndex - displacement > 0) ? ChartBars.FromIndex - displacement : 0;
            int toIndex = ChartBars.ToIndex;

            //First create our two polygons that we need to create our figure.
            for (int barIndex = fromIndex; barIndex <= toIndex; barIndex++)
            {

                // Bars without a first-series value are skipped. The second series is read at the
                // same index without its own check, and both lists stay the same length.
                if (!firstSeries.IsValidDataPointAt(barIndex))
                    continue;

                positiveList.Add(new SharpDX.Vector2(ChartControl.GetXByBarIndex(ChartBars, barIndex + displacement), chartScale.GetYByValue(firstSeries.GetValueAt(barIndex))));
                negativeList.Add(new SharpDX.Vector2(ChartControl.GetXByBarIndex(ChartBars, barIndex + displacement), chartScale.GetYByValue(secondSeries.GetValueAt(barIndex))));

            }

            // lastIntersectionPoint is the index where the current polygon began.
            // plotNeedsIntersection marks that the last crossing fell exactly on a shared point.
            int lastIntersectionPoint = 0;
            bool plotNeedsIntersection = false;

            //Find the boundaries where they intersect and create two lists of indexes where we create our figure(s)
            var reinitialize = true;
            // Walks the screen points, collecting first-series points into plots until the lines
            // cross. At a crossing, it closes a polygon back along the second series.
            for (var i = 0; i < positiveList.Count; i++)
            {
                // Leading points where the two lines coincide are skipped, and the first point
                // where they differ starts the first polygon. This phase always continues, so i -
                // 1 is valid in the checks below.
                if (reinitialize)
                {
                    reinitialize = false;
                    //While both series share the same y value, keep looking for the point where they separate.
                    if (!(positiveList[i].Y < negativeList[i].Y) && !(positiveList[i].Y > negativeList[i].Y))
                    {
                        reinitialize = true;
                        lastIntersectionPoint = i;
                    }

                    if (!reinitialize)
                    {
                        plots.Add(positiveList[i]);
                    }
                    continue;
                }

                //If we have a y intersection or if the positive y axis is smaller than the negative yaxis, we need to move to the list of plots we will use for our negative figure list
                if ((positiveList[i].Y == negativeList[i].Y && !plotNeedsIntersection) || (positiveList[i].Y > negativeList[i].Y && positiveList[i - 1].Y < negativeList[i - 1].Y)
                    || (negativeList[i].Y > positiveList[i].Y && negativeList[i - 1].Y < positiveList[i - 1].Y))
                {

                    // A crossing is either an exact touch (unless the last crossing was already a
                    // touch) or a change in which line is higher between i - 1 and i. Example:
                    // first-series Y values 10 then 30, second-series Y 20 then 20, x 0 then 10.
                    // At i = 1 the order flips, and FindIntersection gives tn = 0.5 and the point
                    // (5,20). The polygon is [first0, (5,20), second0] in upperColor, and the next
                    // one starts with second1, (5,20), first1.
                    plotNeedsIntersection = false;

                    // An exact touch uses the shared point itself instead of solving for the
                    // crossing.
                    var intersectionPoint = positiveList[i].Y != negativeList[i].Y ? FindIntersection(positiveList[i - 1], positiveList[i], negativeList[i - 1], negativeList[i])
                                                                                   : positiveList[i];

                    plots.Add(intersectionPoint);

                    //Reversed for loop to get the plots in reverse order.
                    for (var j = i - 1; j >= lastIntersectionPoint; j--)
                        plots.Add(negativeList[j]);

                    // The colour is chosen from the order just before the crossing, where a
                    // smaller Y is higher on screen.
                    var figure = new SharpDXFigure(plots.ToArray(), positiveList[i - 1].Y < negativeList[i - 1].Y ? upperColor : lowerColor);
                    figures.Add(figure);
                    plots.Clear();

                    //From intersection line --> yaxis smaller positive list. Yaxis bigger positive list --> intersection line.
                    if (positiveList[i].Y != negativeList[i].Y)
                    {
                        // The next polygon begins with the crossing segment, so it joins the one
                        // just closed without a gap.
                        plots.Add(negativeList[i]);
                        plots.Add(intersectionPoint);
                        plots.Add(positiveList[i]);
                    }
                    else
                        plotNeedsIntersection = true;

                    lastIntersectionPoint = i;
                    continue;
                }
                else if (i == positiveList.Count - 1)
                {
                    // At the last point with no crossing, the open polygon is closed back along
                    // the second series from i to where it began. Its colour comes from the order
                    // at this point. The crossing test runs first, so a crossing on the last point
                    // takes that branch instead.
                    plots.Add(positiveList[i]);

                    //Reversed for loop to get the plots in reverse order.
                    for (var j = i; j >= lastIntersectionPoint; j--)
                        plots.Add(negativeList[j]);

                    var figure = new SharpDXFigure(plots.ToArray(), positiveList[i].Y < negativeList[i].Y ? upperColor : lowerColor);
                    figures.Add(figure);
                    plots.Clear();
                    break;
                }

                if (positiveList[i].Y != negativeList[i].Y)
                {
                    //Add the last intersection point to get a more clean figure. Looks better.
                    if (plotNeedsIntersection)
                    {
                        // After an exact touch, the previous first-series point is added and
                        // becomes the new polygon's start, so the polygon begins at the touch.
                        plots.Add(positiveList[i - 1]);
                        lastIntersectionPoint = i - 1;
                    }

                    plots.Add(positiveList[i]);
                    plotNeedsIntersection = false;
                }
            }

            // Polygons are filled in the order they were found.
            foreach (var figure in figures)
                DrawFigure(figure);
        }

        #region Properties

        #region Parameters

        [Display(Name = "Display Region Only", Description = "", Order = 1, GroupName = "Parameters")]
        public bool bDisplayRegionOnly { get; set; }

        /// <summary>
        /// Read only in DataLoaded. When true, the right margin is set from
        /// nPlotsRegionDisplacement and the saved margin is restored on termination.
        /// </summary>
        [Display(Name = "Adjust Chart Margins", Description = "If set TRUE, chart margins will be forced to include the region area. Overrides user defined margin", Order = 2, GroupName = "Parameters")]
        public bool bAdjustBarMargins { get; set; }

        /// <summary>
        /// A percentage that SetOpacity divides by 100. Range keeps it at 1 or more.
        /// </summary>
        [Display(Name = "Region Color Opacity", Description = "", Order = 6, GroupName = "Parameters")]
        [Range(1, int.MaxValue)]
        public int nRegionColorOpacity { get; set; }

        /// <summary>
        /// The brush itself is excluded from XML. RegionColorUpSerializable stores it as a string
        /// through Serialize.BrushToString and StringToBrush, and setting either property runs
        /// SetOpacity.
        /// </summary>
        [XmlIgnore]
        [Display(Name = "Region Color Up", Description = "Region area color up; i.e. the color of the positive Region.", Order = 7, GroupName = "Parameters")]
        public System.Windows.Media.Brush RegionColorUp
        {
            get { return dxmBrushes["RegionColorUp"].MediaBrush; }
            set { dxmBrushes["RegionColorUp"].MediaBrush = value; SetOpacity("RegionColorUp"); }
        }

        [Browsable(false)]
        public string RegionColorUpSerializable
        {
            get { return Serialize.BrushToString(RegionColorUp); }
            set { RegionColorUp = Serialize.StringToBrush(value); }
        }

        [Display(Name = "Region Color Down", Description = "Region area color down; i.e. the color of the negative Region.", Order = 7, GroupName = "Parameters")]
        [XmlIgnore]
        public System.Windows.Media.Brush RegionAreaColorDown
        {
            get { return dxmBrushes["RegionAreaColorDown"].MediaBrush; }
            set { dxmBrushes["RegionAreaColorDown"].MediaBrush = value; SetOpacity("RegionAreaColorDown"); }
        }

        [Browsable(false)]
        public string RegionAreaColorDownSerializable
        {
            get { return Serialize.BrushToString(RegionAreaColorDown); }
            set { RegionAreaColorDown = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// DataLoaded uses this as (value + 2) × 2 bar widths of right margin. Range keeps it
        /// non-negative.
        /// </summary>
        [Display(Name = "Region Displacement", Description = "", Order = 8, GroupName = "Parameters")]
        [Range(0, int.MaxValue)]
        public int nPlotsRegionDisplacement { get; set; }

        #region Daily Range
        /// <summary>
        /// Checked on each daily-series update before the previous day's high and low lines are
        /// redrawn.
        /// </summary>
        private bool bDisplayDailyRange = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Daily Range", GroupName = "Daily Range", Order = 0)]
        public bool DisplayDailyRange
        {
            get { return bDisplayDailyRange; }
            set { bDisplayDailyRange = value; }
        }

        /// <summary>
        /// Follows the same pattern as the other brushes: XmlIgnore on the brush, plus a hidden
        /// string property that saves it.
        /// </summary>
        private System.Windows.Media.Brush pDailyRangeColor = Brushes.BlueViolet;
        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Color", GroupName = "Daily Range", Order = 1)]
        public System.Windows.Media.Brush DailyRangeColor
        {
            get { return pDailyRangeColor; }
            set { pDailyRangeColor = value; }
        }

        [Browsable(false)]
        public String pDailyRangeColorSerialize
        {
            get { return Serialize.BrushToString(pDailyRangeColor); }
            set { pDailyRangeColor = Serialize.StringToBrush(value); }
        }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Line Style", GroupName = "Daily Range", Order = 2)]
        public DashStyleHelper DailyRangeLineStyle
        {
            get { return eDailyRangeLineStyle; }
            set { eDailyRangeLineStyle = value; }
        }

        /// <summary>
        /// The setter clamps to at least 1, so 0 or a negative value becomes 1. The other
        /// line-width setters below do the same.
        /// </summary>
        private Int32 nDailyRangeLineWidth = 5;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Line Width", GroupName = "Daily Range", Order = 3)]
        public Int32 DailyRangeLineWidth
        {
            get { return nDailyRangeLineWidth; }
            set { nDailyRangeLineWidth = Math.Max(1, value); }
        }

        #endregion

        #region Trend Bar
        /// <summary>
        /// When false, OnRender draws neither the squares nor their labels.
        /// </summary>
        private bool bDisplayTrendBar = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Trend Bar", GroupName = "Trend Bar", Order = 1)]
        public bool DisplayTrendBar
        {
            get { return bDisplayTrendBar; }
            set { bDisplayTrendBar = value; }
        }

        private bool bDisplaySignalOne = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Signal 1", GroupName = "Trend Bar", Order = 2)]
        public bool DisplaySignalOne
        {
            get { return bDisplaySignalOne; }
            set { bDisplaySignalOne = value; }
        }

        private bool bDisplaySignalTwo = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Signal 2", GroupName = "Trend Bar", Order = 3)]
        public bool DisplaySignalTwo
        {
            get { return bDisplaySignalTwo; }
            set { bDisplaySignalTwo = value; }
        }

        private bool bDisplaySignalThree = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Signal 3", GroupName = "Trend Bar", Order = 4)]
        public bool DisplaySignalThree
        {
            get { return bDisplaySignalThree; }
            set { bDisplaySignalThree = value; }
        }

        private bool bDisplaySignalFour = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Signal 4", GroupName = "Trend Bar", Order = 5)]
        public bool DisplaySignalFour
        {
            get { return bDisplaySignalFour; }
            set { bDisplaySignalFour = value; }
        }

        /// <summary>
        /// pBullBrush and pBearBrush fill the squares. Their setters change only the WPF brush, and
        /// the Direct2D copy is rebuilt the next time OnRenderTargetChanged runs.
        /// </summary>
        [XmlIgnore]
        [Display(Name = "Up Trend", Order = 6, GroupName = "Trend Bar")]
        public Brush pBullBrush
        {
            get { return dxmBrushes["pBullBrush"].MediaBrush; }
            set { dxmBrushes["pBullBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pBullBrushSerializable
        {
            get { return Serialize.BrushToString(pBullBrush); }
            set { pBullBrush = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(Name = "Down Trend", Order = 7, GroupName = "Trend Bar")]
        public Brush pBearBrush
        {
            get { return dxmBrushes["pBearBrush"].MediaBrush; }
            set { dxmBrushes["pBearBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pBearBrushSerializable
        {
            get { return Serialize.BrushToString(pBearBrush); }
            set { pBearBrush = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(Name = "Undecided", Order = 8, GroupName = "Trend Bar")]
        public Brush pNeutralBrush
        {
            get { return dxmBrushes["pNeutralBrush"].MediaBrush; }
            set { dxmBrushes["pNeutralBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pNeutralBrushSerializable
        {
            get { return Serialize.BrushToString(pNeutralBrush); }
            set { pNeutralBrush = Serialize.StringToBrush(value); }
        }

        [XmlIgnore]
        [Display(Name = "Font Color", Order = 9, GroupName = "Trend Bar")]
        public Brush pFontBrush
        {
            get { return dxmBrushes["pFontBrush"].MediaBrush; }
            set { dxmBrushes["pFontBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pFontBrushSerializable
        {
            get { return Serialize.BrushToString(pFontBrush); }
            set { pFontBrush = Serialize.StringToBrush(value); }
        }

        /// <summary>
        /// Brush for the 1-pixel outline drawn around each square.
        /// </summary>
        [XmlIgnore]
        [Display(Name = "Outline Color", Order = 10, GroupName = "Trend Bar")]
        public Brush pOutLineBrush
        {
            get { return dxmBrushes["pOutLineBrush"].MediaBrush; }
            set { dxmBrushes["pOutLineBrush"].MediaBrush = value; }
        }

        [Browsable(false)]
        public string pOutLineBrushSerializable
        {
            get { return Serialize.BrushToString(pOutLineBrush); }
            set { pOutLineBrush = Serialize.StringToBrush(value); }
        }

        #endregion

        #region Momentum
        /// <summary>
        /// Minute period of series 5, the momentum input. It is read only in Configure, and the
        /// setter clamps it to at least 1, so AddDataSeries never receives 0 or less.
        /// </summary>
        private int nMomentumTimeFrameInMinutes = 5;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Time Frame in Minutes", GroupName = "Momentum", Order = 3)]
        public int MomentumTimeFrameInMinutes
        {
            get { return nMomentumTimeFrameInMinutes; }
            set { nMomentumTimeFrameInMinutes = Math.Max(1, value); }
        }

        private bool bDisplayMomentum = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Momentum", GroupName = "Momentum", Order = 0)]
        public bool DisplayMomentum
        {
            get { return bDisplayMomentum; }
            set { bDisplayMomentum = value; }
        }

        /// <summary>
        /// Colour of the line and "M" label drawn when momentum turns up. Sell colour is used when
        /// it turns down.
        /// </summary>
        private System.Windows.Media.Brush pMomentumBuyColor = Brushes.LavenderBlush;
        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Buy Color", GroupName = "Momentum", Order = 1)]
        public System.Windows.Media.Brush MomentumBuyColor
        {
            get { return pMomentumBuyColor; }
            set { pMomentumBuyColor = value; }
        }

        [Browsable(false)]
        public String pMomentumBuyColorSerialize
        {
            get { return Serialize.BrushToString(pMomentumBuyColor); }
            set { pMomentumBuyColor = Serialize.StringToBrush(value); }
        }

        private System.Windows.Media.Brush pMomentumSellColor = Brushes.Blue;
        [XmlIgnore]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Sell Color", GroupName = "Momentum", Order = 1)]
        public System.Windows.Media.Brush MomentumSellColor
        {
            get { return pMomentumSellColor; }
            set { pMomentumSellColor = value; }
        }

        [Browsable(false)]
        public String pMomentumSellColorSerialize
        {
            get { return Serialize.BrushToString(pMomentumSellColor); }
            set { pMomentumSellColor = Serialize.StringToBrush(value); }
        }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Line Style", GroupName = "Momentum", Order = 2)]
        public DashStyleHelper MomentumLineStyle
        {
            get { return eMomentumLineStyle; }
            set { eMomentumLineStyle = value; }
        }

        private Int32 nMomentumLineWidth = 1;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Line Width", GroupName = "Momentum", Order = 3)]
        public Int32 MomentumLineWidth
        {
            get { return nMomentumLineWidth; }
            set { nMomentumLineWidth = Math.Max(1, value); }
        }

        #endregion

        #region Initiation
        /// <summary>
        /// Minute period of series 6, the DM input. The setter clamps it to at least 1.
        /// </summary>
        private int nInitiationTimeFrameinMinutes = 2;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Time Frame in Minutes", GroupName = "Initiation", Order = 3)]
        public int InitiationTimeFrameinMinutes
        {
            get { return nInitiationTimeFrameinMinutes; }
            set { nInitiationTimeFrameinMinutes = Math.Max(1, value); }
        }

        private bool bDisplayInitiation = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Initiation", GroupName = "Initiation", Order = 0)]
        public bool DisplayInitiation
        {
            get { return bDisplayInitiation; }
            set { bDisplayInitiation = value; }
        }

        private System.Windows.Media.Brush pInitiationBuyColor = Brushes.BlueViolet;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Buy Color", GroupName = "Initiation", Order = 1)]
        [XmlIgnore]
        public System.Windows.Media.Brush InitiationBuyColor
        {
            get { return pInitiationBuyColor; }
            set { pInitiationBuyColor = value; }
        }

        [Browsable(false)]
        public String pInitiationBuyColorSerialize
        {
            get { return Serialize.BrushToString(pInitiationBuyColor); }
            set { pInitiationBuyColor = Serialize.StringToBrush(value); }
        }

        private System.Windows.Media.Brush pInitiationSellColor = Brushes.BlueViolet;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Sell Color", GroupName = "Initiation", Order = 1)]
        [XmlIgnore]
        public System.Windows.Media.Brush InitiationSellColor
        {
            get { return pInitiationSellColor; }
            set { pInitiationSellColor = value; }
        }

        [Browsable(false)]
        public String pInitiationSellColorSerialize
        {
            get { return Serialize.BrushToString(pInitiationSellColor); }
            set { pInitiationSellColor = Serialize.StringToBrush(value); }
        }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Line Style", GroupName = "Initiation", Order = 2)]
        public DashStyleHelper InitiationLineStyle
        {
            get { return eInitiationLineStyle; }
            set { eInitiationLineStyle = value; }
        }

        private Int32 nInitiationLineWidth = 1;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Line Width", GroupName = "Initiation", Order = 3)]
        public Int32 InitiationLineWidth
        {
            get { return nInitiationLineWidth; }
            set { nInitiationLineWidth = Math.Max(1, value); }
        }

        #endregion

        #region Direction
        /// <summary>
        /// When false, direction markers are not drawn and bLastCondition7 stops changing.
        /// bCondition7 and its square still update.
        /// </summary>
        private bool bDisplayDirection = true;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Display Direction", GroupName = "Direction", Order = 0)]
        public bool DisplayDirection
        {
            get { return bDisplayDirection; }
            set { bDisplayDirection = value; }
        }

        private System.Windows.Media.Brush pDirectionBuyColor = Brushes.Orange;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Buy Color", GroupName = "Direction", Order = 1)]
        [XmlIgnore]
        public System.Windows.Media.Brush DirectionBuyColor
        {
            get { return pDirectionBuyColor; }
            set { pDirectionBuyColor = value; }
        }

        [Browsable(false)]
        public String pDirectionBuyColorSerialize
        {
            get { return Serialize.BrushToString(pDirectionBuyColor); }
            set { pDirectionBuyColor = Serialize.StringToBrush(value); }
        }

        private System.Windows.Media.Brush pDirectionSellColor = Brushes.LightBlue;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Sell Color", GroupName = "Direction", Order = 1)]
        [XmlIgnore]
        public System.Windows.Media.Brush DirectionSellColor
        {
            get { return pDirectionSellColor; }
            set { pDirectionSellColor = value; }
        }

        [Browsable(false)]
        public String pDirectionSellColorSerialize
        {
            get { return Serialize.BrushToString(pDirectionSellColor); }
            set { pDirectionSellColor = Serialize.StringToBrush(value); }
        }

        [Display(ResourceType = typeof(Custom.Resource), Name = "Line Style", GroupName = "Direction", Order = 2)]
        public DashStyleHelper DirectionLineStyle
        {
            get { return eDirectionLineStyle; }
            set { eDirectionLineStyle = value; }
        }

        private Int32 nDirectionLineWidth = 1;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Line Width", GroupName = "Direction", Order = 3)]
        public Int32 DirectionLineWidth
        {
            get { return nDirectionLineWidth; }
            set { nDirectionLineWidth = Math.Max(1, value); }
        }

        #endregion

        #region Swing
        /// <summary>
        /// Browsable(false) hides it from the property grid, so it keeps its default of true unless
        /// set elsewhere. When true, a close through dStopLine flips the swing.
        /// </summary>
        private bool bAggressive = true;
        [Browsable(false)]
        [Display(ResourceType = typeof(Custom.Resource), Name = "Trade Aggressive", GroupName = "Aggressive", Order = 1)]
        public bool Aggressive
        {
            get { return bAggressive; }
            set { bAggressive = value; }
        }

        /// <summary>
        /// Minute period of series 7, on which RSI(14,3) drives the swing. The setter clamps it to
        /// at least 1.
        /// </summary>
        private int nTrendTimeInMinutes = 10;
        [Display(ResourceType = typeof(Custom.Resource), Name = "Time Frame in Minutes", GroupName = "Trend", Order = 3)]
        public int TrendTimeInMinutes
        {
            get { return nTrendTimeInMinutes; }
            set { nTrendTimeInMinutes = Math.Max(1, value); }
        }
        #endregion
        #endregion
        #endregion
        /// <summary>
        /// Pairs a WPF brush with its Direct2D copy. The brush properties set MediaBrush, and
        /// OnRenderTargetChanged disposes and replaces DxBrush.
        /// </summary>
        private class DXMediaMap
        {
            public SharpDX.Direct2D1.Brush DxBrush;
            public System.Windows.Media.Brush MediaBrush;
        }

        /// <summary>
        /// Holds a polygon's screen points and the dxmBrushes key of its fill brush. Points keeps
        /// the array passed in, not a copy.
        /// </summary>
        private class SharpDXFigure
        {
            public SharpDX.Vector2[] Points;
            public string Color;

            public SharpDXFigure(SharpDX.Vector2[] points, string color)
            {
                Points = points;
                Color = color;
            }
        }
    }
}
