/*
 * Keeps one app-wide loading counter and shows it on a single system-tray progress indicator.
 * Initialize must be called with the root frame before the indicator exists. After that, every
 * page the frame navigates to gets that same indicator.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace DidYouLikeIt.StaticHelpers
{
    public class GlobalLoading
    {
        private ProgressIndicator _mangoIndicator;
        private static GlobalLoading _instance;
        /// <summary>
        /// Each IsLoading = true adds one and each false subtracts one. Two requests give 2, and
        /// after one finishes it is still 1, so loading continues.
        /// </summary>
        private int _loadingCount;

        private GlobalLoading()
        {

        }

        public void Initialize(Frame frame)
        {
            _mangoIndicator = new ProgressIndicator();
            frame.Navigated += OnRootFrameNavigated;
        }

        void OnRootFrameNavigated(object sender, NavigationEventArgs e)
        {
            PhoneApplicationPage page = e.Content as PhoneApplicationPage;

            if (page != null)
            {
                // The same indicator object goes onto every page, so its state carries across
                // navigation.
                page.SetValue(SystemTray.ProgressIndicatorProperty, _mangoIndicator);
            }
        }

        public static GlobalLoading Instance
        {
            get
            {
                return _instance ?? (_instance = new GlobalLoading());
            }
        }

        public bool ActualIsLoading
        {
            get { return IsLoading; }
        }

        public bool IsLoading
        {
            get {
                return _loadingCount > 0;
            }

            set
            {
                if (value)
                    _loadingCount++;
                else
                    _loadingCount--;
                // Before Initialize, the count still changes, but nothing is shown.
                NotifyValueChanged();
            }
        }

        private void NotifyValueChanged()
        {
            if (_mangoIndicator != null)
            {
                _mangoIndicator.IsIndeterminate = _loadingCount > 0;
                // The indicator is made visible the first time the count changes and stays
                // visible; only IsIndeterminate follows the count.
                if (!_mangoIndicator.IsVisible)
                    _mangoIndicator.IsVisible = true;
            }
        }
    }
}
