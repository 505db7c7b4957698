/*
 * Writes an object as XML into a single named entry of a ZIP file, optionally password-protected,
 * and reads such an entry back into an object of a given type.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Xml.Serialization;

namespace AlbeLix.Helper
{
    public static class ZippedXmlSerializationHelper
    {
        /// <summary>
        /// Builds the whole archive in memory and copies it to the file only after Finish has
        /// written the ZIP directory. The target file is created or truncated when its FileStream
        /// opens, which happens before serialization. Any non-null password is applied, even an
        /// empty one.
        /// </summary>
        public static void SerializeToFileInZip(object obj, string name, string zip, string password = null)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var zipStream = new ZipOutputStream(memoryStream))
                {
                    using (var myZip = new FileStream(zip, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        if (password != null)
                            zipStream.Password = password;
                        var entry = new ZipEntry(name) { DateTime = DateTime.Now };

                        zipStream.PutNextEntry(entry);

                        var serializer = new XmlSerializer(obj.GetType());

                        serializer.Serialize(zipStream, obj);

                        zipStream.CloseEntry();
                        zipStream.Finish();

                        // Rewinds so that the whole finished archive is copied, rather than
                        // reading from the end of the stream.
                        memoryStream.Seek(0, SeekOrigin.Begin);

                        memoryStream.CopyTo(myZip);
                        myZip.Close();

                        zipStream.Close();
                        memoryStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a missing file, a blank name or no matching entry. Entries are read in
        /// order and matched on their file-name part, ignoring case, so "data/Config.xml" matches
        /// "config.xml". The first match is deserialized.
        /// </summary>
        public static object DeserializeFromFileInZip(Type type, string name, string zip, string password = null)
        {
            if(!File.Exists(zip))
                return null;
            if(string.IsNullOrWhiteSpace(name))
                return null;
            object result = null;
            using (var myZip = new FileStream(zip, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var zipStream = new ZipInputStream(myZip))
                {

                    if (password != null)
                        zipStream.Password = password;
                    ZipEntry entry;
                    while ((entry = zipStream.GetNextEntry()) != null)
                    {
                        if (!string.Equals(Path.GetFileName(entry.Name), name,
                            StringComparison.InvariantCultureIgnoreCase))
                            continue;

                        var serializer = new XmlSerializer(type);

                        // Reads from the ZIP stream, which is positioned at the matched entry's
                        // data.
                        result = serializer.Deserialize(zipStream);
                        break;
                    }
                    zipStream.Close();
                    myZip.Close();
                }
            }
            return result;


        }
    }
}
