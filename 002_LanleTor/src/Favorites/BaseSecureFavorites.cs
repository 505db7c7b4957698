/*
 * Holds a list of BaseFavorite entries and converts their name, url, position, creation date and
 * thumbnail between plain and encrypted form in place. Decrypt and Encrypt run under lockObj and
 * flip the decrypted flag when they do work. The other members take no lock and act on the live
 * list. Decrypt writes each result straight over the stored value, with no blank check.
 */
using System;
using System.Collections.Generic;
using LanleTor.SecureHandling;
using LanleTor.Downloads;

namespace LanleTor.Favorites {
    /// <summary>
    /// Base version of the favorites store. Unlike the banking list, Decrypt here keeps even an
    /// empty result, and Encrypt first drops entries whose name and url are both null.
    /// </summary>
    public class BaseSecureFavorites : SecureObject {
        /// <summary>
        /// Protected, so derived classes can read and replace the list directly.
        /// </summary>
        protected List<BaseFavorite> Favorites = new List<BaseFavorite>();
        protected readonly object lockObj = new object();
        public bool decrypted = false;

        /// <summary>
        /// Hands out the live list, which is null after SetFavorites(null).
        /// </summary>
        public void GetFavorites(out List<BaseFavorite> favorites)
        {
            {
                favorites = Favorites;
            }
        }

        public void RemoveFavorite(BaseFavorite fav)
        {
            {
                for (int i = 0; i < Favorites.Count; i++)
                {
                    // Matches on equal name, position and url, compared case-sensitively, and
                    // removes only the first match.
                    if (fav.name.Equals(Favorites[i].name) && fav.position.Equals(Favorites[i].position) && fav.url.Equals(Favorites[i].url))
                    {
                        Favorites.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        public List<BaseFavorite> GetFavorites()
        {
            {
                DateTime dt = DateTime.Now;
                foreach(BaseFavorite fav in Favorites)
                {
                    // Missing or unparsable creation dates are replaced with the current UTC time
                    // as text before the live list is returned.
                    if(fav.creationDate==null || DateTime.TryParse(fav.creationDate,out dt)==false) {
                        fav.creationDate = DateTime.UtcNow.ToString();
                    }
                }
                return Favorites;
            }
        }

        public void SetFavorites(List<BaseFavorite> favorites)
        {
            {
                // Stores the reference as given, with no null replacement.
                Favorites = favorites;
            }
        }

        /// <summary>
        /// Silently skips a blank url or one equal to an existing url ignoring case; otherwise the
        /// entry's position becomes the count before adding, so the third entry gets "2".
        /// </summary>
        public void AddFavorit(BaseFavorite fav)
        {
            {
                if (string.IsNullOrWhiteSpace(fav.url))
                {
                    return;
                }
                for (int i = 0; i < Favorites.Count; i++)
                {
                    if (Favorites[i].url.ToLower().Equals(fav.url.ToLower()))
                    {
                        return;
                    }
                }
                fav.position = Favorites.Count.ToString();
                Favorites.Add(fav);
            }
        }

        public bool Decrypt()
        {
            lock (lockObj)
            { 
                // When already decrypted or when a password is missing, this reports success
                // without work, and in the second case the flag stays false.
                if (decrypted || !SecureContainer.HasUserPassword() || !SecureContainer.HasMasterPassword())
                {
                    return true;
                }
                if (Favorites.Count == 0)
                {
                    decrypted = true;
                    return true;
                }

                string usersalt = SecureContainer.GetSalt();
                string masterpassword = SecureContainer.GetMasterPassword().ToString();
                if (string.IsNullOrWhiteSpace(masterpassword))
                {
                    return false;
                }

                for (int i = 0; i < Favorites.Count; i++)
                {
                    BaseFavorite fav = Favorites[i];
                    // Each field is overwritten with the decrypted value directly, so if
                    // decryption yields null the entry loses that field; entries left with both
                    // name and url null are dropped by the next Encrypt.
                    fav.name = Rijndael.Decrypt(fav.name, masterpassword, usersalt);
                    fav.url = Rijndael.Decrypt(fav.url, masterpassword, usersalt);
                    fav.position = Rijndael.Decrypt(fav.position, masterpassword, usersalt);
                    fav.creationDate = Rijndael.Decrypt(fav.creationDate, masterpassword, usersalt);
                    // thumbnailEnc stays set after its bytes are restored.
                    if (fav.thumbnailEnc != null)
                    {
                        string decImage= Rijndael.Decrypt(fav.thumbnailEnc,masterpassword,usersalt);
                        fav.thumbnail = GeneralHelper.GetStringToBytes(decImage);
                    }
                }
                decrypted = true;
                return true;
            }
        }

        public void Dispose()
        {
        }

        public bool Encrypt()
        {
            lock (lockObj)
            {
                // Calling this when not decrypted is treated as success and changes nothing.
                if (!decrypted)
                {
                    return true;
                }
                if (Favorites.Count == 0)
                {
                    decrypted = false;
                    return true;
                }

                string usersalt = SecureContainer.GetSalt();
                string masterpassword = SecureContainer.GetMasterPassword().ToString();
                if (string.IsNullOrWhiteSpace(masterpassword))
                {
                    return false;
                }
                //Remove new empty Entrys
                bool cont = true;
                // The scan restarts after each removal because Remove shifts later entries down.
                // With empty entries at index 0 and 1, the first pass removes one, the second pass
                // removes the other, and the third finds none and ends the loop.
                do
                {
                    cont = false;
                    for (int i = 0; i < Favorites.Count; i++)
                    {
                        if (Favorites[i].name == null && Favorites[i].url == null)
                        {
                            //DELETE ITS NOT A FAVORITE
                            Favorites.Remove(Favorites[i]);
                            cont = true;
                            break;
                        }
                    }
                } while (cont);

                for (int i = 0; i < Favorites.Count; i++)
                {
                    BaseFavorite fav = Favorites[i];
                    fav.name = Rijndael.Encrypt(fav.name, masterpassword, usersalt);
                    fav.url = Rijndael.Encrypt(fav.url, masterpassword, usersalt);
                    fav.position = Rijndael.Encrypt(fav.position, masterpassword, usersalt);
                    fav.creationDate = Rijndael.Encrypt(fav.creationDate, masterpassword, usersalt);
                    // Only non-null thumbnails are re-encrypted; otherwise thumbnailEnc keeps its
                    // old text.
                    if (fav.thumbnail != null)
                    {
                        string stringVal = GeneralHelper.GetBytesToString(fav.thumbnail);
                        fav.thumbnailEnc =Rijndael.Encrypt(stringVal,masterpassword,usersalt);
                    }
                }
                decrypted = false;
                return true;
            }
        }
    }
}
