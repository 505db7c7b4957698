/*
 * Resolves the folders and executables the application uses: its own directory, per-user
 * LocalAppData folders for company and app, the settings file, the language folder, and the
 * install folder recorded under the machine's Uninstall registry key. The LocalAppData getters
 * create any missing folders as a side effect, so calling them also makes sure those folders
 * exist. The install lookup tries the 32-bit registry view first and then, on 64-bit systems, the
 * 64-bit view. It returns null when nothing usable is found.
 */
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;

namespace AlbeLix.Helper
{
    public static class ApplicationPathHelper
    {
        private const string _registryEntryUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        /// <summary>
        /// Uses the entry assembly's directory, and falls back to the app domain's base directory
        /// when there is no entry assembly.
        /// </summary>
        public static string GetApplicationPath()
        {
            var assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
            return Path.GetDirectoryName(assembly.Location);

        }
       
        /// <summary>
        /// The result is LocalAppData\&lt;company&gt;\&lt;app&gt;\Settings.json. The folders are
        /// created along the way, but the file is not.
        /// </summary>
        public static string GetApplicationJsonSettingsPath(string companyName, string appName)
        {
           return Path.Combine(GetApplicationLocalAppDataPath(companyName,appName), "Settings.json");
        }

        public static string GetApplicationJsonSettingsPath(AppInformation appInformation)
        {
           // A null appInformation passes two nulls, which the string overload rejects with an
           // exception.
           return GetApplicationJsonSettingsPath(appInformation?.CompanyName,appInformation?.AppName);
        }





        /// <summary>
        /// Checks the inputs before touching the disk, then creates the company folder and the app
        /// folder inside it if either is missing.
        /// </summary>
        public static string GetApplicationLocalAppDataPath(AppInformation appInformation)
        {
            if (appInformation == null) {
                 throw new ArgumentNullException(nameof(appInformation));
            }
            if (string.IsNullOrWhiteSpace(appInformation.CompanyName))
            {
                throw new NullReferenceException("CompanyName not set in Appinformation");
            }
            if (string.IsNullOrWhiteSpace(appInformation.AppName))
            {
                throw new NullReferenceException("AppName not set in AppInformation");
            }
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),appInformation.CompanyName);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            folder = Path.Combine(folder, appInformation.AppName);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }
        public static string GetCompanyLocalAppDataPath(string companyName)
        {
            if (string.IsNullOrWhiteSpace(companyName))
            {
                throw new NullReferenceException("companyName is null or whitespace");
            }
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }
        /// <summary>
        /// Builds on GetCompanyLocalAppDataPath, so the company folder exists before the app folder
        /// is created inside it.
        /// </summary>
        public static string GetApplicationLocalAppDataPath(string companyName, string appName)
        {
            if (string.IsNullOrWhiteSpace(companyName))
            {
                throw new NullReferenceException("companyName is null or whitespace");
            }
            if (string.IsNullOrWhiteSpace(appName))
            {
                throw new NullReferenceException("appName is null or whitespace");
            }
            var folder = Path.Combine(GetCompanyLocalAppDataPath(companyName), appName);
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }


        /// <summary>
        /// Returns &lt;application path&gt;\Assets\Languages without checking that it exists.
        /// </summary>
        public static string GetLanguageFolderPath()
        {
            var folder = Path.Combine(GetApplicationPath(), "Assets");
            if (!(string.IsNullOrEmpty(folder)))
            {
                folder = Path.Combine(folder, "Languages");
            }

            return folder;
        }

        public static string GetTranslatorPath()
        {
            return Path.Combine(GetApplicationPath(), "WellaNia.exe");
        }

        /// <summary>
        /// Returns null when no install folder is found. Otherwise it returns the folder itself or,
        /// by default, NordaZa.exe inside it.
        /// </summary>
        public static string GetNordaZaPath(AppInformation appInfo, bool includeFileName = true, ICytaLin log = null)
        {
            var installFolderPath = GetInstallFolderPath(appInfo, log);

            if (string.IsNullOrEmpty(installFolderPath))
                return null;

            if (includeFileName)
            {
                const string filename = "NordaZa.exe";
                return Path.Combine(installFolderPath, filename);
            }
            else
            {
                return installFolderPath;
            }
        }

        /// <summary>
        /// Throws for a null appInfo or for an unset or placeholder SetupAppId. For SetupAppId
        /// "Foo" it looks up the Uninstall subkeys "Foo_is1" and then "Foo", first in the 32-bit
        /// view and then, if Is64bit, in the 64-bit view.
        /// </summary>
        public static string GetInstallFolderPath(AppInformation appInfo, ICytaLin log = null)
        {
            if (appInfo == null)
            {
                throw new ArgumentNullException(nameof(appInfo));
            }

            if (string.IsNullOrEmpty(appInfo.SetupAppId) || appInfo.SetupAppId.Equals("SetupAppIdPlaceholder"))
            {
                throw new ArgumentException("SetupAppIdPlaceholder in AppInformation is not set");
            }

            var programkey32 = GetProgramKey(log, RegistryView.Registry32, appInfo.SetupAppId + "_is1", false)
                               ?? GetProgramKey(log, RegistryView.Registry32, appInfo.SetupAppId, false);

            if (programkey32 != null)
            {
                // A missing value gives null, and Directory.Exists(null) is false, so a key
                // without a valid InstallLocation falls through to the next lookup. The key is
                // disposed here because GetProgramKey hands ownership to the caller.
                var installLocation = programkey32.GetValue("InstallLocation", null)?.ToString();
                programkey32.Dispose();
                if (Directory.Exists(installLocation))
                {
                    return installLocation;
                }
            }

            if (WindowsVersionHelper.Is64bit())
            {
                var programkey64 = GetProgramKey(log, RegistryView.Registry64, appInfo.SetupAppId + "_is1", false)
                                   ?? GetProgramKey(log, RegistryView.Registry64, appInfo.SetupAppId, false);
                if (programkey64 != null)
                {
                    var installLocation = programkey64.GetValue("InstallLocation", null)?.ToString();
                    programkey64.Dispose();
                    if (Directory.Exists(installLocation))
                    {
                        return installLocation;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Opens HKLM in the given view and then Uninstall\&lt;id&gt;. The base and Uninstall keys
        /// are disposed on return, while the returned subkey stays open for the caller. A missing
        /// key gives null, and so does any exception, which is logged when a logger is given.
        /// </summary>
        private static RegistryKey GetProgramKey(ICytaLin log, RegistryView view, string id, bool write)
        {
            try
            {
                using var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
                using var keySw = key.OpenSubKey(_registryEntryUninstall, write);
                return keySw?.OpenSubKey(id, write);
            }
            catch (Exception e)
            {
                log?.Error("Error while getting registry key", e);
                return null;
            }
        }
    }
}
