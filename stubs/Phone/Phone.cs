// Stand-in for the phone: it does the host's part (makes the UI thread, creates the app on it and
// launches it as a phone does) and takes typed commands for the screen and the keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Linq;
using DidYouLikeIt;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

public class Phone
{
    private const string Commands = "commands: show, tap N, menu TEXT, back, point FILE.pgm (point alone: nothing), halfpress, deactivate, activate";
    private static Thread uiThread;
    private static Phone launched;
    private App app;
    private List<Uri> journal;
    private Dictionary<string, KeyValuePair<Type, byte[]>> keptState;

    public bool Closed { get; private set; }

    public static void Main()
    {
        var phone = new Phone();
        Console.WriteLine(Commands);
        phone.Launch();
        string line;
        while (!phone.Closed && (line = Console.ReadLine()) != null)
            phone.Do(line);
    }

    /// <summary>
    /// Creates the app on the UI thread, raises Launching and opens the manifest's start page.
    /// </summary>
    public void Launch()
    {
        launched = this;
        if (uiThread == null || !uiThread.IsAlive)
        {
            uiThread = new Thread(() =>
            {
                var ex = Deployment.Current.Dispatcher.Run();
                Console.WriteLine("[app closed] unhandled exception: " + ex);
                launched.Closed = true;
            }) { IsBackground = true };
            uiThread.Start();
        }
        var startPage = XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml"))
            .Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
        Run(() =>
        {
            CreateApp();
            PhoneApplicationService.Current.OnLaunching();
            app.RootFrame.Navigate(new Uri("/" + startPage, UriKind.Relative));
        });
    }

    public void Do(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var argument = words.Length > 1 ? words[1].Trim() : "";
        if (app == null && words[0] != "activate" && words[0] != "")
        {
            Console.WriteLine("the app is not running: activate");
            return;
        }
        switch (words[0])
        {
            case "show":
                Console.Write(Show());
                break;
            case "tap":
                int number;
                int.TryParse(argument, out number);
                Run(() => Tap(number));
                break;
            case "menu":
                Run(() => Menu(argument));
                break;
            case "back":
                Run(Back);
                break;
            case "point":
                try
                {
                    PhotoCamera.Point(argument == "" ? null : argument);
                }
                catch (Exception ex) when (ex is IOException || ex is FormatException || ex is IndexOutOfRangeException)
                {
                    Console.WriteLine("cannot read " + argument + ": " + ex.Message);
                }
                break;
            case "halfpress":
                Run(CameraButtons.OnShutterKeyHalfPressed);
                break;
            case "deactivate":
                Run(Deactivate);
                break;
            case "activate":
                Run(Activate);
                break;
            case "":
                break;
            default:
                Console.WriteLine(Commands);
                break;
        }
    }

    /// <summary>
    /// The page as the screen shows it: texts, numbered buttons and list items, the chart, the busy
    /// indicator and the app bar.
    /// </summary>
    public string Show()
    {
        string text = null;
        Run(() => text = Screen(new List<Action>()));
        return text ?? "(the app closed)\n";
    }

    /// <summary>
    /// Runs the action on the UI thread and waits for it.
    /// </summary>
    private void Run(Action action)
    {
        var done = new ManualResetEventSlim();
        Deployment.Current.Dispatcher.BeginInvoke(() =>
        {
            try
            {
                action();
            }
            finally
            {
                done.Set();
            }
        });
        while (!done.Wait(100) && !Closed)
        {
        }
    }

    private void CreateApp()
    {
        app = new App();
        app.RootFrame.Navigated += (sender, e) => Console.WriteLine("[navigated] " + e.Uri);
    }

    private string Screen(List<Action> taps)
    {
        var page = app.RootFrame.Content as PhoneApplicationPage;
        if (page == null)
            return "(no page)\n";
        var text = new StringBuilder("page " + app.RootFrame.CurrentSource + "\n");
        Walk(page.Content, text, taps);
        var indicator = page.GetValue(SystemTray.ProgressIndicatorProperty) as ProgressIndicator;
        if (indicator != null && indicator.IsVisible && indicator.IsIndeterminate)
            text.Append("(busy)\n");
        if (page.ApplicationBar != null)
            text.Append("app bar: " + string.Concat(page.ApplicationBar.Buttons.Select(b => "[" + b.Text + "] "))
                + "menu: " + string.Join(", ", page.ApplicationBar.MenuItems.Select(m => m.Text)) + "\n");
        return text.ToString();
    }

    private static void Walk(object element, StringBuilder text, List<Action> taps)
    {
        var uiElement = element as UIElement;
        if (uiElement != null && uiElement.Visibility == Visibility.Collapsed)
            return;
        var textBlock = element as TextBlock;
        var button = element as Button;
        var listBox = element as ListBox;
        var chart = element as Chart;
        var rectangle = element as Rectangle;
        if (textBlock != null && !string.IsNullOrEmpty(textBlock.Text))
            text.Append(textBlock.Text + "\n");
        else if (button != null)
        {
            taps.Add(button.OnClick);
            text.Append("[" + taps.Count + "] ");
            Walk(button.Content, text, taps);
        }
        else if (listBox != null && listBox.ItemsSource != null)
        {
            int index = 0;
            foreach (var item in listBox.ItemsSource)
            {
                int selected = index++;
                taps.Add(() => listBox.SelectedIndex = selected);
                var container = (FrameworkElement)listBox.ItemTemplate.LoadContent();
                container.DataContext = item;
                text.Append("[" + taps.Count + "] ");
                Walk(container, text, taps);
            }
        }
        else if (chart != null)
        {
            text.Append("chart:\n");
            foreach (var series in chart.Series)
                foreach (var item in series.ItemsSource)
                    text.Append("  " + Path(item, series.IndependentValuePath) + " | " + Path(item, series.DependentValuePath) + "\n");
        }
        else if (rectangle != null && rectangle.OpacityMask is ImageBrush && ((ImageBrush)rectangle.OpacityMask).ImageSource is BitmapImage)
            text.Append("(image " + ((BitmapImage)((ImageBrush)rectangle.OpacityMask).ImageSource).UriSource + ")\n");
        else if (element is Panel)
            foreach (var child in ((Panel)element).Children)
                Walk(child, text, taps);
        else if (element is ContentControl)
            Walk(((ContentControl)element).Content, text, taps);
    }

    private static object Path(object item, string path)
    {
        return item.GetType().GetProperty(path).GetValue(item);
    }

    private void Tap(int number)
    {
        var taps = new List<Action>();
        Screen(taps);
        if (number < 1 || number > taps.Count)
            Console.WriteLine("nothing to tap as " + number);
        else
            taps[number - 1]();
    }

    private void Menu(string text)
    {
        var bar = ((PhoneApplicationPage)app.RootFrame.Content).ApplicationBar;
        var item = bar == null ? null : bar.Buttons.Concat(bar.MenuItems).FirstOrDefault(i => i.Text == text);
        if (item == null)
            Console.WriteLine("no app bar item " + text);
        else
            item.OnClick();
    }

    /// <summary>
    /// The back key: the previous page, or from the first page the app closes.
    /// </summary>
    private void Back()
    {
        if (app.RootFrame.CanGoBack)
        {
            app.RootFrame.GoBack();
            return;
        }
        app.RootFrame.Leave();
        PhoneApplicationService.Current.OnClosing();
        Closed = true;
        Console.WriteLine("[app closed]");
    }

    /// <summary>
    /// Raises Deactivated, then drops the app as a phone tombstones it: only what DataContractSerializer
    /// keeps of the State, and the page URIs.
    /// </summary>
    private void Deactivate()
    {
        app.RootFrame.Leave();
        PhoneApplicationService.Current.OnDeactivated();
        journal = app.RootFrame.Journal;
        keptState = PhoneApplicationService.Current.State.ToDictionary(entry => entry.Key, entry =>
        {
            var stream = new MemoryStream();
            new DataContractSerializer(entry.Value.GetType()).WriteObject(stream, entry.Value);
            return new KeyValuePair<Type, byte[]>(entry.Value.GetType(), stream.ToArray());
        });
        app = null;
        Console.WriteLine("[deactivated] the phone dropped the app");
    }

    /// <summary>
    /// A new app gets the State back, Activated, and the page it was on; the earlier pages are made
    /// anew on the way back.
    /// </summary>
    private void Activate()
    {
        if (journal == null)
        {
            Console.WriteLine("the app was not deactivated");
            return;
        }
        CreateApp();
        foreach (var entry in keptState)
            PhoneApplicationService.Current.State[entry.Key] = new DataContractSerializer(entry.Value.Key).ReadObject(new MemoryStream(entry.Value.Value));
        // Activation here always passes false for IsApplicationInstancePreserved, because
        // Deactivate always drops the app. A phone can also keep a deactivated app dormant and
        // then activates it with its old instance and pages and passes true, so the dormant path
        // is never exercised by this host.
        PhoneApplicationService.Current.OnActivated(false);
        app.RootFrame.RestoreBackStack(journal.Take(journal.Count - 1));
        app.RootFrame.Navigate(journal.Last());
        journal = null;
    }
}
