/*
 * Holds a drive's free space in one field and exposes it two ways, as the raw count and as whole
 * gigabytes via ClientParameters.BytesInGb.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    public class DriveSpace : ViewModelBase
    {
        private long _freeSpace;
        public long FreeSpace
        {
            get
            {
                return _freeSpace;
            }
            set
            {
                _freeSpace = value;
                // Both properties read the same field, so each setter notifies both to keep
                // bindings in step.
                RaisePropertyChanged("FreeSpace");
                RaisePropertyChanged("FreeSpaceInGb");
            }
        }

        public long FreeSpaceInGb
        {
            get
            {
                // Integer division truncates, so a value of 2.5 times BytesInGb reads as 2.
                return _freeSpace/ClientParameters.BytesInGb;
            }
            set
            {
                // Stores a whole multiple, so any part below one gigabyte is dropped.
                _freeSpace = value*ClientParameters.BytesInGb;
                RaisePropertyChanged("FreeSpaceInGb");
                RaisePropertyChanged("FreeSpace");
            }
        }
    }
}
