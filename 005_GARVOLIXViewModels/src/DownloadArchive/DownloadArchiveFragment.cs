using System;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// One row of the export fragment list: its 1-based position, the day and the time span within it.
    /// </summary>
    public class DownloadArchiveFragment : ViewModelBase
    {
        private int _number;
        private DateTime _date;
        private TimeSpan _start;
        private TimeSpan _end;

        public int Number
        {
            get { return _number; }
            set
            {
                _number = value;
                RaisePropertyChanged(() => Number);
            }
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                _date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        public TimeSpan Start
        {
            get { return _start; }
            set
            {
                _start = value;
                RaisePropertyChanged(() => Start);
            }
        }

        public TimeSpan End
        {
            get { return _end; }
            set
            {
                _end = value;
                RaisePropertyChanged(() => End);
            }
        }

        /// <summary>
        /// A fragment can be exported only when it ends after it starts.
        /// </summary>
        public bool Validate()
        {
            return Start < End;
        }
    }
}
