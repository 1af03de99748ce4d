using System.ServiceModel;
using GARVOLIX.IntegrationInterface.XmlSchemas;

namespace GARVOLIX.Integration
{
    /// <summary>
    /// Streamed counterpart of IIntegration, registered with TransferMode.Streamed. Its
    /// GetVideoFile and GetChannelVideoFragment operations share names with buffered ones but use
    /// separate streaming document types. Because they live on a separate contract, the names do
    /// not clash.
    /// </summary>
    [ServiceContract]
    public interface IIntegrationVideoStreaming
    {
        #region Получение файла на основе видеозаписи (потоковая передача)
        /// <summary>
        /// Получение файла на основе видеозаписи записанной с помощью метода StartVideoRecord (потоковая передача)
        /// </summary>
        [OperationContract]
        VideoFileStreamingOut GetVideoFile(VideoFileStreamingIn documentStreamingIn);
        
        /// <summary>
        /// Получение файла на основе видеозаписи, относящегося к соответствующему событию.
        /// Метод позволяет взять предысторию до указанного времени события и забросать ролик в хранилище.
        /// При вызове метода метод создает запись, которая по истечении указанного tiemSpan остановится автоматически
        /// (потоковая передача)
        /// </summary>
        [OperationContract]
        VideoFileStreamingByEventOut GetVideoFileByEvent(VideoFileStreamingByEventIn documentStreamingIn);

        /// <summary>
        /// Извлечение сформированного фрагмента на основе видеозаписи с помощью метода ChannelVideoFragment из локального архива (потоковая передача)
        /// </summary>
        [OperationContract]
        ChannelVideoFragmentStreamingFromLocalArchiveOut GetChannelVideoFragmentFromLocalArchive(
            ChannelVideoFragmentStreamingFromLocalArchiveIn documentIn);

        /// <summary>
        /// Извлечение сформированного фрагмента на основе видеозаписи выгруженного из источника
        /// </summary>
        [OperationContract]
        ChannelVideoFragmentStreamingFromDeviceArchiveOut GetChannelVideoFragmentFromDeviceArchive(
            ChannelVideoFragmentStreamingFromDeviceArchiveIn documentIn);
        #endregion
    }
}
