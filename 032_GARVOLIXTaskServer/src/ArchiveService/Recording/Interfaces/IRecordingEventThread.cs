/*
 * Declares a disposable worker tied to one settable MarshalArchiveEvent, started through
 * StartAsync or StartSync and halted with Stop.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces
{
    internal interface IRecordingEventThread : IDisposable
    {
        MarshalArchiveEvent ArchiveEvent { get; set; }

        void StartAsync();
        void StartSync();
        void Stop();
    }
}
