/*
 * Serializable bundle of what is needed to start a node's online stream: device, channel, stream
 * type, IP address, port and a flag for TCP RTSP streaming. All of it is set once by the
 * constructor and exposed through private setters.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes
{
    [Serializable]
    public class MarshalStartNodeOnlineInfo
    {
        public MarshalDevice Device { get; private set; }
        public MarshalChannel Channel { get; private set; }
        public MarshalStreamTypes StreamType { get; private set; }
        public String Ip { get; private set; }
        public Int32 Port { get; private set; }
        /// <summary>
        /// TCP
        /// </summary>
        public Boolean UseTcpBackendRtspStreaming { get; private set; }

        /// <summary>
        /// Stores each argument as given, without any checks, so null or empty values pass through
        /// unchanged.
        /// </summary>
        public MarshalStartNodeOnlineInfo(MarshalDevice mDevice, MarshalChannel mChannel, 
            MarshalStreamTypes streamType, String ip, Int32 port, Boolean useTcpBackendRtspStreaming)
        {
            Device = mDevice;
            Channel = mChannel;
            StreamType = streamType;
            Ip = ip;
            Port = port;
            UseTcpBackendRtspStreaming = useTcpBackendRtspStreaming;
        }
    }
}
