namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Вью панели тревожного просмотра.
    /// </summary>
    public interface ISurveillanceAlarmPanelView : ISurveillanceLayoutPanelView
    {
    }
}
