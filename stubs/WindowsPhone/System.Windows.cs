// Stand-in for Silverlight for Windows Phone 8's System.Windows: only what the app's code and XAML
// use, plain, with no layout or drawing. Attributes that no member takes are kept as given.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

[assembly: InternalsVisibleTo("Phone")]

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public enum TextWrapping { NoWrap, Wrap }

    /// <summary>
    /// Silverlight's MessageBoxResult also has Cancel; this stub keeps only None and OK.
    /// </summary>
    public enum MessageBoxResult { None, OK }

    public class Style
    {
    }

    public struct Size
    {
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyProperty
    {
    }

    public class DependencyObject
    {
        internal readonly Dictionary<object, object> Values = new Dictionary<object, object>();

        public void SetValue(DependencyProperty dp, object value)
        {
            Values[dp] = value;
        }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            // A property that was never set gives null in this stub, where Silverlight gives the
            // default value registered for the property.
            return Values.TryGetValue(dp, out value) ? value : null;
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();
        internal readonly List<KeyValuePair<PropertyInfo, string>> Bindings = new List<KeyValuePair<PropertyInfo, string>>();
        private object dataContext;

        public string Name { get; set; }

        public object Tag { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public Style Style { get; set; }

        public FrameworkElement Parent { get; internal set; }

        /// <summary>
        /// Inherited from the parent when not set; setting it evaluates the {Binding} paths below.
        /// </summary>
        public object DataContext
        {
            get { return dataContext ?? (Parent == null ? null : Parent.DataContext); }
            set
            {
                dataContext = value;
                ApplyBindings();
            }
        }

        public object FindName(string name)
        {
            object element;
            names.TryGetValue(name, out element);
            return element;
        }

        internal void RegisterName(string name, object element)
        {
            names[name] = element;
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return new FrameworkElement[0]; }
        }

        private void ApplyBindings()
        {
            var context = DataContext;
            foreach (var binding in Bindings)
                binding.Key.SetValue(this, context == null ? null : context.GetType().GetProperty(binding.Value).GetValue(context));
            foreach (var child in LogicalChildren)
                child.ApplyBindings();
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            // The theme resources the phone supplies: its dark theme.
            Resources = new ResourceDictionary
            {
                { "PhoneTextNormalStyle", new Style() },
                { "PhoneTextLargeStyle", new Style() },
                { "PhoneTextTitle1Style", new Style() },
                { "PhoneFontFamilyNormal", "Segoe WP" },
                { "PhoneFontSizeNormal", 20.0 },
                { "PhoneForegroundBrush", new SolidColorBrush(Colors.White) },
                { "PhoneBackgroundBrush", new SolidColorBrush(Colors.Black) }
            };
            ApplicationLifetimeObjects = new List<object>();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; }

        public IList ApplicationLifetimeObjects { get; private set; }

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Fill(component, Xaml.Read(resourceLocator), component);
        }

        /// <summary>
        /// An exception that reached the UI thread; false when the app leaves it unhandled, and so closes.
        /// </summary>
        internal bool OnUnhandledException(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (UnhandledException != null)
                UnhandledException(this, args);
            return args.Handled;
        }
    }

    public class Deployment
    {
        private static readonly Deployment current = new Deployment();

        private Deployment()
        {
            Dispatcher = new Dispatcher();
        }

        public static Deployment Current
        {
            get { return current; }
        }

        public Dispatcher Dispatcher { get; private set; }
    }

    public static class MessageBox
    {
        /// <summary>
        /// Prints the text as the phone shows it, and answers OK.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.WriteLine("[message box] " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Threading
{
    using System.Collections.Concurrent;
    using System.Threading;

    /// <summary>
    /// The UI thread's queue: the phone runs it on one thread.
    /// </summary>
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private Thread thread;

        public bool CheckAccess()
        {
            return Thread.CurrentThread == thread;
        }

        public void BeginInvoke(Action a)
        {
            // Silverlight's BeginInvoke returns a DispatcherOperation; this stub returns nothing.
            queue.Add(a);
        }

        /// <summary>
        /// Runs the queue on the calling thread until an exception that the app leaves unhandled
        /// closes it; returns that exception.
        /// </summary>
        internal Exception Run()
        {
            thread = Thread.CurrentThread;
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    if (Application.Current == null || !Application.Current.OnUnhandledException(ex))
                        return ex;
                }
            }
            return null;
        }
    }

    public class DispatcherTimer
    {
        private Timer timer;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            Timer started = null;
            started = new Timer(state => Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // A tick queued before Stop is dropped.
                if (timer == started && Tick != null)
                    Tick(this, EventArgs.Empty);
            }), null, Interval, Interval);
            timer = started;
        }

        public void Stop()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
        }
    }
}
