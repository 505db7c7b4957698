/*
 * Holds a user's browser preferences, the proxy last in use, download records and whitelist, with
 * defaults from initializers. Its download-path logic matches NewUser's. The constructor and the
 * useCustomizedDownloadLocation setter both put the profile's Downloads folder into
 * defaultDownloadLocation, so turning the flag off discards any stored custom path.
 */
using BankingBrowser.Model.ProxyApi;
using BankingBrowser.View.Controls;
using LanleTor.Downloads;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace BankingBrowser.Model {
    public class User {
        public bool blockPopUps { get; set; }
        public bool useConnectionTimeout { get; set; }
        /// <summary>
        /// This type resolves to the ProxyApi model through the using above, not to the Proxy
        /// control in Resources.GraphicElements.
        /// </summary>
        public Proxy currentusedProxy;
        public bool saveLastProxy { get; set; }

        public bool alwaysAskForDownloadLocation { get; set; } = true;
        public bool popupDownloadWindowOnNewDownload { get; set; } = true;

        private bool _enableFlash;
        private bool _useCustomizedDownloadLocation = false;
        public bool enableFlash {
            get { return _enableFlash; }
            set {
                // The value is stored unconditionally here; the App.Settings check below assigns
                // the same value again, so it never changes the result.
                _enableFlash = value;

                if(App.Settings != null) {
                    _enableFlash = value;
                }
            }
        }

        public bool useCustomizedDownloadLocation {
            get { return _useCustomizedDownloadLocation; }
            set {
                _useCustomizedDownloadLocation = value;

                if(!_useCustomizedDownloadLocation) {
                    string defaultDocs = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                    defaultDownloadLocation = defaultDocs + @"\Downloads";
                }
            }
        }
        public string defaultDownloadLocation { get; set; }

        public bool allowUnsecureCertificate { get; set; }
        public bool randomizeUserAgent { get; set; }

        public bool offscreenAndWpfPerformance { get; set; }
        public bool disableGpuVSync { get; set; }
        public bool disableDirectWrite { get; set; }

        public Dictionary<string, SecureDownload> downloads = new Dictionary<string, SecureDownload>();

        public List<WhiteListEntry> whiteList = new List<WhiteListEntry>();

        public bool firstStart = true;
        public string masterPassword = "";
        public string guid = "";
        public string username;

        public string defaultURL { get; set; } = "https://www.google.de";
        public string defaultSearchEngineUrl { get; set; } = "https://www.google.de/search?site=&source=hp&q=###&oq=###";
        public string defaultSearchEngineReplacer = "###";

        public bool createNewTabOnLinkOpen = true;
        public bool createNewTabOnFavoriteClick { get; set; } = true;
        public bool useSearchEngineOn404 { get; set; } = true;

        public User() {
            // Initializers have already run, but this property has none, so it is null here and
            // the profile Downloads default is applied on every construction.
            if(string.IsNullOrWhiteSpace(defaultDownloadLocation)) {
                string defaultDocs = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                defaultDownloadLocation = defaultDocs + @"\Downloads";
            }
        }
    }
}
