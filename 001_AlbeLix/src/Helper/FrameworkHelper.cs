/*
 * Lists installed .NET Framework versions by reading the NDP setup key under HKEY_LOCAL_MACHINE.
 * Each subkey whose name starts with "v" is reduced to a major.minor number, and from 4 upward its
 * profile subkeys are also read for their version values. Every step sits in its own try block, so
 * an unreadable key or a name that cannot be parsed is skipped. A failure to read the root key
 * just yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;

namespace AlbeLix.Helper
{
    /// <summary>
    /// Provides helper methods handling .NET framework.
    /// </summary>
    public static class FrameworkHelper
    {
        /// <summary>
        /// Get all installed .net framework version.
        /// </summary>
        /// <returns>List of strings with installed .net framework versions.</returns>
        public static List<string> GetInstalledNetVersions()
        {
            List<string> installedVersions = new List<string>();

            try
            {
                using RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
                string[] subKeyNames = registryKey.GetSubKeyNames();
                foreach (string item in subKeyNames)
                {
                    try
                    {
                        string versionTmp = item;

                        // Subkeys without the "v" prefix are not versions and are skipped.
                        if (!item.StartsWith("v"))
                        {
                            continue;
                        }

                        if (item.StartsWith("v")) versionTmp = item.Remove(0, 1);

                        // With more than one dot, the text after the last dot is cut. For example,
                        // "v2.0.50727" becomes "2.0" and then 2, while "v3.5" stays 3.5.
                        if (!(versionTmp.IndexOf('.') == versionTmp.LastIndexOf('.')))
                        {
                            // Remove major release part that is dot here
                            versionTmp = versionTmp.Remove(versionTmp.LastIndexOf('.'));
                        }

                        double installedVersion = Convert.ToDouble(versionTmp, CultureInfo.InvariantCulture);

                        // Check if version is higher or equal 4
                        if (installedVersion >= 4)
                        {
                            using RegistryKey registryKey2 = registryKey.OpenSubKey(item);
                            string[] subKeyNames2 = registryKey2.GetSubKeyNames();

                            foreach (string keyName in subKeyNames2)
                            {
                                try
                                {
                                    using RegistryKey keySub = registryKey2.OpenSubKey(keyName);
                                    // The first three characters of the version value become the
                                    // entry, e.g. "4.8.04084" gives "4.8", and the Client profile
                                    // gets a "C" suffix, as in "4.0C". A missing value makes the
                                    // string cast throw, so that subkey is skipped.
                                    string subVersion = (string)keySub.GetValue("version", 0);
                                    string release = subVersion.Remove(3);

                                    if (!string.IsNullOrWhiteSpace(release) && keyName == "Client")
                                        release += "C";

                                    // Duplicates are dropped, so two profiles reporting the same
                                    // release add it only once.
                                    if (!string.IsNullOrWhiteSpace(release) && !installedVersions.Contains(release))
                                    {
                                        installedVersions.Add(release);
                                    }
                                }
                                catch (Exception)
                                {
                                    // Ignore
                                }
                            }
                        }

                        // The top-level number itself is added last, formatted with the invariant
                        // culture, unless an entry with the same text already exists. For example,
                        // "v4" adds "4" after any "4.8".
                        if (!installedVersions.Contains(installedVersion.ToString(CultureInfo.InvariantCulture)))
                            installedVersions.Add(installedVersion.ToString(CultureInfo.InvariantCulture));
                    }
                    catch (Exception)
                    {
                        // Ignore
                    }
                }
            }
            catch (Exception)
            {
                // Ignore
            }

            return installedVersions;
        }
    }
}
