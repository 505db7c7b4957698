/*
 * Stores banking favorites in a list and moves their name, url, position, date and two images
 * between plain and encrypted form in place. The accessors and Encrypt take no lock, and several
 * of them replace a null list with an empty one; only Decrypt runs under lockObj. Decrypt turns
 * thumbnailEnc and faviconEnc into the thumbnail and favicon byte arrays, and Encrypt turns the
 * arrays back into those strings. The decrypted flag records which form the entries are in.
 */
using System;
using System.Collections.Generic;

using LanleTor.SecureHandling;
using LanleTor.Downloads;

namespace LanleTor.Favorites {
    public class BankingSecureFavorites : SecureObject {
        /// <summary>
        /// Starts empty; SetFavorites swaps in the caller's list by reference.
        /// </summary>
        private List<BankingSecureFavorite> Favorites = new List<BankingSecureFavorite>();
        private readonly object lockObj = new object();
        public bool decrypted = false;

        /// <summary>
        /// Hands out the live list, not a copy.
        /// </summary>
        public void GetFavorites(out List<BankingSecureFavorite> favorites)
        {
            {
                if (Favorites == null)
                {
                    Favorites = new List<BankingSecureFavorite>();
                }
                favorites = Favorites;
            }
        }

        public void RemoveFavorite(BankingSecureFavorite fav)
        {
            {
                for (int i = 0; i < Favorites.Count; i++)
                {
                    // An entry matches only when name, position and url are all equal under
                    // case-sensitive comparison; only the first match is removed.
                    if (fav.name.Equals(Favorites[i].name) && fav.position.Equals(Favorites[i].position) && fav.url.Equals(Favorites[i].url))
                    {
                        Favorites.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        public List<BankingSecureFavorite> GetFavorites()
        {
            {
                if (Favorites == null)
                {
                    Favorites = new List<BankingSecureFavorite>();
                }
                DateTime dt = DateTime.Now;
                foreach (BankingSecureFavorite fav in Favorites)
                {
                    // An entry with no creation date, or one that DateTime.TryParse rejects, is
                    // stamped with the current UTC time as text; dt only receives the parse
                    // result.
                    if (fav.creationDate == null || !DateTime.TryParse(fav.creationDate, out dt))
                    {
                        fav.creationDate = DateTime.UtcNow.ToString();
                    }
                }
                return Favorites;
            }
        }
        public List<BankingSecureFavorite> GetVisibleFavoritesOnly()
        {
            {
                if (Favorites == null)
                {
                    Favorites = new List<BankingSecureFavorite>();
                }
                // A new list of the non-hidden entries holding the same objects, so date stamping
                // and later edits reach the stored entries.
                List<BankingSecureFavorite> favs = new List<BankingSecureFavorite>();
                DateTime dt = DateTime.Now;
                foreach (BankingSecureFavorite fav in Favorites)
                {
                    if (!fav.isHidden)
                    {
                        if (fav.creationDate == null || !DateTime.TryParse(fav.creationDate, out dt))
                        {
                            fav.creationDate = DateTime.UtcNow.ToString();
                        }
                        favs.Add(fav);
                    }
                }
                return favs;
            }
        }

        /// <summary>
        /// Stores the given list as it is; a null list is replaced by an empty one.
        /// </summary>
        public void SetFavorites(List<BankingSecureFavorite> favorites)
        {
            {
                Favorites = favorites ?? new List<BankingSecureFavorite>();
            }
        }

        /// <summary>
        /// Returns the existing entry when one has the same url ignoring case, for example
        /// "Bank.com" against "bank.com". It returns null both when the url is blank and when the
        /// entry was added, so null alone does not tell these apart.
        /// </summary>
        public BankingSecureFavorite AddFavorit(BankingSecureFavorite fav, bool favcomesfromwinforms = false)
        {
            {
                if (string.IsNullOrWhiteSpace(fav.url))
                {
                    return null;
                }
                for (int i = 0; i < Favorites.Count; i++)
                {
                    if (Favorites[i].url.ToLower().Equals(fav.url.ToLower()))
                    {
                        return Favorites[i];
                    }
                }
                // The new entry's position is the count before adding, so the first favorite gets
                // "0"; getFavIcon runs before the entry joins the list.
                fav.position = Favorites.Count.ToString();

                {
                    fav.getFavIcon();
                }

                Favorites.Add(fav);

                return null;
            }
        }

        //##### BASEFUNCTIONS

        public bool Decrypt()
        {
            lock (lockObj)
            {
                // Any exception returns false; entries already handled stay decrypted while the
                // flag remains false.
                try
                { 
                // Success without work when already decrypted or when a password is missing, and
                // an empty list just sets the flag.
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

                    // Each entry is decrypted into a scratch favorite; only non-blank text results
                    // and non-null images are copied back, so a field that does not decrypt keeps
                    // its stored text.
                    BankingSecureFavorite encFavorit = Favorites[i];
                    BankingSecureFavorite decFavorit = new BankingSecureFavorite();

                    decFavorit.name = Rijndael.Decrypt(encFavorit.name, masterpassword, usersalt);
                    decFavorit.url = Rijndael.Decrypt(encFavorit.url, masterpassword, usersalt);
                    decFavorit.position = Rijndael.Decrypt(encFavorit.position, masterpassword, usersalt);
                    decFavorit.creationDate = Rijndael.Decrypt(encFavorit.creationDate, masterpassword, usersalt);

                    // When the image text decrypts to blank, the stored text itself is converted
                    // to bytes instead; the Enc strings are left in place either way.
                    if (encFavorit.thumbnailEnc != null)
                    {
                        string decImage = Rijndael.Decrypt(encFavorit.thumbnailEnc, masterpassword, usersalt);
                        if (decImage != null && !string.IsNullOrWhiteSpace(decImage))
                        {
                            decFavorit.thumbnail = GeneralHelper.GetStringToBytes(decImage);
                        }
                        else
                        {
                            decFavorit.thumbnail = GeneralHelper.GetStringToBytes(encFavorit.thumbnailEnc);
                        }
                    }

                    if (encFavorit.faviconEnc != null)
                    {
                        string decFavicon = Rijndael.Decrypt(encFavorit.faviconEnc, masterpassword, usersalt);
                        if (decFavicon != null && !string.IsNullOrWhiteSpace(decFavicon))
                        {
                            decFavorit.favicon = GeneralHelper.GetStringToBytes(decFavicon);
                        }
                        else
                        {
                            decFavorit.favicon = GeneralHelper.GetStringToBytes(encFavorit.faviconEnc);
                        }
                    }

                    if (decFavorit.name != null && !string.IsNullOrWhiteSpace(decFavorit.name))
                    {
                        encFavorit.name = decFavorit.name;
                    }
                    if (decFavorit.url != null && !string.IsNullOrWhiteSpace(decFavorit.url))
                    {
                        encFavorit.url = decFavorit.url;
                    }
                    if(decFavorit.position !=null && ! string.IsNullOrWhiteSpace(decFavorit.position))
                    {
                        encFavorit.position = decFavorit.position;
                    }
                    if (decFavorit.creationDate != null && !string.IsNullOrWhiteSpace(decFavorit.creationDate))
                    {
                        encFavorit.creationDate = decFavorit.creationDate;
                    }

                    if (decFavorit.thumbnail != null)
                    {
                        encFavorit.thumbnail = decFavorit.thumbnail;
                    }
                    if (decFavorit.favicon != null)
                    {
                        encFavorit.favicon = decFavorit.favicon;
                    }

                }
                decrypted = true;
                }
                catch(Exception)
                {
                    return false;
                }
                return true;
            }
        }
        public void Dispose()
        {
        }
        /// <summary>
        /// Encrypts name, url, position and date and fills the thumbnail and icon text fields with
        /// the encrypted image bytes, then clears the decrypted flag. Entries not decrypted are
        /// already in stored form and are left as they are.
        /// </summary>
        public bool Encrypt()
        {
            // Order matters here: an empty list clears the flag even when it was not set, and only
            // after that does a list that is not decrypted return success untouched.
            if (Favorites == null)
            {
                Favorites = new List<BankingSecureFavorite>();
            }
            if (Favorites.Count == 0)
            {
                decrypted = false;
                return true;
            }
            if (!decrypted)
            {
                return true;
            }

            string usersalt = SecureContainer.GetSalt();
            // The null-conditional call turns a missing master password into null, which the blank
            // check turns into false instead of an exception.
            string masterpassword = SecureContainer.GetMasterPassword()?.ToString();
            if (string.IsNullOrWhiteSpace(masterpassword))
            {
                return false;
            }

            for (int i = 0; i < Favorites.Count; i++)
            {
                BankingSecureFavorite fav = Favorites[i];
                // Name, url, position and creationDate are encrypted in place, so these fields
                // hold encrypted text until Decrypt runs.
                fav.name = Rijndael.Encrypt(fav.name, masterpassword, usersalt);
                fav.url = Rijndael.Encrypt(fav.url, masterpassword, usersalt);
                fav.position = Rijndael.Encrypt(fav.position, masterpassword, usersalt);
                fav.creationDate = Rijndael.Encrypt(fav.creationDate, masterpassword, usersalt);

                // Images are written only when their byte arrays exist; a null array keeps
                // whatever Enc text the entry had, and the arrays themselves stay set.
                if (fav.thumbnail != null)
                {
                    string stringVal = GeneralHelper.GetBytesToString(fav.thumbnail);
                    fav.thumbnailEnc = Rijndael.Encrypt(stringVal, masterpassword, usersalt);
                }

                if (fav.favicon != null)
                {
                    string stringVal = GeneralHelper.GetBytesToString(fav.favicon);
                    fav.faviconEnc = Rijndael.Encrypt(stringVal, masterpassword, usersalt);
                }

            }
            decrypted = false;
            return true;
        }
    }
}
