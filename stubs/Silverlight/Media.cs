// Stand-in for Silverlight's System.Windows.Media and .Media.Imaging: colours, brushes, transforms,
// projections, timeline markers, bitmaps (only their pixel size is read) and the frame event. See README.md.
using System;
using System.Collections.Generic;

namespace System.Windows.Media
{
    public static class CompositionTarget
    {
        public static event EventHandler Rendering;

        internal static void RaiseRendering() { Rendering?.Invoke(null, EventArgs.Empty); }
        internal static void Clear() { Rendering = null; }
    }

    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Black { get; } = Color.FromArgb(255, 0, 0, 0);
        public static Color White { get; } = Color.FromArgb(255, 255, 255, 255);
    }

    public class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; }
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class Transform : DependencyObject { }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        /// <summary>The point turned by Angle degrees about the centre.</summary>
        public Point Transform(Point point)
        {
            double radians = Angle * Math.PI / 180, x = point.X - CenterX, y = point.Y - CenterY;
            return new Point(CenterX + x * Math.Cos(radians) - y * Math.Sin(radians), CenterY + x * Math.Sin(radians) + y * Math.Cos(radians));
        }
    }

    public class ScaleTransform : Transform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public class TransformGroup : Transform
    {
        public List<Transform> Children { get; } = new List<Transform>();
    }

    public class Projection : DependencyObject { }

    public class PlaneProjection : Projection
    {
        public double RotationY { get; set; }
    }

    public class ImageSource : DependencyObject { }

    public class TimelineMarker
    {
        public TimeSpan Time { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// This stub's arguments carry no Marker, unlike Silverlight's, so a MarkerReached handler
    /// cannot tell which marker fired.
    /// </summary>
    public class TimelineMarkerRoutedEventArgs : RoutedEventArgs { }
    public delegate void TimelineMarkerRoutedEventHandler(object sender, TimelineMarkerRoutedEventArgs e);
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        /// <summary>Reads the PNG's pixel size from its header, under the program's folder; none if it is missing.</summary>
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
            string file = IO.Path.Combine(AppContext.BaseDirectory, uriSource.OriginalString);
            // A missing file leaves both sizes at zero and raises no ImageFailed. The size is read
            // at once from a PNG header, whereas Silverlight decodes the image and raises
            // ImageFailed on error.
            if (!IO.File.Exists(file)) return;
            byte[] header = new byte[24];
            using (var stream = IO.File.OpenRead(file)) stream.ReadExactly(header);
            PixelWidth = Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16));
            PixelHeight = Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20));
        }

        internal Uri UriSource { get; }
        internal int PixelWidth { get; }
        internal int PixelHeight { get; }
    }
}
