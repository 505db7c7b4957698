/*
 * Plain record for one favorite: name, url, list position, a creation date set to the UTC time
 * when the object is built, and a thumbnail held both as bytes and as an encrypted text field. The
 * byte array is excluded from JSON and data-contract serialization, so only thumbnailEnc carries
 * the image in serialized output.
 */
using System;
using System.Windows.Media.Imaging;

using LanleTor.SecureHandling;
using LanleTor.Helper;

using Newtonsoft.Json;

namespace LanleTor.Favorites
{
    public class BaseFavorite
    {
        public string name = "";
        public string url = "";
        public string position = "";
        public string creationDate = DateTime.UtcNow.ToString();


		[JsonIgnore]
		[System.Runtime.Serialization.IgnoreDataMember]
        public byte[] thumbnail;

        public string thumbnailEnc;

        public BaseFavorite()
        {

        }
        public BaseFavorite(string name, string url)
        {
            this.name = name;
            this.url = url;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Returns null when there is no thumbnail or the conversion throws; the intermediate
        /// Bitmap is disposed once the WPF image is made.
        /// </summary>
        public BitmapImage GetThumbnail()
        {
            BitmapImage image = null;
            try
            {
                if (thumbnail != null)
                {
                    using (System.Drawing.Bitmap bitmap = GraphicsHelper.ByteArrayToBitmap(thumbnail))
                    {
                        image = GraphicsHelper.BitmapToWPFBitmap(bitmap);
                    }
                }
            }
            catch (Exception)
            {
            }

            return image;
        }

    }
}
