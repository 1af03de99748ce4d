namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Вью ячейки тревог.
    /// </summary>
    public interface ISurveillanceAlarmCellView : ISurveillanceCellView
    {
    }
}
