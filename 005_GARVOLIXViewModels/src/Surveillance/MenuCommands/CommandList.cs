using System;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Список команд меню одного обработчика: каждая добавленная команда получает этот обработчик.
    /// </summary>
    public class CommandList : List<ICommand>
    {
        private readonly ICommandHandler _handler;

        public CommandList(ICommandHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// Добавить простую команду. isPopular marks the command as a default one (ICommand.IsDefault).
        /// </summary>
        public ICommand Add(Guid id, bool isPopular = true)
        {
            return AddCommand(new Command(id, _handler, CommandState.SimpleCommandState), isPopular);
        }

        /// <summary>
        /// Добавить команду, чьё имя задаёт состояние.
        /// </summary>
        public ICommand AddName(Guid id, NameCommandState state, bool isPopular = true)
        {
            return AddCommand(new Command(id, _handler, state), isPopular);
        }

        /// <summary>
        /// Добавить команду-флажок.
        /// </summary>
        public ICommand AddCheckbox(Guid id, CheckboxCommandState state, bool isPopular = true)
        {
            return AddCommand(new Command(id, _handler, state), isPopular);
        }

        /// <summary>
        /// Добавить надпись (не выполняемую команду со своим идентификатором).
        /// </summary>
        public ICommand AddLabel(LabelCommandState state, bool isPopular = true)
        {
            return AddCommand(new Command(Guid.NewGuid(), _handler, state), isPopular);
        }

        /// <summary>
        /// Добавить разделитель.
        /// </summary>
        public ICommand AddSeparator()
        {
            Add(CommandSeparator.Value);
            return CommandSeparator.Value;
        }

        /// <summary>
        /// Найти команду по идентификатору, в том числе среди дочерних команд; null, если её нет.
        /// </summary>
        public ICommand Get(Guid id)
        {
            foreach (var command in this)
            {
                if (command == CommandSeparator.Value)
                    continue;
                if (command.Id == id)
                    return command;
                if (command.ChildCommands != null)
                {
                    var child = command.ChildCommands.Get(id);
                    if (child != null)
                        return child;
                }
            }
            return null;
        }

        private ICommand AddCommand(ICommand command, bool isPopular)
        {
            command.IsDefault = isPopular;
            Add(command);
            return command;
        }
    }
}
