using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.MediaSource.PlayList;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal
{
    /// <summary>
    /// Внутренний базовый класс для работы с плейлистами.
    /// </summary>
    /// <typeparam name="T">Тип проигрываемых файлов.</typeparam>
    public abstract class InternalBasePlaylist<T> : IBasePlayList, IDisposable where T : BasePlayListValue
    {
        /// <summary>
        /// Номер канала.
        /// </summary>
        protected readonly int _numberControl;

        /// <summary>
        /// Канал.
        /// </summary>
        protected readonly clChannel _channel;

        /// <summary>
        /// Текущий файл.
        /// </summary>
        private T _currentFile;

        /// <summary>
        /// Следующий файл.
        /// </summary>
        private T _nextFile;

        /// <summary>
        /// Допустимый интервал выгромки плейлиста.
        /// </summary>
        protected ITimeInterval _allowedInterval;

        /// <summary>
        /// Текущее время проигрывания.
        /// </summary>
        protected DateTime _currentPlayPosition;

        /// <summary>
        /// Плейлист.
        /// </summary>
        protected List<T> _playList = new List<T>();

        #region Events

        /// <summary>
        /// Событие возникающее при изменении текущего файла.
        /// </summary>
        public event EventHandler<FileChangedEventArgs> CurrentFileChanged;

        /// <summary>
        /// Событие возникающее при изменении следующего файла.
        /// </summary>
        public event EventHandler<FileChangedEventArgs> NextFileChanged;

        #endregion

        /// <summary>
        /// Конструктор для создания контекста выгрузки списка файлов.
        /// </summary>
        /// <param name="channel">Передаваемый интерфейс канала.</param>
        /// <param name="allowedInterval">Допустимый интервал выгромки плейлиста.</param>
        protected InternalBasePlaylist(clChannel channel, ITimeInterval allowedInterval)
        {
            // The number field is never assigned here, so it stays zero unless a derived class
            // sets it.
            _channel = channel;
            _allowedInterval = allowedInterval;
        }

        /// <summary>
        /// Инициализирует текущую воспроизводимую позицию и запускает буферизацию файла.
        /// </summary>
        public void GoToNextFile()
        {
            // Passing true makes the buffering pass also set the current file for the position
            // already stored.
            BufferingFiles(_currentPlayPosition, true);
        }

        /// <summary>
        /// Переходит к воспроизведению следующего файла. 
        /// </summary>
        /// <returns></returns>
        public virtual bool MoveToNextFile()
        {
            // Подготавливаем следующий файл.
            BufferingFiles(_currentPlayPosition, false, true, true);
            // CurrentFile is dereferenced here, so this method requires a current file to be set.
            Utils.Logger.Logger.Debug(
                "MoveToNextFile: current position: {0:dd-MM-yyyy HH:mm:ss.fff}; current fragment start:{1:dd-MM-yyyy HH:mm:ss.fff}; currentFragment end: {2:dd-MM-yyyy HH:mm:ss.fff}", 
                _currentPlayPosition,
                CurrentFile.StartTime,
                CurrentFile.EndTime);
            // The candidate must start at or after the play position and strictly after the
            // current file's start, so the current file itself is never returned even when its
            // start equals the position.
            var nextFile = _playList.FirstOrDefault(file => (file.StartTime >= _currentPlayPosition && file.StartTime > CurrentFile.StartTime));
            if (nextFile != null)
            {
                Utils.Logger.Logger.Debug("Next fragment start: {0:dd-MM-yyyy HH:mm:ss.fff}", nextFile.StartTime);
                // Only the position moves here; the current file is switched later when
                // IsNeedNextFile sees the new position.
                _currentPlayPosition = nextFile.StartTime;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Проверяет необходимость изменения воспроизводимого файла.
        /// </summary>
        /// <param name="currentPlayPosition">Текущее воспроизводимое время.</param>
        /// <returns></returns>
        public bool IsNeedNextFile(DateTime currentPlayPosition)
        {
            // Positions outside the allowed interval never change the current file, and both
            // bounds are inclusive.
            if (currentPlayPosition > _allowedInterval.End || currentPlayPosition < _allowedInterval.Start)
            {
                return false;
            }
            // A file covers the half-open range from its start up to its end, so a position equal
            // to EndTime belongs to the following file.
            var findFile = _playList.FirstOrDefault(file => (file.StartTime <= currentPlayPosition && currentPlayPosition < file.EndTime));
            // When the current file is null, a change is reported only if a covering file was
            // found.
            var changeCurrentFile = CurrentFile != null ? !CurrentFile.Equals(findFile) : CurrentFile != findFile;
            if (changeCurrentFile)
            {
                // This may set the current file to null when no file covers the position, which
                // also raises CurrentFileChanged.
                CurrentFile = findFile;
            }
            return changeCurrentFile;
        }

        /// <summary>
        /// Получить записи событий для определённого местоположения времени плейлиста.
        /// </summary>
        public abstract List<clArchiveEvent> Events { get; }

        /// <summary>
        /// Создать файл для создания записей событий для определённого местоположения времени плейлиста.
        /// </summary>
        public abstract T CreateFakeFile();

        /// <summary>
        /// Создать плейлист.
        /// </summary>
        /// <param name="currentPlayPosition">Позиция проигрывания.</param>
        /// <param name="setCurrentFile">Необходимость инициализировать текущий файл.</param>
        /// <param name="writeLog">Необходимость записи в лог информации.</param>
        /// <param name="outOfWindow">Выход за границы запрошенного фрагмента.</param>
        public abstract void BufferingFiles(DateTime currentPlayPosition, bool setCurrentFile = false, bool writeLog = false, bool outOfWindow = false);

        /// <summary>
        /// Расчитать для какой позиции проигрывать фрагмент.
        /// </summary>
        /// <param name="currentPlayPosition">Позиция проигрывания.</param>
        public abstract TimeSpan FindTimePosition(DateTime currentPlayPosition);

        /// <summary>
        /// Обновить информацию об архивных событиях.
        /// </summary>
        public abstract void RefreshEvents();

        #region Public Properties

        /// <summary>
        /// Текущий файл.
        /// </summary>
        protected T CurrentFile
        {
            get
            {
                return _currentFile;
            }
            set
            {
                // Unlike NextFile, this setter raises the event on every assignment, even when the
                // value does not change.
                var oldValue = _currentFile;
                _currentFile = value;
                var handler = CurrentFileChanged;
                if (handler != null) handler.Invoke(this, new FileChangedEventArgs(oldValue, _currentFile));
            }
        }

        /// <summary>
        /// Следующий файл.
        /// </summary>
        protected T NextFile
        {
            get
            {
                return _nextFile;
            }
            set
            {
                var oldValue = _nextFile;
                // The event fires only on a real change; assigning null over a non-null value
                // passes this check only if Equals returns false for null.
                if (oldValue != null && !oldValue.Equals(value)
                    || oldValue == null && value != null)
                {
                    _nextFile = value;
                    var handler = NextFileChanged;
                    if (handler != null)
                    {
                        handler.Invoke(this, new FileChangedEventArgs(oldValue, _nextFile));
                    }
                }
            }
        }

        #endregion

        #region Interface IBasePlayList

        BasePlayListValue IBasePlayList.NextFile
        {
            get { return _nextFile; }
        }

        public DateTime CurrentPlayPosition
        {
            get { return _currentPlayPosition; }
        }

        BasePlayListValue IBasePlayList.CurrentFile
        {
            get { return _currentFile; }
        }

        /// <summary>
        /// The end is compared as a nullable value, so an entry with no end matches only a null
        /// end.
        /// </summary>
        protected T ExistInPlayList(string pathOnServer, DateTime start, DateTime? end)
        {
            return _playList.FirstOrDefault(
                item => (item.PathOnServer == pathOnServer && item.StartTime == start && item.EndTime == end));
        }

        /// <summary>
        /// Метод для освзбождения ресурсов.
        /// </summary>
        public void Dispose()
        {
            // Derived classes release their resources by overriding DisposeInternal.
            DisposeInternal();
        }

        /// <summary>
        /// Метод для высвобождения ресурсов
        /// </summary>
        protected virtual void DisposeInternal()
        {

        }

        #endregion
    }
}
