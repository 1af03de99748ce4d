/*
 * Declares a public flush contract whose StartFlush returns a string; its header bytes are
 * optional and default to null, and buffer sizing is set separately.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.DestinationStreams
{
    public interface IFlushStream
    {
        string PathToFile { get; }

        string StartFlush(System.DateTime dateStartFile, byte[] headerBytes = null);

        void StopFlush();

        void SetBuffer(int maxSize);
    }
}
