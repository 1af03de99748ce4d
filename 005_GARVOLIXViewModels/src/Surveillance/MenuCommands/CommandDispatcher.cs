using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Routes the checks of a command to the handler the command belongs to (its Handler), so a
    /// controller can answer for commands that another controller put into the menu.
    /// A command whose check is already being routed (its own handler asking about it again) is
    /// not routed a second time: the Try methods then return false and the caller decides itself.
    /// </summary>
    public class CommandDispatcher
    {
        private readonly HashSet<ICommand> _inProgress = new HashSet<ICommand>();

        /// <summary>
        /// Asks the command's handler whether it can run. Returns false (result false) when
        /// there is no handler to ask.
        /// </summary>
        public bool TryCanExecute(ICommand command, out bool result)
        {
            result = false;
            if (!TryEnter(command))
                return false;
            try
            {
                result = command.Handler.CanExecute(command);
            }
            finally
            {
                Leave(command);
            }
            return true;
        }

        /// <summary>
        /// Lets the command's handler prepare it. Returns false (result false) when there is no
        /// handler to ask.
        /// </summary>
        public bool TryBeforeExecute(ICommand command, out bool result)
        {
            result = false;
            if (!TryEnter(command))
                return false;
            try
            {
                result = command.Handler.BeforeExecute(command);
            }
            finally
            {
                Leave(command);
            }
            return true;
        }

        private bool TryEnter(ICommand command)
        {
            if (command == null || command.Handler == null)
                return false;
            lock (_inProgress)
            {
                return _inProgress.Add(command);
            }
        }

        private void Leave(ICommand command)
        {
            lock (_inProgress)
            {
                _inProgress.Remove(command);
            }
        }
    }
}
