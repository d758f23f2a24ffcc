/*
 * Lazily creates one license Validator for BulkManager and hands it out on every later read.
 * ResetCache clears it, so the next Instance read builds a new Validator.
 */
using PackageGarden.Licensing;

namespace BulkManager.Core
{
    public sealed class ProductLicense
    {
        static Validator _instance;
        public const string LicensefilePath = "~/bin/bulkmanager.lic";
        static readonly object SyncRoot = new object();
        public static Validator Instance
        {
            get
            {
                // Once built, the instance is returned without taking the lock.
                if (_instance != null) return _instance;
                lock (SyncRoot)
                {
                    _instance = new Validator("BulkManager", "certificate.cer",
                                                  "bulkmanager.lic", "bulkmanager.licenses", 2);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Takes the same lock that Instance uses when it builds the Validator.
        /// </summary>
        public static void ResetCache()
        {
            lock (SyncRoot)
            {
                _instance = null;
            }
        }
    }
}
