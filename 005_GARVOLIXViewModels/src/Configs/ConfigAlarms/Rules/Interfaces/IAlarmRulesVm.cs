using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces
{
    /// <summary>
    /// Интерфейс VM вкладки правил тревог.
    /// </summary>
    public interface IAlarmRulesVm : ITabHeader
    {
        /// <summary>
        /// Идет загрузка данных.
        /// </summary>
        bool IsLoading { get; set; }

        /// <summary>
        /// Команда добавления тревожных правил.
        /// </summary>
        DelegateCommand AddCommand { get; }

        /// <summary>
        /// Команда для редактирования тревожных правил.
        /// </summary>
        DelegateCommand EditCommand { get; }

        /// <summary>
        /// Команда удаления тревожных правил.
        /// </summary>
        DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// Команда для сохранения тревожных правил.
        /// </summary>
        AsyncProgressCommand SaveCommand { get; }

        /// <summary>
        /// Команда для копирования выделенных тревожных правил.
        /// </summary>
        DelegateCommand CopySomeCommand { get; }

        /// <summary>
        /// Команда для копирования всех тревожных правил.
        /// </summary>
        DelegateCommand CopyAllCommand { get; }

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Initialization();

        /// <summary>
        /// Открытие окна добавления/редактирования тревожных правил.
        /// </summary>
        event EventHandler<AlarmRuleWizardWindowShowEventArgs> OnAlarmRuleWizardWindowShow;
    }
}
