// Stand-in for the Windows Phone 8 SDK's Microsoft.Phone libraries, the phone toolkit's
// TransitionFrame and WrapPanel, the toolkit chart and Coding4Fun's PhoneHelper: what the app uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    using Microsoft.Phone.Shell;

    public class PhoneApplicationPage : Page
    {
        public ApplicationBar ApplicationBar { get; set; }
    }

    public class PhoneApplicationFrame : Frame
    {
    }

    public class TransitionFrame : PhoneApplicationFrame
    {
    }

    public class WrapPanel : Panel
    {
    }
}

namespace Microsoft.Phone.Shell
{
    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool isApplicationInstancePreserved)
        {
            IsApplicationInstancePreserved = isApplicationInstancePreserved;
        }

        public bool IsApplicationInstancePreserved { get; private set; }
    }

    public enum IdleDetectionMode { Enabled, Disabled }

    /// <summary>
    /// The app's lifetime: the phone raises its events.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            State = new Dictionary<string, object>();
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IDictionary<string, object> State { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ClosingEventArgs> Closing;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void OnLaunching()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void OnClosing()
        {
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }

        internal void OnActivated(bool isApplicationInstancePreserved)
        {
            if (Activated != null)
                Activated(this, new ActivatedEventArgs(isApplicationInstancePreserved));
        }

        internal void OnDeactivated()
        {
            if (Deactivated != null)
                Deactivated(this, new DeactivatedEventArgs());
        }
    }

    public enum ApplicationBarMode { Default, Minimized }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem(string text)
        {
            Text = text;
        }

        public string Text { get; set; }

        public event EventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A menu item with an icon, here.
    /// </summary>
    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public ApplicationBarIconButton(Uri iconUri) : base(null)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }

    public class ApplicationBar
    {
        public ApplicationBar()
        {
            // Nothing limits the number of buttons here; the phone's ApplicationBar throws when
            // more than four icon buttons are added.
            Buttons = new List<ApplicationBarMenuItem>();
            MenuItems = new List<ApplicationBarMenuItem>();
        }

        public ApplicationBarMode Mode { get; set; }

        public IList<ApplicationBarMenuItem> Buttons { get; private set; }

        public IList<ApplicationBarMenuItem> MenuItems { get; private set; }
    }

    public class ProgressIndicator : DependencyObject
    {
        public bool IsIndeterminate { get; set; }

        public bool IsVisible { get; set; }
    }

    public static class SystemTray
    {
        public static readonly DependencyProperty ProgressIndicatorProperty = new DependencyProperty();
        private static readonly DependencyProperty IsVisibleProperty = new DependencyProperty();

        public static void SetIsVisible(DependencyObject element, bool isVisible)
        {
            element.SetValue(IsVisibleProperty, isVisible);
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        /// <summary>
        /// "DeviceUniqueId": 20 bytes derived from this machine's name, the same each run.
        /// </summary>
        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            propertyValue = propertyName == "DeviceUniqueId" ? SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)) : null;
            return propertyValue != null;
        }
    }
}

namespace Coding4Fun.Phone.Controls.Data
{
    public static class PhoneHelper
    {
        /// <summary>
        /// An attribute of the App element of the WMAppManifest.xml beside the app.
        /// </summary>
        public static string GetAppAttribute(string attributeName)
        {
            var app = XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml")).Descendants("App").First();
            return (string)app.Attribute(attributeName);
        }
    }
}

namespace System.Windows.Controls.DataVisualization.Charting
{
    using System.Collections;

    public class ColumnSeries : DependencyObject
    {
        public IEnumerable ItemsSource { get; set; }

        public string IndependentValuePath { get; set; }

        public string DependentValuePath { get; set; }
    }

    public class Chart : FrameworkElement
    {
        public Chart()
        {
            // The series are ColumnSeries only here, whereas the toolkit chart takes any series
            // type.
            Series = new Collection<ColumnSeries>();
        }

        public Collection<ColumnSeries> Series { get; private set; }
    }
}
