using LanleTor.Downloads;

namespace BankingBrowser.Helper {
    /// <summary>
    /// State shared by the program's views.
    /// </summary>
    public class Global {
        public static bool bankingMode = false;
        public static SecureDownloads secureDownloads = new SecureDownloads();
    }
}
