/*
 * Resolves two user names: the one signed in to the machine, read from the WMI
 * Win32_ComputerSystem class, and the identity of the running process. UpdatePathWithLoggedInUser
 * replaces the second with the first inside a path string.
 */
using CytaLin.Commons.Interfaces;
using System;
using System.Management;
using System.Security.Principal;

namespace AlbeLix.Helper
{
	public static class UserHelper
	{
		#region Public methods

		public static string GetLoggedInUserName(bool withoutDomain = false)
		{
			string username = null;

			using var query = new ManagementClass("Win32_ComputerSystem");
			using var instances = query.GetInstances();
			using var enumerator = instances.GetEnumerator();
			enumerator.MoveNext();

			using var managementBaseObject = enumerator.Current;
			var user = (string)managementBaseObject["UserName"];
			if (withoutDomain)
			{
				var tmp = user.Split('\\');
				username = tmp[tmp.Length - 1];
			}
			else
			{
				username = user;
			}

			return username;
		}

		public static string GetUserName(bool withoutDomain = false)
		{
			var user = WindowsIdentity.GetCurrent();
			var name = !string.IsNullOrEmpty(user.Name) ? user.Name : Environment.UserName;

			if (withoutDomain)
			{
				var tmp = name.Split('\\');
				return tmp[tmp.Length - 1];
			}

			return name;
		}

		/// <summary>Tries to update the given path with the user name from the logged-in user</summary>
		/// <param name="log">ICytaLin</param>
		/// <param name="path">path</param>
		/// <returns>Returns true if successfull</returns>
		public static bool UpdatePathWithLoggedInUser(ICytaLin log, ref string path)
		{
			try
			{
				var loggedInUser = GetLoggedInUserName(true);
				var environmentUser = GetUserName(true);
				if (loggedInUser != null && environmentUser != null)
				{
					// Replaces every case-sensitive occurrence. Returns true even when nothing
					// matched; on an exception the path stays unchanged and false is returned.
					path = path.Replace(environmentUser, loggedInUser);
				}

				return true;
			}
			catch (Exception ex)
			{
				log?.Error("Error while replacing username in path", ex);
				return false;
			}
		}

		#endregion
	}
}
