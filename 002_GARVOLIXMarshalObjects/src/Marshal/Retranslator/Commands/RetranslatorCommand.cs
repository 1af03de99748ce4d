using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;

namespace GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands
{
    /// <summary>
    /// Команда ретранслятору
    /// </summary>
    public enum RetranslatorCommand : byte
    {
        /// <summary>
        /// Неизвестная команда
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Отправить отдельным пакетом <see cref="MarshalArchiveSettings"/>
        /// </summary>
        EndOfFile = 0x01,

        /// <summary>
        /// Клиент прекращает прием потока
        /// </summary>
        Stop = 0x02,

        /// <summary>
        /// Передача части файла архива закончена
        /// </summary>
        EndOfPartFile = 0x03,

        /// <summary>
        /// Передан последний пакет архива
        /// </summary>
        ArchiveLastPackage = 0x04,

        /// <summary>
        /// Воспроизведение файла закончено
        /// </summary>
        ReplayFinish = 0x05
    }
}
