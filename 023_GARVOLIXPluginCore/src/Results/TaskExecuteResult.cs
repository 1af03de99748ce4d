using System;

using GARVOLIX.PluginCore.Helpers;

namespace GARVOLIX.PluginCore.Results
{
    /// <summary>
    /// Результат выполнения задачи
    /// </summary>
    [Serializable]
    public sealed class TaskExecuteResult
    {
        /// <summary>
        /// Признак, определеяет удачное или неудачное завершение выполнения команды
        /// </summary>
        public bool IsSuccess { get; private set; }
        
        /// <summary>
        /// Причина ошибки выполнения команды, если IsSuccess равно false
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        ///  Время выполнения
        /// </summary>
        public TimeSpan TimeExecute { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="timeExecute">Время выполнения</param>
        /// <param name="isSuccess">Удачное или неудачное завершение выполнения команды</param>
        /// <param name="error">Ошибка выполнения</param>
        public TaskExecuteResult(TimeSpan timeExecute, bool isSuccess, string error)
        {
            // Error is kept even when isSuccess is true; only the two shorter constructors fix the
            // pairing.
            TimeExecute = timeExecute;
            IsSuccess = isSuccess;
            Error = error;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="timeExecute">Время выполнения</param>
        /// <param name="error">Ошибка выполнения</param>
        public TaskExecuteResult(TimeSpan timeExecute, string error)
            : this(timeExecute, false, error)
        {

        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="timeExecute">Время выполнения</param>
        public TaskExecuteResult(TimeSpan timeExecute)
            : this(timeExecute, true, "")
        {

        }

        /// <summary>
        /// Добавляет результат к текущему в качестве времени выполнения
        /// </summary>
        /// <param name="nextResult">Результат</param>
        public void AddResult(TaskExecuteResult nextResult)
        {
            // Only the time is added; the success flag and error of nextResult are ignored.
            ExceptionHelper.ThrowIfArgumentIsNull(nextResult, "nextResult is null");
            // Durations sum, e.g. 1.5 s plus 0.5 s gives 2 s; TimeSpan.Add throws on overflow.
            TimeExecute = TimeExecute.Add(nextResult.TimeExecute);
        }

        /// <summary>
        /// Добавляет результат к текущему в качестве времени выполнения
        /// </summary>
        /// <param name="nextResult">Время выполнения</param>
        public void AddResult(TimeSpan nextResult)
        {
            // TimeSpan is a value type, so this null check never fires.
            ExceptionHelper.ThrowIfArgumentIsNull(nextResult, "nextResult is null");
            TimeExecute = TimeExecute.Add(nextResult);
        }
    }
}
