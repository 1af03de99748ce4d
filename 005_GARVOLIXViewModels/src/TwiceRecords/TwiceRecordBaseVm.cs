/*
 * Row view model holding an old and a new record, where the row's check box decides which one is
 * kept. Selected and Delete swap with the check box: checked keeps the new record and discards the
 * old one, unchecked does the reverse.
 */
using System.Windows.Input;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TwiceRecords.Interfaces;

namespace GARVOLIX.ViewModels.TwiceRecords
{
    public abstract class TwiceRecordBaseVm<T> : ViewModelBase, ITwiceRecordBaseVm<T> where T : class, IRecord<T>
    {
        private bool _isChecked;

        protected TwiceRecordBaseVm(IRecord<T> oldRecord, IRecord<T> newRecord)
        {
            NewRecord = newRecord;
            OldRecord = oldRecord;
        }

        public bool IsChecked
        {
            get 
            { 
                return _isChecked; 
            }
            set
            {
                _isChecked = value;
                // Asks WPF to requery command availability, so command-manager-based commands see
                // the new choice.
                CommandManager.InvalidateRequerySuggested();
                RaisePropertyChanged("IsChecked");
            }
        }

        public IRecord<T> OldRecord { get; private set; }
        public IRecord<T> NewRecord { get; private set; }

        public string OldRecordDescripton
        {
            get { return OldRecord.Descripton; }
        }

        
        public string NewRecordDescripton
        {
            get { return NewRecord.Descripton; }
        }
        

        public T Selected
        {
            get
            {
                // Example: when IsChecked is true, this gives NewRecord.Get and Delete gives
                // OldRecord.Get.
                return IsChecked ? NewRecord.Get : OldRecord.Get;
            }
        }

        public T Delete
        {
            get
            {
                return IsChecked ? OldRecord.Get : NewRecord.Get;
            }
        }
    }
}
