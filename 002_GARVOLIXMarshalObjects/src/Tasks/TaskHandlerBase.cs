/*
 * Bridges the untyped ITaskHandler calls to typed virtual methods for one task type BP. Each
 * interface member casts the incoming BizTask to BP and forwards it. Subclasses therefore override
 * only the stages they need: before, execute, after, error, finish and message handling. The
 * cancellation source passed in through the interface is kept for subclasses to read.
 */
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Базовый класс для обработчиков задач.
    /// Предполагается наследоваться от него. В наследниках следует определять обработчики событий (как минимум для Execute),
    /// и переопределять действия в которых предполагается выполнять какой-либо код.
    /// </summary>
    /// <typeparam name="BP"></typeparam>
    public class TaskHandlerBase<BP> : ITaskHandler where BP : BizTask
    {
        /// <summary>
        /// Токен отмены задачи.
        /// </summary>
        protected CancellationTokenSource Cts { get; private set; }

        #region Управляющие сообщения

        void ITaskHandler.BeforeExecute(BizTask task)
        {
            // The direct cast throws InvalidCastException when the handler receives a task of
            // another type. The same holds for every forwarding member below.
            BeforeExecute((BP) task);
        }

        void ITaskHandler.Execute(BizTask task)
        {
            Execute((BP)task);
        }

        void ITaskHandler.AfterExecute(BizTask task)
        {
            AfterExecute((BP)task);
        }

        void ITaskHandler.OnError(BizTask task)
        {
            OnError((BP)task);
        }

        void ITaskHandler.OnFinish(BizTask task)
        {
            OnFinish((BP)task);
        }

        void ITaskHandler.SetCancellationTokenSource(CancellationTokenSource cts)
        {
            // This is the only place Cts is assigned, and it is reachable only through the
            // interface. Cts stays null until the caller supplies a source.
            Cts = cts;
        }

        bool ITaskHandler.HandleMessage(BizTask task, BpMsg msg)
        {
            // The typed handler's answer is passed back unchanged to the interface caller.
            return (HandleMessage((BP) task, msg));
        }

        #endregion

        /// <summary>
        /// Обработчик события до начала выполнения задачи.
        /// </summary>
        /// <param name="task">Задача.</param>
        public virtual void BeforeExecute(BP task)
        {
        }

        /// <summary>
        /// Реализация исполнения задачи.
        /// </summary>
        /// <param name="task">Задача.</param>
        public virtual void Execute(BP task)
        {
        }

        /// <summary>
        /// Обработчик события после успешного выполнения задачи.
        /// </summary>
        /// <param name="task">Задача.</param>
        public virtual void AfterExecute(BP task)
        {
        }

        /// <summary>
        /// Обработчик события ошибки выполнения задачи.
        /// </summary>
        /// <param name="task">Задача.</param>
        public virtual void OnError(BP task)
        {
        }

        /// <summary>
        /// Обработчик события завершения задачи (вне зависимости от того, была она успешно выполнена или нет).
        /// </summary>
        /// <param name="task">Задача.</param>
        public virtual void OnFinish(BP task)
        {
        }

        /// <summary>
        /// Обработчик сообщений, посылаемых задаче во время ее выполнения.
        /// </summary>
        /// <param name="task">Задача.</param>
        /// <param name="msg">Сообщение.</param>
        /// <returns>Истина если сообщенение обработано.</returns>
        public virtual bool HandleMessage(BP task, BpMsg msg)
        {
            // Returning false reports the message as not handled; an override returns true when it
            // consumes the message.
            return (false);
        }
    }
}
