/*
 * Runs an action on a background task as a WPF command and reports the outcome back on the UI
 * thread. ExecuteAction lets Executing handlers stop the run, marks IsExecuting (which also
 * disables CanExecute), and starts the task. When the action returns, the UI thread clears the
 * running state and raises Cancelled if CancelCommand set IsCancellationRequested, otherwise
 * Executed. Cancellation is only a flag, so the action has to check it. The action reports
 * progress through ExecutingProgress(value, max). A failed action ends with its innermost
 * exception message shown in a message box.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.ProgressCommands
{
    /// <summary>
    /// Методы выполнения и чтения
    /// </summary>
    public class AsyncProgressCommand : ViewModelBase, ICommand
    {
        private readonly Action _action;
        private readonly Action<object> _parameterizedAction;
        private readonly Func<bool> _canExecuteAction;

        #region Properties

        public bool IsExecuting
        {
            get { return _isExecuting; }
            set
            {
                if (_isExecuting == value) return;
                _isExecuting = value;
                // Controls bound to IsEnabledControls are enabled exactly when no run is in
                // progress.
                IsEnabledControls = !value;
                RaisePropertyChanged("IsExecuting");
            }
        }

        private bool _isExecuting;

        public bool IsEnabledControls
        {
            get { return _isEnabledControls; }
            set
            {
                if (_isEnabledControls == value) return;
                _isEnabledControls = value;
                RaisePropertyChanged("IsEnabledControls");
            }
        }

        public bool IsCancellationRequested
        {
            get { return _isCancellationRequested; }
            set
            {
                if (_isCancellationRequested == value) return;

                _isCancellationRequested = value;
                RaisePropertyChanged("IsCancellationRequested");
            }
        }

        private bool _isCancellationRequested;

        public DelegateCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new DelegateCommand(
                                                               () =>
                                                               {
                                                                   // Only sets the flag; the running action must poll
                                                                   // IsCancellationRequested itself. The flag is reset
                                                                   // after the run completes.
                                                                   IsCancellationRequested = true;
                                                               }));
            }
        }

        private DelegateCommand _cancelCommand;

        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                // No equality check, so every assignment raises a change notification.
                _progressValue = value;
                RaisePropertyChanged("ProgressValue");
            }
        }

        private int _progressValue;

        public int ProgressMaximum
        {
            get { return _progressMaximum; }
            set
            {
                _progressMaximum = value;
                RaisePropertyChanged("ProgressMaximum");
            }
        }

        private int _progressMaximum;

        #endregion

        public AsyncProgressCommand(Action action, Func<bool> canExecuteAction = null)
        {
            _action = action;
            _canExecuteAction = canExecuteAction;
        }

        public AsyncProgressCommand(Action<object> parameterizedAction, Func<bool> canExecuteAction = null)
        {
            _parameterizedAction = parameterizedAction;
            _canExecuteAction = canExecuteAction;
        }

        public void ExecuteAction(object param)
        {
            // A second call while a run is in progress is ignored.
            if (IsExecuting) return;

            var eventArgs = new CancelCommandEventArgs(param, false);
            InvokeExecuting(eventArgs);

            // A handler that marked the args cancelled stops the run before IsExecuting is set.
            if (eventArgs.IsCancel) return;

            IsExecuting = true;
            AsyncExecuteAction(param);
        }

        private bool _isEnabledControls = true;

        public void AsyncExecuteAction(object param)
        {
            // The continuation uses TaskScheduler.FromCurrentSynchronizationContext, which throws
            // when the calling thread has no synchronization context, so this must be called from
            // the UI thread.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // Задача
                        InvokeAction(param);

                        // Установка свойств загрузки в основной поток
                        ExecutingProgress(() =>
                        {
                            IsExecuting = false;
                            ProgressValue = 0;

                            if (IsCancellationRequested)
                            {
                                InvokeCancelled(new CommandEventArgs(param));
                            }
                            else
                            {
                                InvokeExecuted(new CommandEventArgs(param));
                            }

                            // Cleared so the next run starts uncancelled.
                            IsCancellationRequested = false;
                        });
                    }
                    finally
                    {
                        // Навсякий случай приравниваем к false
                        IsExecuting = false;
                        // Приравниваем нулю
                        ProgressValue = 0;
                        // Обновляем команды
                        CommandManager.InvalidateRequerySuggested();
                    }
                }).ContinueWith(t =>
                    {
                        // Runs on the UI thread, so bound commands re-query CanExecute once the
                        // run is over.
                        CommandManager.InvalidateRequerySuggested();
                        if (t.IsFaulted)
                        {
                            Exception exception = t.Exception;
                            // Unwraps nested AggregateExceptions to the innermost one. Example: an
                            // AggregateException wrapping an InvalidOperationException shows the
                            // InvalidOperationException message.
                            while (exception is AggregateException && exception.InnerException != null)
                            {
                                exception = exception.InnerException;
                            }
                            MessageBoxTask.RunTask(exception.Message);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Вызов acion или параметризированного action
        /// <param name="param">может быть вызван с параметром</param>
        /// </summary>
        protected void InvokeAction(object param)
        {
            // Each constructor sets only one of the two delegates; the parameterless action wins
            // if both are present, and nothing runs if both are null.
            if (_action != null)
            {
                _action();
            }
            else if (_parameterizedAction != null)
            {
                _parameterizedAction(param);
            }
        }

        protected void InvokeExecuted(CommandEventArgs args)
        {
            if (Executed != null) Executed(this, args);
        }

        protected void InvokeExecuting(CancelCommandEventArgs args)
        {
            if (Executing != null) Executing(this, args);
        }

        public void ExecutingProgress(Action action)
        {
            // Если мы запустили синхронную задачу
            if (!IsExecuting) return;

            DispatcherHelper.CheckBeginInvokeOnUI(action);
        }

        public void ExecutingProgress(int value, int max = 0)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // A max of zero or less keeps the current maximum. Example: ExecutingProgress(3)
                // only updates the value, while ExecutingProgress(3, 10) also sets the maximum to
                // 10.
                if (max > 0)
                {
                    ProgressMaximum = max;
                }
                ProgressValue = value;
            });
        }

        public event EventHandler<CancelCommandEventArgs> Executing;
        public event EventHandler<CommandEventArgs> Executed;

        public event EventHandler<CommandEventArgs> Cancelled;

        protected void InvokeCancelled(CommandEventArgs args)
        {
            if (Cancelled != null) Cancelled(this, args);
        }

        #region ICommand Implementation

        bool ICommand.CanExecute(object parameter)
        {
            // The command is disabled while a run is in progress, whatever the can-execute
            // delegate says.
            if (IsExecuting)
                return false;

            if (_canExecuteAction != null)
                return _canExecuteAction();
            return true;
        }

        void ICommand.Execute(object parameter)
        {
            ExecuteAction(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // Tied to CommandManager.RequerySuggested, which is why the run calls
            // InvalidateRequerySuggested when it finishes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion
    }

    public class CommandEventArgs : EventArgs
    {
        public object Parameter { get; private set; }

        public CommandEventArgs(object param)
        {
            Parameter = param;
        }
    }

    public class CancelCommandEventArgs : CommandEventArgs
    {
        public bool IsCancel { get; private set; }

        public CancelCommandEventArgs(object param, bool isCancel)
            : base(param)
        {
            IsCancel = isCancel;
        }
    }
}
