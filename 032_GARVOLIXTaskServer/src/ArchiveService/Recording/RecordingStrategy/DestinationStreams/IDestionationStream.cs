/*
 * Declares a disposable byte output stream with CanCreate and CanWrite queries, Create from a
 * start time, Write, Close, and a read-only flushing flag, path and size.
 */
using System;
using System.IO;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.DestinationStreams
{
    interface IDestionationStream : IDisposable
    {
        bool IsFlushing { get; }

        String Path { get; }

        int CurrentSize { get; }

        bool CanCreate();

        bool Create(DateTime starTime);

        bool CanWrite();

        void Write(byte[] bytes);

        void Close();
    }
}
