/*
 * Holds the browser's download records in a dictionary keyed by id, behind one lock that most
 * members take. Records can be added, updated by id, removed, flagged for cancel, or given new
 * tick-based ids. Encrypt and Decrypt convert each record's text fields between plaintext and
 * Rijndael ciphertext, using the master password and salt from SecureContainer. The decrypted flag
 * keeps the two calls alternating: Encrypt refuses to run unless Decrypt ran first, and Decrypt
 * does nothing a second time. While encrypted, the isCanceled and isComplete flags are kept as
 * ciphertext in their lowercase string twins, iscanceled and iscomplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrowserSubProcess.SecureHandling;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Rijndael = BrowserSubProcess.SecureHandling.Rijndael;
using System.Threading;
using System.Security.Authentication;
using System.Xml.Linq;
using static LanleTor.GeneralHelper;
using LanleTor;
using LanleTor.Downloads;

namespace BrowserSubProcess.Downloads
{
    public class SecureDownloads : SecureObject
    {
        /// <summary>
        /// True while the records hold plaintext. Decrypt sets it and Encrypt clears it, and both
        /// do so even when the dictionary is empty.
        /// </summary>
        private bool decrypted = false;
        private Dictionary<String, SecureDownload> Downloads = new Dictionary<string, SecureDownload>(); // id | download
        /// <summary>
        /// Guards Downloads and the decrypted flag; every method here except GetDownloads() and
        /// Dispose locks on it.
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// cancels all downloads
        /// </summary>
        public void cancelAll()
        {
            lock (lockObj)
            {
                foreach (KeyValuePair<string, SecureDownload> item in Downloads)
                {
                    // Only the cancel request flag is set; isCanceled and isComplete stay as they
                    // are, so allCanceled can still return false right after this.
                    item.Value.cancel = true;
                }
            }
        }

        /// <summary>
        /// Returns true when each record is complete or canceled, and also when there are no
        /// records at all.
        /// </summary>
        public bool allCanceled()
        {
            lock (lockObj)
            {
                foreach (KeyValuePair<string, SecureDownload> item in Downloads)
                {
                    if (!item.Value.isComplete && !item.Value.isCanceled)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void removeDownload(SecureDownload download)
        {
            lock (lockObj)
            {
                foreach (KeyValuePair<string, SecureDownload> item in Downloads)
                {
                    // Matches by reference, not by id, so a different object with the same id is
                    // not removed.
                    if (item.Value == download)
                    {
                        Downloads.Remove(item.Key);
                        // Leaving the loop right after Remove matters, because continuing to
                        // enumerate a dictionary that changed during the loop would throw.
                        break;
                    }
                }
            }
        }

        public void clearDownload()
        {
            lock (lockObj)
            {
                Downloads.Clear();
            }
        }

        /// <summary>
        /// get all downloads
        /// </summary>
        /// <param name="downloads">output list</param>
        public void GetDownloads(out List<SecureDownload> downloads)
        {
            lock (lockObj)
            {
                // The list is new, so callers may iterate it outside the lock, but the records in
                // it are the same objects as in the dictionary.
                downloads = Downloads.Values.ToList();
            }
        }

        public Dictionary<String, SecureDownload> GetDownloads()
        {
            // Returns the dictionary instance itself without taking the lock, so any change made
            // through it acts on the stored records directly.
            return Downloads;
        }

        public void setDownload(SecureDownload sd)
        {
            lock (lockObj)
            {
                // A record whose id is not stored yet is ignored here; only addDownload inserts
                // records.
                if (Downloads.ContainsKey(sd.id))
                {
                    // Fields are copied onto the stored record rather than replacing it, so other
                    // references to that record see the new values.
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
                }
            }
        }

        public void SetDownloads(Dictionary<String, SecureDownload> downloads)
        {
            lock (lockObj)
            {
                // The passed dictionary becomes the store itself, not a copy.
                this.Downloads = downloads;
            }
        }

        public void addDownload(SecureDownload downl)
        {
            lock (lockObj)
            {
                // position is the count before insertion, as text: with three records stored, the
                // new one gets "3". It is set on the passed record even when its id is already
                // present and nothing is added.
                downl.position = this.Downloads.Count.ToString();
                if (!this.Downloads.ContainsKey(downl.id))
                {
                    this.Downloads.Add(downl.id, downl);
                }
            }
        }

        public void unmarkDownloadIds()
        {
            lock (lockObj)
            {
                // The records go into a new dictionary because the keys of the one being
                // enumerated cannot be changed in place.
                Dictionary<String, SecureDownload> temt = new Dictionary<String, SecureDownload>();
                foreach (KeyValuePair<string, SecureDownload> item in this.Downloads)
                {
                    // Keys starting with "_" are kept. Every other record gets "_" followed by
                    // DateTime.Now.Ticks, used both as its new key and as its id.
                    if (!item.Key.StartsWith("_"))
                    {
                        String time = "_" + DateTime.Now.Ticks.ToString();
                        item.Value.id = time;
                        temt.Add(time, item.Value);
                    }
                    else
                    {
                        temt.Add(item.Key, item.Value);
                    }
                    // Add throws on a duplicate key, so the tick-based keys must differ; the pause
                    // between items spaces the clock readings apart.
                    Thread.Sleep(1);
                }
                this.Downloads = temt;
            }
        }


        /// <summary>
        /// has to be the only function that works with downloads in memory. No extra variables are allowed. (for security reasons)
        /// </summary>
        /// <returns>true if successful</returns>
        public bool Decrypt()
        {
            lock (lockObj)
            {
                // Without both passwords nothing can be decrypted, yet true is returned and
                // decrypted stays false, so a later Encrypt returns false.
                if (decrypted || !SecureContainer.HasUserPassword() || !SecureContainer.HasMasterPassword())
                    return true;
                else if (this.Downloads.Count == 0)
                {
                    // An empty store counts as decrypted, which lets a following Encrypt succeed.
                    decrypted = true;
                    return true;
                }
                String salt = SecureContainer.getSalt();
                // Prefixing an empty string turns a null password into an empty string, which the
                // next check rejects.
                String password = "" + SecureContainer.GetMasterPassword();
                if (String.IsNullOrWhiteSpace(password))
                    return false;

                foreach (SecureDownload item in Downloads.Values)
                {
                    item.name = Rijndael.Decrypt(item.name, password, salt);
                    item.url = Rijndael.Decrypt(item.url, password, salt);
                    item.position = Rijndael.Decrypt(item.position, password, salt);
                    item.savePath = Rijndael.Decrypt(item.savePath, password, salt);
                    item.id = Rijndael.Decrypt(item.id, password, salt);
                    // The flags come back as text. A blank result leaves the current bool value
                    // unchanged, and any other text goes to bool.Parse.
                    String value1 = Rijndael.Decrypt(item.iscanceled, password, salt);
                    String value2 = Rijndael.Decrypt(item.iscomplete, password, salt);
                    if (!String.IsNullOrWhiteSpace(value1))
                    {
                        item.isCanceled = bool.Parse(value1);
                    }
                    if (!String.IsNullOrWhiteSpace(value2))
                    {
                        item.isComplete = bool.Parse(value2);
                    }
                    // Pending cancel requests are cleared, and any record that is neither complete
                    // nor canceled is marked canceled, so allCanceled is true for freshly
                    // decrypted data.
                    item.cancel = false;
                    if (!item.isComplete && !item.isCanceled)
                    {
                        item.isCanceled = true;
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
                if (!decrypted)
                    return false;
                else if (this.Downloads.Count == 0)
                {
                    decrypted = false;
                    return true;
                }

                String salt = SecureContainer.getSalt();
                String password = "" + SecureContainer.GetMasterPassword();
                if (String.IsNullOrWhiteSpace(password))
                    return false;

                foreach (SecureDownload item in Downloads.Values)
                {

                    item.name = Rijndael.Encrypt(item.name, password, salt);
                    item.url = Rijndael.Encrypt(item.url, password, salt);
                    item.position = Rijndael.Encrypt(item.position, password, salt);
                    item.savePath = Rijndael.Encrypt(item.savePath, password, salt);
                    item.id = Rijndael.Encrypt(item.id, password, salt);
                    // The bools are written as "True" or "False" into the string twins, the form
                    // that Decrypt later hands to bool.Parse.
                    item.iscanceled = Rijndael.Encrypt(item.isCanceled.ToString(), password, salt);
                    item.iscomplete = Rijndael.Encrypt(item.isComplete.ToString(), password, salt);
                }
                decrypted = false;
                return true;
            }
        }
    }
}
