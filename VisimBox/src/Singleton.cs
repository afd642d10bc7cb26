/*
 * Lazily creates one shared T for each closed generic type on the first Instance read. Every read
 * takes the lock, so concurrent first reads create only one instance.
 */
namespace VisimBox
{
    public class Singleton<T> where T : class, new()
    {
        private static T instance = null;
        private static readonly object padlock = new object();

        public static T Instance
        {
            get
            {
                lock (padlock)
                {
                    if (instance == null)
                        instance = new T();
                    return instance;
                }
            }
        }

    }
}
