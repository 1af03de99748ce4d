using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Surveillance.Channels
{
    /// <summary>
    /// Интерфей потребителя команды переподключения.
    /// </summary>
    public interface IReconnectEventConsumer
    {
        /// <summary>
        /// Возможно выполнять команду переподключения.
        /// </summary>
        /// <param name="channel">Канал.</param>
        bool CanReconnectExecute(clChannel channel);

        /// <summary>
        /// Обработка события переподключения.
        /// </summary>
        /// <param name="channel">Канал.</param>
        void ConsumeEvent(clChannel channel);
    }
}
