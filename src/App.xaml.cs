using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.IO.IsolatedStorage;
using System.Windows.Threading;
using DidYouLikeIt.DyliBackEndAccess;
using DidYouLikeIt.ViewModels;
using DidYouLikeIt.StaticHelpers;
using Microsoft.Phone.Info;
 
namespace DidYouLikeIt
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared by the list page and the response page; the response page indexes into its Polls,
        /// so both must see the same instance.
        /// </summary>
        public static ListPollsViewModel PollsViewModel { get; set; }
 
        public PhoneApplicationFrame RootFrame { get; private set; }
 
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;
 
            // Standard Silverlight initialization
            InitializeComponent();
 
            // Phone-specific initialization
            InitializePhoneApplication();
 
            // Show graphics profiling information while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
 
                // Disable the application idle detection by setting the UserIdleDetectionMode property of the
                // application's PhoneApplicationService object to Disabled.
                // Caution:- Use this under debug mode only. Application that disables user idle detection will continue to run
                // and consume battery power when the user is not using the phone.
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
 
            // Created after phone initialization; Application_Activated may replace it with the
            // copy kept in the state dictionary.
            PollsViewModel = new ListPollsViewModel();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }
 
        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // When the instance was kept in memory the static fields are still valid, so nothing
            // is restored.
            if (e.IsApplicationInstancePreserved)
                return;
 
            // Ensure that application state is restored appropriately
            if (PhoneApplicationService.Current.State.ContainsKey("PollsViewModel"))
                PollsViewModel = PhoneApplicationService.Current.State["PollsViewModel"] as ListPollsViewModel;
        }
 
        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Ensure that required application state is persisted here.
            PhoneApplicationService.Current.State["PollsViewModel"] = PollsViewModel;
        }
 
        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }
 
        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }
 
        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }
 
        #region Phone application initialization
 
        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;
 
        /// <summary>
        /// Builds the frame but delays RootVisual until the first navigation, so the splash screen
        /// stays up until a page can render.
        /// </summary>
        private void InitializePhoneApplication()
        {
            // Guards against a second call making a new frame and adding the handlers again.
            if (phoneApplicationInitialized)
                return;
 
            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new TransitionFrame();
            // Removed by CompleteInitializePhoneApplication after the first navigation, so
            // RootVisual is assigned only once.
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            
            // global loading indicator to be accessible in all pages
            GlobalLoading.Instance.Initialize(RootFrame);
 
            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
 
            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }
 
        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
 
            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }
 
        #endregion
    }
}
