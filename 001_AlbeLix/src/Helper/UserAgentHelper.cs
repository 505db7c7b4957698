/*
 * Builds the value for the custom user-agent header as name/version/promo tag, for example
 * "App/1.2/abc". Null parts become empty strings through concatenation.
 */
using AlbeLix.Models;

namespace AlbeLix.Helper
{
    public class UserAgentHelper
    {
        public const string XUserAgentHeader = "x-abs-useragent";

        public static string CreateUserAgentHeaderValue(AppInformation appInformation)
        {
            return CreateUserAgentHeaderValue(
                appInformation.AppName,
                appInformation.VersionString,
                appInformation.PromoTag);
        }

        public static string CreateUserAgentHeaderValue(string appName, string version, string promoTag)
        {
            return appName + "/" + version + "/" + promoTag;
        }
    }
}
