namespace GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer
{
    /// <summary>
    /// Cдержит все сохранения объекта Originator (игрока)
    /// </summary>
    public interface ICaretaker
    {
        /// <summary>
        /// Сохранение объекта Originator (игрока)
        /// </summary>
        Memento Memento { get; set; }
    }
}
