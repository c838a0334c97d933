// Stand-ins of NinjaTrader's system indicators that FenlaLio calls, each computed bar by bar over its input
// from its textbook definition. Each is the series of its main value, read at the bar in view of its input.
using System;
using NinjaTrader.Data;

namespace NinjaTrader.NinjaScript.Indicators
{
    /// <summary>
    /// Simple moving average: the mean of the last period values, or of all there are before that.
    /// </summary>
    public class SMA : Series<double>
    {
        private readonly Series<double> input;
        private readonly int period;
        private double dSum;

        public SMA(Series<double> input, int period) : base(input.InView)
        {
            this.input = input;
            this.period = period;
        }

        protected override double Compute(int barIndex)
        {
            dSum += input.GetValueAt(barIndex);
            if (barIndex >= period)
                dSum -= input.GetValueAt(barIndex - period);
            return dSum / Math.Min(barIndex + 1, period);
        }
    }

    /// <summary>
    /// Exponential moving average with weight 2 / (period + 1), starting at the first value.
    /// </summary>
    public class EMA : Series<double>
    {
        private readonly Series<double> input;
        private readonly double dWeight;

        public EMA(Series<double> input, int period) : base(input.InView)
        {
            this.input = input;
            dWeight = 2.0 / (period + 1);
        }

        protected override double Compute(int barIndex)
        {
            double value = input.GetValueAt(barIndex);
            return barIndex == 0 ? value : Values[barIndex - 1] + dWeight * (value - Values[barIndex - 1]);
        }
    }

    /// <summary>
    /// MACD line: the fast EMA less the slow EMA. Smooth sets its signal line, which FenlaLio does not read.
    /// </summary>
    public class MACD : Series<double>
    {
        private readonly EMA fastEma;
        private readonly EMA slowEma;

        public MACD(Series<double> input, int fast, int slow, int smooth) : base(input.InView)
        {
            fastEma = new EMA(input, fast);
            slowEma = new EMA(input, slow);
        }

        protected override double Compute(int barIndex)
        {
            return fastEma.GetValueAt(barIndex) - slowEma.GetValueAt(barIndex);
        }
    }

    /// <summary>
    /// Wilder's RSI: 100 - 100 / (1 + average gain / average loss), 50 before any change.
    /// Smooth sets its signal line, which FenlaLio does not read.
    /// </summary>
    public class RSI : Series<double>
    {
        private readonly Series<double> input;
        private readonly int period;
        private double dAverageGain;
        private double dAverageLoss;

        public RSI(Series<double> input, int period, int smooth) : base(input.InView)
        {
            this.input = input;
            this.period = period;
        }

        protected override double Compute(int barIndex)
        {
            if (barIndex == 0)
                return 50;

            double change = input.GetValueAt(barIndex) - input.GetValueAt(barIndex - 1);
            dAverageGain = Wilder.Average(dAverageGain, Math.Max(change, 0), barIndex, period);
            dAverageLoss = Wilder.Average(dAverageLoss, Math.Max(-change, 0), barIndex, period);

            if (dAverageLoss == 0)
                return dAverageGain == 0 ? 50 : 100;
            return 100 - 100 / (1 + dAverageGain / dAverageLoss);
        }
    }

    /// <summary>
    /// Directional movement: DI+ and DI-, Wilder's averages of the up and down moves as a share of the average true range.
    /// </summary>
    public class DM
    {
        internal DM(Bars bars, int period)
        {
            DiPlus = new DirectionalIndex(bars, period, true);
            DiMinus = new DirectionalIndex(bars, period, false);
        }

        public Series<double> DiPlus { get; private set; }

        public Series<double> DiMinus { get; private set; }

        private class DirectionalIndex : Series<double>
        {
            private readonly Bars bars;
            private readonly int period;
            private readonly bool bUp;
            private double dAverageMove;
            private double dAverageRange;

            public DirectionalIndex(Bars bars, int period, bool bUp) : base(bars.Close.InView)
            {
                this.bars = bars;
                this.period = period;
                this.bUp = bUp;
            }

            protected override double Compute(int barIndex)
            {
                if (barIndex == 0)
                    return 0;

                double upMove = bars.High.GetValueAt(barIndex) - bars.High.GetValueAt(barIndex - 1);
                double downMove = bars.Low.GetValueAt(barIndex - 1) - bars.Low.GetValueAt(barIndex);
                double move = bUp ? upMove : downMove;
                double otherMove = bUp ? downMove : upMove;
                double previousClose = bars.Close.GetValueAt(barIndex - 1);
                double trueRange = Math.Max(bars.High.GetValueAt(barIndex), previousClose) - Math.Min(bars.Low.GetValueAt(barIndex), previousClose);

                dAverageMove = Wilder.Average(dAverageMove, move > otherMove && move > 0 ? move : 0, barIndex, period);
                dAverageRange = Wilder.Average(dAverageRange, trueRange, barIndex, period);
                return dAverageRange == 0 ? 0 : 100 * dAverageMove / dAverageRange;
            }
        }
    }

    internal static class Wilder
    {
        /// <summary>
        /// The running mean of the first period values (count is how many there are so far), then Wilder's smoothing.
        /// </summary>
        public static double Average(double average, double value, int count, int period)
        {
            return average + (value - average) / Math.Min(count, period);
        }
    }
}
