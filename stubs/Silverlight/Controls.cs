// Stand-in for Silverlight's System.Windows.Controls, .Shapes and .Input: controls keep their state,
// templates build their tree from XAML, and a MediaElement plays by frames without sound. See README.md.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class ControlTemplate
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        internal UIElement Content { get; set; }
    }

    public class Control : FrameworkElement
    {
        public ControlTemplate Template { get; set; }
        internal UIElement TemplateRoot { get; private set; }

        /// <summary>Makes the template's tree this control's visual child and calls OnApplyTemplate.</summary>
        public bool ApplyTemplate()
        {
            // Silverlight builds a new copy of the template's tree for each control, but this stub
            // hands every control the template's one Content tree. Controls that share a template
            // therefore share one tree, and its Parent is the last control applied.
            if (Template == null || TemplateRoot == Template.Content) return false;
            TemplateRoot = Template.Content;
            if (TemplateRoot is FrameworkElement root) root.Parent = this;
            OnApplyTemplate();
            return true;
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            // Names come from the template itself, so a child is found even before ApplyTemplate,
            // where Silverlight gives null until the template is applied.
            return Template != null && Template.Names.TryGetValue(childName, out object child) ? child as DependencyObject : null;
        }
    }

    public class UserControl : Control
    {
        UIElement _content;
        public UIElement Content
        {
            get { return _content; }
            set { _content = value; if (value is FrameworkElement fe) fe.Parent = this; }
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        readonly FrameworkElement _owner;
        internal UIElementCollection(FrameworkElement owner) { _owner = owner; }

        /// <summary>
        /// Silverlight throws when the element already has a parent, but this stub adds it anyway
        /// and moves its Parent to this owner.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            if (item is FrameworkElement fe) fe.Parent = _owner;
        }

        protected override void RemoveItem(int index)
        {
            if (this[index] is FrameworkElement fe) fe.Parent = null;
            base.RemoveItem(index);
        }
    }

    public class Canvas : FrameworkElement
    {
        public Canvas() { Children = new UIElementCollection(this); }

        public static readonly DependencyProperty LeftProperty = new DependencyProperty(typeof(double), 0.0);
        public static readonly DependencyProperty TopProperty = new DependencyProperty(typeof(double), 0.0);
        public static readonly DependencyProperty ZIndexProperty = new DependencyProperty(typeof(int), 0);

        public UIElementCollection Children { get; }
        public Brush Background { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public double FontSize { get; set; } = 11;
    }

    /// <summary>
    /// Plays by frames: the plug-in's part raises Loaded and DownloadProgressChanged on the first frame
    /// in the live tree, opens the file on the next, then moves Position on while it plays.
    /// </summary>
    public class MediaElement : FrameworkElement
    {
        public Uri Source { get; set; }
        public bool AutoPlay { get; set; } = true;
        public List<TimelineMarker> Markers { get; } = new List<TimelineMarker>();
        public TimeSpan Position { get; set; }
        public event RoutedEventHandler DownloadProgressChanged;
        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaFailed;
        public event RoutedEventHandler MediaEnded;
        public event TimelineMarkerRoutedEventHandler MarkerReached;

        internal int Step;           // 0: not yet seen in the live tree, 1: loaded, 2: opened or failed
        internal bool Opened;
        internal bool Playing;
        internal TimeSpan Length;

        public void Play() { Playing = true; }

        public void Stop()
        {
            Playing = false;
            Position = TimeSpan.Zero;
        }

        internal void Advance(double frameMilliseconds)
        {
            if (Step == 0)
            {
                Step = 1;
                RaiseLoaded();
                DownloadProgressChanged?.Invoke(this, new RoutedEventArgs());
            }
            else if (Step == 1)
            {
                Step = 2;
                // The file is looked up under the program's folder and only its length is read.
                // Nothing is decoded or heard, unlike Silverlight.
                string file = IO.Path.Combine(AppContext.BaseDirectory, Source.OriginalString);
                if (!IO.File.Exists(file))
                {
                    Playing = false;
                    MediaFailed?.Invoke(this, new RoutedEventArgs());
                    return;
                }
                using (var mp3 = new NLayer.MpegFile(file)) Length = mp3.Duration;
                Opened = true;
                Playing |= AutoPlay;
                MediaOpened?.Invoke(this, new RoutedEventArgs());
            }
            else if (Opened && Playing)
            {
                TimeSpan from = Position;
                Position += TimeSpan.FromMilliseconds(frameMilliseconds);
                foreach (TimelineMarker marker in Markers.ToArray())
                {
                    if (marker.Time > from && marker.Time <= Position)
                        MarkerReached?.Invoke(this, new TimelineMarkerRoutedEventArgs());
                }
                if (Position >= Length)
                {
                    Stop();
                    MediaEnded?.Invoke(this, new RoutedEventArgs());
                }
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; } = 1;
        public Stretch Stretch { get; set; }
    }

    public class Ellipse : Shape { }
    public class Rectangle : Shape { }

    public class Path : Shape
    {
        public string Data { get; set; }
    }
}

namespace System.Windows.Input
{
    public class Cursor { }

    public static class Cursors
    {
        public static Cursor Hand { get; } = new Cursor();
    }

    public class MouseEventArgs : RoutedEventArgs
    {
        readonly Point _point;
        internal MouseEventArgs(Point point) { _point = point; }

        /// <summary>The point in relativeTo's coordinates, through its ScaleTransform.</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            if (relativeTo?.RenderTransform is ScaleTransform s)
                return new Point((_point.X - s.CenterX) / s.ScaleX + s.CenterX, (_point.Y - s.CenterY) / s.ScaleY + s.CenterY);
            return _point;
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs(Point point) : base(point) { }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
}
