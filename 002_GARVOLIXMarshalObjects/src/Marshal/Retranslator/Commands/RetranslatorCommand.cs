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
        EndOfFile = 0x01
    }
}
