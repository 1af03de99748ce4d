using System;
using System.Reflection;

namespace GARVOLIX.Controls.Exceptions
{
    /// <summary>
    /// Handlers for exceptions that only wrap the real one: they hand the inner exception on to
    /// the rest of the chain.
    /// </summary>
    public static class SpecificExceptionHandler
    {
        public static void TypeInitializationExceptionHandler(ExceptionEventArgs args)
        {
            Unwrap<TypeInitializationException>(args);
        }

        public static void TargetInvocationExceptionHandler(ExceptionEventArgs args)
        {
            Unwrap<TargetInvocationException>(args);
        }

        private static void Unwrap<T>(ExceptionEventArgs args) where T : Exception
        {
            while (args.Exception is T && args.Exception.InnerException != null)
            {
                args.Exception = args.Exception.InnerException;
            }
        }
    }
}
