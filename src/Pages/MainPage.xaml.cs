/*
 * Scans QR codes from the camera preview and turns a recognised code into a request for one poll.
 * Each navigation to the page creates a PhotoCamera and turns on the global loading indicator.
 * When the camera reports it is ready, the handler sizes a luminance buffer to the preview
 * resolution, creates a QR reader and starts a 250 ms timer. Each tick copies the preview's Y
 * plane into that buffer and tries to decode it. A decoded text that holds the expected API path
 * prefix and a numeric id releases the camera and asks the poll service for that poll; any other
 * text shows an error and scanning resumes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using com.google.zxing;
using com.google.zxing.common;
using com.google.zxing.qrcode;
using Microsoft.Devices;
using Microsoft.Phone.Controls;
using System.Windows.Threading;
using DidYouLikeIt.DyliBackEndAccess;
using DidYouLikeIt.DyliBackEndAccess.DyliModel;
using DidYouLikeIt.StaticHelpers;
using Microsoft.Phone.Shell;

namespace DidYouLikeIt.Pages
{    
    public partial class MainPage : PhoneApplicationPage, IDisposable
    {   
        /// <summary>
        /// Paces scanning. It is started only after camera initialization succeeds or after an
        /// invalid code, and stopped on each decode and in ReleaseResources.
        /// </summary>
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// _luminance and _reader stay null until OnPhotoCameraInitialized succeeds;
        /// ScanPreviewBuffer depends on the timer not starting before then.
        /// </summary>
        private PhotoCameraLuminanceSource _luminance;
        private QRCodeReader _reader;
        private PhotoCamera _photoCamera;
        /// <summary>
        /// Records whether this page turned the global loading indicator on, so repeated Start or
        /// Stop calls change it only once.
        /// </summary>
        private bool _progressBarActive = false;        
 
    	public MainPage()
        {
            InitializeComponent();
            CreateAppBar();
 
            // Setup the timer for scanning - used to limit how often we scan
            _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
            // DispatcherTimer ticks are raised on the dispatcher thread, so each decode attempt
            // runs there, at most four times a second.
            _timer.Tick += (o, arg) => ScanPreviewBuffer();
        }

        private void CreateAppBar(){
            // Create an ApplicationBar
            ApplicationBar = new ApplicationBar ();

            // Show the ApplicationBar minimized
            ApplicationBar.Mode = ApplicationBarMode.Minimized;

            // Add the button that lists the polls the back end serves
            ApplicationBarIconButton scanPollsButton = new ApplicationBarIconButton(new Uri("/Images/services.png", UriKind.Relative));
            scanPollsButton.Text = DyliAppResources.AppBarScanServicesButtonText;
            scanPollsButton.Click += new EventHandler(scanPollsButton_Click);
            ApplicationBar.Buttons.Add(scanPollsButton);

            // Add a MenuItem with a event handler
            ApplicationBarMenuItem abMenuItem = new ApplicationBarMenuItem(DyliAppResources.AppBarAboutMenuItemText);
            abMenuItem.Click += new EventHandler(aboutMenuItem_Click);
            ApplicationBar.MenuItems.Add(abMenuItem);
        }

        void aboutMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri ("/AboutDyli;component/DyliAboutPage.xaml", UriKind.Relative));
        }

        void scanPollsButton_Click(object sender, EventArgs e)
        {
			NavigationService.Navigate (new Uri ("/Pages/ListPollsPage.xaml", UriKind.Relative));
        }
 
        /// <summary>
        /// A fresh camera is made on every arrival because OnNavigatingFrom disposes the previous
        /// one, for example on returning from the poll list or the About page.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            //Initializing the camera takes time, especially since we aren't dealing with 
            //straight preview. So let's display a messsage while we do it.
            InitializeCamera();
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// The shutter handler is added on every call and removed in ReleaseResources, so one
        /// subscription is kept only while calls to this method and ReleaseResources alternate.
        /// </summary>
        private void InitializeCamera()
        {
            StartProgressBar();
 
            TextBlockStatusText.Text = DyliAppResources.MainPageStatusInitializingCameraText;
 
            _photoCamera = new PhotoCamera();
            _photoCamera.Initialized += OnPhotoCameraInitialized;
            _previewVideo.SetSource(_photoCamera);
 
            // Set up auto-focus
            CameraButtons.ShutterKeyHalfPressed += CameraButtons_ShutterKeyHalfPressed;
        }

		private void StartProgressBar(){
			if(!_progressBarActive){
				GlobalLoading.Instance.IsLoading = true;
				_progressBarActive = true;
			}
		}
 
        void CameraButtons_ShutterKeyHalfPressed(object sender, EventArgs e)
        {
            _photoCamera.Focus();
        }
 
        //Takes care of disabling the timer and event handlers on navigating away from page
        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            // The handler replaces this status text once the camera is ready, so if it still
            // shows, initialization has not completed and the indicator may still be on.
            if(TextBlockStatusText.Text == DyliAppResources.MainPageStatusInitializingCameraText)
            {
                StopProgressBar();
            }
            ReleaseResources();
        }

        /// <summary>
        /// After this, a tick or decode that touches the disposed camera raises
        /// ObjectDisposedException, which ScanPreviewBuffer catches. Removing handlers that are
        /// already removed has no effect.
        /// </summary>
        private void ReleaseResources()
        {
            CameraButtons.ShutterKeyHalfPressed -= CameraButtons_ShutterKeyHalfPressed;
            _photoCamera.Initialized -= OnPhotoCameraInitialized;
            _photoCamera.Dispose();
            _timer.Stop();
        }
        
		private void StopProgressBar(){
			if (_progressBarActive) {
				GlobalLoading.Instance.IsLoading = false;
				_progressBarActive = false;
			}
        }

        /// <summary>
        /// The camera may raise this event off the UI thread, so every UI change goes through
        /// UIThread.Invoke, while the reader fields are set directly.
        /// </summary>
        private void OnPhotoCameraInitialized(object sender, CameraOperationCompletedEventArgs e)
        {
            UIThread.Invoke(StopProgressBar);
 
            if (e.Succeeded)
            {
                try
                {
                    // PreviewResolution is a double-valued size; for 640 by 480 the luminance
                    // buffer gets 307200 bytes, one per pixel.
                    var w = Convert.ToInt32(_photoCamera.PreviewResolution.Width);
                    var h = Convert.ToInt32(_photoCamera.PreviewResolution.Height);
 
                    // Create the luminance source and configure the reader
                    _luminance = new PhotoCameraLuminanceSource(w, h);                    
                    _reader = new QRCodeReader();
 
                    UIThread.Invoke(() =>
                                        {
                                            _previewTransform.Rotation = _photoCamera.Orientation; // Fixes rotation
                                            _timer.Start(); // Start scanning
                                            TextBlockStatusText.Text = DyliAppResources.MainPageStatusPointToQrPrompt;
                                        });
                }
                catch(ObjectDisposedException)
                {} // Which it should never be really...
            }
            else
            {
                UIThread.Invoke(() => TextBlockStatusText.Text = DyliAppResources.MainPageStatusFailedToInitializeCamera);
            }
        }
 
        /// <summary>
        /// The decoder throws ReaderException when the frame holds no QR code; that is caught and
        /// the next tick simply tries again.
        /// </summary>
        private void ScanPreviewBuffer()
        {
            try
            {
                _photoCamera.GetPreviewBufferY(_luminance.PreviewBufferY); 
                var binarizer = new HybridBinarizer(_luminance);
                var binBitmap = new BinaryBitmap(binarizer);
                var result = _reader.decode(binBitmap);
 
                // We found something so stop the timer and display the result
                UIThread.Invoke(() =>
                                    {
                                        // Stopping first means no further tick decodes while the
                                        // message box is open or the poll is being fetched;
                                        // DisplayResult restarts the timer only for an invalid
                                        // code.
                                        _timer.Stop();
                                        DisplayResult(result.Text);
                                    });
            }
            catch (ReaderException)
            {} // If we didn't find anything, just move on
            catch (ObjectDisposedException)
            {} // We have stopped scanning
            catch (InvalidOperationException)
            {} // still not initialized... we'll try again in a sec...
        }
 
        private void DisplayResult(string text)
        {
            // Stays empty when the text lacks the prefix, and IsValidPollId rejects an empty id,
            // so such codes go to the error branch.
            var pollID = string.Empty;
            const string APIPATH = "http://api.polls.example:8080/api/";
            // Exact, case-sensitive prefix match; the prefix followed by 42 yields the id 42.
            if (text.StartsWith(APIPATH, StringComparison.Ordinal))
            {
                pollID = text.Substring(APIPATH.Length);                
            }
 
            if (IsValidPollId(pollID))
            {
                // The camera is released before the request; if the service raises
                // OperationFailed, dyli_OperationFailed builds a new camera and scanning starts
                // over.
                ReleaseResources();

                DyliPollService dyli = new DyliPollService();
                dyli.OperationFailed += dyli_OperationFailed;
                dyli.GetPoll(pollID);
            }
            else
            { 
                MessageBox.Show(DyliAppResources.MainPageNotValidDyliQrCodeError);
                _timer.Start();
            }
        }
 
        /// <summary>
        /// Counts leading decimal digits and returns true if there is at least one: 42 and 42x
        /// pass, x42 and the empty string fail. The trimmed copy is used only for this check.
        /// </summary>
        static bool IsValidPollId(string pollId)
        {
            int i;
            for (i = 0; i < pollId.Length; ++i)
            {
                if((pollId[i] < '0') || (pollId[i] > '9'))
                    break;
            }
            pollId = pollId.Substring(0, i);
 
            if (pollId.Length > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Restarts from scratch: new camera, loading indicator and the initializing status text.
        /// </summary>
        void dyli_OperationFailed(object sender, EventArgs e)
        {
            InitializeCamera();
        }
 
        #region Implementation of IDisposable
 
        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
 
        // The bulk of the clean-up code is implemented in Dispose(bool)
        private bool disposed;
        /// <summary>
        /// Only the Dispose path releases the camera and timer; the finalizer path passes false, so
        /// those objects are not touched during finalization.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {                    
                    ReleaseResources();
                }
            }
            disposed = true;
        }
 
        // This finalizer will run only if the Dispose method does not get called.
        ~MainPage()
        {
            Dispose(false);
        }
        #endregion
    }
}

namespace DidYouLikeIt
{
    /// <summary>
    /// Exposes the camera's Y plane to the QR decoder as a row-major luminance source of one byte
    /// per pixel, width times height bytes.
    /// </summary>
    public class PhotoCameraLuminanceSource : LuminanceSource {
 
        public byte[] PreviewBufferY { get; private set; }
 
        public PhotoCameraLuminanceSource(int width, int height) : base(width, height)
        {
            PreviewBufferY = new byte[width*height];
        }

        public override sbyte[] Matrix
        {
            // The cast reinterprets the byte array as sbyte without copying, so the decoder sees
            // the live buffer; values above 127 read as negative.
            get { return (sbyte[]) (Array)PreviewBufferY; }
        }

        /// <summary>
        /// Reuses the caller's array when it is long enough. With width 640, row 2 reads bytes 1280
        /// to 1919, and a byte of 200 becomes -56.
        /// </summary>
        public override sbyte[] getRow(int y, sbyte[] row)
        {
            if(row == null || row.Length < Width)
            {
                row = new sbyte[Width];
            }

            for (int x = 0; x < Width; x++)
            {
                row[x] = (sbyte)PreviewBufferY[y * Width + x];
            }
                
            return row;
        }
    }
}
