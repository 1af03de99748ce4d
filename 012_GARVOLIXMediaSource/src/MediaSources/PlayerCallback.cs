/*
 * Adapter that receives the player's connection-lost callback and runs the handler's
 * PlayerCallbackHandler on a thread-pool task, so the callback returns without waiting for it.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.MediaSource.MediaSources
{
    using Task = System.Threading.Tasks.Task;
    internal class PlayerCallback: IHwndPlayerCallback
    {
        private readonly IPlayerCallbackHandler _streamMediaSource;

        public PlayerCallback(IPlayerCallbackHandler streamMediaSource)
        {
            _streamMediaSource = streamMediaSource;
        }

        #region Реализация IHwndPlayerCallback

        void IHwndPlayerCallback.OnConnectionLost()
        {
            Task.Factory.StartNew(() => _streamMediaSource.PlayerCallbackHandler());
        }

        #endregion
    }
}
