/*
 * Carries the inputs for an RTSP query: a device handed to BaseInfo, plus a channel number, a
 * stream type and an RTSP port, all fixed at construction and exposed read-only.
 */
using System;
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.VendorPartImp
{
    [Serializable]
    public class RtspInformationInfo : BaseInfo
    {
        private readonly int _channelNumber;

        private readonly Enums.StreamTypes _streamType;

        private readonly int _rtspPort;

        /// <summary>
        /// No range checks are made, so any int is stored as given, including zero or negative
        /// channel and port values.
        /// </summary>
        public RtspInformationInfo(DeviceInfo deviceInfo, int channelNumber, Enums.StreamTypes streamType, int rtspPort) : base(deviceInfo)
        {
            _channelNumber = channelNumber;
            _streamType = streamType;
            _rtspPort = rtspPort;
        }

        public int ChannelNumber
        {
            get { return _channelNumber; }
        }

        public Enums.StreamTypes StreamType
        {
            get { return _streamType; }
        }

        public int RtspPort
        {
            get { return _rtspPort; }
        }
    }
}
