// Stand-in for Silverlight's System.Windows core (elements, the application, the dispatcher, the host
// settings and the HTML bridge): plain state and events, nothing is drawn. See README.md.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class SizeChangedEventArgs : RoutedEventArgs { }
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class DependencyProperty
    {
        internal DependencyProperty(Type type, object defaultValue) { Type = type; DefaultValue = defaultValue; }
        internal Type Type { get; }
        internal object DefaultValue { get; }
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            return _values.TryGetValue(dp, out object value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            // This stub does not check that the value suits the property's type, where Silverlight
            // throws, and it signals no change.
            _values[dp] = value;
        }
    }

    public class UIElement : DependencyObject
    {
        public double Opacity { get; set; } = 1.0;
        public Visibility Visibility { get; set; }
        public Transform RenderTransform { get; set; }
        public Projection Projection { get; set; }
        public event MouseEventHandler MouseMove;
        public event MouseButtonEventHandler MouseLeftButtonDown;

        internal void RaiseMouseMove(MouseEventArgs e) { MouseMove?.Invoke(this, e); }
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) { MouseLeftButtonDown?.Invoke(this, e); }
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();

        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public DependencyObject Parent { get; internal set; }
        public object Tag { get; set; }
        public Cursor Cursor { get; set; }
        public event SizeChangedEventHandler SizeChanged;
        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            // Only this element's own names are searched, and XamlReader fills them on the root
            // alone. A child's FindName therefore gives null here, where Silverlight would search
            // the whole namescope.
            return Names.TryGetValue(name, out object found) ? found : null;
        }

        public virtual void OnApplyTemplate() { }

        internal void RaiseSizeChanged() { SizeChanged?.Invoke(this, new SizeChangedEventArgs()); }
        internal void RaiseLoaded() { Loaded?.Invoke(this, new RoutedEventArgs()); }
    }

    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        internal ApplicationUnhandledExceptionEventArgs(Exception exception) { ExceptionObject = exception; }
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        /// <summary>
        /// Making an application starts a fresh runtime: it becomes Current, with an empty frame
        /// event and dispatcher queue.
        /// </summary>
        public Application()
        {
            Current = this;
            Deployment.Current = new Deployment();
            CompositionTarget.Clear();
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Loads "/Assembly;component/Path.xaml", an embedded resource, into component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            var assembly = System.Reflection.Assembly.Load(parts[0]);
            using var stream = assembly.GetManifestResourceStream(parts[1])
                ?? throw new ArgumentException("No resource " + resourceLocator.OriginalString);
            Markup.XamlReader.LoadInto(component, Xml.Linq.XElement.Load(stream));
        }

        internal void RaiseStartup() { Startup?.Invoke(this, new StartupEventArgs()); }
        internal void RaiseExit() { Exit?.Invoke(this, EventArgs.Empty); }
        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e) { UnhandledException?.Invoke(this, e); }
    }

    public class Deployment
    {
        public static Deployment Current { get; internal set; } = new Deployment();
        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        readonly Queue<Action> _queue = new Queue<Action>();

        /// <summary>Queues the action for the start of the next frame.</summary>
        public void BeginInvoke(Action action) { _queue.Enqueue(action); }

        internal List<Action> TakeQueued()
        {
            var queued = new List<Action>(_queue);
            _queue.Clear();
            return queued;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
        public Content Content { get; } = new Content();
    }

    public class Settings
    {
        public int MaxFrameRate { get; set; } = 60;
    }

    public class Content
    {
        public double ActualWidth { get; internal set; }
        public double ActualHeight { get; internal set; }
        /// <summary>
        /// Setting it neither changes the size nor raises an event. Silverlight honours it only
        /// from user-initiated input and then resizes the content.
        /// </summary>
        public bool IsFullScreen { get; set; }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        /// <summary>Writes the script to standard output, as the page would receive it.</summary>
        public object Eval(string code)
        {
            // Silverlight runs the script in the page and returns its result, but this stub only
            // prints it and gives null.
            Console.WriteLine("page: " + code);
            return null;
        }
    }
}
