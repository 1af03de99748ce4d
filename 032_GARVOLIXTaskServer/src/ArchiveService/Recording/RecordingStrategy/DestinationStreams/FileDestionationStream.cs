/*
 * Writes a channel's recorded bytes to a buffered file. The file sits in a folder tree built from
 * the base folder, the coupled device's Guid and the channel number. Create checks or makes that
 * directory through CanCreate, then opens a new file named from the start time. Write appends
 * bytes and keeps a running byte count. Close flushes and releases the file; if the file turned
 * out empty, it deletes it and passes its path to the archive cleaner queue. Close resets the size
 * and stream in a finally, so the same object can be created again.
 */
using System;
using System.IO;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.DestinationStreams
{
    internal class FileDestionationStream : DestionationStream
    {
        readonly string _pathToFolder;
        readonly MarshalChannel _mChannel;
        readonly int _appSettingsBufSize;
        BufferedStream _fileStream;
        string _path;
        /// <summary>
        /// Counts bytes written since the last Create and is reset to zero by both Create and
        /// Close; volatile so readers of CurrentSize on other threads see the latest value.
        /// </summary>
        volatile int _currentSize;
        volatile bool _isStarted;

        public FileDestionationStream(string pathToFolder, IRecordingLoggerImp loggerImp, MarshalChannel mChannel, int bufSize) : base(loggerImp)
        {
            _pathToFolder = pathToFolder;
            _mChannel = mChannel;
            // Used as the BufferedStream buffer size, so small writes collect in memory until the
            // buffer fills or the stream is closed.
            _appSettingsBufSize = bufSize;
        }

        #region overrided methods
        public override bool IsFlushing
        {
            get { return _isFlushing; }
        }

        public override string Path
        {
            get { return _path; }
        }

        public override bool CanWrite()
        {
            return _fileStream != null && _fileStream.CanWrite;
        }

        public override int CurrentSize
        {
            get
            {
                return _currentSize;
            }
        }

       public override bool CanCreate()
       {
           try
           {
               // Only the device and channel directory is checked here; the file name is added
               // later in Create, so CanCreate never opens a file.
               var path = GenerateFullPathToFile(_mChannel, _pathToFolder);
               if (!CreateDirectoryIfNotExists(path))
               {
                   return false;
               }
           }
           catch (Exception ex)
           {
               WriteMessage(ex.Message);
               return false;
           }

           return true;
       }

        public override bool Create( DateTime starTime)
        {
            try
            {
                // A repeated Create while a file is open returns true and keeps writing to the
                // same file, ignoring the new start time.
                if (_isStarted && _fileStream != null)
                {
                    return true;
                }
                // The started flag is set before the directory check and file open, so if either
                // fails the stream still counts as started for Close, but no file is open and a
                // later Create tries again.
                _isStarted = true;

                _currentSize = 0;

                if (!CanCreate())
                {
                    return false;
                }

                _path = GenerateFullPathToFile(_mChannel, starTime, _pathToFolder); ;
                WriteMessage(Resource.FileDestionationStream_CreateFileWriteStream,
                    _path);
                // FileMode.Create replaces the content of an existing file with the generated name
                // instead of appending to it.
                _fileStream = new BufferedStream(
                    new FileStream(_path, FileMode.Create, FileAccess.Write), _appSettingsBufSize);
            }
            catch (Exception ex)
            {
                WriteMessage(ex.Message);
                return false;
            }

            return true;
        }

        public override void Write(byte[] bytes)
        {
            // Writes made before Create or after Close are dropped silently, because _fileStream
            // is null then.
            if (_isDisposed || bytes == null || bytes.Length == 0)
            {
                return;
            }

            if (_fileStream != null)
            {
                _fileStream.Write(bytes, 0, bytes.Length);
                // After writes of 100 and then 50 bytes, CurrentSize reports 150, which includes
                // bytes still held in the buffer and not yet on disk.
                _currentSize = CurrentSize + bytes.Length;
                // Marks that data has been written since the last Close; Close clears the flag
                // again.
                _isFlushing = true;
            }
        }

        public override void Close()
        {
            try
            {
                try
                {
                    // On a never-started stream this return still runs the finally below, which
                    // zeroes the size and stream, and it skips the file-size check after it.
                    if (!_isStarted)
                    {
                        return;
                    }
                    _isStarted = false;

                    _isFlushing = false;
                    if (_fileStream != null)
                    {
                        // Closing the BufferedStream pushes its buffered bytes into the FileStream
                        // first, so the file length read below includes everything written.
                        _fileStream.Close();
                        _fileStream.Dispose();
                        _fileStream = null;
                    }
                }
                catch (Exception ex)
                {
                    WriteMessage(Resource.FileDestionationStream_ClosingStreamWriteDiskFailed, ex.Message);
                }
            }
            finally
            {
                _currentSize = 0;
                _fileStream = null;
            }

            try
            {
                WriteMessage(Resource.FileDestionationStream_ClosingStreamWriteDiskFile, _path);
                // Path returns _path from the last Create; if no file name was ever generated, the
                // null path just makes File.Exists return false.
                if (File.Exists(Path))
                {
                    var fileInfo = new FileInfo(_path);
                    WriteMessage(Resource.FileDestionationStream_FileSize, _path, fileInfo.Length);

                    if (fileInfo.Length == 0)
                    {
                        try
                        {
                            File.Delete(_path);
                        }
                        finally
                        {
                            // The cleaner queue is told about the path in a finally, so it is
                            // notified even when the delete throws; that exception then reaches
                            // the outer catch and is logged.
                            IoCServiceServer.Instance.Get<IArchiveCleanerFileQueueManager>().StartAsync(_path);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                WriteMessage(Resource.FileDestionationStream_ClosingStreamWriteDiskFailed, ex.Message);
            }
        }
        #endregion

        #region private
        private bool CreateDirectoryIfNotExists(string path) 
        {
            try
            {
                if (!String.IsNullOrEmpty(path) && !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                WriteMessage(ex.Message);
                return false;
            }
            return true;
        }

        private string GenerateFullPathToFile(MarshalChannel channel, string path)
        {
            // Yields base/<device guid>/<channel number>, so each channel of each device gets its
            // own directory of recordings.
            return System.IO.Path.Combine(path,
                 channel.CoupledDevice.Guid.ToString(),
                 channel.ChannelNumber.ToString());
        }

        private string GenerateFullPathToFile(MarshalChannel channel, DateTime startDate, string path)
        {
            return System.IO.Path.Combine(GenerateFullPathToFile(channel, path),
                 FileNamingHelper.GenerateFileName(startDate, null));
        }
        #endregion
    }
}
