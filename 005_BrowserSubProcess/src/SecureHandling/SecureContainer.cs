/*
 * Keeps credentials in static fields: a plain name and password pair, and the user and master
 * passwords as SecureStrings that hold encrypted text. The user password is decrypted with the
 * salt from getSalt as both password and salt. The master password is then decrypted with the
 * SHA-512 text of that decrypted user password. setUserAndMasterPassword must run before either
 * getter returns anything; until then they return null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;

namespace BrowserSubProcess.SecureHandling
{
    class SecureContainer
    {
        /// <summary>
        /// Plain static pair written by set_up; get_up returns both in a new array, and both
        /// entries are null before set_up runs.
        /// </summary>
        private static string u = null;
        private static string p = null;
        private static SecureString _masterPassword = null;
        private static SecureString _userPassword = null;

        public static void set_up(string u,string p){
            SecureContainer.u=u;
            SecureContainer.p = p;
        }

        public static string[] get_up()
        {
            return new string[2] { u, p };
        }

       
        /// <summary>
        /// getSalt joins these parts in list order into one salt string.
        /// </summary>
        static List<string> saltParts = new List<string>() { "<SALT_PLACEHOLDER>" };

        public static string getSalt()
        {
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < saltParts.Count; i++)
            {
                str.Append(saltParts[i]);
            }

            return str.ToString();
        }



        /**
        *  secure strings for the user input- in ram will only saved the encrypted crypted user pw and the encrypted master pw
        * 
        **/
        public static void setUserAndMasterPassword(string u, string m)
        {
            // Each call replaces both SecureStrings and stores the characters as given. A null
            // argument throws before anything is stored, and unlike ConvertStringToSecureString
            // these strings are left writable.
            _userPassword = new SecureString();
            foreach (char x in u.ToCharArray())
            {
                _userPassword.AppendChar(x);
            }

            _masterPassword = new SecureString();
            foreach (char x in m.ToCharArray())
            {
                _masterPassword.AppendChar(x);
            }

        }


        public static SecureString ConvertStringToSecureString(string password)
        {
            if (password == null)
                throw new ArgumentNullException("password");

            SecureString securePassword = new SecureString();

            foreach (char c in password)
                securePassword.AppendChar(c);

            // Read-only, so any later AppendChar on the result throws.
            securePassword.MakeReadOnly();
            return securePassword;
        }


        /// <summary>
        /// At least 6 characters and not all whitespace. "abc12" fails, while "abcdef" and " abc  "
        /// pass.
        /// </summary>
        public static bool CheckPasswordbyRules(string password)
        {
            if (String.IsNullOrWhiteSpace(password) || password.Length < 6)
            {
                return false;
            }
            return true;
        }

        public static bool HasMasterPassword()
        {
            // Also false when nothing was ever stored, because a null SecureString gives a null
            // string here.
            if (String.IsNullOrWhiteSpace(SecureContainer.GetStringFromSecureString(_masterPassword)))
            {
                return false;
            }
            return true;
        }

        public static StringBuilder GetMasterPassword()
        {
            if (SecureContainer.HasMasterPassword() && SecureContainer.GetUserPassword() != null)
            {
                // The key is the SHA-512 text of the decrypted user password. Changing the user
                // password therefore leaves the stored master unreadable, and null is returned.
                string decrypted = Rijndael.Decrypt(GetStringFromSecureString(_masterPassword), Rijndael.Sha512(GetUserPassword().ToString()), getSalt());
                if (decrypted == null)
                    return null;
                StringBuilder sb = new StringBuilder();
                foreach (char c in decrypted)
                {
                    sb.Append(c);
                }
                return sb;
            }
            else
                return null;
        }



        public static bool HasUserPassword()
        {
            if (_userPassword == null)
                return false;
            return true;
        }

      

        public static StringBuilder GetUserPassword()
        {
            StringBuilder sb = new StringBuilder();
            // Decrypt returns null on any failure, including an unset password, which gives null
            // text; callers get null rather than an exception.
            string temp = Rijndael.Decrypt(GetStringFromSecureString(_userPassword),getSalt(), getSalt()); 
            if (temp == null)
                return null;
            foreach(char x in temp){
                sb.Append(x);
            }
            return sb;
        }


        public static string GetStringFromSecureString(SecureString value)
        {
            if (value == null)
            {
                return null;
            }
            // The unmanaged BSTR is zeroed and freed in finally; only the returned managed string
            // remains.
            IntPtr bstr = Marshal.SecureStringToBSTR(value);
            try
            {
                return Marshal.PtrToStringBSTR(bstr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(bstr);
            }
        }

       
        /// <summary>
        /// Compares the two BSTRs byte by byte, using the byte-length prefix stored 4 bytes before
        /// each string. "ab" has a prefix of 4, so four bytes are compared. It stops at the first
        /// difference, and a null argument throws.
        /// </summary>
        public static bool CompareSecureStrings(SecureString ss1, SecureString ss2)
        {
            IntPtr bstr1 = IntPtr.Zero;
            IntPtr bstr2 = IntPtr.Zero;

            try
            {
                bstr1 = Marshal.SecureStringToBSTR(ss1);
                bstr2 = Marshal.SecureStringToBSTR(ss2);
                int length1 = Marshal.ReadInt32(bstr1, -4);
                int length2 = Marshal.ReadInt32(bstr2, -4);

                if (length1 == length2)
                {
                    for (int x = 0; x < length1; ++x)
                    {
                        byte b1 = Marshal.ReadByte(bstr1, x);
                        byte b2 = Marshal.ReadByte(bstr2, x);

                        if (b1 != b2) return false;
                    }
                }
                else return false;
                return true;
            }
            finally
            {
                // Only buffers that were actually allocated are zeroed and freed, in reverse
                // order.
                if (bstr2 != IntPtr.Zero) Marshal.ZeroFreeBSTR(bstr2);
                if (bstr1 != IntPtr.Zero) Marshal.ZeroFreeBSTR(bstr1);
            }
        }

    }
}
