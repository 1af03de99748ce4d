/*
 * Opens a local archive file named by the id for sequential reading and returns it with its size
 * and bare file name. The caller owns the returned stream and must dispose it.
 */
using System.IO;

using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.TaskServer.Core.DataStreaming.Handlers;
using GARVOLIX.TaskServer.Interface.DataStreaming;

namespace GARVOLIX.TaskServer.DataStreaming.Handlers
{
    public class FileLocalArchiveStreamingHandler : StreamingHandlerBase<FileStreamingId>
    {
        public override DataStreamResult ReturnStream(FileStreamingId id)
        {
            // FileInfo.Length throws if the file does not exist, before any stream is opened.
            var fileInfo = new FileInfo(id.FileName);

            // FileShare.Read lets other readers open the file but blocks writers while the stream
            // is open. The buffer is 1048576 bytes, which is 1 MiB.
            var result = new DataStreamResult
            {
                Description = new DataStreamDescription { DataSize = fileInfo.Length, FileName = Path.GetFileName(id.FileName) },
                Data =
                    new FileStream(
                    id.FileName, FileMode.Open, FileAccess.Read, FileShare.Read, 1048576, FileOptions.SequentialScan)
            };

            return result;
        }
    }
}
