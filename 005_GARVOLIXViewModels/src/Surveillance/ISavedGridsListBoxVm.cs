using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Интерфейс коллекция хранения конфигураций списка.
    /// </summary>
    public interface ISavedGridsListBoxVm : IDisposable
    {
        /// <summary>
        /// Выделенная конфигурация.
        /// </summary>
        clSurvGrid SelectedSurvGrid { get; set; }

        /// <summary>
        /// Список конфигураций.
        /// </summary>
        AsyncObservableCollection<clSurvGrid> SurvGrids { get; }

        /// <summary>
        /// Список схем.
        /// </summary>
        List<clGridScheme> Schemes { get; }

        /// <summary>
        /// Выделенная схема.
        /// </summary>
        clGridScheme ChoicedScheme { get; set; }

        /// <summary>
        /// Вид списка конфигураций.
        /// </summary>
        bool IsSurveillanceEditAvailableSavedGridsListBox { get; }

        /// <summary>
        /// Флаг выделения схемы.
        /// </summary>
        bool IsOpenSchemeList { get; set; }

        /// <summary>
        /// Команда выделения конфигурации.
        /// </summary>
        DelegateCommand SurvClickCommand { get; }

        /// <summary>
        /// Команда удаления конфигурации.
        /// </summary>
        DelegateCommand<clSurvGrid> RemoveCommand { get; }

        /// <summary>
        /// Команда создания нового представления.
        /// </summary>
        DelegateCommand NewGridCommand { get; }

        /// <summary>
        /// Какой-то флаг.
        /// </summary>
        DelegateCommand TrueFlagIsOpenSchemeListCommand { get; }

        /// <summary>
        /// Какой-то флаг.
        /// </summary>
        DelegateCommand FalseFlagIsOpenSchemeListCommand { get; }

        /// <summary>
        /// Событие изменения конфигурации.
        /// </summary>
        event EventHandler<SurveillanceChangedEventArgs> OnSelectedSurveillanceChanged;

        /// <summary>
        /// Событие удаления конфигурации.
        /// </summary>
        event EventHandler<MessageBoxEventArgs> RemoveRequest;

        /// <summary>
        /// Немедленно удаление конфигурации.
        /// </summary>
        void RemoveSurveillance();

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Initialization();
    }
}
