/*
 * Lazily creates one shared instance for each closed type T on the first read of Instance.
 * Creation is guarded by a lock held per T, so concurrent first reads build only one object.
 */
namespace BulkManager.Core.BaseTypes
{
    public abstract class SingleTon<T>
        where T : new()
    {
        private static T instance;
        private static readonly object instanceLock = new object();
        protected SingleTon() { }
        public static T Instance
        {
            get
            {
                // Every read takes the lock, not only the first, so the null check and the
                // creation cannot interleave between threads.
                lock (instanceLock)
                {
                    if (SingleTon<T>.instance == null)
                        SingleTon<T>.instance = new T();
                    return SingleTon<T>.instance;
                }
            }
        }
    }
}
