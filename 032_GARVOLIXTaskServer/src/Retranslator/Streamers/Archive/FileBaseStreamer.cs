/*
 * Base class for the archive streamers that read from files or replay recordings; it adds speed
 * controls that do nothing unless a subclass overrides them.
 */
using GARVOLIX.TaskServer.Retranslator.Listeners;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Archive
{
    //наследник базового стримера для фаловых источников
    internal abstract class FileBaseStreamer : BaseStreamer
    {
        protected FileBaseStreamer(BaseListener serverListener, System.Threading.CancellationTokenSource tokenSource) : base(serverListener, tokenSource)
        {
        }

        /// <summary>
        /// The local file streamers keep this no-op. ArchiveTcpDeviceFileStreamer overrides it to
        /// ask the device to play faster.
        /// </summary>
        public virtual void IncreaseSpeed()
        {
        }

        public virtual void DecreaseSpeed()
        {
        }
    }
}
