namespace GARVOLIX.MarshalObjects.Tasks
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using GARVOLIX.MarshalObjects.Utils;

    #endregion

    /// <summary>
    /// Handle to a task running on another thread. It is not a serialized snapshot: IsComplete,
    /// waiting and aborting all go to the live threaded task.
    /// </summary>
    [Serializable]
    public class BpExecuteState
    {
        #region Properties: Public

        /// <summary>
        ///     Уникальный идентификатор задачи. Задачи с одинаковыми идентификаторами
        ///     считаются эквивалентными.
        /// </summary>
        public Guid TaskGuid;

        /// <summary>
        ///     Статус задачи
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return _task.IsComplete;
            }
        }

        #endregion

        #region Fields: Private

        /// <summary>
        ///     Задача
        /// </summary>
        private readonly ThreadedTask<BizTask> _task;

        #endregion

        #region Constructors: Public

        /// <summary>
        ///     constructor
        /// </summary>
        public BpExecuteState(Guid taskGuid, ThreadedTask<BizTask> task)
        {
            TaskGuid = taskGuid;
            _task = task;
        }

        #endregion

        #region Methods: Public

        /// <summary>
        ///     Ждет выполнения задачи в другом потоке.
        /// </summary>
        /// <returns>Задача, которая исполнилась в другом потоке или null если результата нет</returns>
        public BizTask WaitForEnd()
        {
            return _task.GetResult();
        }

        /// <summary>
        ///     Ждет выполнения задачи в другом потоке.
        /// </summary>
        public bool WaitFor(TimeSpan timeout)
        {
            return _task.WaitFor(timeout);
        }

        /// <summary>
        /// Получает текущий статус задачи.
        /// </summary>
        public BizTask GetCurrentState()
        {
            // Reads the status from the dispatcher by TaskGuid, not from the local threaded task.
            return TaskDispatcher.Instance.GetTaskStatus(TaskGuid);
        }

        public void Abort()
        {
            _task.Abort();
        }

        #endregion

        #region Methods: Public: Static

        /// <summary>
        ///     Ждёт, пока все Bc-задачи выполняться.
        /// </summary>
        /// <returns>
        ///     True - все задачи завершились, False - какая-то задача еще выполняется
        /// </returns>
        public static Boolean WaitAll(IEnumerable<BpExecuteState> bizTasks, Int32 millisecondsTimeout = -1)
        {
            // The default timeout of -1 waits without limit.
            return ThreadedTask<BizTask>.WaitAll(bizTasks.Select(task => task._task), millisecondsTimeout);
        }

        #endregion
    }
}
