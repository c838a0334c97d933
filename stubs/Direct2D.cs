// Stand-in of SharpDX's Direct2D and DirectWrite, which need Windows' d2d1.dll: it paints nothing.
// The render target records each call, in order, with its rectangle or text and the colour of its brush.
using System;
using System.Collections.Generic;

namespace SharpDX.Direct2D1
{
    public enum AntialiasMode { PerPrimitive }

    public enum FigureBegin { Filled }

    public enum FigureEnd { Closed }

    public class Factory
    {
    }

    public class Brush : IDisposable
    {
        public Brush(string color)
        {
            Color = color;
        }

        public string Color { get; private set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A geometry known by its outline, the points that its sink added.
    /// </summary>
    public class PathGeometry : IDisposable
    {
        public PathGeometry(Factory factory)
        {
        }

        public List<Vector2> Points { get; } = new List<Vector2>();

        public GeometrySink Open()
        {
            return new GeometrySink(Points);
        }

        public void Dispose()
        {
        }
    }

    public class GeometrySink : IDisposable
    {
        private readonly List<Vector2> points;

        public GeometrySink(List<Vector2> points)
        {
            this.points = points;
        }

        public void BeginFigure(Vector2 startPoint, FigureBegin figureBegin)
        {
            points.Add(startPoint);
        }

        public void AddLine(Vector2 point)
        {
            points.Add(point);
        }

        public void EndFigure(FigureEnd figureEnd)
        {
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One call on the render target: what it drew, where, and in which colour (none for a brush never made).
    /// </summary>
    public record RenderCall(string Method, RectangleF Rect, string Text, string Color);

    public class RenderTarget
    {
        public AntialiasMode AntialiasMode { get; set; }

        public List<RenderCall> Calls { get; } = new List<RenderCall>();

        public void FillRectangle(RectangleF rect, Brush brush)
        {
            Calls.Add(new RenderCall("FillRectangle", rect, null, brush?.Color));
        }

        public void DrawRectangle(RectangleF rect, Brush brush, float strokeWidth)
        {
            Calls.Add(new RenderCall("DrawRectangle", rect, null, brush?.Color));
        }

        public void DrawText(string text, DirectWrite.TextFormat textFormat, RectangleF layoutRect, Brush defaultForegroundBrush)
        {
            Calls.Add(new RenderCall("DrawText", layoutRect, text, defaultForegroundBrush?.Color));
        }

        public void FillGeometry(PathGeometry geometry, Brush brush)
        {
            Calls.Add(new RenderCall("FillGeometry", RectangleF.Empty, string.Join(" ", geometry.Points), brush?.Color));
        }
    }
}

namespace SharpDX.DirectWrite
{
    public class Factory
    {
    }

    public class TextFormat : IDisposable
    {
        public TextFormat(Factory factory, string fontFamilyName, float fontSize)
        {
        }

        public void Dispose()
        {
        }
    }
}
