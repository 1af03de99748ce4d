/*
 * Declares a disposable logger with Debug and Error methods, each taking a message and a params
 * argument array.
 */
using System;

namespace GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces
{
    interface IRecordingLogger : IDisposable
    {
        void Debug(string message, params object[] pars);

        void Error(string message, params object[] pars);
    }
}
