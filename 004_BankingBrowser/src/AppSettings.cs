using System.Collections.Generic;
using System.IO;
using AlbeLix.Models;
using BankingBrowser.Model.ProxyApi;
using BankingBrowser.View.Controls;
using LanleTor.Downloads;
using LanleTor.Favorites;
using Newtonsoft.Json;

namespace BankingBrowser {
    /// <summary>
    /// The user's profile and browser settings. Saved with Newtonsoft, because the base class's
    /// serializer drops public fields such as whiteList; a whitelist entry is a control, so Load
    /// runs on the UI thread.
    /// </summary>
    public class AppSettings : BaseSettings {
        public bool blockPopUps { get; set; }
        public bool useConnectionTimeout { get; set; }
        public Proxy currentusedProxy;
        public bool saveLastProxy { get; set; }

        public bool alwaysAskForDownloadLocation { get; set; } = true;
        public bool popupDownloadWindowOnNewDownload { get; set; } = true;
        public bool enableFlash { get; set; }

        private bool _useCustomizedDownloadLocation = false;
        /// <summary>
        /// Setting this to false resets defaultDownloadLocation to the profile's Downloads folder.
        /// </summary>
        public bool useCustomizedDownloadLocation {
            get { return _useCustomizedDownloadLocation; }
            set {
                _useCustomizedDownloadLocation = value;
                if(!_useCustomizedDownloadLocation) {
                    defaultDownloadLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + @"\Downloads";
                }
            }
        }
        public string defaultDownloadLocation { get; set; } = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + @"\Downloads";

        public bool allowUnsecureCertificate { get; set; }
        public bool randomizeUserAgent { get; set; }

        public List<Favorite> favorites = new List<Favorite>();
        public Dictionary<string, SecureDownload> downloads = new Dictionary<string, SecureDownload>();
        public List<WhiteListEntry> whiteList = new List<WhiteListEntry>();

        public bool firstStart = true;
        public string masterPassword = "";
        public string username;

        public string defaultURL { get; set; } = "https://www.google.de";
        public string startupPageUrl { get; set; }
        public string defaultSearchEngineUrl { get; set; } = "https://www.google.de/search?site=&source=hp&q=###&oq=###";

        public bool createNewTabOnLinkOpen = true;
        public bool createTabInsteadOfPopups { get; set; } = true;
        public bool createNewTabOnFavoriteClick { get; set; } = true;
        public bool sortFavoritesByName { get; set; }
        public bool useSearchEngineOn404 { get; set; } = true;

        public AppSettings() { }

        public AppSettings(string path) : base(path) { }

        public override void Save() {
            lock(Lock) {
                File.WriteAllText(SettingsPath, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }

        public static new AppSettings Load(string path) {
            lock(Lock) {
                var settings = JsonConvert.DeserializeObject<AppSettings>(File.ReadAllText(path));
                if(settings != null) {
                    settings.SettingsPath = path;
                }
                return settings;
            }
        }
    }
}
