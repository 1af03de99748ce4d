using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.Online
{
    /// <summary>
    /// Интерфейс контроллёра ячейки онлайн-наблюдения.
    /// </summary>
    public interface ISurveillanceOnlineCellController : ISurveillanceCellController
    {
    }
}
