namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Контроллёр ячейки карты: its control is not a camera cell, so the layout panel never
    /// subscribes it for drag and drop.
    /// </summary>
    public interface IMapSurveillanceCellController : ISurveillanceCellController
    {
    }
}
