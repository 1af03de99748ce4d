using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Servers
{
    /// <summary>
    /// Интерфейс окна серверов
    /// </summary>
    public interface IServersVm
    {
        /// <summary>
        /// Сообщение с отображением количества серверов.
        /// </summary>
        string ServerCountMessage { get; }

        /// <summary>
        /// Три состояния.
        /// </summary>
        bool IsThreeState { get; }

        /// <summary>
        /// Отмечен\не отмечен\отмечены не все.
        /// </summary>
        bool? IsChecked { get; set; }

        /// <summary>
        /// Команда отката настроек.
        /// </summary>
        DelegateCommand RevertCommand { get; }

        /// <summary>
        /// Команда применения настроек.
        /// </summary>
        DelegateCommand ApplyCommand { get; }
    }
}
