/*
 * Grid dialog view model listing old/new record pairs for the user to choose between. A caller
 * fills it with Initialization, shows it, then reads GetResult, and each row's IsChecked picks
 * which record survives. Apply and Cancel both raise CloseWindow and set DialogResult.
 * DialogResult starts as Cancel, so closing without either one counts as cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.TwiceRecords.Interfaces;
using GARVOLIX.ViewModels.Utilities;
using GARVOLIX.ViewModels.VmBase;
using GARVOLIX.ViewModels.VmBase.EventArgs;

namespace GARVOLIX.ViewModels.TwiceRecords
{
    public abstract class TwiceRecordControlBaseVm<T, R> : GridViewModelBase<T>, ITwiceRecordControlBaseVm<T, R>, IDialogViewModel
        where T : class, ITwiceRecordBaseVm<R>
        where R : class, IRecord<R>
    {
        private DelegateCommand _applyCommand;
        private DelegateCommand _cancelCommand;
        private bool _isCheckedAll;

        protected TwiceRecordControlBaseVm()
        {
            DialogResult = DialogResultForm.Cancel;
            // Column field names must match the row property names exactly, including the
            // Descripton spelling.
            Columns.Add(new Column { FieldName = "IsChecked", Header = "", Settings = ColumnType.CheckBox , Width = 15});
            Columns.Add(new Column { FieldName = "NewRecordDescripton", Header = Resources.TwiceRecordControlBaseVm_NewRecord });
            Columns.Add(new Column { FieldName = "OldRecordDescripton", Header = Resources.TwiceRecordControlBaseVm_OldRecord});
        }
        public virtual string Title { get { return Resources.TwiceRecordControlBaseVm_Title; } }

        public virtual string Header { get { return Resources.TwiceRecordControlBaseVm_Title; } }

        public bool IsCheckedAll
        {
            get 
            {
                return _isCheckedAll; 
            }
            set
            {
                _isCheckedAll = value;
                // Setting the header box pushes the value into every row, and each row then
                // triggers a command requery.
                Source.ForEach(s=>s.IsChecked = value);
                RaisePropertyChanged("IsCheckedAll");
            }
        }

        public DelegateCommand ApplyCommand
        {
            // Commands are created lazily on first read and reused afterwards.
            get { return _applyCommand ?? (_applyCommand = new DelegateCommand(Apply, true)); }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelSelected, true)); }
        }


        public void Initialization(List<T> twiceRecords)
        {
            if (twiceRecords == null)
                throw new ArgumentNullException("twiceRecords");
            // Replaces rather than appends, dropping earlier rows; a null list throws before
            // anything is cleared.
            Source.Clear();
            foreach (var twiceRecord in twiceRecords)
                Source.Add(twiceRecord);
        }

        public List<T> GetResult()
        {
            // Returns a new list of the same row objects, so callers read each row's choice from
            // its IsChecked.
            return Source.ToList();
        }

        public event EventHandler<DialogResultCloseEventArgs> CloseWindow;
        public event EventHandler OpenWindow;
        public DialogResultForm DialogResult { get; private set; }

        private void Apply()
        {
            RaiseCloseWindow(true);
        }

        private void CancelSelected()
        {
            RaiseCloseWindow(false);
        }

        public void RaiseCloseWindow(bool isOk)
        {
            var event_ = CloseWindow;
            if (event_ != null)
                event_(this, new DialogResultCloseEventArgs(isOk));
            // DialogResult is set after the handlers run, so a CloseWindow handler still sees the
            // previous value.
            DialogResult = isOk ? DialogResultForm.Ok : DialogResultForm.Cancel;
        }
    }
}
