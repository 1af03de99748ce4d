using System;
using System.Linq.Expressions;
using System.Threading;


namespace GARVOLIX.PluginCore.Helpers
{
    /// <summary>
    /// Класс помощник для выброса типовых исключений.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        ///     Выбрасывает исключение ArgumentException в случае если <paramref name="obj" /> равен null.
        /// </summary>
        /// <param name="obj">
        ///     Объект для проверки.
        /// </param>
        /// <param name="message">
        ///     Описание исключения.
        /// </param>
        public static void ThrowIfArgumentIsNull(this object obj, string message = "")
        {
            // This is an extension on object, so it still runs when called on a null reference. A
            // value type passed here is boxed and is never null.
            if (obj == null)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        ///     Выбрасывает исключение ArgumentException в случае если <paramref name="obj" /> равен null.
        /// </summary>
        /// <param name="obj">
        ///     Объект для проверки.
        /// </param>
        /// <param name="message">
        ///     Описание исключения.
        /// </param>
        public static void ThrowIfArgumentIsNull(this DateTime obj, string message = "")
        {
            // A DateTime cannot be null, so DateTime.MinValue, the same as default(DateTime),
            // counts as the missing value.
            if (obj == DateTime.MinValue)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        ///     Выбрасывает исключение ArgumentException в случае если <paramref name="obj" /> равен null.
        /// </summary>
        /// <param name="obj">
        ///     Объект для проверки.
        /// </param>
        /// <param name="message">
        ///     Описание исключения.
        /// </param>
        public static void ThrowIfArgumentIsNull(this int obj, string message = "")
        {
            // Any int argument picks this overload, and 0 counts as missing, so a real value of 0
            // is rejected. It throws ArgumentException, unlike the long overload.
            if (obj == 0)
            {
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        ///     Выбрасывает исключение ArgumentNullException в случае если <paramref name="arg" /> равен null.
        /// </summary>
        /// <param name="arg">
        ///     Объект для проверки.
        /// </param>
        /// <param name="message">
        ///     Описание исключения.
        /// </param>
        public static void ThrowIfArgumentIsNull(this long arg, string message = "")
        {
            // Same zero rule as for int, but this throws ArgumentNullException with parameter name
            // "arg" whatever the caller's argument is called.
            if (arg == 0)
            {
                throw new ArgumentNullException("arg", message);
            }
        }

        /// <summary>
        ///     Выбрасывает исключение ArgumentNullException в случае если <paramref name="arg" /> равен нулю.
        /// </summary>
        /// <param name="arg">
        ///     Объект для проверки.
        /// </param>
        /// <param name="message">
        ///     Описание исключения.
        /// </param>
        public static void ThrowIfArgumentIsNull(this Guid arg, string message = "")
        {
            // Guid.Empty, the same as default(Guid) or new Guid(), counts as missing.
            if (arg == Guid.Empty)
            {
                throw new ArgumentNullException("arg", message);
            }
        }

        /// <summary>
        ///     Выбрасывает исключение в случае если строка имеет значению равное null или Empty.
        /// </summary>
        /// <param name="arg">
        ///     Объект для проверки.
        /// </param>
        /// <param name="message">
        ///     Сообщение.
        /// </param>
        public static void ThrowIfArgumentIsNull(this string arg, string message = "")
        {
            // An empty string is rejected as well as null. A whitespace-only string such as " "
            // passes.
            if (string.IsNullOrEmpty(arg))
            {
                throw new ArgumentNullException("arg", message);
            }
        }

        /// <summary>
        ///     Если запрошена отмена операции по генерирует исключение
        /// OperationCanceledException
        /// </summary>
        public static void ThrowIfCancellationRequested(this CancellationTokenSource obj, string msg = "")
        {
            // Called on a null source, this throws NullReferenceException rather than
            // OperationCanceledException.
            if (obj.IsCancellationRequested)
            {
                // If msg is empty or omitted, the localized ExceptionHelper_OperationAborted text
                // is used instead.
                throw new OperationCanceledException(
                    string.IsNullOrEmpty(msg) ? PluginCoreResources.ExceptionHelper_OperationAborted : msg);
            }
        }
    }

   
}
