/*
 * Base for grid view models, holding column definitions, the item source, selected and filtered
 * items, and one selected item. Setting SelectedItem stores it, asks WPF to re-query command
 * availability, and raises PropertyChanged. It then fires OnSelectedItem for non-null values. Of
 * the collection properties, only Source raises a change notification when replaced.
 */
using DevExpress.Xpf.Mvvm;
using System.Collections.ObjectModel;
using System;
using System.Windows.Input;
using System.Linq.Expressions;

namespace GARVOLIX.ViewModels.Utilities
{
    public abstract class GridViewModelBase<T> : ViewModelBase
        where T : class
    {
        private ObservableCollection<Column> _columns = new ObservableCollection<Column>();
        private ObservableCollection<T> _source = new ObservableCollection<T>();
        private ObservableCollection<T> _selectedItems = new ObservableCollection<T>();
        private ObservableCollection<T> _filterItems = new ObservableCollection<T>();

        public event EventHandler<SelectedItemEventArgs<T>> OnSelectedItem;

        public ObservableCollection<Column> Columns
        {
            get
            {
                return _columns;
            }
            protected set
            {
                // Protected, so only derived view models replace the column set.
                _columns = value;
            }
        }

        public ObservableCollection<T> Source
        {
            get
            {
                return _source;
            }
            set
            {
                _source = value;
                RaisePropertyChanged(() => Source);
            }
        }

        private T _selectedItem;

        //Сначала обновим SelectedItem, потом вызовем евент для костыля, потому что во вьюхах.
        public virtual T SelectedItem
        {
            get { return _selectedItem; }

            set
            {
                _selectedItem = value;

                // Commands whose CanExecute depends on the selection are re-evaluated.
                CommandManager.InvalidateRequerySuggested();
                RaisePropertyChanged(() => SelectedItem);

                // Clearing the selection to null raises PropertyChanged but not OnSelectedItem.
                if (_selectedItem != null && OnSelectedItem != null)
                {
                    OnSelectedItem(this, new SelectedItemEventArgs<T>(_selectedItem));
                }
            }

        }

        public ObservableCollection<T> SelectedItems
        {
            get
            {
                return _selectedItems;
            }

            set
            {
                _selectedItems = value;
            }
        }

        public ObservableCollection<T> FilterItems
        {
            get
            {
                return _filterItems;
            }
            set
            {
                _filterItems = value;
            }
        }

        public void SetFirstValue()
        {
            // A null or empty source leaves SelectedItem unchanged.
            if (Source == null || Source.Count == 0)
                return;

            // Goes through the setter, so notifications and OnSelectedItem fire as for any other
            // selection.
            SelectedItem = Source[0];
        }
    }
}
