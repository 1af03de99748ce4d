/*
 * Gives global access to one shared INativePlayerManager, which is a SimpleNativePlayerManager
 * created when the type initializes.
 */
using GARVOLIX.MediaSource.MediaSources.StreamSource;

namespace GARVOLIX.MediaSource.MediaSources
{
    public sealed class NativePlayerManagerSingleton
    {
        private static INativePlayerManager _instance = new SimpleNativePlayerManager();
        private static readonly object LockObj = new object();

        public static INativePlayerManager Instance
        {
            get
            {
                lock (LockObj)
                {
                    // Under the lock, it creates a replacement only if the field is null, so
                    // concurrent callers never build two instances.
                    return _instance ?? (_instance = new SimpleNativePlayerManager());
                }
            }
        }
    }
}
