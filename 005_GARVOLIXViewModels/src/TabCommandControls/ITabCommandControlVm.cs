using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.FilterControl;
using GARVOLIX.ViewModels.TabCommandControls.EventArgs;
using GARVOLIX.ViewModels.TabControl;
using System;

namespace GARVOLIX.ViewModels.TabCommandControls
{
    /// <summary>
    /// Интерфейс ToolBar с навигацией
    /// </summary>
    public interface ITabCommandControlVm
    {
        /// <summary>
        /// NavigationController 
        /// </summary>
        INavigationController NavigationController { get; set; }

        /// <summary>
        /// FilterVm
        /// </summary>
        IFilterVm FilterVm { get; set; }

        #region Поиск

        /// <summary>
        /// Команда поиска
        /// </summary>
        DelegateCommand FindCommand { get; }
        /// <summary>
        /// Комнада отмены поиска
        /// </summary>
        DelegateCommand FindCancelCommand { get; }
        /// <summary>
        /// Происходит ли поиск в данный момент
        /// </summary>
        bool IsFinding { get; }

        #endregion

        /// <summary>
        /// Команда экспорта отмеченных записей
        /// </summary>
        DelegateCommand ExportSelectedRecordsCommand { get; }

        /// <summary>
        /// Событие начала поиска
        /// </summary>
        event EventHandler<FindRecordStartEventArgs> OnFindRecordStart;
        /// <summary>
        /// Событие конца поиска
        /// </summary>
        event EventHandler<FindRecordEndEventArgs> OnFindRecordEnd;

        /// <summary>
        /// Событие открытия фрагмента(ов) для экспорта
        /// </summary>
        event EventHandler<OpenExportFragmentEventArgs> OnOpenExportFragments;
    }
}
