/*
 * Keeps the record-folder view models for the archive settings screen, tracks which folder is the
 * default, and keeps each folder's device and recording-channel counts current. Initialization
 * fills the list from the folders the caller supplies, picks the default by the GUID in the
 * settings, then stamps each channel's recording status and recounts. After that, recording events
 * from the shared RecordingChannelServers instance, device changes through PerimeterChanged, and
 * folder additions or deletions through ChangeFolder edit the channel collections and refresh the
 * counts. The constructor subscribes to a shared event, so Dispose must be called to unsubscribe.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.RecordingChannels;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
	public class VideoArchiveCatalogsRecordingVm : ViewModelBase, IVideoArchiveCatalogsRecordingVm, IDisposable
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        private readonly IRecordingChannelServers _recordingChannelServers = RecordingChannelServers.Instance;
        private IRecordFolderVm _defaultRecordFolderVm;
        /// <summary>
        /// Cleared and refilled, never replaced, so anything bound to RecordFoldersVms keeps the
        /// same instance.
        /// </summary>
        private readonly AsyncObservableCollection<IRecordFolderVm> _recordFoldersVms = new AsyncObservableCollection<IRecordFolderVm>();
        /// <summary>
        /// Set only by Initialization; ChangeFolder reads it, so Initialization must run first.
        /// </summary>
        private clConfigServer _server;
        private bool _isLoading;

        #endregion

        #region Constructor

        public VideoArchiveCatalogsRecordingVm()
        {
            // The subscription to the shared instance lives until Dispose removes it.
            _recordingChannelServers.OnRecordingChannelChanged += _recordingChannelServers_OnRecordingChannelChanged;
        }

        #endregion

        #region Properties

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    RaisePropertyChanged("IsLoading");
                }
            }
        }

        public AsyncObservableCollection<IRecordFolderVm> RecordFoldersVms
        {
            get { return _recordFoldersVms; }
        }

        public IRecordFolderVm DefaultRecordFolderVm
        {
            get { return _defaultRecordFolderVm; }
            // Raises the change and fires OnSelectedDefaultFolder on every assignment, even when
            // the value is the same or null.
            set
            {
                _defaultRecordFolderVm = value;
                RaisePropertiesChanged("DefaultRecordFolderVm");

                if (OnSelectedDefaultFolder != null)
                    OnSelectedDefaultFolder(this, EventArgs.Empty);
            }
        }

        #endregion

        //Инициализация данных
        public void Initialization(clConfigServer server, clArchiveSettings settings, List<IRecordFolderVm> recordFolders, CancellationToken token)      
        {
            try
            {
                IsLoading = true;
                _server = server;

                _recordFoldersVms.Clear();
                _recordFoldersVms.AddRange(recordFolders);

                // The default is chosen only with a non-empty settings GUID and a non-empty list;
                // if no folder matches, FirstOrDefault yields null and the setter still fires with
                // null. Otherwise the previous default stays.
                if (settings != null && settings.DefaultRecordFolderGuid != Guid.Empty && _recordFoldersVms.Count > 0)
                { 
                    DefaultRecordFolderVm =
                    _recordFoldersVms.FirstOrDefault(rf => rf.RecordFolder.Guid == settings.DefaultRecordFolderGuid);
                }
                
                // Statuses must be set before counting, because CountRecordedChannelsDevices reads
                // IsRecordedStatus.
                UpdateRecordStatus(token);

                foreach (var folder in recordFolders)
                {
                    // On cancellation the method returns early, leaving the remaining folders'
                    // counts unchanged; the finally block still clears IsLoading.
                    if (token.IsCancellationRequested)
                        return;
                    CountRecordedChannelsDevices(folder.RecordFolder.Channels, folder);
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        public void ChangeFolder(IRecordFolderVm recordFolderVm, bool isDelete)
        {
            if (!isDelete)
            {
                //Определяем новую добавленную папку.
                var rfConfig = RecordFoldersVms.FirstOrDefault(rfVm => rfVm.RecordFolder.Path == recordFolderVm.Path);
                // A folder is matched by path, so a folder already in the list is not added a
                // second time.
                if (rfConfig == null)
                {
                    //Новая добавленная папка.
                    RecordFoldersVms.Add(recordFolderVm);
                }

                //Проверяем если ли папка для записи по умолчанию
                //Если папки нет, то назначаем эту папку папкой для записи по умолчанию.
                if (DefaultRecordFolderVm == null)
                {
                    // A folder that becomes the default with no channels receives every channel of
                    // every device on the server.
                    if (recordFolderVm.RecordFolder.Channels == null || recordFolderVm.RecordFolder.Channels.Count == 0)
                    {
                        recordFolderVm.RecordFolder.Channels =
                            clPerimeter.GetDevices(_server).SelectMany(d => d.Channels).ToList().ToObservableCollection();
                    }

                    DefaultRecordFolderVm = recordFolderVm;
                    // This refreshes the statuses of all folders but does not recompute their
                    // counts.
                    UpdateRecordStatus(CancellationToken.None);
                }
            }
            else //Удаление
            {               
                //Получаем новую папку записи по умолчанию
                var newDefaultFolder = clRecordFolder.GetDefaultRecordFolder(_server);

                //Присваиваем новую папку записи по умолчанию
                DefaultRecordFolderVm = RecordFoldersVms.FirstOrDefault(rfVm => rfVm.RecordFolder.Path == newDefaultFolder.Path);

                //Проверяем есть ли новая папка по умолчанию
                //Если она есть то переносим все каналы из удаляемой папки в новую папку по умолчанию.
                //А удаляемую папку удаляем из списка.
                if (DefaultRecordFolderVm != null)
                {
                    // The ToList snapshot is copied into the new default, and the channels are not
                    // removed from the deleted folder's own collection before that folder leaves
                    // the list.
                    foreach (var channel in recordFolderVm.RecordFolder.Channels.ToList())
                    {
                        DefaultRecordFolderVm.RecordFolder.Channels.Add(channel);
                    }
                }

                RecordFoldersVms.Remove(recordFolderVm);
            }
        }

        public event EventHandler OnSelectedDefaultFolder;

        //Событие по изменению записи
        private void _recordingChannelServers_OnRecordingChannelChanged(object sender, TaskClient.RecordingChannels.RecordingChannelEventArgs.RecordingChannelChangedEventArgs e)
        {
            var channelRecordEvent = e.EventChanged;
            // Events with no payload, or dated before the application started, are ignored.
            if (channelRecordEvent == null || ClientParameters.StartDateApplication > channelRecordEvent.Date)
                return;
            foreach (var recordFolder in _recordFoldersVms)
            {
                var channel = recordFolder.RecordFolder.Channels.FirstOrDefault(ch => ch.Guid == channelRecordEvent.ChannelGuid);
                if (channel != null)
                {
                    SetRecordStatus(channelRecordEvent.IsRecord, channel);
                    CountRecordedChannelsDevices(recordFolder.RecordFolder.Channels, recordFolder);
                    // Only the first folder holding the channel is updated and recounted.
                    break;
                }
            }
        }

        //Изменения состояния устройств
        public void PerimeterChanged(clDevice device, PerimeterState state)
        {
            if (state == PerimeterState.Apply)
            {
                if (DefaultRecordFolderVm != null)
                {
                    // Each new channel joins the default folder and is recounted right away; if
                    // there is no default folder, nothing is added.
                    foreach (var ch in device.Channels)
                    {
                        var item = DefaultRecordFolderVm;
                        item.RecordFolder.Channels.Add(ch);
                        SetRecordStatus(ch.IsRecording(), ch);
                        CountRecordedChannelsDevices(item.RecordFolder.Channels, item);

                    }
                }
            }
            else if (state == PerimeterState.Delete)
            {
                // A deleted device's channels are removed, by Equals, from every folder that holds
                // them; the counts are not recomputed here.
                foreach (var ch in device.Channels)
                {
                    foreach (var recordFolder in _recordFoldersVms )
                    {
                        var channel =
                            recordFolder.RecordFolder.Channels.FirstOrDefault(cn => cn.Equals(ch));
                        if (channel != null)
                        {
                            recordFolder.RecordFolder.Channels.Remove(ch);
                        }
                    }
                }

            }
        }

        private void UpdateRecordStatus(CancellationToken cancellationToken)
        {
            // Both loops iterate ToList snapshots, so changing a collection during the pass does
            // not break the enumeration.
            foreach (var item in _recordFoldersVms.ToList())
            {
                if (cancellationToken.IsCancellationRequested)
                    return;
                foreach (var channel in item.RecordFolder.Channels.ToList())
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    SetRecordStatus(channel.IsRecording(), channel);
                }
            }
        }

        private void SetRecordStatus(bool isRecorded, clChannel channel)
        {
            // The status is stored as a localized resource string; counting compares against
            // Resources.Recording, so both must use the same resource.
            channel.IsRecordedStatus = isRecorded ? Resources.Recording : Resources.NotRecording;
        }

        /// <summary>
        /// Devices are counted by distinct CoupledDevice.Name, and channels by a status equal to
        /// Resources.Recording. For example, three channels on devices named A, A and B, two of
        /// them recording, give DevicesCount "2" and RecordedChannelsCount 2. Two devices that
        /// share a name count once.
        /// </summary>
        private void CountRecordedChannelsDevices(
            IEnumerable<clChannel> channels,
            IRecordFolderVm currentRecFolder)
        {
            var recordedChannels = new ArrayList();
            var devicesCount = new HashSet<string>();
            foreach (var channel in channels.ToList())
            {
                devicesCount.Add(channel.CoupledDevice.Name);

                if (channel.IsRecordedStatus != null && channel.IsRecordedStatus.Equals(Resources.Recording))
                    recordedChannels.Add(channel.IsRecordedStatus);
            }
            currentRecFolder.DevicesCount = devicesCount.Count.ToString();
            currentRecFolder.RecordedChannelsCount = recordedChannels.Count;
        }


        #region IDisposable

        public void Dispose()
        {
            // Removes the handler added in the constructor, so the shared instance no longer calls
            // into this view model.
            _recordingChannelServers.OnRecordingChannelChanged -= _recordingChannelServers_OnRecordingChannelChanged;
        }

        #endregion
    }
}
