using System;
using System.IO;

namespace AlbeLix.Helper
{
	public static class PathHelper
	{
		#region Public Methods

		/// <summary>
		/// Cuts at the last separator, so "C:\a\b" becomes "C:\a". A null, empty or separator-free
		/// string is returned unchanged.
		/// </summary>
		public static string NavigateFolderUp(string folder)
		{
			if (string.IsNullOrEmpty(folder)) return folder;
			var lastDivider = folder.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			return lastDivider < 0 ? folder : folder.Substring(0, lastDivider);
		}

		/// <summary>
		/// Each level drops one path segment. Path.GetDirectoryName returns null at a root, so a
		/// level count above the depth yields null.
		/// </summary>
		public static string NavigateFolderUpByLevel(string path, int level)
		{
			var resultPath = path;
			for (var i = 0; i < level; i++)
			{
				resultPath = System.IO.Path.GetDirectoryName(resultPath);
			}

			return resultPath;
		}

		/// <summary>
		/// Splits a command line at the first ".exe", e.g. "\"C:\x\app.exe\" -v" gives
		/// "C:\x\app.exe" and "-v". When nothing follows ".exe", or there is no ".exe", the whole
		/// trimmed string becomes the program path and arguments stay empty.
		/// </summary>
		public static void GetPathAndArguments(string path, out string programPath, out string arguments)
		{
			programPath = "";
			arguments = "";
			if (!string.IsNullOrEmpty(path))
			{
				var stringToWorkWith = path.Trim('"');
				stringToWorkWith = stringToWorkWith.Trim(' ');
				var exePosition = stringToWorkWith.IndexOf(".exe", StringComparison.InvariantCultureIgnoreCase);
				// found .exe!
				if (exePosition > -1 && exePosition + 4 != stringToWorkWith.Length)
				{
					programPath = stringToWorkWith.Substring(0, exePosition + 4);
					arguments = stringToWorkWith.Substring(exePosition + 4);
					arguments = arguments.Trim('"');
					arguments = arguments.Trim(' ');

					// special case for rundll32.exe. then we have to check for more
					if (programPath.EndsWith("rundll32.exe", StringComparison.InvariantCultureIgnoreCase))
					{
						var argumentsStringToWorkWith = arguments.Trim('"');
						argumentsStringToWorkWith = argumentsStringToWorkWith.Trim(' ');
						var dllMainPosition = argumentsStringToWorkWith.IndexOf(".dll", StringComparison.InvariantCultureIgnoreCase);

						// this is a real work around...
						if (dllMainPosition > -1 && dllMainPosition + 4 != argumentsStringToWorkWith.Length)
						{
							programPath = argumentsStringToWorkWith.Substring(0, dllMainPosition + 4);
							arguments = argumentsStringToWorkWith.Substring(dllMainPosition + 4);
							arguments = arguments.Trim('"');
							arguments = arguments.Trim(' ');
						}
						else
						{
							programPath = argumentsStringToWorkWith;
						}
					}
				}
				else
				{
					// whoops.. no match with .exe? then is the path then the path
					programPath = stringToWorkWith;
				}
			}
		}

		/// <summary>If name and path exist already then this method will add an incrementing number between name and the file extension</summary>
		/// <param name="dir">Full path to folder where file should be saved in</param>
		/// <param name="name">Name of the file without extension</param>
		/// <param name="ext">Extension of the file</param>
		/// <returns>string with value - dir\name (counter)ext</returns>
		public static string GetUniqueFilePath(string dir, string name, string ext)
		{
			string path = System.IO.Path.Combine(dir, name + ext);
			int counter = 1;
			while (File.Exists(path))
			{
				path = System.IO.Path.Combine(dir, string.Format("{0} ({1}){2}", name, counter++, ext));
			}

			return path;
		}

		#endregion
	}
}
