namespace BulkManager.Core.Helpers
{
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Caching;

    /// <summary>
    /// The caching helper.
    /// </summary>
    public static class CachingHelper
    {
        #region Static Fields

        /// <summary>
        /// The sync lock.
        /// </summary>
        private static object syncLock = new object();

        /// <summary>
        /// The cache keys.
        /// </summary>
        private static List<string> cacheKeys = new List<string>();

        #endregion Static Fields

        #region Public Methods and Operators

        /// <summary>
        /// The add to cache.
        /// </summary>
        /// <param name="itemToCache">
        /// The item to cache.
        /// </param>
        /// <param name="cacheIdentifier">
        /// The cache identifier.
        /// </param>
        public static void AddToCache(object itemToCache, string cacheIdentifier)
        {
            // All writers share one lock, so the check for an existing entry and the insert happen
            // as one step. An identifier already present is never overwritten, so a caller must
            // remove it first to replace the value.
            lock (syncLock)
            {
                if (HttpRuntime.Cache[cacheIdentifier] == null)
                {
                    // A null item is neither cached nor recorded, so the next caller still gets a
                    // cache miss.
                    if (itemToCache != null)
                    {
                        // The key is recorded so ClearCache can remove the entry later. The list
                        // holds each identifier once.
                        AddKey(cacheIdentifier);

                        // The entry expires 60 minutes from now. TimeSpan.Zero as the sliding
                        // window means there is no sliding expiry.
                        HttpRuntime.Cache.Insert(cacheIdentifier, itemToCache, null, System.DateTime.Now.AddMinutes(60), System.TimeSpan.Zero);
                    }
                }
            }
        }

        /// <summary>
        /// The add to cache.
        /// </summary>
        /// <param name="itemToCache">
        /// The item to cache.
        /// </param>
        /// <param name="cacheIdentifier">
        /// The cache identifier.
        /// </param>
        /// <param name="fileNameToWatch">
        /// The file name to watch.
        /// </param>
        public static void AddToCache(object itemToCache, string cacheIdentifier, string fileNameToWatch)
        {
            lock (syncLock)
            {
                if (HttpRuntime.Cache[cacheIdentifier] == null)
                {
                    AddKey(cacheIdentifier);

                    // The entry also leaves the cache as soon as the watched file changes,
                    // whichever comes first with the 60-minute expiry. fileNameToWatch is a
                    // virtual path mapped through IOHelper.MapPath.
                    HttpRuntime.Cache.Insert(
                        cacheIdentifier, 
                        itemToCache, 
                        new CacheDependency(IOHelper.MapPath(fileNameToWatch)), 
                        System.DateTime.Now.AddMinutes(60), 
                        System.TimeSpan.Zero);
                }
            }
        }

        /// <summary>
        /// The add to cache.
        /// </summary>
        /// <param name="itemToCache">
        /// The item to cache.
        /// </param>
        /// <param name="cacheIdentifier">
        /// The cache identifier.
        /// </param>
        /// <param name="fileNameToWatch">
        /// The file name to watch.
        /// </param>
        /// <param name="isFullPath">
        /// The is full path.
        /// </param>
        public static void AddToCache(object itemToCache, string cacheIdentifier, string fileNameToWatch, bool isFullPath)
        {
            lock (syncLock)
            {
                if (HttpRuntime.Cache[cacheIdentifier] == null)
                {
                    AddKey(cacheIdentifier);

                    // With isFullPath true, fileNameToWatch is used as given as a physical path.
                    // Otherwise it is mapped like a virtual path.
                    HttpRuntime.Cache.Insert(
                        cacheIdentifier, 
                        itemToCache, 
                        new CacheDependency(isFullPath ? fileNameToWatch : IOHelper.MapPath(fileNameToWatch)), 
                        System.DateTime.Now.AddMinutes(60), 
                        System.TimeSpan.Zero);
                }
            }
        }

        /// <summary>
        /// The get from cache.
        /// </summary>
        /// <param name="cacheIdentifier">
        /// The cache identifier.
        /// </param>
        /// <typeparam name="T">
        /// </typeparam>
        /// <returns>
        /// The <see cref="T"/>.
        /// </returns>
        public static T GetFromCache<T>(string cacheIdentifier) where T : class
        {
            // This read takes no lock. It returns null when the entry is missing or expired, and
            // also when the entry holds a type other than T.
            return HttpRuntime.Cache[cacheIdentifier] as T;
        }

        /// <summary>
        /// The remove from cache.
        /// </summary>
        /// <param name="cacheIdentifier">
        /// The cache identifier.
        /// </param>
        public static void RemoveFromCache(string cacheIdentifier)
        {
            lock (syncLock)
            {
                if (HttpRuntime.Cache[cacheIdentifier] != null)
                {
                    HttpRuntime.Cache.Remove(cacheIdentifier);
                }
            }
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// The add key.
        /// </summary>
        /// <param name="key">
        /// The key.
        /// </param>
        private static void AddKey(string key)
        {
            // Every caller already holds syncLock, so the check and the add cannot race.
            if (!CacheKeys.Contains(key))
            {
                CacheKeys.Add(key);
            }
        }

        public static void ClearCache()
        {
            // The lock is re-entrant, so RemoveFromCache and SetKeys can take it again inside this
            // block. Removing entries does not change the key list, so the loop can iterate it
            // directly.
            lock (syncLock)
            {
                foreach (string key in CacheKeys)
                {
                    RemoveFromCache(key);
                }
                // Replacing the list also drops keys whose entries had already expired or been
                // removed.
                SetKeys(new List<string>());
            }
        }
        #endregion Methods

        #region Properties

        /// <summary>
        /// Gets the cache keys.
        /// </summary>
        private static List<string> CacheKeys
        {
            get
            {
                return cacheKeys;
            }
        }

        /// <summary>
        /// The set keys.
        /// </summary>
        /// <param name="keys">
        /// The keys.
        /// </param>
        private static void SetKeys(List<string> keys)
        {
            lock (syncLock)
            {
                cacheKeys = keys;
            }
        }

        #endregion Properties
    }
}
