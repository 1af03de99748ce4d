/*
 * Base class for tree commands that also serve as WPF ICommands. Each instance gets a fresh Guid,
 * and SetData has to attach a handler and item data before CanExecute or Execute, because both
 * pass the stored Data to that handler.
 */
using System;
using System.Windows.Input;
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands
{
    public abstract class Command : ICommandBase, ICommand
    {
        protected Command()
        {
            Id = Guid.NewGuid();
        }

        public abstract string Text { get; }
        public Guid Id { get; private set; }
        public virtual string Icon { get; private set; }
        public ICommandHandler CommandHandler { get; private set; }
        public ItemData Data { get; private set; }

        /// <summary>
        /// By default a command registers for any item; subclasses narrow this.
        /// </summary>
        public virtual bool CanRegister(ItemData data)
        {
            return true;
        }

        #region Realization ICommand
        public bool CanExecute(object parameter)
        {
            // The parameter is ignored; the handler decides based on the stored Data.
            return CommandHandler.CanExecute(Data);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // The parameter has to be an ITreeViewControlVm; null or any other type fails the null
            // check before the handler runs.
            var treeControlVm = parameter as ITreeViewControlVm;
            Utils.Helpers.ExceptionHelper.ThrowIfArgumentIsNull(treeControlVm, "treeControlVm");
            CommandHandler.Execute(treeControlVm, Data);
        }
        #endregion

        #region Методы 

        public void SetData(ICommandHandler handler, ItemData data)
        {
            CommandHandler = handler;
            Data = data;
        }

        #endregion
    }
}
