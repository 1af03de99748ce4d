using System;
using System.Collections.Generic;
using System.IO;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.MarshalObjects.Marshal.Archive
{
    /// <summary>
    /// One file of a channel's recording on a server's disk, with the archive events it holds.
    /// </summary>
    [Serializable]
    public class MarshalRecordFile : MarshalServerObject
    {
        #region constructors

        public MarshalRecordFile(MarshalConfigServer server) : base(server) { }

        #endregion

        #region fields

        private Guid _channelGuid;
        private string _filePath;
        private DateTime _startRecord;
        private DateTime? _stopRecord;
        private byte _fps;
        private MarshalEncodeModes _encodeMode;
        private MarshalAudioEncodeModes _audioEncodeMode;
        private int _vendorId;
        private long _sizeOnServer;
        private bool _isRemoved;
        private List<Guid> _events = new List<Guid>();

        /// <summary>
        /// Left out of serialization, like MarshalArchiveEvent.IsSendFromNode: marks a file a
        /// satellite still has to send to its server.
        /// </summary>
        [NonSerialized]
        public bool IsSendFromNode = false;

        #endregion

        #region properties

        public Guid ChannelGuid
        {
            get { return _channelGuid; }
            set { _channelGuid = value; }
        }

        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public DateTime StartRecord
        {
            get { return _startRecord; }
            set { _startRecord = value; }
        }

        /// <summary>
        /// Null while the file is still being written.
        /// </summary>
        public DateTime? StopRecord
        {
            get { return _stopRecord; }
            set { _stopRecord = value; }
        }

        public byte Fps
        {
            get { return _fps; }
            set { _fps = value; }
        }

        public MarshalEncodeModes EncodeMode
        {
            get { return _encodeMode; }
            set { _encodeMode = value; }
        }

        public MarshalAudioEncodeModes AudioEncodeMode
        {
            get { return _audioEncodeMode; }
            set { _audioEncodeMode = value; }
        }

        public int VendorId
        {
            get { return _vendorId; }
            set { _vendorId = value; }
        }

        /// <summary>
        /// Made from VendorId on each read.
        /// </summary>
        public MarshalVendor Vendor
        {
            get { return (MarshalVendor)_vendorId; }
        }

        public long SizeOnServer
        {
            get { return _sizeOnServer; }
            set { _sizeOnServer = value; }
        }

        /// <summary>
        /// True once the file is gone from the disk. Each read checks the path while the file is
        /// not yet known to be gone; once found missing that is remembered.
        /// </summary>
        public bool IsRemoved
        {
            get
            {
                if (!_isRemoved && !string.IsNullOrEmpty(_filePath) && !File.Exists(_filePath))
                {
                    _isRemoved = true;
                }
                return _isRemoved;
            }
            set { _isRemoved = value; }
        }

        /// <summary>
        /// The Guids of the archive events recorded into this file.
        /// </summary>
        public List<Guid> Events
        {
            get { return _events; }
            set { _events = value; }
        }

        #endregion
    }
}
