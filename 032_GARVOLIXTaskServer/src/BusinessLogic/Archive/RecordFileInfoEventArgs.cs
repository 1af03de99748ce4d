/*
 * Event data that pairs a channel with a marshalled archive record file; both properties are plain
 * read-write wrappers over fields, so each stays null until whoever raises the event assigns it.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkEntities.DeviceOriented;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive
{
    public sealed class RecordFileInfoEventArgs : EventArgs
    {
        #region Private fields

        private IChannel _channel;
        private MarshalRecordFile recordFile;

        #endregion

        #region Properties

        public IChannel Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }

        public MarshalRecordFile RecordFile
        {
            get { return recordFile; }
            set { recordFile = value; }
        }

        #endregion
    }
}
