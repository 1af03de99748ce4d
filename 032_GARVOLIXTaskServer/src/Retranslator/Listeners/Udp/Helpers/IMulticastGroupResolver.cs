using System.Net;

namespace GARVOLIX.TaskServer.Retranslator.Listeners.Udp.Helpers
{
    /// <summary>
    /// Hands out multicast group addresses and takes them back; each resolved address is meant to
    /// be released once its group is no longer used.
    /// </summary>
    public interface IMulticastGroupResolver
    {
        /// <summary>
        /// Резолв групповой рассылки
        /// </summary>
        /// <returns>IP-адрес группы</returns>
        IPAddress ResolveGroup();

        /// <summary>
        /// Освобождение IP-адреса (обслуживающего группу)
        /// </summary>
        /// <param name="addressToRelease">IP-адрес группы</param>
        void ReleaseGroup(IPAddress addressToRelease);
    }
}
