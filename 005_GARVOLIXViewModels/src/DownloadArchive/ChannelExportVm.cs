/*
 * Wraps one channel as a selectable row. It raises OnSelectedChanged, with itself as sender,
 * whenever its selection really changes.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// A channel row in the export list; OnSelectedChanged tells the list when its check box changes.
    /// </summary>
    public class ChannelExportVm : ViewModelBase, IChannelExportVm
    {
        private bool _isSelected;

        public ChannelExportVm(clChannel channel)
        {
            Channel = channel;
        }

        public event EventHandler OnSelectedChanged;

        public clChannel Channel { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Assigning the same value returns early, so a no-op raises neither
                // PropertyChanged nor OnSelectedChanged.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);

                // Copying the delegate to a local first means the null check and the call use the
                // same handler list, even if a listener unsubscribes in between.
                var handler = OnSelectedChanged;
                if (handler != null)
                {
                    handler(this, System.EventArgs.Empty);
                }
            }
        }
    }
}
