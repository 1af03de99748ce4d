/*
 * Saves a timed series of snapshots from a snapshot controller into a folder, one series at a
 * time. Execute first checks that the folder exists or can be created and accepts writes. It then
 * cancels any series still running and starts a background task that saves count images spaced
 * interval seconds apart. Each file name is built from the given name and the current time, and
 * made unique against existing .png files. Dispose cancels a running series.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.ViewModels.Surveillance.Helpers
{
    using Task = System.Threading.Tasks.Task;
    public class CellSnapshotHelper : IDisposable
    {
        private readonly ISnapshotController _snapshotController;

        private CancellationTokenSource _cts;

        private Task _snapTask;

        public CellSnapshotHelper(ISnapshotController snapshotController)
        {
            _snapshotController = snapshotController;
        }

        public void Execute(string path, string fileName, int interval, int count)
        {
            ExecuteInternal(path, fileName, interval, count);
        }

        private void ExecuteInternal(string path, string fileName, int interval, int count)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(path, "");
            ExceptionHelper.ThrowIfArgumentIsNull(fileName, "");

            if (!PrepareDirectory(path))
                return;

            // A series still running is cancelled before a new token source replaces _cts, and its
            // loop stops at its next cancellation check.
            CancelSnapshotSeries();

            _cts = new CancellationTokenSource();
            CancellationToken cancellationToken = _cts.Token;

            // The loop captures count and interval. For example, count 3 and interval 2 give three
            // snapshots with a two-second sleep after each, about six seconds in all. A count of
            // zero or less saves nothing, and a cancellation made during a sleep is seen only when
            // that sleep ends.
            _snapTask = Task.Factory.StartNew(() =>
            {
                while (count > 0)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    var fileNameNew = GetSnapshootFileName(path, fileName);

                    _snapshotController.SaveSnapshoot(path, fileNameNew);

                    // This check runs again after saving, so a series cancelled during the save
                    // stops without sleeping first.
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    count--;

                    Thread.Sleep(interval*1000);
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Получить имя файла снапшота
        /// </summary>
        private string GetSnapshootFileName(string path, string filename)
        {
            //имя файла "SystemDeviceName + Дата/время снапшота"(время не совпадает со временем видео потому что 
            //отсчет в секундах идет не с момента запуска чтения потока, а уже с момента начала воспроизведения видео)
            string name = string.Format("{0}_{1}", filename.Replace(":", "-").Replace("/", "-"), DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss.ffff"));

            var fileInfoFullName = path + "\\" + name + ".png";
            // "(1)" is appended repeatedly until no .png of that name exists, so a clash gives
            // name(1), then name(1)(1). The returned name carries neither folder nor extension.
            while (File.Exists(fileInfoFullName))
            {
                name = name + "(1)";
                fileInfoFullName = path + "\\" + name + ".png";
            }

            return name;
        }

        /// <summary>
        /// Проверит/создаст директорию
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool PrepareDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    MessageBoxTask.RunTask(Resources.SnapshotDirCreateError, isDialog: false);
                    return false;
                }
            }

            // The folder is checked after creation too, because an existing folder may still
            // refuse writes; IsDirectoryWritable tests this by creating a probe file.
            if (!Directory.Exists(path) || !IsDirectoryWritable(path))
            {
                MessageBoxTask.RunTask(Resources.SnapshotDirNotAvailable, isDialog: false);
                return false;    
            }

            return true;
        }

        private void CancelSnapshotSeries()
        {
            // Если предыдущая серия снапшотов ещё не завершилась - отменяем её
            if (_cts != null && _snapTask != null && !_snapTask.IsCompleted && !_snapTask.IsCanceled && !_snapTask.IsFaulted)
            {
                _cts.Cancel();
                _cts.Dispose();
                _cts = null;
            }
        }

        /// <summary>
        /// Проверяет имею ли клиенту права на запись/создание в указанную папку
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns>Вернет true если есть права на запись/создание</returns>
        private bool IsDirectoryWritable(string dirPath)
        {
            try
            {
                string filepath = Path.Combine(dirPath, Path.GetRandomFileName());

                // DeleteOnClose removes the probe file as soon as the using block closes it, so
                // the check leaves no file behind.
                using (File.Create(filepath, 1, FileOptions.DeleteOnClose)) { }
                return true;
            }
            catch
            {
                return false;
            }
        }

        #region IDisposable

        public void Dispose()
        {
            CancelSnapshotSeries();
        }

        #endregion
    }
}
