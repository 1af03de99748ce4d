/*
 * Declares a disposable per-channel recording contract that is started by an archive event or with
 * a buffer, and stopped by event or by event type. It exposes state flags, the channel, a path
 * string and a list of event types.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces
{
    interface IRecordingChannelThread : IDisposable
    {
        bool IsRecording { get; }

        bool IsError { get; }
        
        MarshalChannel Channel { get; }

        String Path { get; }

        List<MarshalRecordEventType> Types { get; }

        void Start(MarshalArchiveEvent archiveEvent);

        void StartWithBuffer(MarshalChannel mChannel);

        void StopWithBuffer();

        void Restart(MarshalChannel mChannel, MarshalRecordEventType? eventType, MarshalRecordFolder mFolder);

        bool Stop(MarshalArchiveEvent archiveEvent);

        /// <summary>
        /// The date argument is optional and nullable, defaulting to null.
        /// </summary>
        bool Stop(MarshalRecordEventType eventType, DateTime? date = null);

        void SetStreamType(MarshalStreamTypes streamType);

        void WriteErrorInLog(String message);
    }
}
