using GARVOLIX.ViewModels.Surveillance.Online;

namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Вью интерфейс панели просмотра.
    /// </summary>
    public interface ISurveillanceView
    {
        /// <summary>
        /// Вьюмодель панели просмотра.
        /// </summary>
        ISurveillanceOnlineVm Controller { get; }
    }
}
