/*
 * Holds credentials in static state: two plain strings set through Set_up, the user password
 * encrypted under the salt, and a master password kept only as ciphertext encrypted under the
 * SHA-512 text of the user password. CreateFirstPassword makes a random master, SetMasterPassword
 * restores a saved ciphertext, and CheckIfPasswordIsCorrect verifies a user password against it
 * and stores that password on success. The user password must be stored before any master is
 * stored or read, because both steps decrypt it through GetUserPassword. All encryption goes
 * through Rijndael with the salt from GetSalt.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace LanleTor.SecureHandling
{
    public class SecureContainer
    {
        private static string u = null;
        private static string p = null;
        /// <summary>
        /// Joined in list order by GetSalt and converted to ASCII bytes for key derivation.
        /// </summary>
        private static List<string> saltParts = new List<string>
        {
            "S","A","L","T","-","P","L","A","C","E","H","O","L","D","E","R"
        };

        public static void ClearPasswords()
        {
            // Resets all four credential fields and leaves the salt list untouched.
            u = null;
            p = null;

            _masterPassword = null;
            _userPassword = null;

        }
        public static void Set_up(string u, string p)
        {
            SecureContainer.u = u;
            SecureContainer.p = p;
        }

        public static string[] Get_up()
        {
            // Returns a new array on each call holding the current values, either of which may be
            // null.
            return new string[] { u, p };
        }


        static SecureString _masterPassword = null;
        static SecureString _userPassword = null;

        public static string GetSalt()
        {
            StringBuilder str = new StringBuilder();
            for (int i = 0; i < saltParts.Count; i++)
            {
                str.Append(saltParts[i]);
            }
            return str.ToString();
        }

        public static SecureString ConvertStringToSecureString(string password)
        {
            if (password == null)
                throw new System.ArgumentNullException("password");

            var securePassword = new SecureString();

            foreach (char c in password)
                securePassword.AppendChar(c);

            securePassword.MakeReadOnly();
            return securePassword;
        }



        public static string CreateFirstPassword(string password)
        {
            // The master is a new GUID, hashed with Sha512 and put into base-and-hex form. The
            // user password is stored first because StoreMasterPassword encrypts under it, and the
            // returned ciphertext is the form SetMasterPassword later accepts.
            string masterpassword = Rijndael.ConvertStringToBaseAndHex(Rijndael.Sha512(Rijndael.GenerateGUID()));
            StoreUserPassword(password);
            return StoreMasterPassword(masterpassword);
        }

        public static bool CheckPasswordbyRules(string password)
        {
            // For example, "abc12" fails on length, while " abc12" passes, because the leading
            // space counts toward the six characters.
            if (string.IsNullOrWhiteSpace(password))
            {
                return false;
            }
            if (password.Length < 6)
            {
                return false;
            }
            return true;
        }
        public static bool HasMasterPassword()
        {
            return _masterPassword != null;
        }
        public static StringBuilder GetMasterPassword()
        {
            StringBuilder ret = new StringBuilder();
            if (HasMasterPassword() && HasUserPassword())
            {
                // The stored value is ciphertext, so this yields the decrypted base-and-hex form
                // of the master. A failed decryption gives null.
                string decrypted = Rijndael.Decrypt(GetStringFromSecureString(_masterPassword), Rijndael.Sha512(GetUserPassword().ToString()), GetSalt());
                if (decrypted == null)
                {
                    return null;
                }
                foreach (char c in decrypted)
                {
                    ret.Append(c);
                }
                return ret;
            }
            return null;
        }

        // A wrong password can still decrypt with valid padding, so the result must also have the
        // lowercase hex form StoreMasterPassword gives every stored master.
        public static bool CheckIfPasswordIsCorrect(SecureString userPassword)
        {
            // A missing master makes Decrypt return null, which becomes an empty string and fails
            // the pattern. On success, the checked password replaces the stored user password.
            if (!Regex.IsMatch(Rijndael.Decrypt(GetStringFromSecureString(_masterPassword), Rijndael.Sha512(GetStringFromSecureString(userPassword)), GetSalt()) ?? "", "^[0-9a-f]+$"))
            {
                return false;
            }
            StoreUserPassword(userPassword);
            return true;
        }
        public static bool CheckIfPasswordIsCorrect(string userPassword)
        {
            // Same check as the SecureString overload, taking the password as plain text.
            if (!Regex.IsMatch(Rijndael.Decrypt(GetStringFromSecureString(_masterPassword), Rijndael.Sha512(userPassword), GetSalt()) ?? "", "^[0-9a-f]+$"))
            {
                return false;
            }
            StoreUserPassword(userPassword);
            return true;
        }

        public static bool SetMasterPassword(string password)
        {
            // The value is kept as given and later decrypted by GetMasterPassword, so it must be
            // the ciphertext StoreMasterPassword produces. Null, empty or whitespace input leaves
            // the state unchanged and returns false.
            if (!string.IsNullOrWhiteSpace(password))
            {
                var secureString = new SecureString();
                foreach (char c in password)
                {
                    secureString.AppendChar(c);
                }
                _masterPassword = secureString;
                return true;
            }
            return false;
        }

        private static string StoreMasterPassword(string password)
        {
            // Base-and-hex encoding before encryption gives every stored master the lowercase hex
            // form that CheckIfPasswordIsCorrect tests for.
            string masterCrypted = Rijndael.Encrypt(Rijndael.ConvertStringToBaseAndHex(password), Rijndael.Sha512(GetUserPassword().ToString()), GetSalt());
            var secureString = new SecureString();
            foreach (char c in masterCrypted)
            {
                secureString.AppendChar(c);
            }
            _masterPassword = secureString;
            return masterCrypted;
        }

        private static string StoreMasterPassword(SecureString password)
        {
            return StoreMasterPassword(GetStringFromSecureString(password));
        }

        public static bool ChangePassword(string userpassword, string newUserPassword)
        {
            // The old password is compared as plain text against the decrypted stored one.
            if (GetUserPassword().ToString().Equals(userpassword))
            {
                // GetMasterPassword gives the stored base-and-hex form, which StoreMasterPassword
                // would encode once more.
                string mastertemp = Rijndael.ConvertBackFromBaseAndHex(GetMasterPassword().ToString());
                // The new user password is stored before the master is re-encrypted, since
                // StoreMasterPassword keys on whatever user password is current.
                StoreUserPassword(newUserPassword);
                StoreMasterPassword(mastertemp);
                return true;
            }
            return false;
        }
        private static void StoreUserPassword(string password)
        {
            // The salt serves as both password and salt, so GetUserPassword can reverse this
            // without any other input.
            string userpass = Rijndael.Encrypt(password, GetSalt(), GetSalt());
            var ss = new SecureString();
            foreach (char c in userpass)
            {
                ss.AppendChar(c);
            }
            _userPassword = ss;
        }
        private static void StoreUserPassword(SecureString password)
        {
            StoreUserPassword(GetStringFromSecureString(password));
        }

        public static bool HasUserPassword()
        {
            return _userPassword != null;
        }

        public static StringBuilder GetUserPassword()
        {
            if (_userPassword != null)
            {
                var ret = new StringBuilder();
                // Any decryption failure gives null rather than a partial result.
                string temp = Rijndael.Decrypt(GetStringFromSecureString(_userPassword), GetSalt(), GetSalt());
                if (temp == null)
                {
                    return null;
                }
                foreach (char c in temp)
                {
                    ret.Append(c);
                }
                return ret;
            }
            return null;
        }



        public static string GetStringFromSecureString(SecureString value)
        {
            if (value == null)
                return null;
            // The unmanaged BSTR copy is zeroed and freed in the finally block even if the
            // conversion throws.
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

        public static bool CompareSecureStrings(SecureString ss1, SecureString ss2)
        {
            IntPtr bstr1 = IntPtr.Zero;
            IntPtr bstr2 = IntPtr.Zero;
            try
            {
                bstr1 = Marshal.SecureStringToBSTR(ss1);
                bstr2 = Marshal.SecureStringToBSTR(ss2);
                // A BSTR keeps its byte length in the four bytes before the pointer, so lengths
                // are compared in bytes and the loop walks the UTF-16 bytes. The first difference
                // returns false.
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
                // Only buffers that were allocated are zeroed and freed, so a throw on the second
                // conversion still frees the first.
                if (bstr2 != IntPtr.Zero) Marshal.ZeroFreeBSTR(bstr2);
                if (bstr1 != IntPtr.Zero) Marshal.ZeroFreeBSTR(bstr1);
            }
        }

    }
}
