namespace GARVOLIX.ViewModels.Servers
{
    /// <summary>
    /// Интерфейс окна серверов
    /// </summary>
    public interface IServersWindowVm
    {
        /// <summary>
        /// Заголовок.
        /// </summary>
        string Title { get; }

        /// <summary>
        ///  Вью модель окна серверов.
        /// </summary>
        IServersVm ServersVm { get; }
    }
}
