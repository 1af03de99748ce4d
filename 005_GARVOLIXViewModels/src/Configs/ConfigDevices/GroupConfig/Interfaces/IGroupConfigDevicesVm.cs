using System;
using System.Collections.Generic;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.Events;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using GARVOLIX.ViewModels.Helpers;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces
{
    /// <summary>
    /// Tab view model that applies group templates to many channels at once.
    /// </summary>
    public interface IGroupConfigDevicesVm : ITabHeader
    {
        /// <summary>
        /// Коллекция всех видимых каналов
        /// </summary>
        AsyncObservableCollection<IGroupConfigItemVm> GroupConfigCollection { get; }

        /// <summary>
        /// Коллекция типов шаблонов
        /// </summary>
        AsyncObservableCollection<clGroupTemplateType> TemplateTypes { get; }

        /// <summary>
        /// Выбранный тип шаблона
        /// </summary>
        clGroupTemplateType SelectedTemplateType { get; set; }

        /// <summary>
        /// Выбранный шаблон
        /// </summary>
        clGroupTemplate SelectedTemplate { get; set; }

        /// <summary>
        /// Stores the rows visible in the grid; the visible counts and IsAllSelected are based on
        /// them.
        /// </summary>
        void SaveVisibleRow(List<IGroupConfigItemVm> toChannels);

        /// <summary>
        /// Колтчество видимых групповых настроек
        /// </summary>
        int AllCountGroupConfigsFromVisibleRow { get; }

        /// <summary>
        /// Количество выбранных видимых групповых настроек
        /// </summary>
        int AllSelectedCountGroupConfigsFromVisibleRow { get; set; }

        /// <summary>
        /// Выбраны ли все видимые видеоканалы
        /// </summary>
        bool? IsAllSelected { get; set; }

        /// <summary>
        /// Используемые настройки являются канальными
        /// </summary>
        bool IsChannelConfig { get; }

        /// <summary>
        /// Указывает, выполняется ли применение каких-либо настроек
        /// </summary>
        bool ApplicationInProgress { get; }

        /// <summary>
        /// Указывает, выполняется ли получение выбранных настроек
        /// </summary>
        bool IsGettingSettings { get; }

        /// <summary>
        /// Производит инициализацию необходимых данных
        /// </summary>
        void Initialization();
        /// <summary>
        /// Command run when a row checkbox changes, to update the selected count and IsAllSelected.
        /// </summary>
        DelegateCommand RowCheckedCommand { get; }

        /// <summary>
        /// Прерывает применение настроек
        /// </summary>
        DelegateCommand StopApplyCommand { get; }
        /// <summary>
        /// Reads the current settings of one row's device; the row's IsGettingCurrentSettings shows
        /// progress.
        /// </summary>
        DelegateCommand<IGroupConfigItemVm> GetSettingsCommand { get; }

        /// <summary>
        /// Применить изменения
        /// </summary>
        AsyncProgressCommand ApplyCommand { get; }

        /// <summary>
        /// Конфигурирование группового шаблона
        /// </summary>
        event EventHandler<TemplateWindowOpenEventArgs> OnShowSettings;

        /// <summary>
        /// Событие, показывающее начало применения настроек
        /// </summary>
        event EventHandler OnApplying;

        /// <summary>
        /// Событие, сообщающее о завершении применения настроек
        /// </summary>
        event EventHandler OnApplyed;

        /// <summary>
        /// Событие, допускающее возможность вывода окна сообщения
        /// </summary>
        event EventHandler<MessageBoxEventArgs> OnMessageBoxShow;

        /// <summary>
        /// Команда для создания группового шаблона 
        /// </summary>
        DelegateCommand CreateTemplate { get; }

        /// <summary>
        /// Команда для удаления группового шаблона 
        /// </summary>
        DelegateCommand DeleteTemplate { get; }

        /// <summary>
        /// Команда для изменения группового шаблона 
        /// </summary>
        DelegateCommand EditTemplate { get; }

        /// <summary>
        /// Событие, поднимающееся при создании настроек
        /// </summary>
        event EventHandler<TemplateWindowOpenEventArgs> OnCreateTemplate;
    }
}
