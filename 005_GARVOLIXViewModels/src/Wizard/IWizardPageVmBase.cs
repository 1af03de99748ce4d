namespace GARVOLIX.ViewModels.Wizard
{
    /// <summary>
    /// Интерфейс ViewModel-class для страниц мастера настроек
    /// </summary>
    public interface IWizardPageVmBase
    {
        /// <summary>
        /// Page order within the wizard.
        /// </summary>
        int Number { get; }
        string DisplayName { get; }

        /// <summary>
        /// Имя группы полей
        /// </summary>
        string GroupBoxName { get; }

        /// <summary>
        /// Проверка полей на странице
        /// </summary>
        bool IsValid();

        /// <summary>
        /// Применить изменения
        /// </summary>
        void ApplyChanges();

        /// <summary>
        /// Разрешение перехода к следующей странице
        /// </summary>
        bool CanNextPage();

        /// <summary>
        /// Set by the wizard on the page now shown.
        /// </summary>
        bool IsCurrentPage { get; set; }
    }
}
