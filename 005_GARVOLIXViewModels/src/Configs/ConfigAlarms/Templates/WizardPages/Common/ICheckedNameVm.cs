using System;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Common
{
    /// <summary>
    /// Интерфейс обобщения чек боксов, текстовых меток и идентификаторов.
    /// </summary>
    public interface ICheckedNameVm
    {
        /// <summary>
        /// Выбран ли источник.
        /// </summary>
        bool IsChecked { get; set; }

        /// <summary>
        /// Идентификатор источника.
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Текстовая метка источника.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Проверка выбора источника.
        /// </summary>
        event EventHandler OnCheck;
    }
}
