using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.MediaSource.MediaSources.Proxy {
    /// <summary>
    /// Hands out players from a pool; each one obtained should be returned through ReleasePlayer.
    /// </summary>
    public interface IDecoderProcessPoolManager {
        /// <summary>
        /// Запрос процесcа из пула
        /// </summary>
        /// <exception cref="BaseException"> Variant = NullException,IsReconnectable = false </exception>
        IHwndPlayer GetPlayer(MarshalVendor vendor, InstanceContext instanceContext);

        /// <summary>
        /// Освободить процесс
        /// </summary>
        void ReleasePlayer(IHwndPlayer player);
    }
}
