// Stand-in for DevExpress.Xpf.Mvvm.DelegateCommand and DelegateCommand<T>, the commands the GARVOLIX
// view models expose to their views. Written from the callers: the constructors they use (execute
// action, optional can-execute function, optional useCommandManager flag), Execute/CanExecute and
// RaiseCanExecuteChanged. With the command manager in use (the default), CanExecuteChanged also
// follows CommandManager.RequerySuggested, which the view models trigger through
// CommandManager.InvalidateRequerySuggested.
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace DevExpress.Xpf.Mvvm
{
    /// <summary>
    /// The shared part of both commands: the can-execute notification.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly bool _useCommandManager;
        private EventHandler _canExecuteChanged;

        protected DelegateCommandBase(bool useCommandManager)
        {
            _useCommandManager = useCommandManager;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                _canExecuteChanged += value;
                if (_useCommandManager)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                _canExecuteChanged -= value;
                if (_useCommandManager)
                    CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Tells the bound controls to query CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = _canExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);
    }

    /// <summary>
    /// A command that runs an action, when its can-execute function (if any) allows.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null, true)
        {
        }

        public DelegateCommand(Action executeMethod, bool useCommandManager)
            : this(executeMethod, null, useCommandManager)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : this(executeMethod, canExecuteMethod, true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod, bool useCommandManager)
            : base(useCommandManager)
        {
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
            _execute = executeMethod;
            _canExecute = canExecuteMethod;
        }

        /// <summary>
        /// True when there is no can-execute function, else what it returns. The parameter is not used.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        /// <summary>
        /// Runs the action if CanExecute allows. The parameter is not used.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute();
        }
    }

    /// <summary>
    /// A command that runs an action with the command parameter, converted to <typeparamref name="T"/>.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null, true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, bool useCommandManager)
            : this(executeMethod, null, useCommandManager)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : this(executeMethod, canExecuteMethod, true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod, bool useCommandManager)
            : base(useCommandManager)
        {
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
            _execute = executeMethod;
            _canExecute = canExecuteMethod;
        }

        public override bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(ConvertParameter(parameter));
        }

        public override void Execute(object parameter)
        {
            if (CanExecute(parameter))
                _execute(ConvertParameter(parameter));
        }

        /// <summary>
        /// A parameter of type T passes as it is; null gives default(T); anything else (e.g. the
        /// string "True" from XAML for a bool command) goes through T's type converter.
        /// </summary>
        private static T ConvertParameter(object parameter)
        {
            if (parameter == null)
                return default(T);
            if (parameter is T)
                return (T)parameter;

            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            TypeConverter converter = TypeDescriptor.GetConverter(target);
            if (converter.CanConvertFrom(parameter.GetType()))
                return (T)converter.ConvertFrom(parameter);
            return (T)Convert.ChangeType(parameter, target);
        }
    }
}
