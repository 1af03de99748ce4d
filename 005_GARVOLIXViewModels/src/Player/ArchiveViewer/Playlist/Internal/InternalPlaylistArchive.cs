using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.MediaSource.PlayList;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal.Values;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist.Internal
{
    /// <summary>
    /// Внутренний класс для построения плейлиста в архиве.
    /// </summary>
    [Synchronization]
    class InternalPlaylistArchive : InternalBasePlaylist<ServerFile>
    {
        /// <summary>
        /// Хелпер для работы с набором данных на сервере.
        /// </summary>
        private readonly PlayListHelper _playListHelper = new PlayListHelper();

        /// <summary>
        /// Инициализирует новый экземпляр класса получения файлов из архива для последующего воспроизведения.
        /// </summary>
        /// <param name="channel">Описатель канала.</param>
        /// <param name="allowedInterval">Допустимый интервал выгромки плейлиста.</param>
        /// <param name="useRecordFiles">Флаг использования выборки для файлов из записей.</param>
        /// <param name="events">Список обнаруженных событий(указывается для того, чтобы не загружать заново с сервера).</param>
        public InternalPlaylistArchive(clChannel channel, ITimeInterval allowedInterval,  bool useRecordFiles = false, List<clArchiveEvent> events = null)
            : base(channel, allowedInterval)
        {
            // Подгружаем данные с сервера
            _playListHelper.LoadServerEvents(channel, allowedInterval, useRecordFiles, events);

            // Пробуем найти файл в искомой позиции
            var file = _playListHelper.GetFile(_allowedInterval.Start);
            // Если мы его нашли - то все просто.
            if (file != null)
            {
                // Playback starts at the later of the interval start and the recording start,
                // never before the requested interval.
                _currentPlayPosition = file.StartRecord > _allowedInterval.Start ? file.StartRecord : _allowedInterval.Start;
            }
            else
            {
                // Значит файла в искомой позиции нет. Пробуем найти бдлижайший файл к позиции.
                file = _playListHelper.GetNextFile(_allowedInterval.Start);
                // Если мы такой нашли - то проигрываем его.
                if (file != null)
                {
                    // When no recording covers the interval start, playback jumps ahead to the
                    // next recording; if there is none, the position keeps its default value.
                    _currentPlayPosition = file.StartRecord;
                }
            }
            // Инициализируем проигрывание.
            Initialization(_currentPlayPosition);
        }

        /// <summary>
        /// Создать файл фиктивного события.
        /// </summary>
        public override ServerFile CreateFakeFile()
        {
            // A placeholder always covers five seconds from the current play position.
            return new ServerFile(_currentPlayPosition, _currentPlayPosition.AddSeconds(5));
        }

        /// <summary>
        /// Буферизовать файлы начиная с позиции проигрывания.
        /// </summary>
        /// <param name="currentPlayPosition">Позиция проигрывания.</param>
        public override void BufferingFiles(DateTime currentPlayPosition, bool setCurrentFile = false, bool writeLog = false, bool outOfWindow = false)
        {
            _currentPlayPosition = currentPlayPosition;
            // The returned value is the number of seconds already covered after the position,
            // either to the end of a recording or the length of a gap.
            double delayTime = BufferingNextFile(currentPlayPosition, setCurrentFile);
            // When less than five seconds is covered, the next five seconds are probed every half
            // second so that the following fragment is added ahead of time. For example, with 2
            // seconds covered, probes run at +2, +2.5 and so on up to +5.
            if(delayTime < 5)
            {
                var startTime = currentPlayPosition.AddSeconds(delayTime);
                var endTime = currentPlayPosition.AddSeconds(5);
                for(var time = startTime; time <= endTime; time = time.AddSeconds(0.5f))
                {
                    BufferingNextFile(time);
                }
            }
        }

        /// <summary>
        /// Расчитать для какой позиции проигрывать фрагмент.
        /// </summary>
        /// <param name="currentPlayPosition">Позиция проигрывания.</param>
        public override TimeSpan FindTimePosition(DateTime currentPlayPosition)
        {
            // Initialization rebuilds the playlist around the position and replaces the current
            // file.
            Initialization(currentPlayPosition);
            // The offset is counted only inside a ready file; a placeholder or an unready file is
            // played from zero.
            return CurrentFile != null && CurrentFile.Status == PlayListFileStatus.Ready
                       ? currentPlayPosition - CurrentFile.StartTime
                       : TimeSpan.Zero;
        }

        /// <summary>
        /// Получить информацию о событиях определённого местоположения времени плейлиста.
        /// </summary>
        public override List<clArchiveEvent> Events
        {
            get { return _playListHelper.Events; }
        }

        /// <summary>
        /// Обновить информацию о событих.
        /// </summary>
        public override void RefreshEvents()
        {
            // The playlist is emptied before events are reloaded, so fragments are rebuilt on the
            // next buffering pass.
            _playList = new List<ServerFile>();
            _playListHelper.LoadServerEvents(_channel, _currentPlayPosition);
        }

        /// <summary>
        /// Инициализация позиции проигрывания
        /// </summary>
        /// <param name="currentPlayPosition">Позиция проигрывания</param>
        private void Initialization(DateTime currentPlayPosition)
        {
            // Сбрасываем текуший файл
            CurrentFile = null;
            // The position is stored before the current file is chosen, because later buffering
            // and CreateFakeFile read this field.
            _currentPlayPosition = currentPlayPosition;
            // Определяем и устанавливаем новый текущий файл
            CurrentFile = InitializeCurrentFile(currentPlayPosition);
            // Добавляем текущий файл в плейлист
            _playList = new List<ServerFile> { CurrentFile };
            // This pass may replace the single unready entry with a ready placeholder.
            BufferingFiles(currentPlayPosition, true);
        }

        /// <summary>
        /// Определяет для завливания и считывания файла в архиве.
        /// </summary>
        /// <param name="currentPlayPosition">Текущее время проигрывания.</param>
        private ServerFile InitializeCurrentFile(DateTime currentPlayPosition)
        {
            // Пытаемся найти файл в текущей позиции.
            var file = _playListHelper.GetFile(currentPlayPosition);
            // Если такой существует и у него определено время окончания
            // то мы можем проигрывать этот файл с начала.
            if (file != null && file.StopRecord != null)
            {
                // A finished recording is played whole, from its recording start and not from the
                // requested position.
                return new ServerFile(file.FilePath, file.Server, file.StartRecord, file.StopRecord.Value);
            }
            // если же такой файл не существует или он еще записывается то сначала получим
            // следующий файл что бы определиться имеет ли смысл ждать окончания файла текущего
            // или это "дыра" в архиве. Нас устроить корректное определение границ или интервал
            // между файлами не существует или еще больше начала интересующего участка.
            var nextFile = _playListHelper.GetNextFile(currentPlayPosition);
            // When nothing follows, the temporary fragment stretches to the end of the day that
            // holds the position.
            var endTime = nextFile != null ? nextFile.StartRecord : DateTimeHelper.DayEndDate(currentPlayPosition);
            return new ServerFile(currentPlayPosition, endTime);
        }

        /// <summary>
        /// Создать плейлист.
        /// </summary>
        /// <param name="currentPlayPosition">Позиция проигрывания.</param>
        /// <param name="setCurrentFile">Необходимость инициализировать текущий файл.</param>
        /// <returns>Время задержки для следующего вызова.</returns>
        private double BufferingNextFile(DateTime currentPlayPosition, bool setCurrentFile = false)
        {
            // Пытаемся найти файл в текущей позиции.
            var eventFile = _playListHelper.GetEvent(currentPlayPosition);
            // No event at the position means a gap, which is filled with a placeholder fragment
            // covering the gap period.
            if (eventFile == null)
            {
                DateTime start;
                DateTime end;
                _playListHelper.GetFakeEventPeriod(currentPlayPosition, out start, out end);
                // Placeholders are matched with an empty path, so the same gap is never added
                // twice.
                var file = ExistInPlayList(string.Empty, start, end);
                if (file == null)
                {
                    file = new ServerFile(start, end);
                    if (setCurrentFile)
                    {
                        // Если текущий файл еще не готов, то будем считать, что мы заменяем тот файл готовым.
                        if (_playList.Count == 1 && _playList[0].Status == PlayListFileStatus.NotReady)
                        {
                            // The temporary unready entry made during initialization is dropped so
                            // that it is not kept next to its replacement.
                            _playList = new List<ServerFile>();
                        }
                        CurrentFile = file;
                    }
                    _playList.Add(file);
                }
                // For a gap, the whole gap length is returned instead of the time remaining after
                // the position.
                return (end - start).TotalSeconds;
            }
            var recordFile = _playListHelper.GetFile(eventFile, currentPlayPosition);
            if (recordFile != null && recordFile.StopRecord != null)
            {
                var serverFile = ExistInPlayList(recordFile.FilePath, recordFile.StartRecord, recordFile.StopRecord);
                if (serverFile == null)
                {
                    serverFile = new ServerFile(recordFile.FilePath, recordFile.Server, recordFile.StartRecord, recordFile.StopRecord.Value);
                    _playList.Add(serverFile);
                }
                if (setCurrentFile)
                {
                    // The current file is reassigned only on a real change, because the setter
                    // would otherwise raise the event again.
                    if (!serverFile.Equals(CurrentFile))
                    {
                        CurrentFile = serverFile;
                    }
                }
                // The seconds remaining in the recording after the position; for example, a
                // recording that ends 3 seconds later returns 3.
                return (recordFile.StopRecord.Value - currentPlayPosition).TotalSeconds;
            }
            // Returning zero for a recording that is still being written or cannot be found makes
            // the caller probe the next five seconds.
            return 0;
        }
    }
}
