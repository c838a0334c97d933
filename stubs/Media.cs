// Stand-in of WPF (System.Windows, System.Windows.Media), which does not run off Windows:
// a brush only names its colour and keeps its opacity; nothing is painted.
using System;
using System.Globalization;

namespace System.Windows
{
    /// <summary>
    /// The display a chart is shown on, known here only by its horizontal scale.
    /// </summary>
    public class PresentationSource
    {
        public double DpiScaleX { get; set; } = 1;
    }
}

namespace System.Windows.Media
{
    public class Brush
    {
        private double dOpacity = 1;

        public Brush(string color)
        {
            Color = color;
        }

        public string Color { get; private set; }

        public bool IsFrozen { get; private set; }

        public double Opacity
        {
            get { return dOpacity; }
            set
            {
                if (IsFrozen)
                    throw new InvalidOperationException("Cannot set a property on a frozen Brush.");
                dOpacity = value;
            }
        }

        public Brush Clone()
        {
            return new Brush(Color) { Opacity = dOpacity };
        }

        public void Freeze()
        {
            IsFrozen = true;
        }

        public override string ToString()
        {
            return dOpacity == 1 ? Color : Color + " " + dOpacity.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The named colours that FenlaLio uses, frozen as WPF's are.
    /// </summary>
    public static class Brushes
    {
        public static Brush Blue { get; } = Frozen("Blue");
        public static Brush BlueViolet { get; } = Frozen("BlueViolet");
        public static Brush Green { get; } = Frozen("Green");
        public static Brush LavenderBlush { get; } = Frozen("LavenderBlush");
        public static Brush LightBlue { get; } = Frozen("LightBlue");
        public static Brush Orange { get; } = Frozen("Orange");
        public static Brush Red { get; } = Frozen("Red");
        public static Brush White { get; } = Frozen("White");

        private static Brush Frozen(string color)
        {
            Brush brush = new Brush(color);
            brush.Freeze();
            return brush;
        }
    }
}
