using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace AlbeLix.Helper
{
    public static class ZippedJsonSerializationHelper {

        /// <summary>
        /// FileMode.Create replaces the whole file with this single entry, so other entries in an
        /// existing zip are lost. A blank or whitespace password is ignored and the entry is
        /// written unencrypted. The content is UTF-8 JSON with default serializer options.
        /// </summary>
        public static void SerializeToFileInZip<T>(T obj, string entryName, string zipFilePath, string password = null) where T : class {

            var serializedData = Encoding.UTF8.GetBytes(JsonSerializer.Serialize<T>(obj));

            // Create a MemoryStream containing the serialized data
            using (var memoryStream = new MemoryStream(serializedData)) {

                // Prepare the ZIP file
                using (var fileStream = new FileStream(zipFilePath, FileMode.Create, FileAccess.Write, FileShare.Read)) {

                    // Create the ZipOutputStream and set password if provided
                    using (var zipStream = new ZipOutputStream(fileStream)) {

                        if (!string.IsNullOrWhiteSpace(password))
                            zipStream.Password = password;

                        // Create a new ZipEntry
                        var entry = new ZipEntry(entryName) { DateTime = DateTime.Now };
                        zipStream.PutNextEntry(entry);

                        // Write the memory stream to the ZIP entry
                        memoryStream.WriteTo(zipStream);

                        // Close the ZipEntry
                        zipStream.CloseEntry();

                        // Finish writing the ZIP file
                        zipStream.Finish();
                        zipStream.Close();
                        fileStream.Close();
                        memoryStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the file is missing, the name is blank, or no entry matches. Directory
        /// entries are skipped, and only the first match is read.
        /// </summary>
        public static T DeserializeFromFileInZip<T>(string name, string zip, string password = null) where T: class 
        {

            if (!File.Exists(zip))
                return null;

            if (string.IsNullOrWhiteSpace(name))
                return null;

            // Open the ZIP file
            using (var fileStream = new FileStream(zip, FileMode.Open, FileAccess.Read, FileShare.Read)) {

                using (var zipFile = new ZipFile(fileStream)) {

                    using (var memoryStream = new MemoryStream()) {

                        if (!string.IsNullOrWhiteSpace(password))
                            zipFile.Password = password; // Set the password if provided


                        // Iterate through the entries in the ZIP file
                        foreach (ZipEntry zipEntry in zipFile) {

                            if (!zipEntry.IsFile)
                                continue; // Ignore directories

                            // The full entry name is compared exactly and case-sensitively,
                            // folders included, so "a.json" does not match "data/a.json".
                            if(!string.Equals(name, zipEntry.Name))
                                continue; // Ignore entries that don't match the desired name


                            // The method returns after the first match, so the memory stream only
                            // ever holds one entry.
                            zipFile.GetInputStream(zipEntry).CopyTo(memoryStream);
                            var json = Encoding.UTF8.GetString(memoryStream.ToArray());

                            return JsonSerializer.Deserialize<T>(json);
                        }
                    }
                }
            }

            return default(T);
        }
    }
}
