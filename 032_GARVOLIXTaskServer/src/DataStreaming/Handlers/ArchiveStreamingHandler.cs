/*
 * Opens the archive export file named by the id for sequential reading and returns it with its
 * size and bare file name. The caller owns the returned stream and must dispose it.
 */
using System.IO;

using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.TaskServer.Core.DataStreaming.Handlers;
using GARVOLIX.TaskServer.Interface.DataStreaming;

namespace GARVOLIX.TaskServer.DataStreaming.Handlers
{
    public class ArchiveStreamingHandler : StreamingHandlerBase<ArchiveExportId>
    {
        public override DataStreamResult ReturnStream(ArchiveExportId id)
        {
            // FileInfo.Length throws if the file does not exist, before any stream is opened.
            var fileInfo = new FileInfo(id.FileName);

            // Read access with FileShare.Read lets other readers open the file but blocks writers
            // while the stream is open. The buffer is 10485760 bytes, which is 10 MiB.
            var result = new DataStreamResult
            {
                Description = new DataStreamDescription { DataSize = fileInfo.Length, FileName = Path.GetFileName(id.FileName) },
                Data =
                    new FileStream(
                    id.FileName, FileMode.Open, FileAccess.Read, FileShare.Read, 10485760, FileOptions.SequentialScan)
            };

            return result;
        }
    }
}
