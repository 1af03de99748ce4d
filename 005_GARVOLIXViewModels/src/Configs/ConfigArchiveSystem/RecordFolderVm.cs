/*
 * Wraps one archive record folder for editing. The constructor copies the path, size limit and
 * accessibility from the model, takes a saved snapshot, and then subscribes to channel-list
 * changes. A size edit goes through ArchiveSpace, which writes straight into the model folder and
 * marks it edited. ArchiveSpaceInGb is a whole-gigabyte view of the same value. IsEdit compares
 * the current size and channel list with the snapshot from SavedOk, so SavedOk must run after each
 * save.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using GARVOLIX.Client.ArchiveSystemSettings;
    using GARVOLIX.Client.Device;
    using GARVOLIX.Task.Core.DiscoveryServers;
    using GARVOLIX.TaskClient.Core;
    using GARVOLIX.ViewModels.Helpers;

    public class RecordFolderVm : RecordFolderVmBase {
        private long _savedArchiveSpace;
        private long _archiveSpaceInGb;
        private long _archiveSpace;
        /// <summary>
        /// Channel list as of the last SavedOk; IsEdit compares the live list against it.
        /// </summary>
        private List<clChannel> _initChannels = new List<clChannel>();

        public RecordFolderVm(clRecordFolder recordFolder) {
            RecordFolder = recordFolder;
            Path = recordFolder.Path;
            ArchiveSpace = recordFolder.MaxSize;
            IsAccessible = recordFolder.IsAccessible;

            // If the server is not found, _isActiveServer keeps its earlier value.
            ServerMetadata server = ServerHolder.Instance.Get(recordFolder.Server.ServerId);
            if(server != null) {
                _isActiveServer = server.IsActive;
            }

            SavedOk();
            RecordFolder.Channels.CollectionChanged += ChannelsCollectionChanged;
        }

        public override bool IsEdit {
            get { return _archiveSpace != _savedArchiveSpace || !ListHelper.ListsEquals(RecordFolder.Channels, _initChannels); }
        }

        public override long ArchiveSpace {
            get { return _archiveSpace; }
            set {
                // Setting GB sets bytes, and bytes store the derived GB value in the field
                // directly, so the byte size is kept exactly as given.
                if(_archiveSpace != value) {
                    _archiveSpace = value;
                    // Integer division floors the GB view: a byte size just under two BytesInGb
                    // shows as 1.
                    _archiveSpaceInGb = value/ClientParameters.BytesInGb;
                    RecordFolder.MaxSize = _archiveSpace;
                    RecordFolder.SetEdited();
                    RaisePropertyChanged(() => ArchiveSpace);
                    RaisePropertyChanged(() => ArchiveSpaceInGb);
                }
            }
        }

        public override long ArchiveSpaceInGb {
            get { return _archiveSpaceInGb; }
            set {
                if(_archiveSpaceInGb != value) {
                    _archiveSpaceInGb = value;
                    // Multiplying back gives a whole number of gigabytes, so any remainder the
                    // byte size had is discarded.
                    ArchiveSpace = value*ClientParameters.BytesInGb;
                    RaisePropertyChanged(() => ArchiveSpace);
                    RaisePropertyChanged(() => ArchiveSpaceInGb);
                }
            }
        }

        public override bool IsAvailableForChanges {
            // Reads RecordedChannelsCount as last set by CountRecordedChannelsDevices; it is not
            // recounted here.
            get { return RecordedChannelsCount == 0; }
        }

        public override bool IsRealFolder {
            get { return true; }
        }

        public override void CountRecordedChannelsDevices() {
            ArrayList recordedChannels = new ArrayList();
            HashSet<string> deviceCount = new HashSet<string>();
           
            // ToList iterates over a copy, so changes to the live channel collection during the
            // loop do not break enumeration.
            foreach(clChannel channel in RecordFolder.Channels.ToList()) {
                // Devices are counted by distinct name, so several channels of one device add one.
                deviceCount.Add(channel.CoupledDevice.Name);
                // Only statuses equal to the Recording resource text count as recorded; null
                // statuses are skipped.
                if(channel.IsRecordedStatus != null && channel.IsRecordedStatus.Equals(Resources.Recording)) {
                    recordedChannels.Add(channel.IsRecordedStatus);
                }
            }
            DevicesCount = deviceCount.Count.ToString();
            RecordedChannelsCount = recordedChannels.Count;
        }

        public override void SavedOk(bool isResetSelectedChannels = true) {
            base.SavedOk(isResetSelectedChannels);
            // The snapshot is taken after the base reset, so IsEdit reads false right after a
            // save.
            _savedArchiveSpace = _archiveSpace;
            _initChannels = RecordFolder.Channels.ToList();
        }
    }
}
