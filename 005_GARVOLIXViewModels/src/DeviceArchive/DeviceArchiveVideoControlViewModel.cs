/*
 * Drives one playback slot of a device archive viewer. A record chosen elsewhere becomes
 * SelectedRecord, and StartPlayBack copies it into _playBackDeviceRecord and sets FileLength,
 * which fixes the record's start and stop as milliseconds since midnight. Position reports arrive
 * through VisibleFilePosition or FilePositionActual, are shifted by those times and turned into
 * the FrameDateTime and FrameTime captions. Pause, resume, speed and stop are lazily built
 * commands whose can-execute checks read _playBackDeviceRecord, _isPaused and ScaleSpeedPlay.
 * StartNextRecord moves to the next time node under the same tree parent and restarts playback on
 * it.
 */
namespace GARVOLIX.ViewModels.DeviceArchive
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Mvvm;
    using GARVOLIX.Client.Archive;
    using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

    public class DeviceArchiveVideoControlViewModel : ViewModelBase, IDeviceArchiveVideoControlViewModel
    {
        private const int DefaultFileLength = 1;
        /// <summary>
        /// Bounds checked by the fast and slow commands: starting at 1.0, four halvings reach
        /// 0.0625 and four doublings reach 16.
        /// </summary>
        private const double MinScaleSpeedPlay = 0.0625;
        private const double MaxScaleSpeedPlay = 16.0D;

        private readonly IDeviceArchivePlayBackViewModel _videoPanel;

        /// <summary>
        /// SelectedRecord is the record chosen for this slot. _playBackDeviceRecord is non-null
        /// only while playback runs, and it is what the can-execute checks, IsPlaybackStarted and
        /// PlaybackChannelDescription read.
        /// </summary>
        private clPlayBackDeviceRecord _selectedRecord;
        private clPlayBackDeviceRecord _playBackDeviceRecord;

        private bool _isPaused;

        private string _savedFileName;

        private string _frameDateTime;

        private long _fileLength;
        private long _filePosition;
        private bool _isDragPositionStarted;
        private double _scaleSpeedPlay;

        #region video archive properties

        private bool _keepOriginalAspectRatio;
        private long _filePositionOffset = 0L; //диафрагма смещения позиции проигрывателя (clPlayerControl.FilePosition)
        private double _filePositionActual;

        /// <summary>
        /// Record start and stop in milliseconds since midnight of the record's start day, set by
        /// the FileLength setter; a record from 10:00:00 to 10:05:00 gives 36,000,000 and
        /// 36,300,000.
        /// </summary>
        private double _fileStartTime;
        private double _fileStopTime;


        private string _frameTime;

        public string SavedFileName
        {
            get
            {
                return _savedFileName;
            }
            set
            {
                // Appends a trailing backslash unless one is already present; a null value throws
                // on EndsWith.
                _savedFileName = !value.EndsWith(@"\") ? (value + @"\") : value;
                RaisePropertyChanged("SavedFileName");
            }
        }

        public long FileLength
        {
            get
            {
                return _fileLength;
            }
            set
            {
                // An unchanged length returns before the start and stop times are recomputed; the
                // recompute reads SelectedRecord, so a record must be selected before a new length
                // is assigned.
                if (FileLength == value)
                    return;
                _fileLength = value;
                RaisePropertyChanged("FileLength");

                _fileStartTime = SelectedRecord.StartTime.TimeOfDay.TotalMilliseconds;
                double duration = (SelectedRecord.EndTime - SelectedRecord.StartTime).TotalMilliseconds;
                _fileStopTime = _fileStartTime + duration;
            }        
        }

        public bool IsPaused
        {
            get
            {
                return _isPaused;
            }
        }

        public long FilePosition
        {
            get { return _filePosition; }
            set { RaisePropertyChanged("CanExecuteScalePlaybackSpeed"); }
        }

        public bool IsDragPositionStarted
        {
            get { return _isDragPositionStarted; }
            set
            {
                _isDragPositionStarted = value;
                RaisePropertyChanged("IsDragPositionStarted");
            }
        }

        public double ScaleSpeedPlay
        {
            get { return _scaleSpeedPlay; }
            set
            {
                _scaleSpeedPlay = value;
                RaisePropertyChanged("ScaleSpeedPlay");
            }
        }

        public long VisibleFilePosition
        {
            set
            {
                // While a drag is in progress, incoming positions are ignored so they cannot
                // overwrite the dragged value.
                if (IsDragPositionStarted)
                    return;

                //после перемотки от  clVideoControl приходит
                //старая позиция с прибавлением FilePositionOffset
                if (_filePosition == value + _filePositionOffset)
                    return;
                // Stored in milliseconds from the record start, shifted by FilePositionOffset.
                _filePosition = value + _filePositionOffset;

                // Turns the position into a time of day: start 36,000,000 plus position 5,000
                // gives 36,005,000 ms, shown as 10:00:05.
                double newTime = _fileStartTime + _filePosition;
                UpdateFrameMessages(newTime);
                RaisePropertyChanged("FilePosition");
            }
        }

        public long FilePositionOffset
        {
            get { return _filePositionOffset; }
            set
            {
                _filePositionOffset = value;
                RaisePropertyChanged("FilePositionOffset");
            }
        }

        public double FileStartTime
        {
            get
            {
                return _fileStartTime;
            }
        }

        public double FileEndTime
        {
            get
            {
                return _fileStopTime;
            }
        }

        //абсолютная позиция воспроизведения видео файла
        public double FilePositionActual
        {
            get
            {
                return _filePositionActual;
            }
            set
            {
                // The getter therefore returns the absolute time of day in milliseconds, not the
                // value that was set; CanExecuteResumePlayBack compares it with FileEndTime.
                _filePositionActual = _fileStartTime + value;

                UpdateFrameMessages(_filePositionActual);
            }
        }

        public string FrameDateTime
        {
            get { return _frameDateTime; }
            set { _frameDateTime = value; RaisePropertyChanged("FrameDateTime"); }
        }

        public string FrameTime
        {
            get { return _frameTime; }
            set { _frameTime = value; RaisePropertyChanged("FrameTime"); }
        }

        public int NumberControl { get; private set; }

        public bool KeepOriginalAspectRatio
        {
            get { return _keepOriginalAspectRatio; }
            set
            {
                _keepOriginalAspectRatio = value;
                RaisePropertyChanged("KeepOriginalAspectRatio");
            }
        }


        public bool CanExecuteScalePlaybackSpeed
        {
            // Reuses the slow command's check, so this is false when stopped, paused or already at
            // the minimum speed.
            get { return CanExecuteSlowPlayBack(); }
        }

        #endregion

        public string PlaybackChannelDescription
        {
            get
            {
                return
                    _playBackDeviceRecord != null
                        ? string.Format("{0} : {1}", _playBackDeviceRecord.Channel.CoupledDevice.Name,
                            _playBackDeviceRecord.Channel.Name)
                        : string.Empty;
            }
        }

        public bool IsPlaybackStarted
        {
            get	{ return _playBackDeviceRecord != null; }
        }

        public clPlayBackDeviceRecord SelectedRecord
        {
            get { return _selectedRecord; }
            set
            {
                _selectedRecord = value; RaisePropertyChanged("SelectedRecord");
            }
        }

        private NodeViewData _lastSelectedNode = null;

        public DeviceArchiveVideoControlViewModel(IDeviceArchivePlayBackViewModel videoPanel, int number)
        {
            _videoPanel = videoPanel;
            NumberControl = number;

            ScaleSpeedPlay = 1.0;
        }

        /// <summary>
        /// Among the parent's children with TimeNodeData, picks the one with the earliest StartTime
        /// later than SelectedRecord's, then stops the current playback and starts that record.
        /// Returns the chosen node, or null when the input is null or no later sibling exists.
        /// SelectedRecord and currentNode.Parent must be non-null.
        /// </summary>
        public NodeViewData StartNextRecord(NodeViewData currentNode)
        {
            if (currentNode == null)
            {
                _lastSelectedNode = null;
                return null;
            }

            // Only time nodes are accepted; any other node data throws ArgumentException.
            if (!(currentNode.NodeData is TimeNodeData))
                throw new ArgumentException("currentNode.NodeData should be of TimeNodeData type");

            //Find next sibling
            var nextNode = currentNode.Parent.Nodes.Where(x => x.NodeData is TimeNodeData)
                .OrderBy(x => ((TimeNodeData) x.NodeData).StartTime)
                .FirstOrDefault(x => ((TimeNodeData) x.NodeData).StartTime > SelectedRecord.StartTime);

            if (nextNode == null)
            {
                // Clearing _lastSelectedNode means a paused control can resume only while its
                // position is still before FileEndTime.
                _lastSelectedNode = null;
                return null;
            }

            // StopPlayBack sets SelectedRecord to null, so the next record is assigned after it.
            StopPlayBack();
            SelectedRecord = ((TimeNodeData) nextNode.NodeData).Data;
            if (SelectedRecord != null)
                StartPlayBack();

            _lastSelectedNode = nextNode;
            return nextNode;
        }

        /// <summary>
        /// Doubles the speed with no bound of its own; the fast command's can-execute check holds
        /// the 16x limit. Always returns true.
        /// </summary>
        public bool IncreasePlaybackSpeed()
        {
            ScaleSpeedPlay = ScaleSpeedPlay * 2.0d;
            return true;
        }

        public bool DecreasePlaybackSpeed()
        {
            ScaleSpeedPlay = ScaleSpeedPlay / 2.0d;
            return true;
        }

        #region Commands

        public bool CanAddChannel(Guid channelGuid)
        {
            // A null index from ChannelIndex never equals NumberControl, so such a channel is
            // accepted only when no record is selected.
            int? channelIndex = _videoPanel.ChannelIndex(channelGuid);

            //no channel in current tab or just selected in current
            return SelectedRecord == null || channelIndex == NumberControl;
        }

        private DelegateCommand _startPlayBackCommand;
        public DelegateCommand StartPlayBackCommand
        {
            get
            {
                // Each command is built on first access and cached in its backing field.
                return _startPlayBackCommand ??
                          (_startPlayBackCommand = new DelegateCommand(StartPlayBack, CanExecuteStartPlayBack));
            }
        }

        private DelegateCommand _stopPlayBackCommand;
        public DelegateCommand StopPlayBackCommand
        {
            get
            {
                return _stopPlayBackCommand ??
                          (_stopPlayBackCommand = new DelegateCommand(StopPlayBack, CanExecuteStopPlayBack));
            }
        }

        private DelegateCommand _pausePlayBackCommand;
        public DelegateCommand PausePlayBackCommand
        {
            get
            {
                return _pausePlayBackCommand ??
                          (_pausePlayBackCommand = new DelegateCommand(PausePlayBack, CanExecutePausePlayBack));
            }
        }

        private DelegateCommand _resumePlayBackCommand;
        public DelegateCommand ResumePlayBackCommand
        {
            get
            {
                return _resumePlayBackCommand ??
                      (_resumePlayBackCommand = new DelegateCommand(ResumePlayBack, CanExecuteResumePlayBack));
            }
        }

        private DelegateCommand _fastPlayBackCommand;
        public DelegateCommand FastPlayBackCommand
        {
            get
            {
                return _fastPlayBackCommand ??
                       (_fastPlayBackCommand =
                           new DelegateCommand(FastPlayBack, CanExecuteFastPlayBack));
            }
        }

        private DelegateCommand _slowPlayBackCommand;
        public DelegateCommand SlowPlayBackCommand
        {
            get
            {
                return _slowPlayBackCommand ??
                       (_slowPlayBackCommand =
                           new DelegateCommand(SlowPlayBack, CanExecuteSlowPlayBack));
            }
        }

        #endregion

        #region private method

        private bool CanExecuteFastPlayBack()
        {
            return _playBackDeviceRecord != null && _isPaused == false
                && ScaleSpeedPlay < MaxScaleSpeedPlay;
        }

        private void FastPlayBack()
        {
            IncreasePlaybackSpeed();
        }

        private bool CanExecuteSlowPlayBack()
        {
            return _playBackDeviceRecord != null && _isPaused == false
               && ScaleSpeedPlay > MinScaleSpeedPlay;
        }

        private void SlowPlayBack()
        {
            DecreasePlaybackSpeed();
        }

        private bool CanExecuteResumePlayBack()
        {
            // Resume is allowed while paused if StartNextRecord has chosen a next node or the
            // absolute position is still before FileEndTime.
            return _playBackDeviceRecord != null && _isPaused == true
                && (_lastSelectedNode != null
                || FilePositionActual < FileEndTime);
        }

        private void ResumePlayBack()
        {
            _isPaused = false;
            RaisePropertyChanged("IsPaused");
            // Both speed checks read _isPaused, so their bound state is refreshed after the flag
            // flips.
            RaisePropertyChanged("CanExecuteScalePlaybackSpeed");
        }

        private bool CanExecutePausePlayBack()
        {
            return _playBackDeviceRecord != null && _isPaused == false;
        }

        private void PausePlayBack()
        {
            _isPaused = true;
            RaisePropertyChanged("IsPaused");
            RaisePropertyChanged("CanExecuteScalePlaybackSpeed");
        }

        private bool CanExecuteStopPlayBack()
		{
			return _playBackDeviceRecord != null;
		}

		private bool CanExecuteStartPlayBack()
		{
			return SelectedRecord != null;
		}

        /// <summary>
        /// Builds captions from an absolute time in milliseconds: FrameDateTime pairs the record's
        /// start date with that time of day, and FrameTime holds only the time. The TimeSpan hh
        /// specifier gives the hours component, so a value past 24 h drops the day. Nothing changes
        /// when no record is selected.
        /// </summary>
        private void UpdateFrameMessages(double time)
        {
            if (SelectedRecord != null)
            {
                var span = TimeSpan.FromMilliseconds(time);
                FrameDateTime = string.Format("{0:dd.MM.yyyy}  {1:hh\\:mm\\:ss}", SelectedRecord.StartTime, span);
                FrameTime = string.Format("{1:hh\\:mm\\:ss}", SelectedRecord.StartTime, span);
            }
        }

        private void StartPlayBack()
		{            
			// Kept in a local because StopPlayBack sets SelectedRecord to null; it is then
			// restored and marked as playing.
			var record = SelectedRecord;
			if (_playBackDeviceRecord != null)
				StopPlayBack();

			SelectedRecord = record;
			_playBackDeviceRecord = SelectedRecord;
            RaisePropertyChanged("IsPlaybackStarted");
            RaisePropertyChanged("PlaybackChannelDescription");

			TimeSpan duration = _playBackDeviceRecord.EndTime - _playBackDeviceRecord.StartTime;
            // Record length in milliseconds; 10:00:00 to 10:05:00 gives 300,000. The setter also
            // recomputes FileStartTime and FileEndTime.
            FileLength = (long)duration.TotalMilliseconds;

            _isPaused = false;
            PausePlayBackCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("CanExecuteScalePlaybackSpeed");
        }

		/// <summary>
		/// Returns at once when no record is selected. Otherwise it resets the offset, captions,
		/// pause flag and position, then sets FileLength to DefaultFileLength before clearing
		/// SelectedRecord, because the FileLength setter reads SelectedRecord.
		/// </summary>
		private void StopPlayBack()
		{
            if (SelectedRecord == null)
                return;

            _filePositionOffset = 0L;

            FrameDateTime = string.Empty;
            FrameTime = string.Empty;
			_playBackDeviceRecord = null;
            RaisePropertyChanged("IsPlaybackStarted");
            RaisePropertyChanged("PlaybackChannelDescription");
            _isPaused = false;
            // Goes through the VisibleFilePosition setter, so it is skipped during a drag and
            // otherwise runs UpdateFrameMessages while SelectedRecord is still set.
            VisibleFilePosition = 0;
            FileLength = DefaultFileLength;

            RaisePropertyChanged("CanExecuteScalePlaybackSpeed");

		    SelectedRecord = null;
		}

        #endregion

    }
}
