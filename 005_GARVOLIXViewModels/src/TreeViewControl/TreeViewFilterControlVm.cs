/*
 * Holds a tree view's filter text; every assignment, even of an unchanged value, reapplies
 * TreeFilterHelper.ApplyFilter to the tree view model's top nodes before raising the FilterValue
 * notification.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;

namespace GARVOLIX.ViewModels.TreeViewControl {
    public class TreeViewFilterControlVm : ViewModelBase, ITreeViewFilterControlVm
    {
        private readonly ITreeViewControlVm _treeControlVm;
        private string _filterValue;

        public TreeViewFilterControlVm(ITreeViewControlVm treeControlVm)
        {
            _treeControlVm = treeControlVm;    
        }

        public string FilterValue {
            get { return _filterValue; }
            set {
                _filterValue = value;

                TreeFilterHelper.ApplyFilter(_treeControlVm.GetTopNodes(), _filterValue);
                RaisePropertyChanged("FilterValue");
            }
        }
    }
}
