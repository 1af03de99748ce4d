namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель конфигурирования клиентского ПО
    /// </summary>
    public interface IConfigClientVm : ITabMain
    {
        /// <summary>
        /// Вью-модель конфигурирования рабочего места
        /// </summary>
        IConfigClientWorkplaceVm ConfigClientWorkplaceVm { get; }

        /// <summary>
        /// Вью-модель конфигурирования ячейки видео
        /// </summary>
        IConfigVideoCellVm ConfigVideoCellVm { get; }
    }
}
