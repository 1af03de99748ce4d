namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    /// <summary>
    /// Переименование нода
    /// </summary>
    public interface INodeRename
    {
        /// <summary>
        /// Changes only the shown name; Save persists it.
        /// </summary>
        void SetName(string name);

        /// <summary>
        /// Сохранить изменения
        /// </summary>
        void Save(string name);

        /// <summary>
        /// Валидация имени
        /// </summary>
        /// <param name="name">Имя</param>
        /// <returns>Ошибка. Null - если ошибок нет</returns>
        string Validate(string name);
    }
}
