/*
 * Plays back an archive record through the retranslator. When the base start path calls RunTask,
 * it sends the record's marshal and a start offset to the server task. The result supplies the
 * endpoint and init bytes that the base uses to open the client streamer. Speed changes go
 * straight to the retranslator facade of the record's channel server, with the client IP and the
 * reader's _threadId, the same pair the start request carries.
 */
using System;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Retranslator.Interfaces;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Client.Retranslator.Readers.Archive
{
    internal sealed class ArchiveRecordStreamReader : BaseStreamReader
    {
        private readonly clPlayBackDeviceRecord _record;
        /// <summary>
        /// The offset into the record where playback begins; it is passed unchanged inside the
        /// start marshal.
        /// </summary>
        private readonly TimeSpan _positon;

        public ArchiveRecordStreamReader(clPlayBackDeviceRecord record, TimeSpan positon, string serverId)
            : base(serverId)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(record, "record");
            ExceptionHelper.ThrowIfArgumentIsNull(serverId, "serverId");

            _record = record;
            _positon = positon;
        }

        #region Overrides of BaseStreamReader

        protected override StartRetranslatorResult RunTask()
        {
            var marshal = new MarshalStartRecordInfo(_record.CreateMarshal(), _positon);

            // This runs synchronously on the base start thread. Any exception here is caught by
            // the base and handled like a null result.
            return StartRecordRetranslatorServerTask.RunSync(_serverId, marshal, ClientParameters.IP, _threadId);
        }

        public override void IncreaseSpeed()
        {
            if (_record == null)
            {
                return;
            }

            // The record's server converts to the metadata of the node it runs on.
            var retranslatorFacade = ProcessManager.GetRetranslatorFacade((ServerMetadata)_record.Channel.Server);
            // The client IP and _threadId are the same pair sent with the start request in
            // RunTask.
            retranslatorFacade.IncreaseSpeed(ClientParameters.IP,_threadId);
        }

        public override void DecreaseSpeed()
        {
            if (_record == null)
            {
                return;
            }

            var retranslatorFacade = ProcessManager.GetRetranslatorFacade((ServerMetadata)_record.Channel.Server);
            // Mirrors IncreaseSpeed and goes through the same facade lookup.
            retranslatorFacade.DecreaseSpeed(ClientParameters.IP,_threadId);
        }

        #endregion
    }
}
