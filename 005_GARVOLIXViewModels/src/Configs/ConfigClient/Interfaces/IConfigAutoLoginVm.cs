using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Security;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Интерфейс автовхода
    /// </summary>
    public interface IConfigAutoLoginVm
    {
        /// <summary>
        /// Отображает, производится ли автовход в систему
        /// </summary>
        bool IsAutoEnter { get; set; }

        /// <summary>
        /// Отображает, производится ли автовход в приложение
        /// </summary>
        bool IsAutoRun { get; set; }

        /// <summary>
        /// Коллекция серверов
        /// </summary>
        AsyncObservableCollection<clConfigServer> Servers { get; set; }

        /// <summary>
        /// Выбранный сервер
        /// </summary>
        clConfigServer SelectedServer { get; set; }

        /// <summary>
        /// Коллекция пользователей
        /// </summary>
        AsyncObservableCollection<clUser> Users { get; set; }

        /// <summary>
        /// Выбранный пользователь
        /// </summary>
        clUser SelectedUser { get; set; }

        /// <summary>
        /// Отображатает, можно ли применить изменения
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Сохраняет изменения
        /// </summary>
        void Save();
    }
}
