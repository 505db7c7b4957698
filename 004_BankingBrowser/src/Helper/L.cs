using System;
using AbDefault;

namespace BankingBrowser.Helper {
    /// <summary>
    /// Looks up the program's texts in the [BankingBrowser] section of the current language file.
    /// </summary>
    public class L {
        public static string G(string key) {
            return AbstractApplication.Language == null ? key : AbstractApplication.Language.GetTranslation("BankingBrowser", key);
        }

        [Obsolete("Use G(key).")]
        public static string G(string key, bool flag) {
            return G(key);
        }
    }
}
