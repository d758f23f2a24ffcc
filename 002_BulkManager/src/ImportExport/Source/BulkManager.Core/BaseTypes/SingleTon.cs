namespace BulkManager.Core.BaseTypes
{
    public abstract class SingleTon<T>
        where T : new()
    {
        private static T instance;
        protected SingleTon() { }
        public static T Instance
        {
            get
            {
                if (SingleTon<T>.instance == null)
                    SingleTon<T>.instance = new T();
                return SingleTon<T>.instance;
            }
        }
    }
}
