/*
 * Sends a device channel's live stream to the multicast group given by the start info's IP and
 * port. It keeps its own list of retranslator clients under a lock. Equality follows the device,
 * channel and stream type.
 */
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Retranslator.Listeners.Udp;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Online
{
    //Udp стример для онлайна
    internal sealed class OnlineUdpStreamer : OnlineBaseStreamer
    {
        public OnlineUdpStreamer(MarshalStartNodeOnlineInfo streamerInfo, CancellationTokenSource source) : base(new UdpServerListener(streamerInfo.Ip, streamerInfo.Port, source), source, streamerInfo)
        {
        }

        //добавление слушателя в список подключенных
        public override void AddClient(RetranslatorId retranslatorId)
        {
            lock (_lockObject)
            {
                // The shared lock serialises this call with RemoveClient. Whether a repeated id is
                // stored twice depends on the collection behind _clients.
                _clients.Add(retranslatorId);
            }
        }

        //удаление слушателя из списка подключенных
        public override void RemoveClient(RetranslatorId retranslatorId)
        {
            lock (_lockObject)
            {
                // A C# lock is re-entrant, so ContainsClient can be called inside it even if it
                // takes the same lock. An id that is not in the list is ignored.
                if (ContainsClient(retranslatorId) == false)
                {
                    return;
                }
                _clients.Remove(retranslatorId);
            }
        }

        //переопределение метода Equals
        public override bool Equals(object obj)
        {
            var other = obj as OnlineUdpStreamer;
            if (other == null)
            {
                return false;
            }
            // The TCP and UDP streamers compare the same three fields. The type check keeps a TCP
            // streamer and a UDP streamer for the same channel unequal.
            return _streamerInfo.Device.Guid == other._streamerInfo.Device.Guid &&
                   _streamerInfo.Channel.Guid == other._streamerInfo.Channel.Guid && _streamerInfo.StreamType == other._streamerInfo.StreamType;
        }

        //переопределение метода GetHashCode
        public override int GetHashCode()
        {
            // Built from the same values as Equals plus the type's hash, so equal streamers hash
            // alike.
            return _streamerInfo.Device.Guid.GetHashCode() ^ _streamerInfo.Channel.Guid.GetHashCode() ^ _streamerInfo.StreamType.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
