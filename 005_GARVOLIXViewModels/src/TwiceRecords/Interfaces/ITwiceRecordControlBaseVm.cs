/*
 * Contract for a dialog view model over a list of record-pair view models T whose records are of
 * type R. Because it extends IDialogViewModel, it also raises open and close events and exposes a
 * dialog result.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.VmBase;
using System.Collections.Generic;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.TwiceRecords.Interfaces
{
    public interface ITwiceRecordControlBaseVm<T, R> : IDialogViewModel 
        where T : class, ITwiceRecordBaseVm<R>
        where R : class, IRecord<R>
    {
        /// <summary>
        /// Заголовок колонки
        /// </summary>
        string Title { get; }
        /// <summary>
        /// Заглавие 
        /// </summary>
        string Header { get; }
        bool IsCheckedAll { get; set; }
        DelegateCommand ApplyCommand { get; }
        DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Инициализация
        /// </summary>
        void Initialization(List<T> twiceAlarmRules);
        /// <summary>
        /// Получить результат
        /// </summary>
        List<T> GetResult();
    }
}
