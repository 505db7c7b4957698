/*
 * Identifies the running Windows release once, in the static constructor, from WMI
 * Win32_OperatingSystem data, and exposes it through shared static properties.
 * ReadManagementObject collects the raw fields. GetWindowsVersion classifies OSType together with
 * the major.minor.build string, and GetUpdateVersion names the build for Windows 10 and 11. The
 * constructor joins these into a readable VersionString. GetClientOsInfo later copies the
 * properties into a ClientOS, adds framework, language and bitness data, and queries WMI a second
 * time for edition, build and service pack.
 */
using AlbeLix.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Text;

namespace AlbeLix.Helper
{
	public static class WindowsVersionHelper
	{
		#region Public Properties

		/// <summary>
		/// Set once by the static constructor; the public setters let any caller overwrite these
		/// shared values afterwards.
		/// </summary>
		public static WindowsVersion Version { get; set; }
		public static string VersionString { get; set; } = "";
		public static string UpdateVersion { get; set; }

		#endregion

		#region Constructors

		static WindowsVersionHelper()
		{
			// Any failure, such as a missing WMI property or an unexpected version string, goes to
			// the catch. There Version becomes UnknownVersion and UpdateVersion keeps its null
			// default.
			try
			{
				var osDetails = ReadManagementObject();

				Version = GetWindowsVersion(osDetails.Type, osDetails.PlatformVersion);

				// The caption is the base text. Architecture, revision, service pack, version and
				// build are appended in that order when present, so "Windows 10 Pro", "64-bit",
				// 10.0.19045 and 19045 give "Windows 10 Pro, 64-bit, Version 10.0.19045, Build
				// 19045".
				VersionString = osDetails.VersionString;

				UpdateVersion = GetUpdateVersion(Version, osDetails.PlatformVersion);

				// some additional information to combine with
				if (!string.IsNullOrEmpty(osDetails.OsArchitecture))
					VersionString = VersionString + ", " + osDetails.OsArchitecture;

				if (!string.IsNullOrEmpty(osDetails.Revision))
					VersionString = VersionString + ", Revision " + osDetails.Revision;

				if (!string.IsNullOrEmpty(osDetails.ServicePack))
					VersionString = VersionString + ", " + osDetails.ServicePack;

				if (!string.IsNullOrEmpty(osDetails.PlatformVersion))
					VersionString = VersionString + ", Version " + osDetails.PlatformVersion;

				if (!string.IsNullOrEmpty(osDetails.BuildNumber))
					VersionString = VersionString + ", Build " + osDetails.BuildNumber;

				// VersionString is still empty here only when the caption and every appended part
				// were empty.
				if (VersionString == "") VersionString = "Unknown Windows-Version";
			}
			catch (Exception)
			{
				// Not nice, but should be handled by all apps using this library.
				Version = WindowsVersion.UnknownVersion;
				VersionString = "Unknown Windows-Version";
			}
		}

		#endregion

		#region Imports

		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		private static extern uint GetSystemWow64Directory(System.Text.StringBuilder lpBuffer, uint uSize);

		#endregion

		#region Public Methods

		/// <summary>
		/// GetSystemWow64Directory returns the copied path length on 64-bit Windows and 0 on 32-bit
		/// Windows. A non-zero result therefore means a 64-bit OS, whatever the process's own
		/// bitness.
		/// </summary>
		public static bool Is64bit()
		{
			var sb = new StringBuilder(260);

			var result = GetSystemWow64Directory(sb, 260);

			if (result != 0) return true;

			return false;
		}

		public static ClientOS GetClientOsInfo()
		{
			var clientOs = new ClientOS();
			clientOs.Family = "Windows";
			clientOs.Version = Version.ToString();
			clientOs.Update = UpdateVersion;
			clientOs.Language = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
			clientOs.Details = VersionString;
			// Architecture reflects the OS through Is64bit, not the process. Revision comes from
			// Environment.OSVersion rather than from WMI.
			clientOs.NetVersions = FrameworkHelper.GetInstalledNetVersions();
			clientOs.Architecture = Is64bit() ? 64 : 32;
			clientOs.Revision = Environment.OSVersion.Version.Revision;

			// Errors from this second WMI read are swallowed. Platform, Edition, BuildNumber and
			// ServicePack then keep their defaults, while the fields set above are still returned.
			try
			{
				var osDetails = ReadManagementObject();

				clientOs.Platform = osDetails.PlatformVersion;
				clientOs.Edition = osDetails.Edition; // this will return a String not Version
				int buildNumber;
				// A build number that does not parse leaves 0.
				int.TryParse(osDetails.BuildNumber, out buildNumber);
				clientOs.BuildNumber = buildNumber;
				int sp;
				// Only the last character is read, so "Service Pack 2" gives 2; a non-digit last
				// character leaves ServicePack unset.
				if (!string.IsNullOrEmpty(osDetails.ServicePack) &&
				    int.TryParse(osDetails.ServicePack.Substring(osDetails.ServicePack.Length - 1, 1), out sp))
					clientOs.ServicePack = sp;
			}
			catch (Exception)
			{

			}

			return clientOs;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs one WMI query. If several rows come back the last one wins. With none, the string
		/// fields stay null and edition stays 0, which GetEdition maps to "Unknown product".
		/// Optional properties become null, while a missing Version, OSType, Caption, BuildNumber
		/// or OSArchitecture throws from ToString.
		/// </summary>
		private static OperatingSystemDetails ReadManagementObject()
		{
			var result = new OperatingSystemDetails();
			uint edition = 0;

			//Query system for Operating System information
			using var searcher = new ManagementObjectSearcher(
				"SELECT OSArchitecture, Caption, BuildNumber, OperatingSystemSKU, CSDVersion, OSType, OtherTypeDescription, Version FROM Win32_OperatingSystem");

			using var results = searcher.Get();
			foreach (var queryObj in results.Cast<ManagementObject>())
			{
				result.Revision = queryObj["OtherTypeDescription"] != null ? queryObj["OtherTypeDescription"].ToString() : null;
				result.PlatformVersion = queryObj["Version"].ToString();

				result.ServicePack = queryObj["CSDVersion"] != null ? queryObj["CSDVersion"].ToString() : null;
				result.Type = ushort.Parse(queryObj["OSType"].ToString());
				result.VersionString = queryObj["Caption"].ToString();
				result.BuildNumber = queryObj["BuildNumber"].ToString();
				edition = (uint)queryObj["OperatingSystemSKU"];
				result.OsArchitecture = queryObj["OSArchitecture"].ToString();
				queryObj.Dispose();
			}

			result.Edition = GetEdition(edition);

			return result;
		}

		/// <summary>
		/// Expects platformVersion as major.minor.build with at least three parts; anything shorter
		/// throws. Type 17 is decided by the minor number only, type 18 by the major and then the
		/// minor, and any other type gives UnknownVersion.
		/// </summary>
		private static WindowsVersion GetWindowsVersion(ushort type, string platformVersion)
		{
			var versionInfoStrings = platformVersion.Split('.');
			var versionInfoInt16 = new int[] { Int32.Parse(versionInfoStrings[0]), Int32.Parse(versionInfoStrings[1]) };
			var build = versionInfoStrings[2];

			WindowsVersion version = WindowsVersion.UnknownVersion;
			switch (type)
			{
				case 17:

					// Minor 10 gives Win98 and minor 90 gives WinME; any other minor stays
					// UnknownVersion.
					switch (versionInfoInt16[1])
					{
						case 10:
							version = WindowsVersion.Win98;
							break;
						case 90:
							version = WindowsVersion.WinME;
							break;
					}

					break;

				case 18:

					switch (versionInfoInt16[0])
					{
						case 4:
							version = WindowsVersion.WinNT;
							break;
						case 5:

							#region Operating system version 5 switch

							switch (versionInfoInt16[1])
							{
								case 0:
									version = WindowsVersion.Win2000;
									break;
								case 1:
									version = WindowsVersion.WinXP;
									break;
								case 2:
									version = WindowsVersion.WinServer2003;
									break;
							}

							#endregion

							break;
						case 6:

							#region Operating system version 6 switch

							// Under major 6, minors 0 to 3 map to Vista, 7, 8 and 8.1; a higher
							// minor stays UnknownVersion.
							switch (versionInfoInt16[1])
							{
								case 0:
									version = WindowsVersion.WinVista;
									break;
								case 1:
									version = WindowsVersion.Win7;
									break;
								case 2:
									version = WindowsVersion.Win8;
									break;
								case 3:
									version = WindowsVersion.Win81;
									break;
							}

							#endregion

							break;

						// For 10.0.x, x is checked first against Windows10Version, then against
						// Windows11Version, then against three fixed server builds. A build above
						// the largest Windows11Version value counts as Win11, and anything else
						// stays UnknownVersion. A build defined in both enums counts as Win10,
						// because that check runs first. Minors other than 0 stay UnknownVersion.
						case 10:
							// with Windows 10, Microsoft broke the API and only returns 6 :-(
							// Windows 11 is officially 10.0.22000 - see https://learn.microsoft.com/de-de/windows/release-health/windows11-release-information
							// but some devices have 10.0.2xxxx - see https://en.wikipedia.org/wiki/List_of_Microsoft_Windows_versions#Windows_11_version_history
							var buildNumber = int.Parse(build);

							switch (versionInfoInt16[1])
							{
								case 0:
									// Operating system version 10 and 11 - needs to be determined by the buildNumber
									if (Enum.IsDefined(typeof(Windows10Version), int.Parse(build)))
									{
										version = WindowsVersion.Win10;
									}
									else if (Enum.IsDefined(typeof(Windows11Version), buildNumber))
									{
										version = WindowsVersion.Win11;
									}
									else if (buildNumber == 14393)
										version = WindowsVersion.WinServer2016;
									else if (buildNumber == 17763)
										version = WindowsVersion.WinServer2019;
									else if (buildNumber == 20348)
										version = WindowsVersion.WinServer2022;
									else
									{
										// see https://en.wikipedia.org/wiki/OS_version#Windows
										var maxValue = Enum.GetValues(typeof(Windows11Version)).Cast<int>().Max();
										if (buildNumber > maxValue)
										{
											// we assume that it is win11 with the new build number schema
											version = WindowsVersion.Win11;
										}
									}

									break;
							}

							break;
					}

					break;

				default:
					version = WindowsVersion.UnknownVersion;
					break;
			}

			return version;
		}

		/// <summary>
		/// Returns the Windows10Version or Windows11Version member name that matches the build
		/// number. It returns an empty string for other versions, for undefined builds or for a
		/// build that does not parse.
		/// </summary>
		private static string GetUpdateVersion(WindowsVersion version, string platformVersion)
		{
			var versionInfoStrings = platformVersion.Split('.');
			// The split and indexing lie outside the try, so a version string with fewer than
			// three parts throws to the static constructor's catch.
			var build = versionInfoStrings[2];

			try
			{
				switch (version)
				{
					case WindowsVersion.Win10:
						return Enum.GetName(typeof(Windows10Version), int.Parse(build)) ?? "";
					case WindowsVersion.Win11:
						return Enum.GetName(typeof(Windows11Version), int.Parse(build)) ?? "";
				}
			}
			catch
			{
				return "";
			}

			return "";
		}

		/// <summary>
		/// Maps the OperatingSystemSKU value to a display label. Values without a case, including 0
		/// when WMI returned no row, give "Unknown product".
		/// </summary>
		private static string GetEdition(uint productId)
		{
			switch (productId)
			{
				case 1:
					return "Ultimate";
				case 2:
					return "Home Basic";
				case 3:
					return "Home Premium";
				case 4:
					return "Enterprise";
				case 5:
					return "Home Basic N";
				case 6:
					return "Business";
				case 7:
					return "Server Standard";
				case 8:
					return "Server Datacenter (full installation)";
				case 9:
					return "Windows Small Business Server";
				case 10:
					return "Server Enterprise (full installation)";
				case 11:
					return "Starter";
				case 12:
					return "Server Datacenter (core installation)";
				case 13:
					return "Server Standard (core installation)";
				case 14:
					return "Server Enterprise (core installation)";
				case 15:
					return "Server Enterprise for Itanium - based Systems";
				case 16:
					return "Business N";
				case 17:
					return "Web Server (full installation)";
				case 18:
					return "HPC Edition";
				case 19:
					return "Windows Storage Server 2008 R2 Essentials";
				case 20:
					return "Storage Server Express";
				case 21:
					return "Storage Server Standard";
				case 22:
					return "Storage Server Workgroup";
				case 23:
					return "Storage Server Enterprise";
				case 24:
					return "Windows Server 2008 for Windows Essential Server Solutions";
				case 25:
					return "Small Business Server Premium";
				case 26:
					return "Home Premium N";
				case 27:
					return "Enterprise N";
				case 28:
					return "Ultimate N";
				case 29:
					return "Web Server (core installation)";
				case 30:
					return "Windows Essential Business Server Management Server";
				case 31:
					return "Windows Essential Business Server Security Server";
				case 32:
					return "Windows Essential Business Server Messaging Server";
				case 33:
					return "Server Foundation";
				case 34:
					return "Windows Home Server 2011";
				case 35:
					return "Windows Server 2008 without Hyper - V for Windows Essential Server Solutions";
				case 36:
					return "Server Standard without Hyper - V";
				case 37:
					return "Server Datacenter without Hyper - V (full installation)";
				case 38:
					return "Server Enterprise without Hyper - V (full installation)";
				case 39:
					return "Server Datacenter without Hyper - V (core installation)";
				case 40:
					return "Server Standard without Hyper - V (core installation)";
				case 41:
					return "Server Enterprise without Hyper - V (core installation)";
				case 42:
					return "Microsoft Hyper - V Server";
				case 43:
					return "Storage Server Express (core installation)";
				case 44:
					return "Storage Server Standard (core installation)";
				case 45:
					return "Storage Server Workgroup (core installation)";
				case 46:
					return "Storage Server Enterprise (core installation)";
				case 47:
					return "Starter N";
				case 48:
					return "Professional";
				case 49:
					return "Professional N";
				case 50:
					return "Windows Small Business Server 2011 Essentials";
				case 51:
					return "Server For SB Solutions";
				case 52:
					return "Server Solutions Premium";
				case 53:
					return "Server Solutions Premium (core installation)";
				case 54:
					return "Server For SB Solutions EM";
				case 55:
					return "Server For SB Solutions EM";
				case 56:
					return "Windows MultiPoint Server";
				case 59:
					return "Windows Essential Server Solution Management";
				case 60:
					return "Windows Essential Server Solution Additional";
				case 61:
					return "Windows Essential Server Solution Management SVC";
				case 62:
					return "Windows Essential Server Solution Additional SVC";
				case 63:
					return "Small Business Server Premium (core installation)";
				case 64:
					return "Server Hyper Core V";
				case 66:
					return "Starter E";
				case 67:
					return "Home Basic E";
				case 68:
					return "Home Premium E";
				case 69:
					return "Professional E";
				case 70:
					return "Enterprise E";
				case 71:
					return "Ultimate E";
				case 72:
					return "Server Enterprise (evaluation installation)";
				case 76:
					return "Windows MultiPoint Server Standard (full installation)";
				case 77:
					return "Windows MultiPoint Server Premium (full installation)";
				case 79:
					return "Server Standard (evaluation installation)";
				case 80:
					return "Server Datacenter (evaluation installation)";
				case 84:
					return "Enterprise N (evaluation installation)";
				case 95:
					return "Storage Server Workgroup (evaluation installation)";
				case 96:
					return "Storage Server Standard (evaluation installation)";
				case 98:
					return "Windows 8 N";
				case 99:
					return "Windows 8 China";
				case 100:
					return "Windows 8 Single Language";
				case 101:
					return "Windows 8";
				case 103:
					return "Professional with Media Center";
				default:
					return "Unknown product";
			}
		}

		#endregion

		#region Nested Classes

		/// <summary>
		/// Raw WMI values gathered by ReadManagementObject. Revision holds OtherTypeDescription,
		/// Type holds OSType and VersionString holds Caption, while Edition has already been
		/// translated by GetEdition.
		/// </summary>
		private struct OperatingSystemDetails
		{
			public string Revision;
			public string PlatformVersion;
			public string ServicePack;
			public ushort Type;
			public string VersionString;
			public string BuildNumber;
			public string Edition;
			public string OsArchitecture;
		}

		#endregion
	}
}
