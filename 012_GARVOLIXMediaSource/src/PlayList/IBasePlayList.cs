/*
 * Contract for a disposable playlist that tracks a current and a next file around a play position.
 * IsNeedNextFile and BufferingFiles take that position, and GoToNextFile and MoveToNextFile step
 * onward. CurrentFileChanged and NextFileChanged report changes, and Events holds the archive
 * events that RefreshEvents reloads.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client;
using GARVOLIX.Client.Archive;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.MediaSource.PlayList
{
    public interface IBasePlayList: IDisposable
    {
        DateTime CurrentPlayPosition { get; }
        BasePlayListValue CurrentFile { get; }
        BasePlayListValue NextFile { get; }

        void GoToNextFile();

        bool MoveToNextFile();

        bool IsNeedNextFile(DateTime currentPlayPosition);

        void BufferingFiles(DateTime currentPlayPosition, bool setCurrentFile = false, bool writeLog = false, bool outOfWindow = false);

        void RefreshEvents();

        List<clArchiveEvent> Events { get; }

        TimeSpan FindTimePosition(DateTime currentPlayPosition);

        event EventHandler<FileChangedEventArgs> CurrentFileChanged;

        event EventHandler<FileChangedEventArgs> NextFileChanged;
    }
}
