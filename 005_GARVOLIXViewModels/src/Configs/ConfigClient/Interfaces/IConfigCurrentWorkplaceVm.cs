using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель конфигурирования текущего рабочего места
    /// </summary>
    public interface IConfigCurrentWorkplaceVm
    {
        /// <summary>
        /// Имя рабочего места
        /// </summary>
        string WorkplaceName { get; set; }
        
        /// <summary>
        /// Отображает, можно ли применить настроек
        /// </summary>
        bool? CanSave { get; }

        /// <summary>
        /// Команда для применения изменений
        /// </summary>
        DelegateCommand SaveWorkplaceCommand { get; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Применить изменения
        /// </summary>
        void Save();
    }
}
