/*
 * Sends a device channel's live stream over TCP on the IP and port given in the start info. It has
 * no init bytes. Two streamers are equal when they serve the same device, channel and stream type.
 */
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Retranslator.Listeners.Tcp;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Online
{
    //стример для онлайна
    internal sealed class OnlineTcpStreamer : OnlineBaseStreamer
    {
        //в онлайне воспроизведении , в нашей реализации не нужно, поэтому null
        public override byte[] InitBytes
        {
            get
            {
                return null;
            }
        }

        public OnlineTcpStreamer(MarshalStartNodeOnlineInfo streamerInfo,
            CancellationTokenSource source) : base(new TcpServerListener(streamerInfo.Ip, streamerInfo.Port, source, false), source, streamerInfo)
        {
        }

        //переопределение метода Equals
        public override bool Equals(object obj)
        {
            var other = obj as OnlineTcpStreamer;
            if (other == null)
            {
                return false;
            }
            // Only the device guid, channel guid and stream type are compared, so IP and port play
            // no part in equality.
            return _streamerInfo.Device.Guid == other._streamerInfo.Device.Guid && _streamerInfo.Channel.Guid == other._streamerInfo.Channel.Guid && _streamerInfo.StreamType == other._streamerInfo.StreamType;
        }
        //переопределение метода GetHashCode
        public override int GetHashCode()
        {
            // XOR of the same three values used by Equals plus the type's hash, so equal streamers
            // always hash alike.
            return _streamerInfo.Device.Guid.GetHashCode() ^ _streamerInfo.Channel.Guid.GetHashCode() ^ _streamerInfo.StreamType.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
