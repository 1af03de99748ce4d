using System;
using System.Collections.ObjectModel;
using MVVM = DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.DownloadArchive
{
    /// <summary>
    /// Контрол управления просмотра списка фрагментов экспортируемого архива
    /// </summary>
    public interface IDownloadArchiveFragmentsVm
    {
        /// <summary>
        /// Fragments currently listed for export.
        /// </summary>
        ObservableCollection<DownloadArchiveFragment> Fragments { get; }

        /// <summary>
        /// Команда добавления нового фрагмента к списку экспортируемых
        /// </summary>
        MVVM.DelegateCommand AddCommand { get; }
        
        /// <summary>
        /// Команда удаления выбранного фрагмента из списка экспортируемых
        /// </summary>
        MVVM.DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// Limits the fragments to the given date.
        /// </summary>
        void SetFilterDate(DateTime filterDate);
    }
}
