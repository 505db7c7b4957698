/*
 * Builds a help-page URL for a dialog from three parts: the app's promo tag, the lower-cased
 * dialog name, and a payload describing the user, product, operating system and edition. The
 * payload is a SupportObject serialized to JSON, Base64-encoded and then URL-escaped, so it fits
 * in one path segment of BaseContactUrl.
 */
using AlbeLix.Models;
using System;
using System.Text.Json;

namespace AlbeLix.Helper
{
    public static class ApplicationContactHelper
    {
        /// <summary>
        /// The three placeholders are filled in order: lower-cased promo tag, lower-cased dialog
        /// name, encoded payload.
        /// </summary>
        private static string BaseContactUrl = @"https://go.vendor.example/needhelp/{0}/{1}/{2}";

        public enum Dialog
        {
            AboutUs,
            Registration,
            Settings,
            Support
        }

        public static string GetContactUrl(Dialog dialog, AppInformation appInfo, string userEmail)
        {
            // The enum name is lower-cased, so Dialog.AboutUs becomes "aboutus".
            string method = dialog.ToString().ToLower();
            string extraString = GetContactUrlParameters(appInfo, userEmail);
            // appInfo.PromoTag is dereferenced here, so a null promo tag throws.
            return string.Format(BaseContactUrl, appInfo.PromoTag.ToLower(),method, extraString);
        }
        private static string GetContactUrlParameters(AppInformation appInformation,string userEmail)
        {
           


            var supportObject = new SupportObject();
            supportObject.Email = userEmail;
            supportObject.Product = appInformation.AppId;
            // Win81 and Win8 both map to windows8, and any version not listed falls back to
            // windowsvista.
            switch (WindowsVersionHelper.Version)
            {
                case WindowsVersion.Win10:
                    supportObject.Os = OsEnum.windows10;
                    break;
                case WindowsVersion.Win81:
                    supportObject.Os = OsEnum.windows8;
                    break;
                case WindowsVersion.Win8:
                    supportObject.Os = OsEnum.windows8;
                    break;
                case WindowsVersion.Win7:
                    supportObject.Os = OsEnum.windows7;
                    break;
                default:
                    supportObject.Os = OsEnum.windowsvista;
                    break;
            }

            // Website builds report the free version when TipScreen is on and the test version
            // otherwise. A Purpose that matches none of these branches leaves Version at its
            // default.
            if (appInformation.Purpose == Purpose.Website)
            {
                if (appInformation.Features.TipScreen) supportObject.Version = VersionEnum.freeversion;
                else supportObject.Version = VersionEnum.testversion;
            }
            else if (appInformation.Purpose == Purpose.Free)
            {
                supportObject.Version = VersionEnum.freeversion;
            }
            else if (appInformation.Purpose == Purpose.Promotion)
            {
                supportObject.Version = VersionEnum.promoversion;
            }
            else if (appInformation.Purpose == Purpose.Shop)
            {
                supportObject.Version = VersionEnum.fullversion;
            }

            supportObject.Extras.Add("AppName",appInformation.AppName);
            supportObject.Extras.Add("PromoTag", appInformation.PromoTag);
            supportObject.Extras.Add("WindowsVersion", WindowsVersionHelper.VersionString);
            supportObject.Extras.Add("is64bit",WindowsVersionHelper.Is64bit().ToString());

            var jsonString = JsonSerializer.Serialize(supportObject);

            var base64Encoded = StringHelper.Base64Encode(jsonString);

            // Base64 output can contain '/', '+' and '=', which would split or alter the URL path,
            // so it is percent-escaped.
            return Uri.EscapeDataString(base64Encoded);

        }
    }
}
