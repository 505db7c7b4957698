/*
 * Provides string encodings, a SHA-512 digest as text, and password-based symmetric encryption
 * used by SecureContainer. Encrypt and Decrypt derive key and IV from the password and salt
 * through NewRijndaelManaged, so the same text, password and salt give the same Base64 ciphertext.
 * Decrypt turns every failure into null. The base-and-hex pair encodes text as Base64 and then as
 * two lowercase hex digits per character, and also reverses that.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace LanleTor.SecureHandling
{
    public class Rijndael
    {
        public static string GenerateGUID()
        {
            return Guid.NewGuid().ToString();
        }
        public static string ConvertStringToBaseAndHex(string text)
        {
            // Base64 characters lie between 0x2B and 0x7A, so each becomes exactly two hex digits,
            // which Hex2String relies on. For example, "A" gives "QQ==" and then "51513d3d".
            return StringToHex(Convert.ToBase64String(Encoding.Default.GetBytes(text)));

        }
        public static string ConvertBackFromBaseAndHex(string baseAndHex)
        {
            return Encoding.Default.GetString(Convert.FromBase64String(Hex2String(baseAndHex)));
        }
        public static string StringToHex(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                sb.Append(Convert.ToInt16(c).ToString("X"));
            }
            return sb.ToString().ToLower();
        }
        public static string Hex2String(string hex)
        {
            string res = "";
            // Reads two hex digits per character. A trailing odd digit is ignored, and a non-hex
            // pair throws.
            int length = hex.Length / 2;
            for (int i = 0; i < length; i++)
            {
                string c = hex.Substring(i * 2, 2);
                res += ((char)Convert.ToUInt16(c, 16)).ToString();
            }

            return res;
        }
        public static string Sha512(string text)
        {
            SHA512 shaM = new SHA512Managed();

            // The 64 hash bytes are decoded with the default code page, so the returned text
            // depends on that encoding. SecureContainer passes this text as the password to
            // Encrypt and Decrypt.
            byte[] by = shaM.ComputeHash(Encoding.Default.GetBytes(text));
            return Encoding.Default.GetString(by);
        }
        public static string Encrypt(string text, string password, string salt)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            var encryptor = NewRijndaelManaged(password, salt).CreateEncryptor();

            MemoryStream memoryStream = new MemoryStream();

            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
            {
                using (StreamWriter encryptWriter = new StreamWriter(cryptoStream))
                {
                    encryptWriter.Write(text);
                }
            }

            // The buffer is read only after the writer and CryptoStream are disposed, because
            // disposal flushes the final padded block into memoryStream.
            return Convert.ToBase64String(memoryStream.ToArray());
        }

        static bool IsBase64String(string base64String)
        {
            base64String = base64String.Trim();
            // Accepts lengths that are multiples of four made only of Base64 characters with
            // trailing padding, after trimming surrounding whitespace.
            return (base64String.Length % 4 == 0) &&
            Regex.IsMatch(base64String, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);
        }

        public static string Decrypt(string cipherText, string password, string salt)
        {
            // Empty or non-Base64 input, a null salt, or a wrong password that fails padding all
            // end in the catch and return null.
            try
            {
                if (string.IsNullOrEmpty(cipherText))
                    throw new ArgumentNullException("cipherText");

                if (!IsBase64String(cipherText))
                {
                    throw new Exception("The cipherText input parameter is not base64 encoded");
                }
                var decryptor = NewRijndaelManaged(password, salt).CreateDecryptor();
                string text;

                using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader decryptReader = new StreamReader(cryptoStream))
                        {
                            text = decryptReader.ReadToEnd();
                        }
                    }
                }
                return text;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static RijndaelManaged NewRijndaelManaged(string password, string salt)
        {
            if (salt == null)
                throw new ArgumentNullException("salt");

            var saltBytes = Encoding.ASCII.GetBytes(salt);
            // Rfc2898DeriveBytes needs a salt of at least eight bytes and throws otherwise.
            var key = new Rfc2898DeriveBytes(password, saltBytes);

            var aesAlg = new RijndaelManaged();

            // RijndaelManaged defaults to a 256-bit key and a 128-bit block, so 32 key bytes are
            // taken first. The next 16 bytes of the same derived stream become the IV.
            aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
            aesAlg.IV = key.GetBytes(aesAlg.BlockSize / 8);

            return aesAlg;
        }
    }
}
