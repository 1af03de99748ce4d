using System;

namespace GARVOLIX.MediaSource.MediaSources.Sdk {

    /// <summary>
    /// SDK archive source whose speed is doubled or halved one step at a time.
    /// </summary>
    public interface ISdkFileMediaSource : IFileMediaSource {
        #region PlaybackSpeed

                /// <summary>
        /// Задает проигрывание с x2 скоростью
        /// </summary>
        bool IncreasePlaybackSpeed();

        /// <summary>
        /// Задает проигрывание с /2 скоростью
        /// </summary>
        bool DecreasePlaybackSpeed();

        #endregion

        /// <summary>
        /// Начало архива(оригинальный таймлайн)
        /// </summary>
        DateTime InitialPosition { get; }
    }
}
