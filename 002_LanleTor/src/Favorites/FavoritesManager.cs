/*
 * Process-wide static store of Favorite entries guarded by one lock. GetFavorites hands out the
 * live list and GetVisibleFavoritesOnly a new list of the same objects, and both stamp missing or
 * unparsable creation dates with the current UTC time. AddFavorite rejects blank urls and urls
 * that match an existing one ignoring case, and numbers new entries by list count. SetFavorites
 * swaps in a new list.
 */
using System;
using System.Collections.Generic;


using LanleTor.SecureHandling;
using LanleTor.Helper;

namespace LanleTor.Favorites
{
    public class FavoritesManager
    {
        private static List<Favorite> _Favorites = new List<Favorite>();
        private static readonly object lockObj = new object();

        /// <summary>
        /// The lock covers only the date stamping; callers get the live list and use it outside the
        /// lock.
        /// </summary>
        public static List<Favorite> GetFavorites()
        {
            lock (lockObj)
            {
                DateTime dt = DateTime.Now;
                foreach(Favorite fav in _Favorites)
                {
                    if(fav.creationDate==null || DateTime.TryParse(fav.creationDate,out dt) == false)
                    {
                        fav.creationDate = DateTime.UtcNow.ToString();
                    }
                }
                return _Favorites;
            }
        }
        public static void RemoveFavorite(Favorite fav)
        {
            lock (lockObj)
            {
                // Removes the first entry whose name, position and url all equal the argument's,
                // compared case-sensitively.
                for (int i = 0; i < _Favorites.Count; i++)
                {
                    if (fav.name.Equals(_Favorites[i].name) && fav.position.Equals(_Favorites[i].position) && fav.url.Equals(_Favorites[i].url))
                    {
                        _Favorites.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        public static void SetFavorites(List<Favorite> favorites)
        {
            // Null becomes an empty list, so _Favorites is never set to null here.
            if(favorites == null)
            {
                favorites = new List<Favorite>();
            }

            lock (lockObj)
            {
                // Clears the old list before swapping, so anyone still holding the old reference
                // sees it empty; the list given back itself is kept.
                if (_Favorites != favorites)
                {
                    _Favorites.Clear();
                }
                _Favorites=favorites;
            }
        }
        public static bool AddFavorite(Favorite fav,bool favcomesfromwinforms=false)
        {
            lock (lockObj)
            {
                if (string.IsNullOrWhiteSpace(fav.url))
                {
                    return false;
                }
                for(int i = 0; i < _Favorites.Count; i++)
                {
                    if (_Favorites[i].url.ToLower().Equals(fav.url.ToLower()))
                    {
                        return false;
                    }
                }
                fav.position=_Favorites.Count.ToString();
                _Favorites.Add(fav);
                return true;
            }
        }

        public static List<Favorite> GetVisibleFavoritesOnly()
        {
            lock (lockObj)
            {
                // Only the non-hidden entries are copied into the returned list, and the objects
                // are shared with the store.
                if (_Favorites == null)
                {
                    _Favorites = new List<Favorite>();
                }
                List<Favorite> favs = new List<Favorite>();
                DateTime dt = DateTime.Now;
                foreach (Favorite fav in _Favorites)
                {
                    if (!fav.isHidden)
                    {
                        if(fav.creationDate==null || DateTime.TryParse(fav.creationDate,out dt) == false)
                        {
                            fav.creationDate = DateTime.UtcNow.ToString();
                        }
                        favs.Add(fav);
                    }
                }
                return favs;
            }
        }
    }
}
