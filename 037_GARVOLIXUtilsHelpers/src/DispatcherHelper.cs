using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace GARVOLIX.Utils
{
    /// <summary>
    /// Runs code on the UI thread of the WPF application. Called on the UI thread, the action runs
    /// at once; called from another thread, it is handed to the application's dispatcher. In a
    /// process without a WPF application (a service or console program) the action runs at once on
    /// the calling thread.
    /// </summary>
    /// <remarks>
    /// catchExceptions: true (the default) logs an exception thrown by the action and goes on;
    /// false lets it reach the caller (or, for BeginInvoke, the dispatcher's unhandled-exception
    /// handler).
    /// </remarks>
    public static class DispatcherHelper
    {
        private static bool _isWpfMissing;

        /// <summary>
        /// The application's dispatcher; none where WPF itself is not installed (Mono has no
        /// PresentationFramework), which is a process without a WPF application too.
        /// </summary>
        private static Dispatcher UIDispatcher
        {
            get
            {
                if (_isWpfMissing)
                    return null;
                try
                {
                    return ApplicationDispatcher();
                }
                catch (FileNotFoundException)
                {
                    _isWpfMissing = true;
                    return null;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dispatcher ApplicationDispatcher()
        {
            var application = Application.Current;
            return application != null ? application.Dispatcher : null;
        }

        /// <summary>
        /// Runs the action on the UI thread without waiting for it when called from another thread.
        /// </summary>
        public static void CheckBeginInvokeOnUI(Action action, bool catchExceptions = true)
        {
            if (action == null)
                return;

            var dispatcher = UIDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                Run(action, catchExceptions);
                return;
            }

            dispatcher.BeginInvoke(new Action(() => Run(action, catchExceptions)));
        }

        /// <summary>
        /// Runs the action on the UI thread and waits until it has run.
        /// </summary>
        public static void CheckInvokeOnUI(Action action, bool catchExceptions = true)
        {
            if (action == null)
                return;

            var dispatcher = UIDispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                Run(action, catchExceptions);
                return;
            }

            dispatcher.Invoke(new Action(() => Run(action, catchExceptions)));
        }

        /// <summary>
        /// Runs the function on the UI thread, waits for it and returns its result (default(T) when
        /// an exception was caught and logged).
        /// </summary>
        public static T CheckInvokeOnUI<T>(Func<T> func, bool catchExceptions = true)
        {
            var result = default(T);
            CheckInvokeOnUI(() => { result = func(); }, catchExceptions);
            return result;
        }

        /// <summary>
        /// Makes WPF ask every command again whether it can run, from the UI thread.
        /// </summary>
        public static void InvalidateRequerySuggested()
        {
            CheckBeginInvokeOnUI(CommandManager.InvalidateRequerySuggested);
        }

        private static void Run(Action action, bool catchExceptions)
        {
            if (!catchExceptions)
            {
                action();
                return;
            }

            try
            {
                action();
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex.Message);
                Logger.Logger.Error(ex.StackTrace);
            }
        }
    }
}
