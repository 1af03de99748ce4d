/*
 * Extends the WPF ICommand contract with an id, caption text, an icon, a handler and the node data
 * the command acts on. SetData assigns the handler and the data in one call, and CanRegister tests
 * a given ItemData.
 */
using System;
using System.Windows.Input;
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands
{
    /// <summary>
    /// Команда для Нода
    /// </summary>
    public interface ICommandBase : ICommand
    {
        Guid Id { get; }
        string Text { get; }
        string Icon { get; }
        ICommandHandler CommandHandler { get; }
        ItemData Data { get; }

        void SetData(ICommandHandler handler, ItemData data);
        bool CanRegister(ItemData data);
    }
}
