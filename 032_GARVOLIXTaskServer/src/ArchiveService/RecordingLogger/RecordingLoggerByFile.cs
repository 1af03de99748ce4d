/*
 * Writes timestamped log lines to a text file in a logs folder next to the executing assembly, one
 * file per channel or per given name. The file is opened only when the server parameter
 * RecordService_IsLogger is on or the caller forces it; otherwise the writer stays null and every
 * write is dropped. Debug and Error write the same way, writes are serialized by locking the
 * writer, and any failure while writing or disposing is swallowed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.RecordingLogger
{
    internal class RecordingLoggerByFile : RecordingObject, IRecordingLogger
    {
        private StreamWriter _fileStream;

        private bool _isDispose;

        public RecordingLoggerByFile(MarshalChannel channel, bool isNeedCreate)
        {
            if (channel == null)
            {
                throw new ArgumentNullException();
            }
            // The name joins the device name, the channel name, the current time in yyyy_MM_dd
            // HH_mm_ss_fff form and the channel guid without hyphens, so loggers created for the
            // same channel at different moments write to different files.
            var folderPath = GetPath(string.Format("{0}_{1}_{2}_{3}.txt",
                channel.CoupledDevice.Name,
                channel.Name,
                GetDateNowName(),
                channel.Guid.ToString().Replace("-", "")));

            CreateStream(folderPath, isNeedCreate);
        }

        public RecordingLoggerByFile(string name, bool isNeedCreate)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException();
            }
            string folderPath = GetPath(string.Format("{0}.txt", name));
            CreateStream(folderPath, isNeedCreate);
        }

        public void Debug(string message, params object[] pars)
        {
            MessageWrite(message, pars);
        }

        public void Error(string message, params object[] pars)
        {
            MessageWrite(message, pars);
        }

        public void MessageWrite(string message, params object[] pars)
        {
            try
            {
                // A disposed or never-opened logger returns at once; the dispose check is repeated
                // inside the lock.
                if (_isDispose || _fileStream == null)
                {
                    return;
                }

                lock (_fileStream)
                {
                    if (!_isDispose && _fileStream.BaseStream != null && _fileStream.BaseStream.CanWrite)
                    {
                        // Each line starts with the thread id and a millisecond timestamp. A
                        // message whose placeholders do not match pars throws FormatException,
                        // which the empty catch drops.
                        _fileStream.WriteLine(string.Format("ManagedThreadId: {0}, time: {1}. --> ", Thread.CurrentThread.ManagedThreadId, GetDateNow()) + string.Format(message, pars));
                    }
                }
            }
            catch
            {
            }
        }

        private string GetDateNow()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        private string GetDateNowName()
        {
            return DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss_fff", CultureInfo.InvariantCulture);
        }

        private string GetPath(string fileName)
        {
            fileName = FileCorrectFileName(fileName);
            // The path is joined with a backslash, and .txt is added only when the name does not
            // already end with it.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                   @"\logs\" + (fileName.EndsWith(".txt") ? fileName : string.Format("{0}.txt", fileName));
        }

        private void CreateStream(string path, bool isNeedCreate)
        {
            // Returning here leaves _fileStream null, which makes every later write a no-op.
            if (!ServerNodeParameters.Instance.ServerParameters.RecordService_IsLogger && !isNeedCreate)
            {
                return;
            }
            string folderPath = Path.GetDirectoryName(path);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            // Opens in append mode with AutoFlush, so existing content is kept and each line
            // reaches the file as soon as it is written.
            _fileStream = new StreamWriter(path, true)
            {
                AutoFlush = true
            };
        }

        private bool FileNameHasInvalidChars(string fileName)
        {
            return (!string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0);
        }

        private string FileCorrectFileName(string fileName)
        {
            if (!FileNameHasInvalidChars(fileName))
            {
                return fileName;
            }
            return Path.GetInvalidFileNameChars().Aggregate(fileName,
                (current, c) => current.Replace(c, '_'));
        }

        protected override void DisposeObject()
        {

            // A repeated dispose returns early; the flag set below also stops any later writes.
            if (_isDispose)
            {
                return;
            }

            _isDispose = true;

            try
            {
                if (_fileStream != null)
                {
                    _fileStream.Dispose();
                    _fileStream = null;
                }
            }
            catch
            {
            }
        }
    }
}
