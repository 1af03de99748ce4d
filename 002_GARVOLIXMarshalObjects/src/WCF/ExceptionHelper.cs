/*
 * Exception extensions. One binds once, by reflection, to the framework's non-public
 * stack-preserving method so that a rethrown exception keeps its trace. The other walks the
 * InnerException chain for the nearest exception of a given type.
 */
using System;
using System.Reflection;

namespace GARVOLIX.MarshalObjects.Wcf
{
    public static class ExceptionHelper
    {
        static Action<Exception> _preserveInternalException;

        static ExceptionHelper()
        {
            var methodInfo = typeof(Exception).GetMethod("InternalPreserveStackTrace", BindingFlags.Instance | BindingFlags.NonPublic);

            // Binding an instance method without a target gives an open delegate, so the exception
            // to act on is passed as the argument.
            _preserveInternalException = (Action<Exception>)Delegate.CreateDelegate(typeof(Action<Exception>), methodInfo);
        }

        /// <summary>
        /// Сохранить стэк при срабатывании исключения
        /// </summary>
        /// <param name="ex">Исключение</param>
        public static void PreserveStackTrace(this Exception ex)
        {
            _preserveInternalException(ex);
        }

        /// <summary>
        /// Возвращает внутреннее исключение, соответсвующее типу T
        /// </summary>
        /// <typeparam name="T">Тип искомого исключения</typeparam>
        /// <param name="ex">исходное исключение</param>
        /// <param name="includeSelf">включая исходное исключение</param>
        public static T FindInnerException<T>(this Exception ex, bool includeSelf = false)
            where T : Exception
        {
            // Example: A wraps B, which wraps C, and B and C are of type T. Called on A, this
            // returns B, the nearest match, or A itself when includeSelf is true and A is a T. The
            // result is null when nothing matches.
            T result = null;

            if (includeSelf)
            {
                result = ex as T;

                if (result != null)
                    return result;
            }

            if (ex.InnerException != null)
                result = FindInnerException<T>(ex.InnerException, true);

            return result;
        }
    }
}
