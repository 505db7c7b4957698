using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using AlbeLix.Helper;

namespace LanleTor
{
    public class GeneralHelper
    {
        public enum sitetype
        {
            safe,
            normal,
            verydangerous
        }

        /// <summary>
        /// The lower-case host without a leading "www.", or null where the input has no host.
        /// Input without a scheme, such as "google.com", is read as an http address.
        /// </summary>
        public static string GetDomain(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return null;
            url = url.Trim();
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.IsFile)
            {
                if (url.Contains(" ") || !url.Contains(".") || !Uri.TryCreate("http://" + url, UriKind.Absolute, out uri)) return null;
            }
            string host = uri.Host.ToLower();
            if (host.Length == 0) return null;
            return host.StartsWith("www.") ? host.Substring(4) : host;
        }

        /// <summary>
        /// Rates a URL from what the program holds: a whitelisted domain is safe; one that mixes
        /// scripts or lies within one edit in six characters of a whitelisted domain is a look-alike and very
        /// dangerous; any other is normal.
        /// </summary>
        public static sitetype UrlIsSafe(string url)
        {
            string domain = GetDomain(url);
            if (domain == null) return sitetype.normal;
            var known = WhitelistGlobal.currentWhiteList.Concat(WhitelistGlobal.urlWhiteListDefault)
                .Where(x => x?.domain != null).Select(x => x.domain.ToLower()).ToList();
            if (known.Contains(domain)) return sitetype.safe;
            if (StringHelper.DoesStringContainMixedChars(domain)) return sitetype.verydangerous;
            if (known.Any(x => StringHelper.ComputeLevenshteinDistance(x, domain) <= x.Length / 6)) return sitetype.verydangerous;
            return sitetype.normal;
        }

        /// <summary>
        /// The text of the page's title element, or null when the page can't be read.
        /// </summary>
        public static string GetWebsiteTitle(string url)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var match = Regex.Match(client.DownloadString(url), @"<title[^>]*>\s*(.*?)\s*</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool SiteIsAvailable(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    return (int)response.StatusCode < 400;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The bytes at the address, or null when it can't be read.
        /// </summary>
        public static byte[] DownloadFileAsByte(string url)
        {
            try
            {
                using (var client = new WebClient())
                {
                    return client.DownloadData(url);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The site's /favicon.ico, or null.
        /// </summary>
        public static byte[] getFavIcon(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return null;
            return DownloadFileAsByte(uri.GetLeftPart(UriPartial.Authority) + "/favicon.ico");
        }

        /// <summary>
        /// Bytes and their text form, which Base64 and the encryption pass on unchanged.
        /// </summary>
        public static string GetBytesToString(byte[] bytes)
        {
            return bytes == null ? null : Convert.ToBase64String(bytes);
        }

        public static byte[] GetStringToBytes(string value)
        {
            return value == null ? null : Convert.FromBase64String(value);
        }

        public static void OpenOnScreenKeyboard()
        {
            try
            {
                Process.Start("osk.exe");
            }
            catch (Exception)
            {
                // no on-screen keyboard on this system
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        public static Rectangle GetWindoLocationAndSize(IntPtr handle)
        {
            GetWindowRect(handle, out RECT r);
            return new Rectangle(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
        }
    }
}
