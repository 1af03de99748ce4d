/*
 * Hosts a WinForms HwndControl inside WPF and lets one IMediaSource at a time render into the
 * native handle of its drawing area. Open and Close swap the source under _lockObject and wire its
 * position and stop-translator events to player events that are raised on the UI thread. The
 * ZoomController is pointed at the current source. Playback, speed and aspect-ratio members check
 * _source, or a local copy of it, first, so they do nothing when no source is open. Snapshot
 * series run on a background task, and each new series cancels the one before it.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.MediaSource.MediaSources.Sdk;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MediaSource
{
    using Task = System.Threading.Tasks.Task;

    /// <summary>
    /// WPF player cell: a media source draws into the native window of a hosted HwndControl. The
    /// mouse and drag events of that WinForms window are passed on to WPF (MouseDown,
    /// MouseDoubleClick) or as the Custom* drag events, and the wheel and left-button drag zoom the
    /// picture.
    /// </summary>
    public class MediaPlayer : UserControl
    {
        #region Fields

        /// <summary>
        /// Serializes Open and Close so that swapping the source is never interleaved. Other
        /// members read _source without taking it.
        /// </summary>
        private readonly object _lockObject = new object();
        private readonly HwndControl _hwndControl;
        private readonly ExtendedWindowsFormsHost _host;
        private readonly ZoomController _zoomController = new ZoomController();

        private IMediaSource _source;
        private bool _originalAspectRatio;
        /// <summary>
        /// Starts at 1 and keeps the last value stored, whether it came from the setter or from a
        /// successful speed change.
        /// </summary>
        private double _speedRatio = 1;
        /// <summary>
        /// Held so that the next SaveSnapshot call can cancel a series that is still running.
        /// </summary>
        private CancellationTokenSource _snapshotCts;

        #endregion

        public MediaPlayer()
        {
            _hwndControl = new HwndControl(true);
            _hwndControl.AllowDrop = true;
            _hwndControl.MouseDown += HwndControl_MouseDown;
            _hwndControl.MouseMove += HwndControl_MouseMove;
            _hwndControl.MouseWheel += HwndControl_MouseWheel;
            _hwndControl.MouseDoubleClick += HwndControl_MouseDoubleClick;
            _hwndControl.DragEnter += HwndControl_DragEnter;
            // DragOver shares the DragEnter handler, so CustomDragEnterEvent fires repeatedly
            // while data is dragged over the window, not only on entry.
            _hwndControl.DragOver += HwndControl_DragEnter;
            _hwndControl.DragDrop += HwndControl_DragDrop;

            _host = new ExtendedWindowsFormsHost { Child = _hwndControl };
            // The hosted WinForms control becomes the whole content of this WPF control.
            Content = _host;
        }

        #region Events

        /// <summary>
        /// Bubble routing lets the player's containers handle PositionChanged as well.
        /// </summary>
        public static readonly RoutedEvent PositionChangedEvent =
            EventManager.RegisterRoutedEvent("PositionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MediaPlayer));

        /// <summary>
        /// Позиция архивного источника изменилась (поднимается в потоке UI)
        /// </summary>
        public event RoutedEventHandler PositionChanged
        {
            add { AddHandler(PositionChangedEvent, value); }
            remove { RemoveHandler(PositionChangedEvent, value); }
        }

        /// <summary>
        /// Перетаскивание над окном видео (WinForms)
        /// </summary>
        public event System.Windows.Forms.DragEventHandler CustomDragEnterEvent;

        /// <summary>
        /// Отпускание перетаскиваемых данных над окном видео (WinForms)
        /// </summary>
        public event System.Windows.Forms.DragEventHandler CustomDragDropEvent;

        /// <summary>
        /// Сервер прекратил трансляцию потока источника
        /// </summary>
        public event EventHandler OnStopTranslator;

        #endregion

        #region Properties

        /// <summary>
        /// Текущая позиция архивного источника; DateTime.MinValue без архивного источника
        /// </summary>
        public DateTime Position
        {
            get
            {
                var fileSource = _source as IFileMediaSource;
                // Only archive sources have a position; live sources and no source give
                // DateTime.MinValue.
                return fileSource != null ? fileSource.Position : DateTime.MinValue;
            }
        }

        /// <summary>
        /// Множитель скорости; задается открытому архивному источнику и хранится для чтения
        /// </summary>
        public double SpeedRatio
        {
            get { return _speedRatio; }
            set
            {
                _speedRatio = value;
                var fileSource = _source as IFileMediaSource;
                // Without an open, undisposed archive source, the value is only stored.
                if (fileSource != null && !fileSource.IsDisposed)
                {
                    fileSource.SetPlaybackSpeed(value);
                }
            }
        }

        /// <summary>
        /// true - оригинальное соотношение сторон кадра, false - растянуть по окну
        /// </summary>
        public bool OriginalAspectRatio
        {
            get { return _originalAspectRatio; }
            set
            {
                _originalAspectRatio = value;
                // The stored value is applied again in Open to every new source.
                if (_source != null)
                {
                    _source.SetAspectRatio(value);
                }
            }
        }

        #endregion

        #region Player controls

        /// <summary>
        /// Закрывает текущий источник и открывает новый в окне плеера; null только закрывает.
        /// </summary>
        public void Open(IMediaSource mediaSource)
        {
            lock (_lockObject)
            {
                // The old source is always closed before the null check, so Open(null) acts as
                // Close.
                CloseSource();

                if (mediaSource == null)
                {
                    return;
                }

                _source = mediaSource;
                // Subscribing inside the lock means a concurrent Close unsubscribes the same
                // source it disposes.
                Subscribe(_source);
            }

            // Opening runs outside the lock, so a slow open does not hold up Close. By this point
            // _source already refers to the new source.
            mediaSource.Open(_hwndControl.DrawingArea.Handle);
            mediaSource.SetAspectRatio(_originalAspectRatio);
            _zoomController.SetMediaSource(mediaSource);
        }

        public void Play()
        {
            // The local copy keeps a concurrent Close that sets _source to null from causing a
            // null reference between the check and the call.
            var source = _source;
            if (source != null)
            {
                source.Play();
            }
        }

        public void Pause()
        {
            var source = _source;
            if (source != null)
            {
                source.Pause();
            }
        }

        /// <summary>
        /// Продолжить проигрывание после паузы
        /// </summary>
        public void Resume()
        {
            // Resume is the same call as Play.
            Play();
        }

        public void Close()
        {
            lock (_lockObject)
            {
                CloseSource();
            }
        }

        /// <summary>
        /// x2 скорость архивного источника; false - скорость не изменилась
        /// </summary>
        public bool IncreasePlaybackSpeed()
        {
            return ChangePlaybackSpeed(true);
        }

        /// <summary>
        /// /2 скорость архивного источника; false - скорость не изменилась
        /// </summary>
        public bool DecreasePlaybackSpeed()
        {
            return ChangePlaybackSpeed(false);
        }

        /// <summary>
        /// Серия снимков: count снимков через interval секунд в папку directoryPath. Новая серия
        /// отменяет незаконченную.
        /// </summary>
        public void SaveSnapshot(string directoryPath, string fileName, int interval, int count)
        {
            // If the folder cannot be prepared, the user has already been shown a message, no
            // series starts, and any earlier series keeps running.
            if (!PrepareDirectory(directoryPath))
            {
                return;
            }

            if (_snapshotCts != null)
            {
                _snapshotCts.Cancel();
            }

            _snapshotCts = new CancellationTokenSource();
            // The task checks this token, not the field, so it only responds to the cancellation
            // of its own series.
            var token = _snapshotCts.Token;

            Task.Factory.StartNew(() =>
            {
                // With count 3 and interval 2, snapshots are taken at about 0, 2 and 4 seconds,
                // with no wait after the last one. A count of zero or less takes no snapshot.
                while (count > 0 && !token.IsCancellationRequested)
                {
                    // _source is read again on each pass, so a series carries on across an Open of
                    // a new source and ends once the player is closed.
                    var source = _source;
                    if (source == null)
                    {
                        return;
                    }

                    try
                    {
                        source.SaveSnapshot(directoryPath, GetSnapshotFileName(directoryPath, fileName));
                        // The loop runs on a pool thread, so the label is shown through
                        // BeginInvoke on the WinForms control's thread.
                        _hwndControl.BeginInvoke(new Action(_hwndControl.ShowSnapshotLabel));
                    }
                    catch (Exception e)
                    {
                        Logger.Debug("MediaPlayer SaveSnapshot failed: {0}", e.Message);
                        // One failed snapshot ends the whole series; the failure is only logged at
                        // debug level.
                        return;
                    }

                    count--;
                    if (count > 0)
                    {
                        // Waiting on the token's wait handle lets a cancellation cut the pause
                        // short instead of sleeping for the full interval.
                        token.WaitHandle.WaitOne(interval * 1000);
                    }
                }
            }, token);
        }

        #endregion

        #region Private methods

        private bool ChangePlaybackSpeed(bool increase)
        {
            var fileSource = _source as IFileMediaSource;
            if (fileSource == null || fileSource.IsDisposed)
            {
                return false;
            }

            // SDK sources change speed in their own steps. Other archive sources get double or
            // half their current SpeedRatio, for example 1 becomes 2 or 0.5.
            var sdkSource = fileSource as ISdkFileMediaSource;
            bool changed;
            if (sdkSource != null)
            {
                changed = increase ? sdkSource.IncreasePlaybackSpeed() : sdkSource.DecreasePlaybackSpeed();
            }
            else
            {
                changed = fileSource.SetPlaybackSpeed(increase ? fileSource.SpeedRatio * 2 : fileSource.SpeedRatio / 2);
            }

            if (changed)
            {
                // _speedRatio only follows the source when the change was accepted, so SpeedRatio
                // then reports the source's actual value.
                _speedRatio = fileSource.SpeedRatio;
            }

            return changed;
        }

        private void CloseSource()
        {
            if (_source == null)
            {
                return;
            }

            // Handlers are removed before Dispose, so events the source raises while being
            // disposed no longer reach the player.
            Unsubscribe(_source);
            _zoomController.Reset();
            _source.Dispose();
            _source = null;

            if (_hwndControl.IsHandleCreated)
            {
                _hwndControl.Clear();
            }
        }

        private void Subscribe(IMediaSource source)
        {
            var fileSource = source as IFileMediaSource;
            if (fileSource != null)
            {
                fileSource.PositionChanged += Source_PositionChanged;
            }

            // Only the concrete SdkFileMediaSource is checked for OnStopTranslator, so other
            // source types never trigger the player's OnStopTranslator.
            var sdkFileSource = source as SdkFileMediaSource;
            if (sdkFileSource != null)
            {
                sdkFileSource.OnStopTranslator += Source_OnStopTranslator;
            }
        }

        private void Unsubscribe(IMediaSource source)
        {
            var fileSource = source as IFileMediaSource;
            if (fileSource != null)
            {
                fileSource.PositionChanged -= Source_PositionChanged;
            }

            var sdkFileSource = source as SdkFileMediaSource;
            if (sdkFileSource != null)
            {
                sdkFileSource.OnStopTranslator -= Source_OnStopTranslator;
            }
        }

        private void Source_PositionChanged(object sender, EventArgs e)
        {
            // Source events may arrive on other threads; they are passed to the UI thread before
            // the routed event is raised.
            DispatcherHelper.CheckBeginInvokeOnUI(() => RaiseEvent(new RoutedEventArgs(PositionChangedEvent, this)));
        }

        private void Source_OnStopTranslator(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The handler is read inside the UI callback, so the subscribers at the moment it
                // runs are the ones notified.
                var handler = OnStopTranslator;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// Проверит/создаст директорию для снимков
        /// </summary>
        private static bool PrepareDirectory(string path)
        {
            // A failed create shows a message box and returns false. A folder that exists but
            // cannot be written to shows the dialog below instead.
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    MessageBoxTask.RunTask(Resource.SnapshotDirCreateError);
                    return false;
                }
            }

            if (!Directory.Exists(path) || !IsDirectoryWritable(path))
            {
                new SnapshootDirNotAvaliableDialog().Show();
                return false;
            }

            return true;
        }

        private static bool IsDirectoryWritable(string dirPath)
        {
            try
            {
                // Creates a randomly named file with a one-byte buffer and DeleteOnClose, so
                // nothing is left behind after the check. Any exception counts as not writable.
                using (File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) { }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Имя файла снимка без расширения: имя канала и время снимка
        /// </summary>
        private static string GetSnapshotFileName(string path, string fileName)
        {
            // Colons and slashes in fileName become dashes, then an underscore and the current
            // time, down to ten-thousandths of a second, are appended.
            var name = string.Format("{0}_{1}", fileName.Replace(":", "-").Replace("/", "-"), DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss.ffff"));
            // Only the .png name is checked. If name.png exists, "(1)" is appended, and again if
            // that name exists too, giving name(1)(1).
            while (File.Exists(Path.Combine(path, name + ".png")))
            {
                name = name + "(1)";
            }

            return name;
        }

        #endregion

        #region WinForms window events

        private void HwndControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // A left press records the starting point of a drag-zoom that MouseMove then
                // continues.
                _zoomController.ResetDragPosition(e.X, e.Y);
            }

            var button = ToMouseButton(e.Button);
            if (button != null)
            {
                // The press lands on the hosted WinForms window, so it is raised again as a WPF
                // MouseDown with this player as Source.
                RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, button.Value) { RoutedEvent = MouseDownEvent, Source = this });
            }
        }

        private void HwndControl_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var button = ToMouseButton(e.Button);
            if (button != null)
            {
                RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, button.Value) { RoutedEvent = MouseDoubleClickEvent, Source = this });
            }
        }

        private void HwndControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Drag-zoom only applies while the left button is held and a source is open.
            if (e.Button == System.Windows.Forms.MouseButtons.Left && _source != null)
            {
                _zoomController.OnMouseMove(e.X, e.Y);
            }
        }

        private void HwndControl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_source != null)
            {
                // The control's size is passed along with the wheel delta and cursor position.
                _zoomController.OnWheel(e.Delta, e.X, e.Y, _hwndControl.Size);
            }
        }

        private void HwndControl_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            var handler = CustomDragEnterEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void HwndControl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            var handler = CustomDragDropEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// The X buttons and None map to null, so they raise no WPF event.
        /// </summary>
        private static MouseButton? ToMouseButton(System.Windows.Forms.MouseButtons button)
        {
            switch (button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    return MouseButton.Left;
                case System.Windows.Forms.MouseButtons.Right:
                    return MouseButton.Right;
                case System.Windows.Forms.MouseButtons.Middle:
                    return MouseButton.Middle;
                default:
                    return null;
            }
        }

        #endregion
    }
}
