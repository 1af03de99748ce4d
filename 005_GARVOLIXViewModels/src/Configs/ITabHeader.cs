namespace GARVOLIX.ViewModels.Configs
{
    /// <summary>
    /// Интерфейс заголовка таба
    /// </summary>
    public interface ITabHeader
    {
        /// <summary>
        /// Заголовок таба
        /// </summary>
        string Header { get; }
    }
}
