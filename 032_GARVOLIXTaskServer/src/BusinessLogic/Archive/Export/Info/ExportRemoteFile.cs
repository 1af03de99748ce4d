/*
 * A file element for a record stored on a device. The base path is left empty, the device record
 * is kept, and the source channel is resolved from that record's channel GUID.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info
{
    class ExportRemoteFile : ExportFile
    {
        public MarshalDeviceRecord Record { get; private set; }

        public ExportRemoteFile(MarshalDeviceRecord record, bool needCut = false, TimeSpan? cutFrom = null, TimeSpan? cutTo = null)
            : base(string.Empty, needCut, cutFrom, cutTo)
        {
            Record = record;
            SourceChannel = IoCServiceServer.Instance.Get<ISystemPerimeter>().GetChannel(Record.ChannelGuid);
        }
    }
}
