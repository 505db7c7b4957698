using System;
using System.IO;
using AlbeLix.Helper;
using PrinoTia.Helper;
using Guard = PrinoTia.Helper.Guard;
using PrinoTia.Model.Registration.Local.Interfaces;
using PrinoTia.Model.Registration.Local.Models;

namespace PrinoTia.Model.Registration.Local
{
	/// <summary>
	/// Stores LocalRegistrationData as JSON in a password-protected zip in the source folder. The
	/// file name also serves as the entry name inside the archive.
	/// </summary>
	public class LocalRegistrationEndpoint : ILocalRegistrationEndpoint
	{
		private string _sourceFolder;
		private string _password = "PLACEHOLDER_PASSWORD";
		private string _registrationFile = ".programData";

		/// <summary>
		/// Create a new local registration endpoint that stores its data in the given folder.
		/// </summary>
		/// <param name="sourceFolder">This program's application folder</param>
		public LocalRegistrationEndpoint(string sourceFolder)
		{
			Guard.ThrowIfNullOrWhitespace(sourceFolder, nameof(sourceFolder));
			this._sourceFolder = sourceFolder;
		}

		public LocalRegistrationData Read()
		{
			// Null means no usable data: the folder or file is missing, or reading failed. Callers
			// treat a corrupt file the same as a missing one.
			if (!Directory.Exists(this._sourceFolder)) return null;
			if (!File.Exists(Path.Combine(this._sourceFolder, this._registrationFile))) return null;

			try
			{
				return ZippedJsonSerializationHelper.DeserializeFromFileInZip<LocalRegistrationData>(this._registrationFile, Path.Combine(this._sourceFolder, this._registrationFile), this._password);
			}
			catch (Exception)
			{
				// "There is a too high probability that the local settings file is corrupted, so the values must be resettet."
				return null;
			}
		}

		public void Write(LocalRegistrationData data)
		{
			Guard.ThrowIfNull(data, nameof(data));

			// Creates the folder on the first write and does nothing if it already exists.
			Directory.CreateDirectory(this._sourceFolder);

			try
			{
				// Failures are swallowed, so callers cannot tell whether the data reached disk.
				ZippedJsonSerializationHelper.SerializeToFileInZip(data, this._registrationFile, Path.Combine(this._sourceFolder, this._registrationFile), this._password);
			}
			catch (Exception)
			{
				// The encryption may fail, if the user has no password for his windows user.
			}
		}
	}
}
