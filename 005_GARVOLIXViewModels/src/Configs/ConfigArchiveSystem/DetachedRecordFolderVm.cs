/*
 * Presents the channels that belong to no record folder as a pseudo-folder built from the archive
 * settings' detached channels. Construction takes a snapshot of the channel list through SavedOk,
 * and IsEdit compares the live list against that snapshot. Each channel in the snapshot has
 * recording stopped and pre-record disabled. Any change to the collection recomputes the device
 * count through the base class handler, while the recorded-channel count stays at zero.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
    using GARVOLIX.Client.ArchiveSystemSettings;
    using GARVOLIX.Client.Configs;
    using GARVOLIX.Client.Device;
    using GARVOLIX.Utils.Helpers;
    using GARVOLIX.ViewModels.Helpers;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class DetachedRecordFolderVm : RecordFolderVmBase
    {
        /// <summary>
        /// Snapshot taken by SavedOk; IsEdit reports a change whenever the live channel list no
        /// longer matches it.
        /// </summary>
        private List<clChannel> _initChannels = new List<clChannel>();

        public DetachedRecordFolderVm(clArchiveSettings settings)
        {
            // The folder is built around a new clConfigServer and holds its own observable copy of
            // the detached channel sequence.
            this.RecordFolder = new clRecordFolder(new clConfigServer())
            {
                ArchiveSettings = settings,
                IsAccessible = true,
                Channels = settings.DetachedChannels.ToObservableCollection()
            };

            this.Path = Resources.DetachedRecordFolderVm_UnallocatedChannels;
            this.SelectedChannels = new ObservableCollection<clChannel>();
            // SavedOk must run after RecordFolder is assigned because it reads the folder's
            // channels to build the snapshot.
            this.SavedOk();
            this.CountRecordedChannelsDevices();

            // Subscribed last, so filling the collection during construction triggers no extra
            // recount; the base Dispose detaches this handler.
            this.RecordFolder.Channels.CollectionChanged += ChannelsCollectionChanged;
        }

        public override bool IsEdit
        {
            get
            {
                return !ListHelper.ListsEquals(this.RecordFolder.Channels, this._initChannels);
            }
        }

        public override long ArchiveSpaceInGb { get; set; }

        public override bool IsAvailableForChanges
        {
            get
            {
                return true;
            }
        }

        public override bool IsRealFolder
        {
            get
            {
                return false;
            }
        }

        public override bool IsAccessible
        {
            get
            {
                return true;
            }

            // The value passed in is discarded, so this pseudo-folder keeps reporting itself
            // accessible.
            protected set
            {
            }
        }

        public override void CountRecordedChannelsDevices()
        {
            // Example: three channels coupled to devices A, A and B give "2"; Distinct relies on
            // the device objects' equality.
            this.DevicesCount = this.RecordFolder.Channels.Select(x => x.CoupledDevice).Distinct().Count().ToString(System.Globalization.CultureInfo.InvariantCulture);

            this.RecordedChannelsCount = 0;
        }

        public override void SavedOk(bool isResetSelectedChannels = true)
        {
            base.SavedOk(isResetSelectedChannels);
            // ToList copies the list, so later adds and removes on the folder do not alter the
            // snapshot, though the channel objects themselves are shared.
            this._initChannels = this.RecordFolder.Channels.ToList();
            // Make not rewritable archive settings
            foreach (var detachedChannel in this._initChannels)
            {
                // Only channels present at snapshot time are changed; a channel added later keeps
                // its settings until the next SavedOk.
                detachedChannel.RecordSettings.RecordMode = MarshalObjects.Marshal.Device.RecordMode.Stop;
                detachedChannel.PreRecordSettings.IsEnabled = false;
            }
        }

        /// <summary>
        /// Server state changes are ignored, so neither _isActiveServer nor accessibility is
        /// updated here.
        /// </summary>
        public override void OnNodeStateChanged(bool isActive)
        {
        }
    }
}
