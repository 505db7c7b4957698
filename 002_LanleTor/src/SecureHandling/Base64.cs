/*
 * Round-trips text through UTF-8 and standard Base64, and invalid Base64 input makes
 * Convert.FromBase64String throw a FormatException.
 */
using System;
using System.Text;

namespace LanleTor.SecureHandling
{
    public class Base64
    {
        public static string GetBase64(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            return Convert.ToBase64String(bytes);
        }

        public static string GetStringFromBase64(string value)
        {
            byte[] bytes = Convert.FromBase64String(value);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
