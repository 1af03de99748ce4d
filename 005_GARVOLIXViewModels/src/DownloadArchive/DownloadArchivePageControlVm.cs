/*
 * View model for an archive export page: it lists the channels the current user may export (admins
 * see all), lets the user tick channels, and exports the time fragments held by the fragments view
 * model. Initalization fills the grid rows; each row's selection change refreshes the tri-state
 * IsCheckedAll. The Export command sorts and merges the fragments, asks for a target folder,
 * starts the download, opens the monitoring window and raises OnExport. Server rename events from
 * EventProducer and perimeter changes from SystemPerimeters keep the rows up to date after
 * loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Perimeter;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects.Marshal.Export;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.DownloadArchive.EventArgs;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    public class DownloadArchivePageControlVm : GridViewModelBase<ChannelExportVm>, IDownloadArchivePageControlVm, IDisposable, IEventConsumer
    {
        /// <summary>
        /// Subscription handle for the ConsumeEvent callbacks; it also serves as the lock object in
        /// ServerDataChangedExecute.
        /// </summary>
        private readonly EventSubscription _eventProducer;
        /// <summary>
        /// Process-wide perimeter source; its OnPerimeterChanged handler is attached in the
        /// constructor and detached in Dispose.
        /// </summary>
        private readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;
        private readonly IDownloadArchiveFragmentsVm _downloadArchiveFragmentsVm;
        /// <summary>
        /// Created lazily by ExportCommand so that one command instance is reused across bindings.
        /// </summary>
        private DelegateCommand _exportCommand;

        public DownloadArchivePageControlVm( IDownloadArhive downloadArhive,
                                            IDownloadArchiveFragmentsVm downloadArchiveFragmentsVm)
        {
            // Registers this instance so that ConsumeEvent receives events from the producer.
            _eventProducer = EventProducer.Instance.Subscribe(this);
            _systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged;
 
            _downloadArchiveFragmentsVm = downloadArchiveFragmentsVm;
            DownloadArhive = downloadArhive;

            // The FieldName values are binding paths into each ChannelExportVm row; the first
            // three columns are display only.
            Columns.Add(new Column
                            {
                                Header = Resources.DownloadArchivePageControlVm_Server,
                                FieldName = "Channel.Server.DisplayName",
                                IsReadOnly = true
                            });
            Columns.Add(new Column
                            {
                                Header = Resources.DownloadArchivePageControlVm_Device,
                                FieldName = "Channel.CoupledDevice.Name",
                                IsReadOnly = true
                            });
            Columns.Add(new Column
                            {
                                Header = Resources.DownloadArchivePageControlVm_Channel,
                                FieldName = "Channel.Name",
                                IsReadOnly = true
                            });
            // The only editable column; ticking it sets the row's IsSelected, which feeds
            // IsCheckedAll and CanExport.
            Columns.Add(new Column
                            {
                                Header = Resources.DownloadArchivePageControlVm_Export,
                                FieldName = "IsSelected",
                                Width = 80,
                                Settings = ColumnType.CheckBox
                            });
        }

        /// <summary>
        /// Must be called to populate the grid, because the constructor leaves Source empty;
        /// calling it again resets the fragments, the selection and all rows.
        /// </summary>
        public void Initalization()
        {
            var servers = clPerimeter.GetServers();
            var devices = servers.SelectMany(clPerimeter.GetDevices).ToList();
            _downloadArchiveFragmentsVm.Fragments.Clear();
            var user = CurrentUserHelper.GetCurrentUser();
            SelectedItems = new System.Collections.ObjectModel.ObservableCollection<ChannelExportVm>();
            Source.Clear();
            // A channel is listed when the user is an admin or the channel's Guid is in the user's
            // channel list.
            foreach (var channel in (from dev in devices
                                        from c in dev.Channels
                                        where user.IsAdmin() || user.Channels.Any(ac => ac == c.Guid)
                                        select c).ToList())
            {
                // Skips a channel whose Guid is already listed, so a channel reached through more
                // than one device gets only one row.
                if (Source.All(vm => vm.Channel.Guid != channel.Guid))
                {
                    var channelExportVm = new ChannelExportVm(channel);
                    // Wiring every row's selection change lets the header checkbox recompute its
                    // tri-state value.
                    channelExportVm.OnSelectedChanged += channelExportVm_OnSelectedChanged;
                    Source.Add(channelExportVm);
                }
            }
        }

        private void channelExportVm_OnSelectedChanged(object sender, System.EventArgs e)
        {
            RaisePropertyIsCheckedAll();
        }

        public IDownloadArchiveFragmentsVm DownloadArchiveFragmentsVm
        {
            get
            {
                return _downloadArchiveFragmentsVm;
            }
        }

        public IDownloadArhive DownloadArhive { get; private set; }

        /// <summary>
        /// Export mode passed unchanged into the event args and the download info.
        /// </summary>
        public MarshalExportArchiveMode ExportArchiveMode { get; set; }


        public bool? IsCheckedAll
        {
            // Returns true when every row is selected, null when only some are, and false when
            // none are; for example, 1 of 3 selected gives null. An empty Source yields true,
            // because All on an empty sequence is true.
            get
            {
                if (Source.All(s => s.IsSelected))
                {
                    return true;
                }
                return Source.Any(s => s.IsSelected) ? (bool?)null : false;
            }
            set
            {
                // A null from the header checkbox is treated as false, so every row is deselected.
                var newValue = value ?? false;
                foreach (var source in Source)
                {
                    source.IsSelected = newValue;
                }

                RaisePropertyIsCheckedAll();
            }
        }

        #region Commands

        public DelegateCommand ExportCommand
        {
            get
            {
                // The command can run only while CanExport returns true.
                return _exportCommand ?? (_exportCommand = new DelegateCommand(Export, CanExport));
            }
        }

        private void Export()
        {
            // Copies the UI fragments into MarshalPackFragment objects; later steps reorder and
            // replace these copies, not the UI list.
            var fragments = _downloadArchiveFragmentsVm.Fragments.Select(df => new MarshalPackFragment(df.Date, df.Start, df.End)).ToList();
            // Export stops here if fragments on the same date overlap and the user does not
            // confirm with Yes.
            if (HasIntersectFragments(fragments)
                && MessageBox.Show(Resources.DownloadArchive_HasIntersectFragments,
                                    Resources.MessageBox_CaptionWarning,
                                    MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }
            // Fragments fully inside another are dropped first, so the merge pass below only deals
            // with partial overlaps.
            DeleteIntersectInsideFragments(fragments);
            fragments = fragments.OrderBy(fr => fr.DateStart).ToList();
            // Finds a fragment, not already merged in this pass, that starts strictly after the
            // given fragment's start and before its end, meaning it overlaps the given fragment's
            // tail.
            Func<MarshalPackFragment, List<MarshalPackFragment>, MarshalPackFragment> func = (fragment, deletes) => fragments.FirstOrDefault(fr => fr != fragment &&
                                                                                                                                        !deletes.Contains(fr) &&
                                                                                                                                        !deletes.Contains(fragment) &&
                                                                                                                                        fragment.DateStart < fr.DateStart &&
                                                                                                                                        fr.DateEnd > fragment.DateStart &&
                                                                                                                                        fr.DateStart < fragment.DateEnd);
            DeleteIntersectFragments(fragments, func);
            var channels = Source.Where(chVm => chVm.IsSelected).Select(chVm => chVm.Channel).ToList();
            var e = new DownloadArchivePageEventArgs(channels, ExportArchiveMode, fragments, DownloadArhive);
            ExportVideo(e);
            // OnExport fires even when ExportVideo returned early because the folder dialog was
            // cancelled.
            if (OnExport != null)
            {
                OnExport(this, e);
            }
        }

        private void DeleteIntersectFragments(List<MarshalPackFragment> fragments,
                                            Func<MarshalPackFragment, List<MarshalPackFragment>, MarshalPackFragment> func)
        {
            // Loops until a full pass makes no merge. A merged fragment is added only after its
            // pass ends, so a chain like A, B, C, each overlapping the next, merges A with B in
            // one pass and AB with C in the next.
            bool needAgain = true;
            while (needAgain)
            {
                needAgain = false;
                var addFragments = new List<MarshalPackFragment>();
                var deletes = new List<MarshalPackFragment>();
                foreach (MarshalPackFragment item in fragments)
                {
                    // Both fragments of a merged pair go into deletes, so neither can pair again
                    // in the same pass.
                    MarshalPackFragment secondFragment = func(item, deletes);
                    if (secondFragment == null)
                    {
                        continue;
                    }
                    deletes.Add(item);
                    deletes.Add(secondFragment);
                    // The predicate already ensures the item starts before its partner, so the
                    // merged start is always the item's Start; the end is the later of the two
                    // ends.
                    var start = item.DateStart > secondFragment.DateStart ? secondFragment.Start : item.Start;
                    var end = item.DateEnd > secondFragment.DateEnd ? item.End : secondFragment.End;
                    // The merged fragment takes the item's Date; for example, 10:00–11:00 and
                    // 10:30–12:00 become 10:00–12:00.
                    addFragments.Add(new MarshalPackFragment(item.Date, start, end));
                    needAgain = true;
                }
                // Removal happens after the foreach, so the list being enumerated is not changed
                // during the pass.
                foreach (MarshalPackFragment fr in deletes)
                {
                    fragments.Remove(fr);
                }
                fragments.AddRange(addFragments);
                //цикл сортированных
                fragments.Sort((first, second) => first.DateStart.CompareTo(second.DateStart));
            }
        }

        private bool CanExport()
        {
            // Export needs at least one fragment, at least one selected channel, and every
            // fragment passing its own Validate.
            return DownloadArchiveFragmentsVm != null &&
                DownloadArchiveFragmentsVm.Fragments != null &&
                DownloadArchiveFragmentsVm.Fragments.Count > 0 &&
                Source.Any(s => s.IsSelected) && IsValidate();
        }

        private bool HasIntersectFragments(List<MarshalPackFragment> fragments)
        {
            foreach (var packFragment in fragments)
            {
                // Two fragments on the same calendar date intersect when one crosses the other's
                // start or end; exact containment is not counted here and is handled by
                // DeleteIntersectInsideFragments.
                MarshalPackFragment intersectFragment = fragments.FirstOrDefault(fr => fr != packFragment && fr.Date.Date == packFragment.Date.Date &&
                    ((fr.End > packFragment.Start && fr.Start < packFragment.Start)
                    || (fr.Start < packFragment.End && fr.End > packFragment.End)
                    ));
                if (intersectFragment != null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Collects every fragment lying inside another (bounds inclusive) and removes them after
        /// the scan, so the list is not changed while it is enumerated.
        /// </summary>
        private void DeleteIntersectInsideFragments(List<MarshalPackFragment> fragments)
        {
            var intersectInsideFragments = new List<MarshalPackFragment>();
            foreach (var fragment in fragments)
            {
                intersectInsideFragments.AddRange(GetIntersectInsideFragments(fragments, fragment, intersectInsideFragments));
            }
            foreach (var fr in intersectInsideFragments)
            {
                fragments.Remove(fr);
            }
        }

        private IEnumerable<MarshalPackFragment> GetIntersectInsideFragments(List<MarshalPackFragment> fragments,
                                                                            MarshalPackFragment fragment,
                                                                            List<MarshalPackFragment> intersectInsideFragments)
        {
            // A fragment already collected as contained is neither collected again nor used as a
            // container, so of two fragments that contain each other at most one is removed.
            return fragments.Where(fr => fr != fragment &&
                                        !intersectInsideFragments.Contains(fr) &&
                                        !intersectInsideFragments.Contains(fragment) &&
                                        (fragment.DateStart <= fr.DateStart && fr.DateEnd <= fragment.DateEnd)).ToList();
        }

        private bool IsValidate()
        {

            return _downloadArchiveFragmentsVm.Fragments.All(fragment => fragment.Validate());
        }
        #endregion

        /// <summary>
        /// Expects channelToRemove to be in Source. It keeps the row's selection and its position
        /// in the grid while swapping in a new view model.
        /// </summary>
        private void ChangeItemInSource(ChannelExportVm channelToRemove, ChannelExportVm channelToInsert)
        {
            channelToInsert.IsSelected = channelToRemove.IsSelected;
            int index = Source.IndexOf(channelToRemove);
            Source.RemoveAt(index);
            Source.Insert(index, channelToInsert);
        }

        public event EventHandler<DownloadArchivePageEventArgs> OnExport;

        /// <summary>
        /// Only ever selects the matching row; other rows keep their state, and an unknown or null
        /// channel does nothing.
        /// </summary>
        public void SetChannel(clChannel channel)
        {
            if (channel == null)
            {
                return;
            }
            var vm = Source.FirstOrDefault(item => item.Channel.Guid == channel.Guid);
            if (vm != null)
            {
                vm.IsSelected = true;
            }
        }

        public void SetFilterDate(DateTime filterDate)
        {
            _downloadArchiveFragmentsVm.SetFilterDate(filterDate);
        }

        private void RaisePropertyIsCheckedAll()
        {
            RaisePropertyChanged("IsCheckedAll");
        }

        public void ExportVideo(DownloadArchivePageEventArgs e)
        {
            // An empty path means the folder dialog was cancelled, and nothing is started.
            var path = GetPathExport();
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            // The third argument is passed as a literal true.
            var info = new DownloadArhiveInfoByFragment(e.Fragments 
                                        ,path
                                        , true
                                        , e.Channels
                                        , e.Mode);
            StartExport(info);
        }

        public string GetPathExport()
        {
            {
                var form = TaskClient.Tasks.FolderBrowserTask.RunTask();
                // Cancel yields an empty string, which ExportVideo treats as "do not export".
                if (form.DialogResultForm == DialogResultForm.Cancel)
                {
                    return string.Empty;
                }
                string directoryPath = form.SelectedPath;
                // Creates the chosen folder if it does not exist yet, so the download has a target
                // directory.
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
                return directoryPath;
            }
        }

        public void StartExport(DownloadArhiveBase info)
        {
            // Starts the download first, then opens the monitoring window through the IoC
            // container.
            DownloadArhive.Start(info);
            IoCServiceViewModels.Instance.Get<IOperatorFacade>().OpenMonitoringWindow(true);
        }

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Only NodeDataChanged events are handled; other event types pass through without
            // effect.
            ConsumeEventExtension.Consume<NodeDataChanged>(eventData, ServerDataChangedExecute, true);
        }

        private void ServerDataChangedExecute(NodeDataChanged eventData)
        {
            lock (_eventProducer)
            {
                var server = eventData.Server;
                // Only rows whose channel belongs to the changed server (matched by ServerId) are
                // checked.
                var channelExportVms = Source.Where(ch => ch.Channel.Server.ServerId == server.ServerId).ToList();
                foreach (var vm in channelExportVms)
                {
                    // Rows are rebuilt only when the server's display name really changed. The new
                    // name is written into the channel's Server, and a fresh row wrapping the same
                    // channel replaces the old one, keeping its selection.
                    if (vm.Channel.Server.DisplayName != server.DisplayName)
                    {
                        vm.Channel.Server.DisplayName = server.DisplayName;
                        var channelExportVm = new ChannelExportVm(vm.Channel);
                        channelExportVm.OnSelectedChanged += channelExportVm_OnSelectedChanged;
                        ChangeItemInSource(vm, channelExportVm);
                    }
                }
            }
        }

        void _systemPerimeters_OnPerimeterChanged(object sender, PerimeterChangedEventArgs e)
        {
            var data = e.EventChanged;
            if (data == null)
            {
                return;
            }
            // The update is queued on the UI thread because it changes Source, which the grid is
            // bound to.
            DispatcherHelper.CheckBeginInvokeOnUI(() => OnPerimeterChanged(data));
        }

        private void OnPerimeterChanged(PerimeterChanged data)
        {
            if (data.Device == null)
            {
                return;
            }
            // Wraps the raw device data so its channels and their IsCreated, IsDeleted and
            // IsEdited flags can be read.
            var dev = new clDevice(data.Device);
            foreach (clChannel ch in dev.Channels)
            {
                // Local copy captured by the lambda below.
                var channel = ch;
                ChannelExportVm channelExportVm = Source.FirstOrDefault(vm => vm.Channel.Guid == channel.Guid);

                // Built up front; it is used only when the channel is added or an existing row is
                // replaced.
                var newChannelExportVm = new ChannelExportVm(channel);
                newChannelExportVm.OnSelectedChanged += channelExportVm_OnSelectedChanged;

                if (channelExportVm == null)
                {
                    // An unknown channel is added only when flagged as created; other flags on an
                    // unknown channel are ignored.
                    if (channel.IsCreated)
                    {
                        //добавление
                        Source.Add(newChannelExportVm);
                    }
                }
                else
                {
                    // Deletion is checked first, so a deleted channel is removed even if its
                    // device is also marked edited.
                    if (channel.IsDeleted)
                    {
                        //ica в блоке находится до IsEdited
                        Source.Remove(channelExportVm);
                    }
                    else
                    {
                        // For an edited device, every still-existing row of its channels is
                        // replaced, keeping its selection and position.
                        if (dev.IsEdited)
                        {
                            ChangeItemInSource(channelExportVm, newChannelExportVm);
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            // Clears the fragment list it shares with the fragments view model, as well as the
            // rows.
            _downloadArchiveFragmentsVm.Fragments.Clear();
            Source.Clear();
            // Detaching the handler stops the SystemPerimeters singleton from calling into this
            // instance after disposal.
            _systemPerimeters.OnPerimeterChanged -= _systemPerimeters_OnPerimeterChanged;
        }
    }
}
