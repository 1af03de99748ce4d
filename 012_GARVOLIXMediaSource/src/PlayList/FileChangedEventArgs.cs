/*
 * Carries the previous and new play list entries when the file being played changes. Both are set
 * in the constructor and cannot be changed from outside the class.
 */
using System;

namespace GARVOLIX.MediaSource.PlayList
{
    /// <summary>
    /// Класс, описывающий смену файла в плейлисте
    /// </summary>
    public class FileChangedEventArgs : EventArgs
    {
        public BasePlayListValue PreviousFile { get; private set; }
        public BasePlayListValue NewFile { get; private set; }

        public FileChangedEventArgs(BasePlayListValue previousFile, BasePlayListValue newFile)
        {
            PreviousFile = previousFile;
            NewFile = newFile;
        }
    }
}
