/*
 * Carries the outcome of a validation. The constructors derive Succeeded from the error list, and
 * ThrowIfHasException turns a failed result into one aggregate exception holding one
 * BusinessLogicException per message.
 */
using System.Collections.Generic;
using System.Linq;

using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.Validator
{
    /// <summary>
    /// Результат валидации
    /// </summary>
    public class ValidationResult
    {
        public bool Succeeded { get; set; }

        public IEnumerable<string> Errors { get; private set; }

        /// <summary>
        /// Инициализация
        /// </summary>
        /// <param name="errors">Список ошибок</param>
        public ValidationResult(IEnumerable<string> errors = null)
        {
            Errors = errors;
            // A null or empty sequence counts as success. Callers pass (IEnumerable<string>)null
            // because a bare null would be ambiguous with the string constructor.
            Succeeded = errors == null || !errors.Any();
        }
        public ValidationResult(string error)
        {
            var errors = new List<string>() { error };
            Errors = errors;
            // The list always holds one element, so this result always fails, even when error is
            // null.
            Succeeded = !errors.Any();
        }

        /// <summary>
        /// Если есть ошибка валидации, то выбросить исключения
        /// </summary>
        public void ThrowIfHasException()
        {
            if (!Succeeded)
            {
                // Relies on Errors being non-null whenever Succeeded is false, which both
                // constructors keep. ToList builds every exception before the throw.
                var exs = Errors.Select(error => new BusinessLogicException(error)).ToList();
                throw new BusinessLogicAggregateException(exs);
            }
        }
    };
}
