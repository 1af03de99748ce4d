/*
 * Internal contract that a stream source offers its state objects, where each GoTo...State call
 * names the StateBase asking for the move. Creating and closing the player are awaitable Tasks,
 * and CancelPlayerCreation is a separate call. The rest covers playback, stream parameters, zoom,
 * starting and stopping data intake, aspect ratio, and raising the stream-info-changed and
 * need-restart notifications.
 */
using GARVOLIX.PlayerServiceAPI;
using System.Threading.Tasks;

namespace GARVOLIX.MediaSource.MediaSources {
    using Task = System.Threading.Tasks.Task;
    interface IBaseStreamMediaSource {
        void GoToClosingState(StreamSourceStates.StateBase whoAreCallingThisMethod);

        void GoToPauseState(StreamSourceStates.StateBase whoAreCallingThisMethod);

        void GoToPlayingState(StreamSourceStates.StateBase whoAreCallingThisMethod);

        void GoToOpeningState(StreamSourceStates.StateBase whoAreCallingThisMethod);

        void GoToReconnectionState(StreamSourceStates.StateBase whoAreCallingThisMethod);

        void GoToProcErrorState(StreamSourceStates.StateBase whoAreCallingThisMethod);

        void CancelPlayerCreation();

        Task CreatePlayer();    

        Task ClosePlayer();

        IHwndPlayer Player { get; }

        void Play();

        StreamParameters StreamParameters { get; set; }

        void RaiseStreamInfoChanged();

        void RaiseNeedRestart();

        bool PerformZoom();

        void StartGettingDataFromStream();

        void StopGettingDataFromStream();

        bool IsOriginalAspectRatio { get; }
    }
}
