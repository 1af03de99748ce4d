/*
 * Coordinates several archive video-control view models as one playback group. AddVideoControl
 * registers each control and listens to its PropertyChanged, so the sync control appears once at
 * least two controls have a selected record. Pause and resume pass through to each registered
 * control's own command. IsPlaybackStarted is true only when every control reports started
 * playback, which also holds while the list is empty. ChannelIndex maps a channel Guid to the
 * NumberControl of the first control showing that channel.
 */
using DevExpress.Xpf.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GARVOLIX.ViewModels.DeviceArchive
{
    public class DeviceArchivePlayBackViewModel : ViewModelBase, IDeviceArchivePlayBackViewModel
    {
        /// <summary>
        /// Filled only through AddVideoControl when the subscription below is needed; adding
        /// straight to VideoControls leaves that control out of the sync-control count updates.
        /// </summary>
        private readonly List<DeviceArchiveVideoControlViewModel> _videoControls = new List<DeviceArchiveVideoControlViewModel>();
        private bool _showSyncControl;
        private DelegateCommand _pausePlayBackCommand;
        private DelegateCommand _resumePlayBackCommand;

        public bool IsPlaybackStarted
        {
            // All on an empty list yields true, so a group with no controls counts as started.
            get { return VideoControls.All(x => x.IsPlaybackStarted); }
        }

        public List<DeviceArchiveVideoControlViewModel> VideoControls
        {
            get { return _videoControls; }
        }

        public bool ShowSyncControl
        {
            get { return _showSyncControl; }
            private set 
            {
                _showSyncControl = value;
                RaisePropertyChanged("ShowSyncControl");
            }
        }

        /// <summary>
        /// The handler is attached here and never detached, so a control added twice is also
        /// counted twice when selections are tallied.
        /// </summary>
        public void AddVideoControl(DeviceArchiveVideoControlViewModel controlVm)
        {
            VideoControls.Add(controlVm);
            controlVm.PropertyChanged += DeviceArchiveVideoControlViewModel_PropertyChanged;
        }

        /// <summary>
        /// Controls without a selection are skipped so SelectedRecord.Channel is never read through
        /// null; returns null when no control shows the channel.
        /// </summary>
        public int? ChannelIndex(Guid channelGuid)
        {
            var vc = VideoControls.FirstOrDefault(
                vm => vm.SelectedRecord != null && vm.SelectedRecord.Channel.Guid == channelGuid);
            return vc == null ? (int?)null : vc.NumberControl;
        }

        public DelegateCommand PausePlayBackCommand
        {
            get
            {
                // Created lazily on first read and then cached, so every binding shares one
                // command instance.
                return _pausePlayBackCommand ?? (_pausePlayBackCommand = new DelegateCommand(PausePlayBack, CanExecutePausePlayBack));
            }
        }

        public DelegateCommand ResumePlayBackCommand
        {
            get
            {
                return _resumePlayBackCommand ??
                       (_resumePlayBackCommand = new DelegateCommand(ResumePlayBack, CanExecuteResumePlayBack));
            }
        }

        private bool CanExecuteResumePlayBack()
        {
            return true;
        }

        private void ResumePlayBack()
        {
            // Each control runs its own ResumePlayBackCommand; the group does not check that
            // command's CanExecute first.
            VideoControls.ForEach(controlVm => controlVm.ResumePlayBackCommand.Execute(null));
            // Tells bindings to re-read CanExecuteScalePlaybackSpeed, because the playback state
            // of every control has just changed.
            RaisePropertyChanged("CanExecuteScalePlaybackSpeed");
        }

        /// <summary>
        /// Поставить на паузу
        /// </summary>
        private bool CanExecutePausePlayBack()
        {
            return true;
        }

        /// <summary>
        /// Сделать паузу
        /// </summary>
        private void PausePlayBack()
        {
            VideoControls.ForEach(x => x.PausePlayBackCommand.Execute(null));
            RaisePropertyChanged("CanExecuteScalePlaybackSpeed");
        }

        void DeviceArchiveVideoControlViewModel_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only selection changes matter: with records selected in 2 of 3 controls the count is
            // 2 and the sync control shows; clearing one brings it to 1 and hides it.
            if (args.PropertyName == "SelectedRecord")
            {
                int selectedRecords = VideoControls.Count(vm => vm.SelectedRecord != null);
                ShowSyncControl = selectedRecords >= 2;
            }
        }
    }
}
