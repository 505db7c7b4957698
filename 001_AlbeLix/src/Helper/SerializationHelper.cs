using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Xml.Serialization;

namespace AlbeLix.Helper;

/// <summary>
///     Class with helper functions for serialization with the use of xml or json.
/// </summary>
public static class SerializationHelper
{
    /// <summary>
    ///     Takes an xml serializable object instance and serialize its content to string data.
    /// </summary>
    /// <param name="obj">An instance of the xml serializable object.</param>
    /// <typeparam name="T">Type of the object.</typeparam>
    /// <returns>A string with xml serialized content of the object.</returns>
    public static string XmlSerializeToString<T>(T obj)
    {
        // StringWriter reports UTF-16, so the XML declaration in the result says utf-16 whatever
        // encoding the caller later stores it in.
        using (TextWriter writer = new StringWriter())
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            serializer.Serialize(writer, obj);
            return writer.ToString();
        }
    }

    /// <summary>
    ///     Takes an xml serializable object instance and serialize it directly to file at given path.
    /// </summary>
    /// <param name="obj">An instance of the xml serializable object.</param>
    /// <param name="path">A path on local hard drive where the file should be stored.</param>
    /// <typeparam name="T">Type of the object.</typeparam>
    public static void XmlSerializeToFile<T>(T obj, string path)
    {
        // FileMode.Create truncates an existing file. If serialization throws midway, the file
        // stays partly written.
        using (FileStream fStream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            serializer.Serialize(fStream, obj);
        }
    }

    /// <summary>
    ///     Takes a serialized xml string and tries to deserialize data content into the given type object.
    /// </summary>
    /// <param name="data">Serialized xml data as string.</param>
    /// <typeparam name="T">The type of the object that data string should deserialized with.</typeparam>
    /// <returns>An object instance that contains deserialized content of data string.</returns>
    /// <exception cref="ArgumentException">data string is null or contains only whitespaces</exception>
    public static T XmlDeserializeFromString<T>(string data)
    {
        // Blank input is rejected with a clear message here instead of an XmlException from the
        // serializer.
        if (string.IsNullOrWhiteSpace(data))
            throw new ArgumentException("Argument is null, empty or contains whitespaces", "data");

        T customData;
        using (TextReader reader = new StringReader(data))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            customData = (T)serializer.Deserialize(reader);
        }
        return customData;
    }

    /// <summary>
    ///     Takes a path to file with serialized xml data and tries to deserialize data content into the given type object.
    /// </summary>
    /// <param name="path">Serialized xml file at hard drive.</param>
    /// <typeparam name="T">The type of the object that data string should deserialized with.</typeparam>
    /// <returns>An object instance that contains deserialized content of data string.</returns>
    /// <exception cref="FileNotFoundException">If path to xml file doesn't exists at hard drive.</exception>
    public static T XmlDeserializeFromFile<T>(string path)
    {
        if (!File.Exists(path))
            throw new FileNotFoundException("File not found.", path);

        // Create an instance of the FileStream class to open the file
        // for reading.
        T customData;
        // FileShare.ReadWrite lets the file be read while another process still has it open for
        // writing.
        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
            // Create the serializer and call deserialize.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            customData = (T)serializer.Deserialize(fs);
        }
        return customData;
    }

    /// <summary>
    ///     Takes an object instance and serialize its content to string data.
    /// </summary>
    /// <param name="obj">An instance of an object that is json serializable.</param>
    /// <returns>A string with json serialized content of the object.</returns>
    public static string JsonSerializeToString(object obj)
    {
        // Default System.Text.Json options apply: public properties only, names unchanged, no
        // indentation.
        return JsonSerializer.Serialize(obj);
    }

    /// <summary>
    ///     Takes a serialized json string and tries to deserialize data content into the given type object.
    /// </summary>
    /// <param name="jsonString">Serialized json data as string.</param>
    /// <typeparam name="T">The type of the object that data string should deserialized with.</typeparam>
    /// <returns>An object instance that contains deserialized content of data string.</returns>
    public static T JsonDeserializeFromString<T>(string jsonString)
    {
        // A JSON "null" literal returns default(T) rather than throwing; malformed JSON throws
        // JsonException.
        return JsonSerializer.Deserialize<T>(jsonString);
    }

    /// <summary>
    ///     Takes an object instance and serialize it directly to file at given path.
    /// </summary>
    /// <param name="obj">An instance of an object that is json serializable.</param>
    /// <param name="path">A path on local hard drive where the file should be stored.</param>
    /// <exception cref="ArgumentNullException">If the value is null.</exception>
    /// <exception cref="ArgumentException">The serialized json string is null, empty or ascii zero.</exception>
    public static void JsonSerializeToFile(object obj, string path)
    {
        // Checked here so a null object fails with a clear exception instead of writing the text
        // "null" to the file.
        if (obj == null)
            throw new ArgumentNullException("obj");

        string json = JsonSerializeToString(obj);

        if (string.IsNullOrEmpty(json) || json[0].Equals('\0'))
            throw new ArgumentException("The serialized json string is null, empty or ascii zero", "json");

        // WriteAllText replaces any existing file content and writes UTF-8 without a BOM.
        File.WriteAllText(path, json);
    }

    /// <summary>
    ///     Takes a path to file with serialized json data and tries to deserialize data content into the given type object.
    /// </summary>
    /// <param name="path">Serialized json file at hard drive.</param>
    /// <typeparam name="T">The type of the object that data string should deserialized with.</typeparam>
    /// <returns>An object instance that contains deserialized content of data string.</returns>
    public static T JsonDeserializeFromFile<T>(string path)
    {
        // The existence check gives a FileNotFoundException with the path; a file removed after
        // the check still throws from ReadAllText.
        if (!File.Exists(path))
            throw new FileNotFoundException("File not found.", path);

        string fileContent = File.ReadAllText(path);

        return JsonDeserializeFromString<T>(fileContent);

    }
}
