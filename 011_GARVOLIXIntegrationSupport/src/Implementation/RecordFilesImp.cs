/*
 * Lists the recorded files of one channel between TimeStart and TimeStop, read from the local
 * archive or from the device's own archive. Both methods resolve the channel, check session
 * access, map each entry to a RecordFile holding its GUID and start and stop times, and copy the
 * device GUID and channel number back into the output. Exceptions are not caught here and reach
 * the caller as thrown.
 */
using System.Linq;

using GARVOLIX.IntegrationInterface.XmlSchemas;
using GARVOLIX.IntegrationInterface.XmlSchemas.RecordFile;

using GARVOLIX.IntegrationSupport.Helpers;

namespace GARVOLIX.IntegrationSupport.Implementation
{
  public class RecordFilesImp : ImplementationBase
  {
    public RecordFilesFromLocalArchiveOut GetRecordFilesFromLocalArchive(RecordFilesFromLocalArchiveIn documentIn, RecordFilesFromLocalArchiveOut documentOut)
    {
      var mChannel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);

      CheckAllowChannel(documentIn.Header.Session, mChannel.Guid);

      // The local archive is queried by channel GUID through the record files facade; an interval
      // with no records yields an empty list.
      var result = IoCServiceHelper.RecordFilesFacade.GetRecordFilesInInterval(mChannel.Guid, documentIn.TimeStart, documentIn.TimeStop)
        .Select(f => new RecordFile { Guid = f.Guid, TimeStart = f.StartRecord, TimeStop = f.StopRecord  })
        .ToList();

      // Echoing the identifiers lets the caller match the reply to its request.
      documentOut.DeviceGuid = documentIn.DeviceGuid;
      documentOut.ChannelNumber = documentIn.ChannelNumber;
      documentOut.RecordFiles = result;

      return documentOut;
    }
       
    public RecordFilesFromDeviceArchiveOut GetRecordFilesFromDeviceArchive(RecordFilesFromDeviceArchiveIn documentIn, RecordFilesFromDeviceArchiveOut documentOut)
    {
      var mChannel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);

      CheckAllowChannel(documentIn.Header.Session, mChannel.Guid);

      // The device archive goes through the channel facade instead, with the same mapping as the
      // local case.
      var result = IoCServiceHelper.ChannelFacade.QueryRecordFiles(mChannel.Guid, documentIn.TimeStart, documentIn.TimeStop)
        .Select(f => new RecordFile { Guid = f.Guid, TimeStart = f.StartRecord, TimeStop = f.StopRecord })
        .ToList();

      documentOut.DeviceGuid = documentIn.DeviceGuid;
      documentOut.ChannelNumber = documentIn.ChannelNumber;
      documentOut.RecordFiles = result;

      return documentOut;
    }
  }
}
