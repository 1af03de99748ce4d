/*
 * Represents one recorded file on a server, with its path, time span, frame rate, encoding, vendor
 * and size, built from and turned back into a transfer object. The vendor id maps to a vendor
 * whose file scheme, joined with the path, forms the file's URI. IsRemoved checks through the
 * file-system browser whether the file still exists on its server and remembers a missing result.
 * Static helpers forward interval queries and snapshot requests to the record-files facade of a
 * given server.
 */
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Client.Wcf;
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.FileSystemBrowser.Server;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.Client.Archive
{
    public class clRecordFile : clConfigServerObject
    {
        #region Поля и свойства

        private string _filePath;
        private DateTime _startRecord;
        private DateTime? _stopRecord;
        private Guid _channelGuid;
        private byte _fps;
        private MarshalEncodeModes _encodeMode;
        private int _vendorId;
        private long _sizeOnServer;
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

        public DateTime? StopRecord
        {
            get { return _stopRecord; }
            set { _stopRecord = value; }
        }

        public Guid ChannelGuid
        {
            get { return _channelGuid; }
            set { _channelGuid = value; }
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

        public MarshalVendor Vendor
        {
            // Converted from VendorId on every read, so changing VendorId also changes the scheme
            // that RecordFileUri uses.
            get { return (MarshalVendor) VendorId; }
        }

        public int VendorId
        {
            get { return _vendorId; }
            set { _vendorId = value; }
        }

        public Uri RecordFileUri
        {
            get { return new Uri(string.Format("{0}://{1}", Vendor.FileScheme, FilePath)); }
        }

        private bool _isRemoved;
        public bool IsRemoved
        {
            get
            {

                // Once the file has been seen missing, the flag stays set and later reads skip the
                // server; while the file exists, every read asks the server again.
                if (!_isRemoved)
                {
                    var result = clFile.IsExist(Server, FilePath);

                    if (result)
                    {
                        return false;
                    }
                    // Only the missing result is cached; setting IsRemoved to false clears it and
                    // forces a fresh check on the next read.
                    _isRemoved = true;
                    return true;
                }
                return true;
            }
            set
            {
                _isRemoved = value;
            }
        }

        public long SizeOnServer
        {
            get { return _sizeOnServer; }
            set { _sizeOnServer = value; }
        }

        #endregion Поля и свойства

        public clRecordFile(MarshalRecordFile mRecordFile)
        {
            Guid = mRecordFile.Guid;
            IsCreated = mRecordFile.IsCreated;
            IsEdited = mRecordFile.IsEdited;
            IsDeleted = mRecordFile.IsDeleted;
            // IsRemoved uses this Server to locate the file, so a record file is tied to the
            // server it came from.
            Server = new clConfigServer(mRecordFile.Server);
            FilePath = mRecordFile.FilePath;
            StartRecord = mRecordFile.StartRecord;
            StopRecord = mRecordFile.StopRecord;
            ChannelGuid = mRecordFile.ChannelGuid;
            Fps = mRecordFile.Fps;
            EncodeMode = mRecordFile.EncodeMode;
            VendorId = mRecordFile.VendorId;
            SizeOnServer = mRecordFile.SizeOnServer;
        }

        new public MarshalRecordFile CreateMarshal()
        {
            // Copies path, identity, times, channel, frame rate, encoding and vendor id into the
            // new transfer object, along with the marshalled server.
            var mRecordFile = new MarshalRecordFile(Server.CreateMarshal())
                                  {
                                      FilePath = FilePath,
                                      Guid = Guid,
                                      StartRecord = StartRecord,
                                      StopRecord = StopRecord,
                                      ChannelGuid = ChannelGuid,
                                      Fps = Fps,
                                      EncodeMode = EncodeMode,
                                      VendorId = VendorId
                                  };
            return mRecordFile;
        }

        public static IList<clRecordFile> GetRecordFilesInInterval(clConfigServer server, Guid channel, DateTime from,DateTime till)
        {
            var res = ProcessManager.GetRecordFilesFacade(server).GetRecordFilesInInterval(channel, from, till);

            // Each returned transfer record becomes a new clRecordFile with its own Server and an
            // unset IsRemoved cache.
            return res.Select(mRec => new clRecordFile(mRec)).ToList();
        }

        public static int GetRecordFilesNumberInInterval(clConfigServer server, Guid channel, DateTime from, DateTime till)
        {
            // Only the count comes back from the server, not the files themselves.
            return ProcessManager.GetRecordFilesFacade(server).GetRecordFilesNumberInInterval(channel, from, till);
        }

        public static byte[] GetRecordFileSnapshot(clConfigServer server, Guid channel, DateTime timeStamp, int width, int height)
        {
            // The snapshot bytes are returned exactly as the facade's GetReordFileSnapshot gives
            // them; width and height are passed through unchecked.
            return ProcessManager.GetRecordFilesFacade(server).GetReordFileSnapshot(channel, timeStamp, width, height);
        }
    }
}
