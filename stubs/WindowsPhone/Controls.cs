// Stand-in for Silverlight for Windows Phone 8's controls, shapes, brushes and navigation: what the
// app's code and XAML use, plain, with no layout or drawing.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Only insertion sets Parent here. Replacing a child through the indexer never sets the
        /// new child's Parent, and removing a child leaves its Parent set, whereas Silverlight
        /// clears the Parent of a removed child.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            var element = item as FrameworkElement;
            if (element != null)
                element.Parent = owner;
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Children.OfType<FrameworkElement>(); }
        }
    }

    public class RowDefinition : DependencyObject
    {
    }

    public class Grid : Panel
    {
        private static readonly DependencyProperty RowProperty = new DependencyProperty();

        public Grid()
        {
            RowDefinitions = new Collection<RowDefinition>();
        }

        public Collection<RowDefinition> RowDefinitions { get; private set; }

        public static void SetRow(FrameworkElement element, int value)
        {
            element.SetValue(RowProperty, value);
        }
    }

    public class StackPanel : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }

        public TextWrapping TextWrapping { get; set; }
    }

    /// <summary>
    /// Also the base of UserControl here: both show one Content.
    /// </summary>
    public class ContentControl : FrameworkElement
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                var element = value as FrameworkElement;
                if (element != null)
                    element.Parent = this;
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Content is FrameworkElement ? new[] { (FrameworkElement)Content } : new FrameworkElement[0]; }
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
    }

    /// <summary>
    /// These arguments carry no AddedItems or RemovedItems, unlike Silverlight's, so a handler must
    /// read SelectedIndex or SelectedItem from the ListBox itself.
    /// </summary>
    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : FrameworkElement
    {
        private int selectedIndex = -1;

        public IEnumerable ItemsSource { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            // SelectedItem has no setter here; Silverlight's ListBox lets it be set to select an
            // item.
            get { return selectedIndex < 0 ? null : ItemsSource.Cast<object>().ElementAt(selectedIndex); }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                    return;
                selectedIndex = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }
    }

    /// <summary>
    /// Keeps its XAML; LoadContent makes it anew, once per item.
    /// </summary>
    public class DataTemplate : DependencyObject
    {
        private readonly XElement content;

        internal DataTemplate(XElement content)
        {
            this.content = content;
        }

        public DependencyObject LoadContent()
        {
            return (DependencyObject)Xaml.Create(content, null);
        }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }

        /// <summary>
        /// Page has no OnNavigatedFrom override here, unlike Silverlight's Page: a page that is
        /// left only gets OnNavigatingFrom, both when navigating away and from Leave.
        /// </summary>
        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }

        internal void NavigatingFrom(NavigatingCancelEventArgs e)
        {
            OnNavigatingFrom(e);
        }
    }

    /// <summary>
    /// Navigation with a back stack of pages; an entry whose page is null (after tombstoning) is
    /// made anew from its URI on the way back.
    /// </summary>
    public class Frame : ContentControl
    {
        private readonly Stack<KeyValuePair<Uri, Page>> backStack = new Stack<KeyValuePair<Uri, Page>>();

        public Uri CurrentSource { get; private set; }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// As on the phone, the navigation happens on the UI thread after this returns.
        /// </summary>
        public bool Navigate(Uri source)
        {
            // This always returns true, even when the later Show fails and raises
            // NavigationFailed.
            Deployment.Current.Dispatcher.BeginInvoke(() => Show(source, null, false));
            return true;
        }

        public void GoBack()
        {
            var entry = backStack.Pop();
            Show(entry.Key, entry.Value, true);
        }

        /// <summary>
        /// The URIs of the back stack, oldest first, then the current page's.
        /// </summary>
        internal List<Uri> Journal
        {
            get { return backStack.Reverse().Select(entry => entry.Key).Concat(new[] { CurrentSource }).ToList(); }
        }

        internal void RestoreBackStack(IEnumerable<Uri> sources)
        {
            foreach (var source in sources)
                backStack.Push(new KeyValuePair<Uri, Page>(source, null));
        }

        /// <summary>
        /// The current page is left as the app closes or is deactivated.
        /// </summary>
        internal void Leave()
        {
            var current = Content as Page;
            if (current != null)
                current.NavigatingFrom(new NavigatingCancelEventArgs());
        }

        private void Show(Uri source, Page page, bool back)
        {
            var current = Content as Page;
            if (current != null)
                current.NavigatingFrom(new NavigatingCancelEventArgs());
            try
            {
                page = page ?? CreatePage(source);
            }
            catch (Exception ex)
            {
                var failed = new NavigationFailedEventArgs(ex);
                if (NavigationFailed != null)
                    NavigationFailed(this, failed);
                if (!failed.Handled)
                    throw;
                return;
            }
            if (current != null && !back)
                backStack.Push(new KeyValuePair<Uri, Page>(CurrentSource, current));
            CurrentSource = source;
            Content = page;
            var e = new NavigationEventArgs(page, source);
            if (Navigated != null)
                Navigated(this, e);
            page.NavigatedTo(e);
        }

        /// <summary>
        /// "/Path.xaml?query" is a page of the app, "/Assembly;component/Path.xaml" one of another assembly.
        /// </summary>
        private Page CreatePage(Uri source)
        {
            var parts = source.OriginalString.Split(new[] { '?' }, 2);
            var xaml = parts[0].Contains(";component/")
                ? parts[0]
                : "/" + Application.Current.GetType().Assembly.GetName().Name + ";component" + parts[0];
            var page = (Page)Activator.CreateInstance(Xaml.ClassOf(new Uri(xaml, UriKind.Relative)));
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(parts.Length < 2 ? "" : parts[1]);
            return page;
        }
    }
}

namespace System.Windows.Navigation
{
    using System.Windows.Controls;

    /// <summary>
    /// These arguments have no NavigationMode, unlike the phone's, so a page cannot tell here
    /// whether it was reached by Navigate or by GoBack.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }

        public Uri Uri { get; private set; }
    }

    /// <summary>
    /// These arguments have no Cancel property, unlike the phone's, so OnNavigatingFrom cannot stop
    /// a navigation here.
    /// </summary>
    public class NavigatingCancelEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// Only Navigate is offered here. The phone's NavigationService also has GoBack, CanGoBack,
    /// BackStack and RemoveBackEntry, so a page can go back only through the frame.
    /// </summary>
    public class NavigationService
    {
        private readonly Frame frame;

        internal NavigationService(Frame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }

    public class NavigationContext
    {
        internal NavigationContext(string query)
        {
            QueryString = query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => Uri.UnescapeDataString(pair.Length < 2 ? "" : pair[1]));
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }
}

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color(a, r, g, b);
        }
    }

    public static class Colors
    {
        public static Color Black
        {
            get { return Color.FromArgb(255, 0, 0, 0); }
        }

        public static Color White
        {
            get { return Color.FromArgb(255, 255, 255, 255); }
        }
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class Transform : DependencyObject
    {
    }

    public class CompositeTransform : Transform
    {
        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public double Rotation { get; set; }
    }

    /// <summary>
    /// Shows the camera's preview: setting the camera as its source starts it.
    /// </summary>
    public class VideoBrush : Brush
    {
        public Transform RelativeTransform { get; set; }

        public void SetSource(Microsoft.Devices.PhotoCamera camera)
        {
            camera.Start();
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }

        public Brush OpacityMask { get; set; }
    }
}
