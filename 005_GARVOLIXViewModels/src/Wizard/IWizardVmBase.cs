using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Wizard
{
    /// <summary>
    /// Интерфейс ViewModel-class для мастера настроек
    /// </summary>
    public interface IWizardVmBase
    {
        /// <summary>
        /// Страницы мастера
        /// </summary>
        ObservableCollection<IWizardPageVmBase> Pages { get; }

        /// <summary>
        /// Мастер на последней странице?
        /// </summary>
        bool IsOnLastPage { get; }

        /// <summary>
        /// Move between pages. Pages decide through IsValid and CanNextPage whether moving on is
        /// allowed.
        /// </summary>
        DelegateCommand PreviousCommand { get; }
        DelegateCommand NextCommand { get; }
    }
}
