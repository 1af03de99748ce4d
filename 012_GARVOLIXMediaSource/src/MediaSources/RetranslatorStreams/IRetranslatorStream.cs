/*
 * Contract for a relay that delivers frames through NewFrameData and reports its end through
 * OnStopTranslator. It hands out the RTSP link and protocol, and ChangeStreamType returns the new
 * link through its out parameter.
 */
using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MediaSource.MediaSources.Args;

namespace GARVOLIX.MediaSource.MediaSources.RetranslatorStreams
{
    interface IRetranslatorStream
    {
        int DeviceVendorType { get; set; }
        void IncreaseSpeed();
        void DecreaseSpeed();
        event EventHandler<FrameDataEventArgs> NewFrameData;
        event EventHandler OnStopTranslator;
        string GetRtspLinkForStream();
        bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token, out string newRtspLink);
        int IsHardwareRender();
        System.Net.Sockets.ProtocolType GetRtspConnectionProtocol();
    }
}
