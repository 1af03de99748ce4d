/*
 * Declares a disposable recording strategy identified by a Guid, with async start and restart, a
 * synchronous stop, and buffer enable and disable with a maximum size. Flushing begins from an
 * event start date. Three events carry state, parameter and record-start changes to subscribers as
 * typed EventArgs.
 */
using System;

using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces
{
    interface IRecordingPackageStrategy : IDisposable
    {
        #region Public Members

        Guid Id { get; }

        Boolean IsRecording { get; }
        
        Boolean IsError { get; }
        
        String Path { get; }

        Boolean IsUseBuffer { get; }

        Boolean IsWriteConstantly  { get; set; }

        Boolean IsWriteEvent { get; set; }

        void StartAsync();

        void RestartAsync(MarshalChannel mChannel);

        void Stop();

        void EnableBuffer(Int32 maxSize);

        void DisableBuffer();

        /// <summary>
        /// writeOnDisk is optional and defaults to true.
        /// </summary>
        void StartFlush(DateTime dateStartEvent, Boolean writeOnDisk = true);

        void StopFlush();

        void SetStreamType(MarshalStreamTypes streamType);

        event System.EventHandler<RecordThreadStateChangedEventArgs>  OnRecordThreadStateChanged;

        event System.EventHandler<RecordParamsChangedEventArgs> OnRecordThreadParamsChanged;

        event System.EventHandler<RecordStartedEventArgs> OnRecordStartedChanged;

        #endregion
    }
}
