using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Text.RegularExpressions;

namespace BrowserSubProcess.SecureHandling
{
    /// <summary>
    /// Static helpers for hex and base64 text and for password-based encryption, where key and IV
    /// are derived from a password and salt.
    /// </summary>
    public class Rijndael
    {   
        public static string GenerateGUID()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Each base64 character is ASCII, so each becomes exactly two hex digits. For example, "A"
        /// becomes "QQ==", which becomes "51513d3d".
        /// </summary>
        public static string convertStringToBaseAndHex(string text)
        {   // string to base64,then this string to hex
            return StringToHex(System.Convert.ToBase64String(Encoding.Default.GetBytes(text)));
        }

        public static string convertBackFromBaseAndHex(string baseAndHex)
        {   // hex to string, then base64 to string
            return System.Text.Encoding.Default.GetString(Convert.FromBase64String(Hex2String(baseAndHex)));
        }

        /// <summary>
        /// The "X" format has no zero padding, so a character below 0x10 gives one digit.
        /// Hex2String can only split the result back into pairs when every character is 0x10 or
        /// above.
        /// </summary>
        public static string StringToHex(string text){
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
                sb.Append(Convert.ToInt16(c).ToString("X"));
            return sb.ToString().ToLower();
        }


        /// <summary>
        /// Reads two digits at a time. With an odd length, the last digit is ignored, since n =
        /// Length / 2.
        /// </summary>
        public static string Hex2String(string hex){
            var output = "";
            var n = hex.Length / 2;
            for (var i = 0; i < n; i++)
            {
                var str = hex.Substring(i * 2, 2);
                output += ((char)Convert.ToUInt16(str, 16)).ToString();
            }
            return output;
        }


        /// <summary>
        /// The 64 hash bytes are turned back into text with the default encoding rather than hex.
        /// Callers use the result as a password string.
        /// </summary>
        public static string Sha512(string text)
        {
            byte[] bytes = SHA512.Create().ComputeHash(Encoding.Default.GetBytes(text));
            return Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// The text is written through StreamWriter as UTF-8. The output is base64, so it can be
        /// stored as a string and checked by IsBase64String before decryption.
        /// </summary>
        public static string Encrypt(string text, string password, string salt)
        {

            // Check arguments.
            if (text == null)
                throw new ArgumentNullException("text");


            // Create an RijndaelManaged object
            // with the specified key and IV.
            RijndaelManaged rijAlg = NewRijndaelManaged(password, salt);

            // Create an encryptor to perform the stream transform.
            ICryptoTransform encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

            // Create the streams used for encryption.
            MemoryStream msEncrypt = new MemoryStream();
            // Disposing the CryptoStream writes the final padded block. ToArray is therefore read
            // only after both usings have closed.
            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
            {
                //Write all data to the stream.
                swEncrypt.Write(text);
            }

            // Return the encrypted bytes from the memory stream.
            return Convert.ToBase64String(msEncrypt.ToArray());
        }

        /// <summary>
        /// Leading and trailing whitespace is trimmed first. The length must be a multiple of 4,
        /// and only '=' padding may follow the base64 alphabet.
        /// </summary>
        static private bool IsBase64String(string base64String)
        {
            base64String = base64String.Trim();
            return (base64String.Length % 4 == 0) && Regex.IsMatch(base64String, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);

        }


        /// <summary>
        /// Every failure returns null instead of throwing, including empty or non-base64 input and
        /// a wrong password or salt. Callers must check for null.
        /// </summary>
        public static string Decrypt(string cipherText, string password, string salt)
        {
            try
            {

                // Check arguments.
                if (string.IsNullOrEmpty(cipherText))
                {
                    throw new ArgumentNullException("cipherText");
                }

                if (!IsBase64String(cipherText))
                {
                    throw new Exception("The cipherText input parameter is not base64 encoded");

                }
                // Create an RijndaelManaged object
                // with the specified key and IV.
                RijndaelManaged rijAlg = NewRijndaelManaged(password, salt);

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                return null;
            }

        }


        /// <summary>
        /// Key bytes are taken before IV bytes from one Rfc2898DeriveBytes stream: 32 for the key,
        /// then 16 for the IV. Swapping the two calls changes both values.
        /// </summary>
        private static RijndaelManaged NewRijndaelManaged(string password, string salt)
        {
            // Rfc2898DeriveBytes also throws if the ASCII salt is shorter than 8 bytes.
            if (salt == null) throw new ArgumentNullException("salt");

            var saltBytes = Encoding.ASCII.GetBytes(salt);
            // The same password and salt always yield the same key and IV, so equal plaintexts
            // give equal ciphertexts.
            var key = new Rfc2898DeriveBytes(password, saltBytes);

            var rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Key = key.GetBytes(rijndaelManaged.KeySize / 8);
            rijndaelManaged.IV = key.GetBytes(rijndaelManaged.BlockSize / 8);

            return rijndaelManaged;
        }

    }
}
