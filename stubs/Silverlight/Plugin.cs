// Stand-in for the browser's Silverlight plug-in around an Application: start at a size, resize, frames,
// clicks with their hit test, quit, unhandled errors, and the screen as text. Used by stubs/SilverlightHost
// and the tests. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Silverlight
{
    public class Plugin
    {
        readonly Application _app;

        /// <summary>Raises Startup, then gives the plug-in its size.</summary>
        public Plugin(Application app, double width, double height)
        {
            _app = app;
            Guard(app.RaiseStartup);
            Resize(width, height);
        }

        public long FrameCount { get; private set; }

        Canvas PageCanvas => (_app.RootVisual as UserControl)?.Content as Canvas;

        public void Resize(double width, double height)
        {
            _app.Host.Content.ActualWidth = width;
            _app.Host.Content.ActualHeight = height;
            Guard(() => (_app.RootVisual as FrameworkElement)?.RaiseSizeChanged());
        }

        /// <summary>Runs queued dispatcher work, steps the media, then raises CompositionTarget.Rendering.</summary>
        public void Frame()
        {
            FrameCount++;
            foreach (Action action in Deployment.Current.Dispatcher.TakeQueued()) Guard(action);
            double frameMilliseconds = 1000.0 / _app.Host.Settings.MaxFrameRate;
            foreach (MediaElement media in Tree(_app.RootVisual).OfType<MediaElement>().ToList())
                Guard(() => media.Advance(frameMilliseconds));
            Guard(CompositionTarget.RaiseRendering);
        }

        /// <summary>MouseMove on the root visual, then MouseLeftButtonDown on the topmost visible child of
        /// the page's canvas whose box holds the point.</summary>
        public void Click(double x, double y)
        {
            var point = new Point(x, y);
            Guard(() => _app.RootVisual?.RaiseMouseMove(new MouseEventArgs(point)));
            Canvas canvas = PageCanvas;
            if (canvas == null) return;
            Point p = new MouseEventArgs(point).GetPosition(canvas);
            UIElement hit = canvas.Children
                .Select((child, index) => (child, index))
                .Where(c => c.child.Visibility == Visibility.Visible && Holds(c.child, p))
                .OrderByDescending(c => Convert.ToInt32(c.child.GetValue(Canvas.ZIndexProperty)))
                .ThenByDescending(c => c.index)
                .Select(c => c.child).FirstOrDefault();
            if (hit != null) Guard(() => hit.RaiseMouseLeftButtonDown(new MouseButtonEventArgs(point)));
        }

        public void Quit()
        {
            Guard(_app.RaiseExit);
        }

        public IEnumerable<string> PlayingSounds =>
            Tree(_app.RootVisual).OfType<MediaElement>().Where(m => m.Opened && m.Playing).Select(m => m.Source.OriginalString);

        /// <summary>The frame, size, scale and full screen; each visible element of the page's canvas (more
        /// than three of one class and image as one line); the sounds playing.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            var scale = PageCanvas?.RenderTransform as ScaleTransform ?? new ScaleTransform();
            var content = _app.Host.Content;
            text.AppendLine(Format("frame {0}, size {1} x {2}, scale {3:0.###} x {4:0.###}, full screen {5}", FrameCount,
                content.ActualWidth, content.ActualHeight, scale.ScaleX, scale.ScaleY, content.IsFullScreen ? "on" : "off"));
            var lines = new List<(string what, string where)>();
            foreach (UIElement element in PageCanvas?.Children.ToList() ?? new List<UIElement>())
            {
                if (element.Visibility != Visibility.Visible || element is MediaElement) continue;
                Image image = Tree(element).OfType<Image>().FirstOrDefault(i => i.Visibility == Visibility.Visible);
                string what = element.GetType().Name + (element is TextBlock t ? " \"" + t.Text + "\""
                    : image?.Source is BitmapImage b ? " " + b.UriSource.OriginalString : "");
                string where = Format(" at {0:0.#},{1:0.#}", element.GetValue(Canvas.LeftProperty), element.GetValue(Canvas.TopProperty));
                double opacity = element.Opacity * (image?.Opacity ?? 1);
                if (Math.Round(opacity, 2) != 1) where += Format(" opacity {0:0.##}", opacity);
                if (element.Projection is PlaneProjection turn && turn.RotationY != 0) where += Format(" turn {0:0.#}", turn.RotationY);
                double tilt = Tree(element).Select(Rotation).FirstOrDefault(r => r != null)?.Angle ?? 0;
                if (tilt != 0) where += Format(" tilt {0:0.#}", tilt);
                lines.Add((what, where));
            }
            foreach (var group in lines.GroupBy(l => l.what))
            {
                if (group.Count() > 3) text.AppendLine(group.Key + " x" + group.Count());
                else foreach (var line in group) text.AppendLine(line.what + line.where);
            }
            var playing = PlayingSounds.ToList();
            text.AppendLine("playing: " + (playing.Count > 0 ? string.Join(", ", playing) : "nothing"));
            return text.ToString();
        }

        /// <summary>An exception out of the app raises Application.UnhandledException; one left unhandled is thrown on.</summary>
        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                var args = new ApplicationUnhandledExceptionEventArgs(exception);
                _app.RaiseUnhandledException(args);
                if (!args.Handled) throw;
            }
        }

        static string Format(string format, params object[] values) => string.Format(CultureInfo.InvariantCulture, format, values);

        static RotateTransform Rotation(UIElement element) =>
            element.RenderTransform as RotateTransform ?? (element.RenderTransform as TransformGroup)?.Children.OfType<RotateTransform>().FirstOrDefault();

        /// <summary>Box: Canvas.Left/Top and the size.</summary>
        static bool Holds(UIElement element, Point p)
        {
            double left = Convert.ToDouble(element.GetValue(Canvas.LeftProperty)), top = Convert.ToDouble(element.GetValue(Canvas.TopProperty));
            (double width, double height) = Size(element);
            return p.X >= left && p.X < left + width && p.Y >= top && p.Y < top + height;
        }

        /// <summary>Width/Height where set, else a TextBlock's text, an image's pixels or the template's size.</summary>
        static (double, double) Size(UIElement element)
        {
            if (element is FrameworkElement fe && !double.IsNaN(fe.Width) && !double.IsNaN(fe.Height)) return (fe.Width, fe.Height);
            if (element is TextBlock text) return (text.FontSize / 2 * text.Text.Length, text.FontSize);
            if (element is Image image && image.Source is BitmapImage bitmap) return (bitmap.PixelWidth, bitmap.PixelHeight);
            if (element is Control control && control.TemplateRoot != null) return Size(control.TemplateRoot);
            return (0, 0);
        }

        /// <summary>The element and all below it: a canvas's children, a user control's content, a template's tree.</summary>
        static IEnumerable<UIElement> Tree(UIElement element)
        {
            if (element == null) yield break;
            yield return element;
            IEnumerable<UIElement> children = element switch
            {
                Canvas canvas => canvas.Children,
                UserControl user => new[] { user.Content },
                Control control => new[] { control.TemplateRoot },
                _ => Enumerable.Empty<UIElement>(),
            };
            foreach (UIElement child in children)
                foreach (UIElement below in Tree(child)) yield return below;
        }
    }
}
