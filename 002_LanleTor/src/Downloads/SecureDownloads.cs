/*
 * Keeps downloads in an id-keyed dictionary behind one lock and converts every entry's text fields
 * between plain and encrypted form in place. The decrypted flag tracks the current form: Decrypt
 * does nothing once it is set, Encrypt does nothing unless it is set, and each successful call
 * flips it. Decrypt also rebuilds isCanceled and isComplete from their stored strings and marks
 * every unfinished entry canceled, while Encrypt writes those bools back into the strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanleTor.SecureHandling;

namespace LanleTor.Downloads {
    public class SecureDownloads : SecureObject {
        /// <summary>
        /// Keyed by download id. Encrypt and Decrypt rewrite each entry's id field but never the
        /// keys, so after Encrypt a key no longer equals its entry's id.
        /// </summary>
        private Dictionary<string, SecureDownload> Downloads = new Dictionary<string, SecureDownload>();
        private readonly object lockObj = new object();
        public bool decrypted = false;

        /// <summary>
        /// Only raises the cancel request on each entry and leaves isCanceled and isComplete
        /// unchanged.
        /// </summary>
        public void CancelAll()
        {
            lock (lockObj)
            {
                foreach (var item in Downloads)
                {
                    item.Value.cancel = true;
                }
            }
        }

        /// <summary>
        /// True when every entry is complete or canceled; an empty store also gives true.
        /// </summary>
        public bool AllCanceled()
        {
            lock (lockObj)
            {
                foreach (var item in Downloads)
                {
                    if (!item.Value.isComplete && !item.Value.isCanceled)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Matches by object reference rather than id, and returns right after the removal because
        /// continuing to enumerate a Dictionary after changing it throws.
        /// </summary>
        public void RemoveDownload(SecureDownload download)
        {
            lock (lockObj)
            {
                foreach (KeyValuePair<string,SecureDownload> dic in Downloads)
                {
                    if (dic.Value == download)
                    {
                        Downloads.Remove(dic.Key);
                        return;
                    }
                }
            }
        }
        
        public void ClearDownload()
        {
            lock (lockObj)
            {
                Downloads.Clear();
            }
        }
        /// <summary>
        /// Copies every field of sd onto the stored entry with the same id, so holders of that
        /// stored object see the new values; an id not present is ignored rather than added.
        /// </summary>
        public void SetDownload(SecureDownload sd)
        {
            lock (lockObj)
            {
                if (Downloads.ContainsKey(sd.id))
                {
                    Downloads[sd.id].cancel = sd.cancel;
                    Downloads[sd.id].currentSpeed = sd.currentSpeed;
                    Downloads[sd.id].id = sd.id;
                    Downloads[sd.id].iscanceled = sd.iscanceled;
                    Downloads[sd.id].isCanceled = sd.isCanceled;
                    Downloads[sd.id].isComplete = sd.isComplete;
                    Downloads[sd.id].iscomplete = sd.iscomplete;
                    Downloads[sd.id].name = sd.name;
                    Downloads[sd.id].percentComplete = sd.percentComplete;
                    Downloads[sd.id].position = sd.position;
                    Downloads[sd.id].receivedBytes = sd.receivedBytes;
                    Downloads[sd.id].savePath = sd.savePath;
                    Downloads[sd.id].totalBytes = sd.totalBytes;
                    Downloads[sd.id].url = sd.url;
                    Downloads[sd.id]._cancel = sd._cancel;
                }
            }
        }

        /// <summary>
        /// The list is a new snapshot taken under the lock, but its items are the same
        /// SecureDownload objects the store holds.
        /// </summary>
        public void GetDownloads(out List<SecureDownload> downloads)
        {
            lock (lockObj)
            {
                downloads = Downloads.Values.ToList<SecureDownload>();
            }
        }
        /// <summary>
        /// Returns the live dictionary itself, so a caller changing it changes the store.
        /// </summary>
        public Dictionary<string,SecureDownload> GetDownloads()
        {
            return Downloads;
        }

        /// <summary>
        /// Adopts the caller's dictionary as is; SetDownload and AddDownload look entries up by id,
        /// so they only find entries whose key equals that id.
        /// </summary>
        public void SetDownloads(Dictionary<string, SecureDownload> downloads)
        {
            lock (lockObj)
            {
                this.Downloads = downloads;
            }
        }

        public void AddDownload(SecureDownload downl)
        {
            lock (lockObj)
            {
                // The position is the entry count before adding, so with three entries the new one
                // gets "3"; it is assigned even when the id already exists and the download is not
                // added.
                downl.position = Downloads.Count.ToString();
                if (!Downloads.ContainsKey(downl.id))
                {
                    Downloads.Add(downl.id, downl);
                }
            }
        }

        /// <summary>
        /// Rebuilds the dictionary so every key starts with an underscore: keys already marked are
        /// kept, and each other entry gets a new key of "_" plus the current tick count, written
        /// into its id as well.
        /// </summary>
        public void UnmarkDownloadIds()
        {
            lock (lockObj)
            {
                Dictionary<string, SecureDownload> newDict = new Dictionary<string, SecureDownload>();
                foreach (KeyValuePair<string, SecureDownload> dic in Downloads)
                {
                    if (dic.Key.StartsWith("_")==false)
                    {
                        string newKey= "_"+DateTime.Now.Ticks.ToString();//should be unique!
                        dic.Value.id = newKey;
                        newDict.Add(newKey, dic.Value);
                    }
                    else
                    {
                        newDict.Add(dic.Key, dic.Value);
                    }
                    // The one-millisecond pause after each entry spaces out the DateTime.Now
                    // readings used for new keys, so a store of n entries holds the lock for at
                    // least n milliseconds.
                    System.Threading.Thread.Sleep(1);
                }

                Downloads = newDict;
            }

        }
        //##### BASEFUNCTIONS

        public bool Decrypt()
        {
            lock (lockObj)
            { 
                // When not yet decrypted and either password is missing, this reports success but
                // leaves the flag false, so a later call tries again.
                if (decrypted || !SecureContainer.HasUserPassword() || !SecureContainer.HasMasterPassword())
                {
                    return true;
                }
                if (Downloads.Count == 0)
                {
                    decrypted = true;
                    return true;
                }

                string usersalt = SecureContainer.GetSalt();
                string masterpassword = SecureContainer.GetMasterPassword().ToString();
                // A blank master password returns false with every entry still encrypted.
                if (string.IsNullOrWhiteSpace(masterpassword))
                {
                    return false;
                }

                // Each entry is decrypted into a scratch object, and a field is copied back only
                // when its result is not blank, so a field that does not decrypt keeps its stored
                // text.
                foreach (SecureDownload encDown in Downloads.Values)
                {
                    SecureDownload decDown = new SecureDownload();
                    decDown.name= Rijndael.Decrypt(encDown.name, masterpassword, usersalt);
                    decDown.url = Rijndael.Decrypt(encDown.url, masterpassword, usersalt);
                    decDown.position = Rijndael.Decrypt(encDown.position, masterpassword, usersalt);
                    decDown.savePath = Rijndael.Decrypt(encDown.savePath, masterpassword, usersalt);
                    decDown.id = Rijndael.Decrypt(encDown.id, masterpassword, usersalt);
                    string iscanceled = Rijndael.Decrypt(encDown.iscanceled, masterpassword, usersalt);
                    string iscomplete = Rijndael.Decrypt(encDown.iscomplete, masterpassword, usersalt);
                    // A blank decrypted flag falls back to the stored string; bool.Parse accepts
                    // only true or false in any letter case and throws on other text, which
                    // nothing here catches.
                    if (iscanceled == null || (iscanceled != null && string.IsNullOrWhiteSpace(iscanceled)))
                    {
                        iscanceled = encDown.iscanceled;
                    }
                    if (iscomplete == null || (iscomplete != null && string.IsNullOrWhiteSpace(iscomplete)))
                    {
                        iscomplete = encDown.iscomplete;
                    }
                    if (!string.IsNullOrWhiteSpace(iscanceled))
                    {
                        encDown.isCanceled = bool.Parse(iscanceled);
                    }
                    if (!string.IsNullOrWhiteSpace(iscomplete))
                    {
                        encDown.isComplete = bool.Parse(iscomplete);
                    }
                    // Any cancel request saved with the entry is cleared on load.
                    encDown.cancel = false;



                    if (decDown.name != null && !string.IsNullOrWhiteSpace(decDown.name))
                    {
                        encDown.name = decDown.name;
                    }
                    if (decDown.url != null && !string.IsNullOrWhiteSpace(decDown.url))
                    {
                        encDown.url = decDown.url;
                    }
                    if(decDown.position!=null && !string.IsNullOrWhiteSpace(decDown.position))
                    {
                        encDown.position = decDown.position;
                    }
                    if(decDown.savePath!=null && !string.IsNullOrWhiteSpace(decDown.savePath))
                    {
                        encDown.savePath = decDown.savePath;
                    }
                    if (decDown.id != null && !string.IsNullOrWhiteSpace(decDown.id))
                    {
                        encDown.id = decDown.id;
                    }
                    // An entry stored with both flags False comes back canceled, so after Decrypt
                    // every entry counts as finished for AllCanceled.
                    if(encDown.isComplete == false && encDown.isCanceled == false) //download loaded and wasnt complete set it to fail!!!!
                    {
                        encDown.isCanceled = true;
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
                // Unlike Decrypt, calling this while already encrypted returns false.
                if (!decrypted)
                {
                    return false;
                }
                if (Downloads.Count == 0)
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

                // Encrypts name, url, position, save path and id in place, and writes the bools as
                // "True" or "False" into the flag strings before encrypting them; byte counts,
                // speed and percentage stay plain.
                foreach (SecureDownload Down in Downloads.Values)
                {
                    Down.name = Rijndael.Encrypt(Down.name, masterpassword, usersalt);
                    Down.url = Rijndael.Encrypt(Down.url, masterpassword, usersalt);
                    Down.position = Rijndael.Encrypt(Down.position, masterpassword, usersalt);
                    Down.savePath = Rijndael.Encrypt(Down.savePath, masterpassword, usersalt);
                    Down.id=Rijndael.Encrypt(Down.id, masterpassword, usersalt);
                    Down.iscanceled = Rijndael.Encrypt(Down.isCanceled.ToString(), masterpassword, usersalt);
                    Down.iscomplete = Rijndael.Encrypt(Down.isComplete.ToString(), masterpassword, usersalt);
                }
                decrypted = false;
                return true;
            }
        }
    }
}
