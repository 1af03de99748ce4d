/*
 * Holds the per-run data of a task: the task itself, whether it runs asynchronously, its threaded
 * wrapper, the thread tied to the run and a cancellation source. The constructor decides which
 * thread is recorded. Subclasses implement the permission check, cancellation and message
 * delivery.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{
    using System.Threading;

    using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
    using GARVOLIX.MarshalObjects.Utils;

    /// <summary>
    /// Мета-информация об задачах.
    /// </summary>
    public abstract class TaskExecutionMetadata
    {
        public BizTask Task { get; protected set; }

        /// <summary>
        /// Unlike the other properties, this one has a public setter, so the wrapper can be
        /// attached after construction.
        /// </summary>
        public ThreadedTask<BizTask> AsyncProcessTask { get; set; }

        public bool IsAsync { get; protected set; }

        /// <summary>
        /// Текущий тред задачи для синхронных задач ссылка на вызывающий тред, для асинхронных ссылка на тред запустивший задачу. Может быть пустым для асинхронных задач которые еще не стартовали.
        /// </summary>
        public Thread TaskThread { get; protected set; }
        /// <summary>
        /// This constructor never assigns Cts; only subclasses can set it.
        /// </summary>
        public CancellationTokenSource Cts { get; protected set; }
        
        /// <summary>
        /// Создать мета-информацию. Для асинхронного метода необходимо обязательно вызывать в теле обработчика задачи.
        /// </summary>
        /// <param name="task"></param>
        /// <param name="isAsync"></param>
        protected TaskExecutionMetadata(BizTask task, bool isAsync, TaskExecutionMetadata parentTaskMetadata)
        {
            Task = task;
            IsAsync = isAsync;
            // Async runs always record the current thread, which is why this must be constructed
            // inside the handler body. Sync runs take the parent's thread, or null when there is
            // no parent.
            if(parentTaskMetadata != null)
            {
                TaskThread = isAsync ? Thread.CurrentThread : parentTaskMetadata.TaskThread;
            }
            else
            {
                TaskThread = isAsync ? Thread.CurrentThread : null;
            }
        }
        
        /// <summary>
        /// Проверить разрешение нужное для выполнения данной задачи и сгенерировать exception, если оно недоступно.
        /// </summary>
        public abstract void CheckPermission();

        /// <summary>
        /// Отменить выполнение задачи в любом случае (на клиенте и на сервере в любом режиме независимо от пермишенов).
        /// </summary>
        /// <returns>Истина если удалось отменить выполнение, ложь в остальных случаях.</returns>
        public abstract bool CancelTask();
        
        /// <summary>
        /// Отправить сообщение для задачи.
        /// </summary>
        public abstract SendTaskMsgResult SendMessage(BpMsg msg);
    }
}
