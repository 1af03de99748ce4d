using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MediaSource.MediaSources
{
    /// <summary>
    /// Live camera source that can switch stream type and signal restarts.
    /// </summary>
    public interface IStreamMediaSource : IMediaSource
    {
        #region переключение камеры

        /// <summary>
        /// Метод вызывается когда нужно переключить тип потока с камеры
        /// </summary>
        bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token);

        #endregion
        #region Events

        /// <summary>
        /// Информация о потоке поменялась
        /// </summary>
        event EventHandler StreamInfoCahnged;

        /// <summary>
        /// Нужно переоткрыть поток
        /// </summary>
        event EventHandler NeedRestart;

        #endregion
    }
}
