using System.Configuration;

namespace BankingBrowser.Properties {
    /// <summary>
    /// The program's build settings; AppInformationFactory reads them by name into AppInformation.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("BankingBrowser")]
        public string AppName {
            get { return (string)this["AppName"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("BankingBrowser")]
        public string CompanyName {
            get { return (string)this["CompanyName"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("BankingBrowser")]
        public string PromoTag {
            get { return (string)this["PromoTag"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("BankingBrowser")]
        public string Title {
            get { return (string)this["Title"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1.0")]
        public double Version {
            get { return (double)this["Version"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("2020")]
        public int Year {
            get { return (int)this["Year"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public string BuildNumber {
            get { return (string)this["BuildNumber"]; }
        }

        /// <summary>
        /// Whether this build is the chip banking edition; BrowserSubProcess gets it as ischip.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsChipVersion {
            get { return (bool)this["IsChipVersion"]; }
        }
    }
}
