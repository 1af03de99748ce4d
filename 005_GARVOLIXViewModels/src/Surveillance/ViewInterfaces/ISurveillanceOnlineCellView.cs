namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Вью ячейки онлайн-наблюдения.
    /// </summary>
    public interface ISurveillanceOnlineCellView : ISurveillanceCellView
    {
    }
}
