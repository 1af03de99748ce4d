/*
 * Extends the destination stream contract with a settable buffer flag, a maximum buffer size, and
 * flush start and stop methods that return bool.
 */
using System;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.DestinationStreams
{
    interface IBufferDestionationStream : IDestionationStream
    {
        bool IsUseBuffer { get; set; }

        bool StartFlush(DateTime dateStartFile, bool writeOnDisk, byte[] headerBytes = null);

        bool StopFlush();

        void SetBuffer(int maxSize);
    }
}
