/*
 * A stream reader that satisfies the BaseStreamReader contract but does nothing. Start and Stop
 * are overridden as empty methods, so the base start path never creates a token source, server
 * task or client streamer, and RunTask only returns null.
 */
using GARVOLIX.Client.Retranslator.Clients.Udp;
using GARVOLIX.Client.Retranslator.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Client.Retranslator.Readers.Archive
{
    internal sealed class ArchiveFileFakeStreamReader : BaseStreamReader
    {
        #region Private Fields

        readonly int _vendorId;

        #endregion

        public ArchiveFileFakeStreamReader(int vendorId, string serverId)
            : base(serverId)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(vendorId, "vendorId");
            ExceptionHelper.ThrowIfArgumentIsNull(serverId, "serverId");

            _vendorId = vendorId;
        }

        /// <summary>
        /// This empty override replaces the base start. No background task is launched, and the
        /// RunTask and StopTask overrides below are never reached through it.
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// Dispose in the base calls this empty Stop, so disposing the reader has no effect either.
        /// </summary>
        public override void Stop()
        {
        }

        #region Overrides of BaseStreamReader

        protected override StartRetranslatorResult RunTask()
        {
            // A null result is what the base start path treats as a failed task.
            return null;
        }

        protected override void StopTask()
        {
        }

        #endregion
    }
}
