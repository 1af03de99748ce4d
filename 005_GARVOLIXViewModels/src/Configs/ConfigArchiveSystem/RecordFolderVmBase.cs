/*
 * Base view model for one record folder in the archive configuration: it wraps a clRecordFolder
 * and exposes path, counts, selection and accessibility for binding. It also takes part in channel
 * relocation through the shared RelocateProducer. The constructor subscribes to the producer, and
 * Dispose unsubscribes and detaches the collection handler that derived classes attach. Channels
 * arrive and leave either through the relocation Add/Delete, which mark the folder edited and keep
 * the selection in step, or through MergeChannels/RemoveChannels, which call SavedOk without
 * clearing the selection. Each of these paths ends by calling the abstract
 * CountRecordedChannelsDevices.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
    using GARVOLIX.Client.ArchiveSystemSettings;
    using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
    using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Relocations;
    using DevExpress.Xpf.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using GARVOLIX.Client.Device;
    using System.Collections.Specialized;
    using GARVOLIX.Utils;

    public abstract class RecordFolderVmBase : ViewModelBase, IRecordFolderVm, IDisposable, IRelocateConsumer
    {
        #region Fields
        private string _devicesCount;

        private int _recordedChannelsCount;

        private string _path;

        private long _archiveSpace;

        private DelegateCommand _relocationCommand;

        private DelegateCommand _droppedCommand;

        private bool _isAccessible;

        /// <summary>
        /// Set only in OnNodeStateChanged; AccessibleMessage checks it before the folder's own
        /// accessibility.
        /// </summary>
        protected bool _isActiveServer;
        #endregion

        #region Properties
        public abstract bool IsEdit { get; }

        public abstract long ArchiveSpaceInGb { get; set; }

        public abstract bool IsAvailableForChanges { get; }

        public abstract bool IsRealFolder { get; }

        public virtual bool IsAccessible
        {
            get
            {
                return this._isAccessible;
            }

            // AccessibleMessage is raised even when the value is unchanged, because the message
            // also depends on _isActiveServer, which OnNodeStateChanged updates just before
            // calling this setter.
            protected set
            {
                if (this._isAccessible != value)
                {
                    this._isAccessible = value;
                    this.RaisePropertyChanged(() => this.IsAccessible);
                }

                this.RaisePropertyChanged(() => this.AccessibleMessage);
            }
        }

        public virtual string AccessibleMessage
        {
            get
            {
                // Server state takes priority: while the server is inactive the server message is
                // returned even if the folder itself is accessible.
                if (!this._isActiveServer)
                {
                    return Resources.RecordFolderVm_ServerUnavailable;
                }

                if (!this.IsAccessible)
                {
                    return Resources.RecordFolderVm_FolderUnavailable;
                }

                // An empty string means there is no warning to show.
                return string.Empty;
            }
        }

        public clRecordFolder RecordFolder { get; protected set; }

        public string Path
        {
            get
            {
                return this._path;
            }

            set
            {
                this._path = value;
                this.RaisePropertyChanged(() => this.Path);
            }
        }

        public virtual long ArchiveSpace
        {
            get
            {
                return this._archiveSpace;
            }

            set
            {
                this._archiveSpace = value;
                this.RaisePropertyChanged(() => this.ArchiveSpace);
                // ArchiveSpaceInGb is raised too, so bindings to either form of the size re-read
                // it.
                this.RaisePropertyChanged(() => this.ArchiveSpaceInGb);
            }
        }

        public ObservableCollection<clChannel> SelectedChannels
        {
            get
            {
                return this._selectedChannels;
            }

            set
            {
                this._selectedChannels = value;
            }
        }

        public string DevicesCount
        {
            get
            {
                return this._devicesCount;
            }

            set
            {
                this._devicesCount = value;
                this.RaisePropertyChanged(() => this.DevicesCount);
            }
        }

        public int RecordedChannelsCount
        {
            get
            {
                return this._recordedChannelsCount;
            }

            set
            {
                this._recordedChannelsCount = value;
                this.RaisePropertyChanged(() => this.RecordedChannelsCount);
                // IsAvailableForChanges is raised as well, so its bindings are re-read whenever
                // the recorded count changes.
                this.RaisePropertyChanged(() => this.IsAvailableForChanges);
            }
        }

        public DelegateCommand RelocationCommand
        {
            get
            {
                // Created lazily once; whether it can execute is decided by the producer for this
                // consumer.
                return this._relocationCommand
                       ?? (this._relocationCommand =
                           new DelegateCommand(((IRelocateConsumer)this).Relocate, ((IRelocateConsumer)this).CanRelocate));
            }
        }

        public DelegateCommand DroppedCommand
        {
            get
            {
                return this._droppedCommand
                       ?? (this._droppedCommand = new DelegateCommand(this.DroppedInternal));
            }
        }
        #endregion

        #region Construct and destruct
        /// <summary>
        /// A single shared producer that every folder view model registers with.
        /// </summary>
        private readonly RelocateProducer _relocateProducer = RelocateProducer.Instance;

        private ObservableCollection<clChannel> _selectedChannels = new ObservableCollection<clChannel>();

        protected RecordFolderVmBase()
        {
            // This runs before the derived constructor body, so the producer holds the instance
            // before RecordFolder is assigned.
            this._relocateProducer.Subscribe(this);
        }
        #endregion

        /// <summary>
        /// Empty handler, so executing DroppedCommand has no effect.
        /// </summary>
        private void DroppedInternal()
        {
        }

        #region Methods
        public virtual void SavedOk(bool isResetSelectedChannels = true)
        {
            // Merge and Remove pass false so the user's current selection survives the refresh.
            if (isResetSelectedChannels)
            {
                DispatcherHelper.CheckInvokeOnUI(() => this.SelectedChannels.Clear(), false);
            }
        }

        public virtual void MergeChannels(IEnumerable<clChannel> channels)
        {
            clChannel found;
            foreach (var channel in channels)
            {
                // Lookup uses Equals, so a channel already present by equality is skipped rather
                // than added twice.
                found = this.RecordFolder.Channels.FirstOrDefault(ch => ch.Equals(channel));
                if (found == null)
                {
                    this.RecordFolder.Channels.Add(channel);
                }
            }

            // Re-running SavedOk after merging makes derived classes re-take their baseline, so
            // merged channels do not count as edits.
            this.SavedOk(false);

            this.CountRecordedChannelsDevices();
        }

        public virtual void RemoveChannels(IEnumerable<clChannel> channels)
        {
            clChannel found;
            foreach (var channel in channels)
            {
                // Removes the folder's own instance found by equality, which need not be the same
                // object as the one passed in.
                found = this.RecordFolder.Channels.FirstOrDefault(ch => ch.Equals(channel));
                if (found != null)
                {
                    this.RecordFolder.Channels.Remove(found);
                }
            }

            this.SavedOk(false);

            this.CountRecordedChannelsDevices();
        }

        public virtual void OnNodeStateChanged(bool isActive)
        {
            // A repeated report of the same state is ignored, so accessibility is only rechecked
            // on an actual change.
            if (this._isActiveServer == isActive)
            {
                return;
            }

            this._isActiveServer = isActive;
            // The folder's accessibility is refreshed before being copied, and the IsAccessible
            // setter then refreshes AccessibleMessage.
            this.RecordFolder.CheckAccessible();
            this.IsAccessible = this.RecordFolder.IsAccessible;
        }
        #endregion

        string IRelocateConsumer.Path
        {
            get
            {
                return this.Path;
            }
        }

        IEnumerable<clChannel> IRelocateConsumer.SelectedChannels
        {
            get
            {
                return this.SelectedChannels;
            }
        }

        bool IRelocateConsumer.CanRelocate()
        {
            return this._relocateProducer.CanRelocate(this);
        }

        void IRelocateConsumer.Relocate()
        {
            this._relocateProducer.Relocate(this);
        }

        void IRelocateConsumer.Add(clChannel channel)
        {
            // A channel already present by equality is ignored, so the folder is neither marked
            // edited nor changed.
            if (this.RecordFolder.Channels.Any(ch => ch.Equals(channel)))
            {
                return;
            }

            this.RecordFolder.SetEdited();

            this.RecordFolder.Channels.Add(channel);
            // The added channel also joins this folder's selection.
            this.SelectedChannels.Add(channel);

            this.CountRecordedChannelsDevices();
        }

        void IRelocateConsumer.Delete(clChannel channel)
        {
            if (!this.RecordFolder.Channels.Any(ch => ch.Equals(channel)))
            {
                return;
            }

            // Selection is cleared of the channel first, so it never holds a channel that the
            // folder no longer contains.
            this.SelectedChannels.Remove(channel);

            this.RecordFolder.SetEdited();

            this.RecordFolder.Channels.Remove(channel);

            this.CountRecordedChannelsDevices();
        }

        /// <summary>
        /// Recounts on every add, remove or reset; derived classes attach this handler to their
        /// channel collection.
        /// </summary>
        protected virtual void ChannelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.CountRecordedChannelsDevices();
        }

        #region IDisposable implementation

        public abstract void CountRecordedChannelsDevices();

        public void Dispose()
        {
            // Requires RecordFolder to be set; detaching a handler that was never attached has no
            // effect.
            this.RecordFolder.Channels.CollectionChanged -= this.ChannelsCollectionChanged;
            this._relocateProducer.UnSubscribe(this);
        }
        #endregion
    }
}
