/*
 * Holds one shared DecoderProcessPoolManager, created in the static constructor and returned by
 * Instance, whose getter takes LockObj and creates a new manager if the field is null.
 */
namespace GARVOLIX.MediaSource.MediaSources.Proxy
{
    using GARVOLIX.MarshalObjects.Marshal;

    public sealed class NativePlayerManagerSingleton
    {
        private static IDecoderProcessPoolManager _instance;
        private static readonly object LockObj = new object();

        static NativePlayerManagerSingleton()
        {
            _instance = new DecoderProcessPoolManager();
        }

        public static IDecoderProcessPoolManager Instance
        {
            get
            {
                lock (LockObj)
                {
                    return _instance ?? (_instance = new DecoderProcessPoolManager());
                }
            }
        }
    }
}
