using System;

namespace GARVOLIX.MarshalObjects.Marshal.Device
{
    /// <summary>
    /// One video stream of a channel (main, extra...), with its state and, for devices reached over
    /// RTSP, its link.
    /// </summary>
    [Serializable]
    public class MarshalStream : MarshalObject
    {
        private MarshalStreamTypes _type;
        private MarshalStreamStatuses _status;
        private byte[] _initBytes;
        private string _rtspLink;

        public MarshalStreamTypes Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public MarshalStreamStatuses Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// The header bytes a player needs before the first frame; null when the device sends none.
        /// </summary>
        public byte[] InitBytes
        {
            get { return _initBytes; }
            set { _initBytes = value; }
        }

        public string RtspLink
        {
            get { return _rtspLink; }
            set { _rtspLink = value; }
        }
    }
}
