/*
 * Keeps one blocked flag that Block sets to true and UnBlock sets to false; every set raises the
 * IsBlocked change notification, even when the value does not change.
 */
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.VmBase;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Autorization
{
    public class BlockService : ViewModelBase, IBlockService
    {
        private bool _isBlocked;

        public bool IsBlocked
        {
            get { return _isBlocked; }
            private set
            {
                _isBlocked = value;
                RaisePropertyChanged("IsBlocked");
            }
        }

        public void Block()
        {
            IsBlocked = true;
        }

        public void UnBlock()
        {
            IsBlocked = false;
        }
    }
}
