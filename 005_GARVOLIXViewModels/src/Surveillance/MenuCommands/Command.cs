using System;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Surveillance.MenuCommands
{
    /// <summary>
    /// Команда контекстного меню: идентификатор, состояние и обработчик, которому она передаёт
    /// проверку, подготовку и выполнение.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public Command(Guid id, ICommandHandler handler, CommandState state, MenuItemData data = null)
        {
            Id = id;
            Handler = handler;
            State = state ?? CommandState.SimpleCommandState;
            Data = data;
            ChildCommands = new CommandList(handler);
        }

        public Guid Id { get; private set; }

        public ICommandHandler Handler { get; private set; }

        public MenuItemData Data { get; private set; }

        public CommandState State { get; private set; }

        public Dictionary<string, object> Parameters
        {
            get { return _parameters; }
        }

        public CommandList ChildCommands { get; private set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// A command without a handler can never run.
        /// </summary>
        public virtual bool CanExecute()
        {
            return Handler != null && Handler.CanExecute(this);
        }

        public virtual void Update()
        {
            if (Handler != null)
                Handler.Update(this);
        }

        /// <summary>
        /// Runs the handler's preparation, then the command, then tells the handler the command
        /// has finished. Returns false when the handler refused it in BeforeExecute.
        /// </summary>
        public virtual bool Execute()
        {
            if (Handler == null || !Handler.BeforeExecute(this))
                return false;

            Handler.Execute(this);
            Handler.Update(this);
            return true;
        }

        public object GetParameter(string key)
        {
            object value;
            return _parameters.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// A missing parameter, or one of another type, gives default(T).
        /// </summary>
        public T GetParameter<T>(string key)
        {
            var value = GetParameter(key);
            return value is T ? (T)value : default(T);
        }
    }

    /// <summary>
    /// Разделитель пунктов меню: одна общая команда без обработчика.
    /// </summary>
    public sealed class CommandSeparator : Command
    {
        public static readonly CommandSeparator Value = new CommandSeparator();

        private CommandSeparator() : base(Guid.Empty, null, CommandState.SimpleCommandState)
        {
        }
    }
}
