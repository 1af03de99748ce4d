using System;
using System.Collections.Generic;
using System.Windows.Threading;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Controls.Exceptions
{
    /// <summary>
    /// Handles the application's unhandled exceptions (UI dispatcher and AppDomain) through a chain
    /// of handlers: head handlers run first, in the reverse order of adding; the last step logs
    /// the exception.
    /// </summary>
    public static class ExceptionManager
    {
        private static readonly LinkedList<ExceptionHandler> Handlers = new LinkedList<ExceptionHandler>();
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Puts the handler at the head of the chain.
        /// </summary>
        public static void AddHeadHandler(ExceptionHandler handler)
        {
            lock (SyncRoot)
            {
                Handlers.AddFirst(handler);
            }
        }

        /// <summary>
        /// Unhandled exception of the UI thread: handled exceptions keep the application running.
        /// </summary>
        public static void Application_ThreadException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = Handle(e.Exception);
        }

        /// <summary>
        /// Unhandled exception of any other thread (the process ends after it).
        /// </summary>
        public static void Domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Handle(e.ExceptionObject as Exception);
        }

        private static bool Handle(Exception exception)
        {
            if (exception == null)
                return false;

            var args = new ExceptionEventArgs(exception);
            ExceptionHandler[] handlers;
            lock (SyncRoot)
            {
                handlers = new ExceptionHandler[Handlers.Count];
                Handlers.CopyTo(handlers, 0);
            }
            foreach (var handler in handlers)
            {
                handler(args);
                if (args.Handled)
                    return true;
            }

            Logger.Error(args.Exception.Message);
            Logger.Error(args.Exception.StackTrace);
            args.Handled = true;
            return args.Handled;
        }
    }
}
