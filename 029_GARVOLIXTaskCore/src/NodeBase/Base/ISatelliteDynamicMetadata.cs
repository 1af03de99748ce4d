namespace GARVOLIX.Task.Core.NodeBase.Base
{
    public interface ISatelliteDynamicMetadata
    {
        /// <summary>
        /// Whether the satellite is waiting to run.
        /// </summary>
        bool IsWaitRun { get; set; }

        bool CanRemove();

        /// <summary>
        /// Увеличить колличество ошибок связи с сервером
        /// </summary>
        void IncreaseCommunicationException();
    }
}
