/*
 * Declares the same Debug and Error signatures as IRecordingLogger as a separate interface, which
 * is also disposable.
 */
using System;

namespace GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces
{
    interface IRecordingLoggerImp : IDisposable
    {
        void Debug(string message, params object[] pars);

        void Error(string message, params object[] pars);
    }
}
