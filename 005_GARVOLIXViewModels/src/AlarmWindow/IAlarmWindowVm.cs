using GARVOLIX.Client.Alarm;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.ViewModels.AlarmWindow.AlarmWindowStrategy;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace GARVOLIX.ViewModels.AlarmWindow
{
    /// <summary>
    /// ВМ для окна оповещения (алармы)
    /// </summary>
    public interface IAlarmWindowVm
    {
        #region Properties
        /// <summary>
        /// Настройки окна оповещения
        /// </summary>
        IAlarmWindowSettings AlarmWindowSettings { get; }

        /// <summary>
        /// ВМ наблюдения с повторителями, отфильтрованными на тревогу
        /// </summary>
        ISurveillanceAlarmVm SurveillanceVm { get; }

        /// <summary>
        /// Window caption, which has no setter, so only the implementation decides it.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Окно всегда наверху
        /// </summary>
        bool IsShow { get; set; }
        /// <summary>
        /// Подтверждение закрыть программу
        /// </summary>
        bool IsOpenHandle { get; set; }

        /// <summary>
        /// показывать окно при прихлде нового события
        /// </summary>
        bool IsShowWindowOnNewEvent { get; }

        #endregion
        #region Events

        /// <summary>
        /// Новое сообщение для окна
        /// </summary>
        event EventHandler<AlarmWindowActionEventArgs> NewMessage;

        #endregion



        /// <summary>
        /// Сброс ВМ с повторителей
        /// </summary>
        void ResetSurveillanceVm();

        /// <summary>
        /// One entry per alarm rule with the time it last started; observable so the window list
        /// follows additions and removals.
        /// </summary>
        ObservableCollection<IAlarmRuleEventVm> RulesVms { get;}

        /// <summary>
        /// Raised for window actions; the strategies declare an event of the same handler type.
        /// </summary>
        event AlarmWindowActionEventHandler OnActionEvent;

        /// <summary>
        /// Инициализация окна (показ окна, подключаем события)
        /// </summary>
        bool InitWindow(bool isOpenAuto);

        /// <summary>
        /// Обновление свойств окна
        /// </summary>
        /// <param name="properties"></param>
        void UpdateWindowProperties(clWindowProperties properties);

        /// <summary>
        /// Window position and size in WPF units, kept settable so the view and the view model can
        /// stay in step in both directions.
        /// </summary>
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; set; }
        double Height { get; set; }

        /// <summary>
        /// WPF window state and visibility, exposed so the view model can minimize, restore or hide
        /// the window itself.
        /// </summary>
        System.Windows.WindowState WindowState { get; set; }
        System.Windows.Visibility Visibility { get; set; }

        /// <summary>
        /// With isDelete left at false the cell's event is marked as shown; passing true handles
        /// the deleting case.
        /// </summary>
        void SetShownEvent(ISurveillanceAlarmCellController cell, bool isDelete=false);
    }

}
