using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.ViewModels.ListServers;

namespace GARVOLIX.ViewModels.SystemLog.Interfaces
{
    /// <summary>
    /// Интерфейс вьюмодели журнала событий.
    /// </summary>
    public interface ISystemLogVm: INotifyPropertyChanged
    {
        /// <summary>
        /// Вьюмодель настроек.
        /// </summary>
        ISystemLogSettingVm SystemLogSettingVm { get; }

        /// <summary>
        /// Вьюмодель списока серверов.
        /// </summary>
        IListServersControlVm ListServersControlVm { get; }

        /// <summary>
        /// Заголовок.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Начальная дата.
        /// </summary>
        DateTime StartDateTime { get; set; }

        /// <summary>
        /// Имена полей.
        /// </summary>
        string[] FieldNames { get; }

        /// <summary>
        /// Конечная дата.
        /// </summary>
        DateTime EndDateTime { get; set; }

        /// <summary>
        /// Фильтр включён.
        /// </summary>
        bool IsDateTimeFilterEnabled { get; set; }

        /// <summary>
        /// Результат поиска.
        /// </summary>
        ObservableCollection<clSystemLogView> SearchResults { get; }

        /// <summary>
        /// Фильтр.
        /// </summary>
        bool IsFilterTreeEnabled { get; set; }

        /// <summary>
        /// Дерево фильтра.
        /// </summary>
        List<ICheckableItemVm> FilterTree { get; }

        /// <summary>
        /// Команда "Начать поиск".
        /// </summary>
        DelegateCommand StartSearchCommand { get; }

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Initialization();
    }
}
