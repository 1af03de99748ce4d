/*
 * Answers record-file queries for a channel through a repository taken from the IoC container, and
 * pulls a single frame out of an archived recording as a snapshot. To make the snapshot, it finds
 * the file that covers a timestamp, turns the timestamp into a millisecond offset from that file's
 * start, and passes the offset to the RTSP export wrapper.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.TaskServer.BusinessLogic.RecordFiles.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.RtspExportWrap;
using GARVOLIX.TaskServer.Core;

#endregion

namespace GARVOLIX.TaskServer.BusinessLogic.RecordFiles
{
    internal class RecordFilesImp
        : IRecordFilesImp,
        IRecordFilesFacade
    {
        private readonly IRecordFileRepository _recordsRepository = IoCServiceServer.Instance.Get<IRecordFileRepository>();

        #region Implementation of IRecordFilesFacade
        public IList<MarshalRecordFile> GetRecordFilesInInterval(Guid channel, DateTime from, DateTime till)
        {
            IEnumerable<MarshalRecordFile> mrecors = _recordsRepository.GetRecordFilesInInterval(channel, from, till);

            // Turns the repository's sequence into a list so the caller gets the full result at
            // once.
            return mrecors.ToList();
        }

        public int GetRecordFilesNumberInInterval(Guid channel, DateTime from, DateTime till)
        {
            return _recordsRepository.GetRecordFilesNumberInInterval(channel, from, till);
        }

        public byte[] GetReordFileSnapshot(Guid channel, DateTime timeStamp, int width, int height)
        {
            var recordFile = _recordsRepository.GetRecordFileByTime(channel, timeStamp);
            // If no record file covers the timestamp, the method returns null and does not throw.
            if (recordFile == null) return null;
            string filePath = recordFile.FilePath;
            // The offset is counted from the file's start, and the cast drops any fractional part:
            // with a file starting at 10:00:00 and a timestamp of 10:00:05.2507, the offset is
            // 5250 ms.
            var offset = (int)((timeStamp - recordFile.StartRecord).TotalMilliseconds);
            try
            {
                return RtspExport.GetFrame(filePath, width, height, offset);
            }
            catch (System.Exception)
            {
                // Any failure in frame extraction is rethrown as a plain exception whose message
                // is a resource string formatted with the channel and timestamp.
                throw new System.Exception(
                    string.Format(Resource.RecordFilesImp_ErrorCreatingArchiveFrame,
                    channel, timeStamp));
            }
        }
        #endregion
    }
}
