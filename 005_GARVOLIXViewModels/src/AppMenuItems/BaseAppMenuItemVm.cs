/*
 * Base for every node in the menu tree. It holds a header, an expanded flag, a child collection
 * and a lazily created command that calls the overridable Execute and CanExecuted. AddChild
 * refuses duplicates and any item whose CanAdd fails; by default CanAdd is CanExecuted, so
 * permission checks prune the tree while it is being built. The base Execute toggles IsExpanded,
 * and the overrides call it before doing their own action.
 */
namespace GARVOLIX.ViewModels.AppMenuItems
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using DevExpress.Xpf.Mvvm;

    public abstract class BaseAppMenuItemVm : ViewModelBase
    {
        #region Fields

        DelegateCommand _command;

        string _header;

        bool _isExpanded;

        ObservableCollection<BaseAppMenuItemVm> _menuItems = new ObservableCollection<BaseAppMenuItemVm>();

        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                RaisePropertyChanged(() => Header);
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);
            }
        }

        public ObservableCollection<BaseAppMenuItemVm> MenuItems
        {
            get { return _menuItems; }
            set { _menuItems = value; }
        }

        #endregion

        #region Constructors

        protected BaseAppMenuItemVm(string header)
        {
            Header = header;
        }

        #endregion

        #region Methods

        public virtual void AddChild(BaseAppMenuItemVm itemVm)
        {
            // itemVm must not be null, because its CanAdd is called. Duplicates are detected with
            // Equals.
            if (MenuItems.Any(x => x.Equals(itemVm)) || !itemVm.CanAdd())
            {
                return;
            }
            MenuItems.Add(itemVm);
        }

        public virtual void RemoveChild(BaseAppMenuItemVm itemVm)
        {
            // Removing an item that is not a child does nothing.
            if (!MenuItems.Any(x => x.Equals(itemVm)))
            {
                return;
            }

            MenuItems.Remove(itemVm);
        }

        #region Command

        public DelegateCommand Command
        {
            get
            {
                // Created once; CanExecute asks CanExecuted each time it is queried, so permission
                // changes show up when the command state is re-evaluated.
                return _command ?? (_command = new DelegateCommand(Execute, CanExecuted));
            }
        }

        /// <summary>
        /// Nodes that must appear even when they cannot run, such as separators and opened-window
        /// entries, override this to return true.
        /// </summary>
        protected virtual bool CanAdd()
        {
            return CanExecuted();
        }

        protected virtual bool CanExecuted()
        {
            return true;
        }

        /// <summary>
        /// Clicking a plain header therefore just expands or collapses it.
        /// </summary>
        protected virtual void Execute()
        {
            IsExpanded = !IsExpanded;
        }

        #endregion

        #endregion
    }
}
