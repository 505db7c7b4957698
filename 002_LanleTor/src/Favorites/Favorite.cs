/*
 * Represents one favorite with display fields, hidden flags and a malware hint. Its thumbnail and
 * favicon are kept as Base64 text that serializes, and the thumbnail bytes sit in a cache field
 * excluded from JSON. Images decode lazily: the thumbnail getters fill the byte cache from
 * thumbnailEnc on first use, and the favicon getters fetch the icon through GeneralHelper when
 * faviconEnc is null. The converting getters catch every exception and return null instead.
 */
using System;
using System.Windows.Media.Imaging;
using System.Drawing;

using LanleTor.SecureHandling;
using LanleTor.Helper;

using Newtonsoft.Json;

namespace LanleTor.Favorites
{
    public class Favorite
    {
        public string name="";
        public string url="";
        public string position="";
        public string creationDate = DateTime.UtcNow.ToString();
        public bool isHidden = false;
        public bool DomainisPossibleMalware = false;
        public string Domain;
        public bool isHiddenInSearch = false;

		/// <summary>
		/// The cached thumbnail bytes; thumbnailEnc holds the Base64 text built from them.
		/// </summary>
		[JsonIgnore]
		[System.Runtime.Serialization.IgnoreDataMember]
        private byte[] thumbnail=null;
        public string faviconEnc;
        public string thumbnailEnc;

        public Favorite()
        {

        }
        
        public Favorite(string name, string url)
        {
            this.name = name;
            this.url = url;
            // A blank name falls back to the url, so Favorite("", "a.org") shows as a.org.
            if(name==null || string.IsNullOrWhiteSpace(name))
            {
                this.name = url;
            }
            try
            {
                // faviconEnc has no initial value, so every construction through the name and url
                // constructor tries to fetch the favicon for the url; any exception is swallowed.
                if (faviconEnc == null)
                {
                    faviconEnc = Base64.GetBase64(loadFavIcon());
                }
            }
            catch(Exception)
            {
            }
            try
            {
                if (thumbnailEnc != null)
                {
                    thumbnail = GeneralHelper.GetStringToBytes(Base64.GetStringFromBase64(thumbnailEnc));
                }
            }
            catch(Exception)
            {
            }
        }
        /// <summary>
        /// Runs the name and url constructor first, so this.url is already set when the domain is
        /// derived from it in the absence of an explicit domain.
        /// </summary>
        public Favorite(string name, string url,bool DomainIsPossibleMalware, string domain=null) : this(name,url)
        {
            this.DomainisPossibleMalware = DomainIsPossibleMalware;
            if (domain != null)
            {
                this.Domain = domain;
            } else
            {
                this.Domain = GeneralHelper.GetDomain(this.url);
            }
        }

        /// <summary>
        /// Sets the byte cache and its Base64 text together, so both forms describe the same image.
        /// </summary>
        public void setThumbnailByte(byte[] thumb)
        {
            thumbnail = thumb;
            thumbnailEnc = Base64.GetBase64(GeneralHelper.GetBytesToString(thumbnail));
        }

        public override string ToString()
        {
            return name;
        }

        public byte[] getThumbnailBytes()
        {
            return thumbnail;
        }

        public BitmapImage GetThumbnail()
        {
            BitmapImage image = null;
            try
            {
                // Fills the byte cache from thumbnailEnc on first use, so later calls skip the
                // decoding.
                if (thumbnail == null && thumbnailEnc != null)
                {
                    thumbnail = GeneralHelper.GetStringToBytes(Base64.GetStringFromBase64(thumbnailEnc));
                }
                if (thumbnail != null)
                {
                    using (Bitmap bitmap = GraphicsHelper.ByteArrayToBitmap(thumbnail))
                    {
                        image = GraphicsHelper.BitmapToWPFBitmap(bitmap);
                    }
                }
            }
            catch(Exception)
            {
            }

            return image;
        }

        /// <summary>
        /// The Bitmap is returned undisposed, so the caller owns it and must dispose it.
        /// </summary>
        public Bitmap getThumbnailBitmap()
        {
            Bitmap image = null;
            try
            {
                if (thumbnail == null && thumbnailEnc!=null)
                {
                    thumbnail = GeneralHelper.GetStringToBytes(Base64.GetStringFromBase64(thumbnailEnc));
                }
                if (thumbnail != null)
                {
                    image = GraphicsHelper.ByteArrayToBitmap(thumbnail);
                }
            }
            catch (Exception)
            {
            }

            return image;
        }

        /// <summary>
        /// Returns null when fetching or converting the icon throws.
        /// </summary>
        private string loadFavIcon()
        {
            try
            {
                return GeneralHelper.GetBytesToString(GeneralHelper.getFavIcon(url));
            }
            catch (Exception)
            {
            }
            return null;
        }

        public BitmapImage getFavIconASBitmap()
        {
            BitmapImage image = null;
            try
            {
                // Whenever faviconEnc is still null the icon is fetched again, so a failed fetch
                // is repeated on each call.
                if (faviconEnc==null)
                {
                    faviconEnc = Base64.GetBase64(loadFavIcon());
                }
                if (faviconEnc != null) { 
                    using (Bitmap bitmap = GraphicsHelper.ByteArrayToBitmap(GeneralHelper.GetStringToBytes(Base64.GetStringFromBase64(faviconEnc))))
                    {
                        image = GraphicsHelper.BitmapToWPFBitmap(bitmap);
                    }
                }
            }
            catch(Exception)
            {
            }
            return image;
        }

        /// <summary>
        /// Uses the same lazy fetch as the bitmap getter and returns the decoded bytes, or null on
        /// any exception.
        /// </summary>
        public byte[] getFavIconAsByte()
        {
            try
            {
                if (faviconEnc == null)
                {
                    faviconEnc = Base64.GetBase64(loadFavIcon());
                }
                if (faviconEnc != null)
                {
                    return GeneralHelper.GetStringToBytes(Base64.GetStringFromBase64(faviconEnc));
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
