namespace GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs.Interfaces
{
    /// <summary>
    /// Вью модель добавления\удаления выходных
    /// </summary>
    public interface IHolidaysDialogWindowVm
    {
        /// <summary>
        /// Заголовок
        /// </summary>
        string Title { get; }

        /// <summary>
        ///  Контрол для добавлениия выходных
        /// </summary>
        IHolidaysDialogControlVm HolidaysDialogControlVm { get; }

    }
}
