namespace GARVOLIX.MediaSource.MediaSources
{
    // Контракт нужен для того чтобы уведомлять клиента о том что воспроизведение закончилось
    internal interface IPlayerCallbackHandler
    {
        /// <summary>
        /// Called when playback has finished.
        /// </summary>
        void PlayerCallbackHandler();
    }
}
