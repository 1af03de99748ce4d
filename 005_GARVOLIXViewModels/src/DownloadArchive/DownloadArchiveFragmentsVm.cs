/*
 * Keeps an editable grid of download time fragments. The constructor defines four columns and
 * empty source and selection collections. AddCommand appends a fragment spanning the whole filter
 * day and selects only it. DeleteCommand removes the selected fragments and renumbers the rest
 * from 1. SetFilterDate changes only the date given to fragments added later, and Fragments
 * exposes the same collection as Source, so grid and callers share one list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    public class DownloadArchiveFragmentsVm : Utilities.GridViewModelBase<DownloadArchiveFragment>, IDownloadArchiveFragmentsVm
    {
        #region Private Fields

        private DelegateCommand _addCommand;
        private DelegateCommand _deleteCommand;

        /// <summary>
        /// Starts as today's date at midnight until SetFilterDate replaces it.
        /// </summary>
        private DateTime _filterDate = DateTime.Now.Date;
        
        #endregion

        #region Public Properties

        public ObservableCollection<DownloadArchiveFragment> Fragments
        {
            get { return Source; }
        }

        public DelegateCommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddFragment)); }
        }

        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteFragment, CanDelete)); }
        }

        #endregion

        #region Constructors

        public DownloadArchiveFragmentsVm()
        {
            // FieldName must match a DownloadArchiveFragment property; Settings picks the cell
            // template by name through ColumnTemplateSelector.
            Columns = new ObservableCollection<Utilities.Column>
            {
                new Utilities.Column {FieldName = "Number", Header = Resources.DownloadArchiveFragmentsVm_Header_Number, Settings = Utilities.ColumnType.Default, IsReadOnly = true, Width = 80},
                new Utilities.Column {FieldName = "Date", Header = Resources.DownloadArchiveFragmentsVm_Header_Date, Settings = Utilities.ColumnType.Date},
                new Utilities.Column {FieldName = "Start", Header = Resources.DownloadArchiveFragmentsVm_Header_Start, Settings = Utilities.ColumnType.Time, Width = 150},
                new Utilities.Column {FieldName = "End", Header = Resources.DownloadArchiveFragmentsVm_Header_End, Settings = Utilities.ColumnType.Time, Width = 150}
            };

            SelectedItems = new ObservableCollection<DownloadArchiveFragment>();
            Source = new ObservableCollection<DownloadArchiveFragment>();
        }

        #endregion

        #region Methods Commands

        private void AddFragment()
        {
            // Number is Count+1, so with three fragments the new one is 4; this stays consecutive
            // only because DeleteFragment renumbers after removals.
            DownloadArchiveFragment newFragment = new DownloadArchiveFragment
            {
                Number = Source.Count+1,
                Date = _filterDate,
                Start = new TimeSpan(0,0,0),
                End = new TimeSpan(23,59,59)
            };
                
            Source.Add(newFragment);
            // The selection is narrowed to just the new row, and SelectedItems is raised again so
            // the grid's bound selection follows.
            SelectedItems.Clear();
            SelectedItems.Add(newFragment);
            SelectedItem = newFragment;
            
            RaisePropertyChanged(() => SelectedItems);
        }

        private void DeleteFragment()
        {
            // Nothing is deleted without a current item, even if SelectedItems is non-empty.
            if (SelectedItem == null)
                return;

            // Iterates a snapshot so the loop is unaffected if the selection changes while rows
            // leave Source.
            List<DownloadArchiveFragment> deleteItems = SelectedItems.ToList();
            foreach (DownloadArchiveFragment fragment in deleteItems)
                    Source.Remove(fragment);

            // Renumbers the remaining rows in order: deleting 2 from 1, 2, 3 leaves 1, 3, which
            // become 1, 2.
            int i = 1;
            foreach (DownloadArchiveFragment fragment in Source)
            {
                fragment.Number = i;
                i++;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Used as the delete command's CanExecute, so deletion is disabled while nothing is
        /// selected.
        /// </summary>
        public bool CanDelete()
        {
            return SelectedItems.Count > 0;
        }

        public void SetFilterDate(DateTime filterDate)
        {
            _filterDate = filterDate;
        }

        #endregion
    }
}
