/*
 * Implements IRetranslatorStream for a server file played over RTSP. It delivers no frames itself
 * and only asks the server for an RTSP link. GetRtspLinkForStream runs
 * StartFileRetranslatorServerTask synchronously with the stored path and server id, then returns
 * the link, or logs and throws when none comes back. The other members return fixed values: the
 * RTSP vendor, TCP, no hardware render, and a stream type change that reports success without a
 * new link. Speed changes do nothing, and the position stays as given to the constructor.
 */
using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MediaSource.MediaSources.RetranslatorStreams
{
    public class RtspFileStreamStub : IRetranslatorStream
    {
        private readonly string _path;
        private readonly string _serverId;
        private readonly TimeSpan _positon;

        public int DeviceVendorType
        {
            get
            {
                return MarshalVendor.Rtsp.Id;
            }

            set
            {
                // The vendor type is fixed to the RTSP vendor, so any assignment throws.
                throw new InvalidOperationException();
            }
        }

        public void IncreaseSpeed()
        {
        }

        public void DecreaseSpeed()
        {
        }

        public TimeSpan Positon
        {
            get
            {
                return _positon;
            }
        }

        public event EventHandler<Args.FrameDataEventArgs> NewFrameData;
        public event EventHandler OnStopTranslator;

        public RtspFileStreamStub(string path, string serverId, TimeSpan positon)
        {
            _path = path;
            _serverId = serverId;
            _positon = positon;
        }

        public string GetRtspLinkForStream()
        {
            // The file is requested with DateTime.MinValue, not the stored position, and each call
            // sends a new Guid.
            var marshal = new MarshalStartFileInfo(_path, DateTime.MinValue);
            var result = StartFileRetranslatorServerTask.RunSync(_serverId, marshal, "", Guid.NewGuid());
            
            if (result.RtspLink != null)
            {
                Logger.Debug(Resource.RtspFileStreamStub_TranslationFileAvailableBy, result.RtspLink, _path);
                return result.RtspLink;
            }

            Logger.Debug(Resource.RtspFileStreamStub_ErrorRequestingTranslationFile, result.ErrorMessage, _path);
            // The exception message is the resource text followed directly by the server's error
            // message.
            throw new Exception(Resource.RtspFileStreamStub_CanNotCreateSource + result.ErrorMessage);
        }

        public bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token, out string newRtspLink)
        {
            // Reports success with a null link, so callers never receive a new RTSP address from
            // this stream.
            newRtspLink = null;
            return true;
        }

        public int IsHardwareRender()
        {
            return 0;
        }

        public System.Net.Sockets.ProtocolType GetRtspConnectionProtocol()
        {
            return System.Net.Sockets.ProtocolType.Tcp;
        }
    }
}
