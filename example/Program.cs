// The start: plays NinjaTrader's part for FenlaLio. It reads 1-minute bars in NinjaTrader's text export format
// (yyyyMMdd HHmmss;open;high;low;close;volume, a bar a line), puts a FenlaLio on the stand-in chart, applies each
// Name=Value setting as the settings dialog would, loads the chart, removes the indicator, and prints what the chart showed.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;

namespace FenlaLioExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            CultureInfo invariant = CultureInfo.InvariantCulture;
            var bars = File.ReadLines(args[0]).Where(line => line.Trim().Length > 0).Select(line => line.Split(';')).Select(fields =>
                (DateTime.ParseExact(fields[0], "yyyyMMdd HHmmss", invariant), double.Parse(fields[1], invariant), double.Parse(fields[2], invariant),
                double.Parse(fields[3], invariant), double.Parse(fields[4], invariant)));

            FenlaLio indicator = new FenlaLio();
            Chart chart = new Chart(indicator, bars);

            foreach (string setting in args.Skip(1))
            {
                string[] nameValue = setting.Split('=', 2);
                // A setting is named as its property, the one-letter prefix of bAdjustBarMargins and its like may be left off.
                PropertyInfo property = typeof(FenlaLio).GetProperty(nameValue[0])
                    ?? typeof(FenlaLio).GetProperties().FirstOrDefault(p => char.IsLower(p.Name[0]) && p.Name.Substring(1) == nameValue[0])
                    ?? throw new ArgumentException("FenlaLio has no setting " + nameValue[0]);
                property.SetValue(indicator, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, nameValue[1]) : Convert.ChangeType(nameValue[1], property.PropertyType, invariant));
            }

            chart.Load();
            Console.WriteLine("Right margin on the chart: " + chart.ChartControl.Properties.BarMarginRight);
            chart.Remove();
            Console.WriteLine("Right margin after removal: " + chart.ChartControl.Properties.BarMarginRight);

            Console.WriteLine("Drawing objects:");
            foreach (DrawingTool tool in indicator.DrawObjects.Values)
                Console.WriteLine(tool.Kind == "Text"
                    ? string.Format(invariant, "  Text {0} \"{1}\" {2:yyyy-MM-dd HH:mm} {3} {4}", tool.Tag, tool.Text, tool.StartTime, tool.StartY, tool.Brush)
                    : string.Format(invariant, "  Line {0} {1:yyyy-MM-dd HH:mm} {2} -> {3:yyyy-MM-dd HH:mm} {4} {5} {6} {7}",
                        tool.Tag, tool.StartTime, tool.StartY, tool.EndTime, tool.EndY, tool.Brush, tool.DashStyle, tool.Width));

            Console.WriteLine("Render target calls:");
            foreach (var call in chart.RenderTarget.Calls)
                Console.WriteLine(string.Format(invariant, "  {0}{1} x={2} y={3} w={4} h={5} {6}",
                    call.Method, call.Text == null ? "" : " \"" + call.Text + "\"", call.Rect.X, call.Rect.Y, call.Rect.Width, call.Rect.Height, call.Color ?? "(no brush)"));

            foreach (string entry in chart.Log)
                Console.WriteLine("Log: " + entry);
        }
    }
}
