using LanleTor;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace BrowserSubProcess
{
    /// <summary>
    /// Static helpers shared by the browser process: site-list matching, browser identity string,
    /// hashing and Base64 conversions.
    /// </summary>
    class Helper
    {
        private static string[] useragents = new string[]
        {
            "Mozilla/5.0 (#1 #2) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/74.0.3729.169 Safari/537.36 Chrome Generic Time:"
        };

        private static string[] systems = new string[]
        {
            "Windows NT 7", "Windows NT 8", "Windows NT 10"
        };

        private static string[] architecture = new string[]
        {
            "Win64;x64", "Win86;x86"
        };

        /// <summary>
        /// One shared generator for the whole process, so repeated calls do not get the same seed
        /// from the clock.
        /// </summary>
        private static Random rnd = new Random();


        /// <summary>
        /// Checks the address against the list that WhitelistGlobal currently holds.
        /// </summary>
        public static bool isWhitelisted(string url)
        {
            return isWhitelisted(url, WhitelistGlobal.currentWhiteList);
        }

        /// <summary>
        /// Only the domain part of the address is compared, so paths, queries and schemes do not
        /// affect the result. Both sides are lower-cased, so matching ignores case. A null domain,
        /// or an empty list, gives false.
        /// </summary>
        public static bool isWhitelisted(string url, HashSet<WhiteListEntry> whitelist)
        {
            // The address is lower-cased before GetDomain, so a null url throws here before the
            // null check below.
            url = GeneralHelper.GetDomain(url.ToLower());
            if (url != null)
            {
                foreach (var x in whitelist)
                {
                    if (x.domain.ToLower().Equals(url.ToLower()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fills #1 with a system name and #2 with an architecture name. The current tick count is
        /// appended after a dot, so two calls made at different times give different strings.
        /// </summary>
        public static string getRandomUserAgent()
        {
            int pos = rnd.Next(0, (Helper.useragents.Length - 1));

            return (Helper.useragents[pos] + "." + DateTime.Now.Ticks.ToString()).Replace("#1", Helper.systems[rnd.Next(0, Helper.systems.Length - 1)]).Replace("#2", Helper.architecture[rnd.Next(0, Helper.systems.Length - 1)]);
        }

        public static string Sha512(string text)
        {
            byte[] b;

            SHA512 shaM = new SHA512Managed();

            b = shaM.ComputeHash(Encoding.Default.GetBytes(text));
            return Encoding.Default.GetString(b);
        }

        /// <summary>
        /// Encodes with the machine's ANSI code page, while GetStringFromBase64 decodes as UTF-8.
        /// Only ASCII text is sure to survive a round trip through both.
        /// </summary>
        public static String GetBase64(String value)
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(value));
        }

        /// <summary>
        /// Encodes the bytes exactly as given, with no text encoding step.
        /// </summary>
        public static String GetBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        public static String GetStringFromBase64(String value)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }
    }
}
