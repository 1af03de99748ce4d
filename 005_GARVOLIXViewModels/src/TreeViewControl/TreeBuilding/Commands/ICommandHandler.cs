using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands
{
    /// <summary>
    /// Обработчик команд для одного Нода
    /// </summary>
    public interface ICommandHandler
    {
        /// <summary>
        /// Можно ли выполнить команду
        /// </summary>
        bool CanExecute(ItemData data);

        /// <summary>
        /// Выполнение команды
        /// </summary>
        void Execute(ITreeViewControlVm treeViewControlVm, ItemData data);
    }
}
