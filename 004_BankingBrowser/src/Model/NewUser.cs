/*
 * Holds one user's browser preferences, favorites, download records and whitelist, with defaults
 * set by initializers. Its only logic keeps defaultDownloadLocation filled: the constructor sets
 * it to the profile's Downloads folder, and turning useCustomizedDownloadLocation off overwrites
 * it the same way. Whoever fills an instance must therefore set the flag before the path, or the
 * path is lost.
 */
using BankingBrowser.View.Controls;
using LanleTor.Downloads;
using LanleTor.Favorites;
using System.Collections.Generic;

namespace BankingBrowser.Model {
    public class NewUser {
        public bool blockPopUps { get; set; }
        public bool useConnectionTimeout { get; set; }
        public bool saveLastProxy { get; set; }

        public bool alwaysAskForDownloadLocation { get; set; } = true;
        public bool popupDownloadWindowOnNewDownload { get; set; } = true;

        public bool enableFlash;
        private bool _useCustomizedDownloadLocation = false;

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

        public List<BankingSecureFavorite> favorites = new List<BankingSecureFavorite>();

        public Dictionary<string, SecureDownload> downloads = new Dictionary<string, SecureDownload>();

        public List<WhiteListEntry> whiteList = new List<WhiteListEntry>();

        public bool firstStart = true;
        public string masterPassword = "";
        public string guid = "";
        public string username;

        public string defaultURL { get; set; } = "https://www.google.de";
        /// <summary>
        /// The token ### appears twice, as q and oq, and equals defaultSearchEngineReplacer below.
        /// </summary>
        public string defaultSearchEngineUrl { get; set; } = "https://www.google.de/search?site=&source=hp&q=###&oq=###";
        public string defaultSearchEngineReplacer = "###";

        public bool createNewTabOnLinkOpen = true;
        public bool createNewTabOnFavoriteClick { get; set; } = true;
        public bool useSearchEngineOn404 { get; set; } = true;

        public NewUser() {
            // The auto-property has no initializer, so it is still null here and this branch runs
            // on every construction, before any caller can assign a path.
            if(string.IsNullOrWhiteSpace(defaultDownloadLocation)) {
                string defaultDocs = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                defaultDownloadLocation = defaultDocs + @"\Downloads";
            }
        }
    }
}
