namespace GARVOLIX.ViewModels.ArchivePlayer.MementoPlayer
{
    /// <summary>
    /// умеет созданать свой снимок
    /// </summary>
    public interface IOriginator
    {
        /// <summary>
        /// Создать и вернуть снимок
        /// </summary>
        /// <returns></returns>
        Memento GetMemento();

        /// <summary>
        /// Восстановить состояние с помощью хранителя(снимка)
        /// </summary>
        /// <param name="memento"></param>
        void SetMemento(Memento memento);
    }
}
