namespace DidYouLikeIt {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class DyliAppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DyliAppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DidYouLikeIt.DyliAppResources", typeof(DyliAppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to about.
        /// </summary>
        public static string AppBarAboutMenuItemText {
            get {
                return ResourceManager.GetString("AppBarAboutMenuItemText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to services.
        /// </summary>
        public static string AppBarScanServicesButtonText {
            get {
                return ResourceManager.GetString("AppBarScanServicesButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not connect to the Did you like it? back end. Please check your network connectivity.
        /// </summary>
        public static string DyliBackEndConnectionError {
            get {
                return ResourceManager.GetString("DyliBackEndConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while getting response from the Did you like it? back end.
        /// </summary>
        public static string DyliBackEndResponseError {
            get {
                return ResourceManager.GetString("DyliBackEndResponseError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while trying to get data from the Did you like it? back end. The service may be temporarily unavailable.
        /// </summary>
        public static string GeneralWebRequestError {
            get {
                return ResourceManager.GetString("GeneralWebRequestError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to polls.
        /// </summary>
        public static string ListPollsPageTitle {
            get {
                return ResourceManager.GetString("ListPollsPageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location access disabled.
        /// </summary>
        public static string LocationAccessDisabledError {
            get {
                return ResourceManager.GetString("LocationAccessDisabledError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location access is not functioning properly.
        /// </summary>
        public static string LocationAccessNotFunctioningError {
            get {
                return ResourceManager.GetString("LocationAccessNotFunctioningError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location data is not available at the time.
        /// </summary>
        public static string LocationDataNotAvailable {
            get {
                return ResourceManager.GetString("LocationDataNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is not a valid Did you like it? QR code..
        /// </summary>
        public static string MainPageNotValidDyliQrCodeError {
            get {
                return ResourceManager.GetString("MainPageNotValidDyliQrCodeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while initializing the camera. Please try again.
        /// </summary>
        public static string MainPageStatusFailedToInitializeCamera {
            get {
                return ResourceManager.GetString("MainPageStatusFailedToInitializeCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initializing camera.
        /// </summary>
        public static string MainPageStatusInitializingCameraText {
            get {
                return ResourceManager.GetString("MainPageStatusInitializingCameraText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point camera to a Did you like it? QR code to cast your response to the poll.
        /// </summary>
        public static string MainPageStatusPointToQrPrompt {
            get {
                return ResourceManager.GetString("MainPageStatusPointToQrPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thanks for your vote!.
        /// </summary>
        public static string PollResponsePageThankForVoting {
            get {
                return ResourceManager.GetString("PollResponsePageThankForVoting", resourceCulture);
            }
        }
    }
}
