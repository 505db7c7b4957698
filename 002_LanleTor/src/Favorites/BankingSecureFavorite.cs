/*
 * Represents one saved site as a favorite built on BaseFavorite, holding a name, URL, domain, a
 * possible-malware flag and visibility flags. The favicon bytes are fetched through GeneralHelper
 * on first request and then cached in the favicon field. That byte cache and the own/public type
 * are excluded from both JSON and data-contract serialization, while faviconEnc and the flags are
 * written as plain public fields. The image getters turn stored bytes into GDI+ or WPF images
 * through GraphicsHelper and return null on any failure.
 */
using Newtonsoft.Json;
using LanleTor.Helper;
using System;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace LanleTor.Favorites
{
    public class BankingSecureFavorite:BaseFavorite
    {

        public enum FavoriteType { own, pub }
        public bool isHidden = false;

        public bool DomainisPossibleMalware = false;
        public string Domain;


        public bool isHiddenInSearch = false;
        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        private FavoriteType _type = FavoriteType.own;


        [Newtonsoft.Json.JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public byte[] favicon = null;

        /// <summary>
        /// Serialized as a plain string field, unlike favicon, which neither serializer writes.
        /// </summary>
        public string faviconEnc = null;

        public BankingSecureFavorite()
        {
        }




        public FavoriteType setfavoriteType
        {
            set
            {
                _type = value;
            }
         
        }
        public string favoriteType
        {
            get
            {
                // Maps own to "Private" and any other value to "Public", so pub reads as "Public".
                if (_type == FavoriteType.own)
                {
                    return "Private";
                }else
                {
                    return "Public";
                }
            }
        }

        public BankingSecureFavorite(string name, string url, bool DomainIsPossibleMalware, string domain=null)
        {
            // A null name falls back to the URL. A null domain is derived from the URL by
            // GeneralHelper.GetDomain, while a passed domain is kept as given.
            if(name==null)
            {
                name = url;
            }
            this.name = name;
            this.url = url;
            DomainisPossibleMalware = DomainIsPossibleMalware;
            if (domain!=null)
            {
                Domain = domain;
            }else
            {
                Domain = GeneralHelper.GetDomain(this.url);
            }
            
        }

        public override string ToString()
        {

            return this.name;
        }







        public BitmapImage getFavIcon()
        {
            BitmapImage img=null;
            try
            {
                // Fetches and caches the favicon bytes on first use. If the fetch gives null, the
                // next call tries again.
                if (favicon == null)
                {
                    favicon = GeneralHelper.getFavIcon(this.url);
                }
                if (favicon != null)
                {
                    // The temporary GDI+ bitmap is disposed once it has been converted, and any
                    // exception along the way yields null.
                    using (Bitmap bitmap = GraphicsHelper.ByteArrayToBitmap(favicon))
                    {
                        img = GraphicsHelper.BitmapToWPFBitmap(bitmap);
                    }
                }

            }catch(Exception)
            {

            }
            return img;
        }
        public byte[] getFavIconAsByte()
        {

            try
            {
                // Shares the cache with getFavIcon, so whichever runs first does the fetch. A
                // fetch exception returns null and leaves the cache empty.
                if (favicon == null)
                {
                    favicon = GeneralHelper.getFavIcon(this.url);
                }
                return favicon;
            }catch(Exception)
            {

            }
            return null;
        }

        public Bitmap getThumbnailBitmap()
        {
            Bitmap img = null;
            try
            {
                // Decodes the inherited thumbnail bytes anew on every call, so each call returns a
                // separate Bitmap. Missing or undecodable bytes give null.
                if (thumbnail != null)
                {
                    img = GraphicsHelper.ByteArrayToBitmap(thumbnail);
                }
            }
            catch (Exception)
            {

            }
            return img;
        }
    }
}
