/*
 * Keeps one shared, in-memory view of task status for many polling clients and stores finished
 * logged tasks in an executed-task repository. A recurring collector rebuilds snapshots of
 * executing, monitored and requestable tasks from the satellite cache and the dispatcher, then
 * swaps them in under a writer lock. Completed tasks gather per user until a memory cleaner trims
 * them, and a database cleaner deletes old records. GetLatestTasks answers polls from these views
 * and falls back to the repository for time windows that memory no longer covers. Start must run
 * first, since it supplies the dispatcher and the repository.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.LogTasks;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Exceptions;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    /// <summary>
    /// Статус задачи. У нас несколько клиентов, которые могут запросить статус одной и той же задачи. Однако статус мы храним централизованно.
    /// </summary>
    internal class TaskStatusHolder
    {
        /// <summary>
        /// Parameters of one client poll; GetLatestTasks changes AwaitedNonTrackedTasks while it
        /// reads it.
        /// </summary>
        public class Request
        {
            public readonly string UserLogin;
            public readonly bool AdminMode;
            public readonly bool IsFirstMessage;
            /// <summary>
            /// Lower bound on CompleteTime for the completed tasks returned; it is also compared
            /// with each user list's RemoveFromMemoryTime to decide whether the repository must
            /// fill the gap.
            /// </summary>
            public readonly DateTime Limit;
            /// <summary>
            /// Ids of untracked tasks the client wants anyway; an id is removed from the set once
            /// its completed entry has been added.
            /// </summary>
            public HashSet<Guid> AwaitedNonTrackedTasks;
            /// <summary>
            /// Filters matched against requestable tasks; a task is added at its first match.
            /// </summary>
            public List<BpRequestData> RequestData;

            public Request(string userLogin, bool adminMode, bool isFirstMessage, DateTime limit,
                           List<Guid> awaitedNonTrackedTasks, List<BpRequestData> requestData)
            {
                UserLogin = userLogin;
                AdminMode = adminMode;
                IsFirstMessage = isFirstMessage;
                Limit = limit;
                // Copied into a set, so lookups and removals during the walk are cheap and leave
                // the caller's list untouched; a null list throws here.
                AwaitedNonTrackedTasks = new HashSet<Guid>(awaitedNonTrackedTasks);
                // Kept by reference, not copied.
                RequestData = requestData;
            }
        }

        /// <summary>
        /// Poll answer: serialized tasks, recently removed ids and the limit for the next poll.
        /// </summary>
        public struct Result
        {
            /// <summary>
            /// Taken as UtcNow while the reader lock was held; the client sends it back as its next
            /// Limit.
            /// </summary>
            public DateTime NextRequestLimit;
            public List<byte[]> TaskList;
            public List<Guid> RemovedTasks;
            /// <summary>
            /// Latest marking time among the removed ids.
            /// </summary>
            public DateTime LastRemovedTaskTime;

            public Result(DateTime nextRequestLimit, List<byte[]> taskList, Dictionary<Guid, DateTime> removedTasks)
            {
                NextRequestLimit = nextRequestLimit;
                TaskList = taskList;
                // Copies the keys into a new list, so the caller can read them after
                // _updateDataLock is released.
                RemovedTasks = removedTasks.Keys.ToList();
                // Sorting by time and taking the last pair gives the newest marking; with an empty
                // dictionary LastOrDefault yields a default pair, so LastRemovedTaskTime becomes
                // DateTime.MinValue.
                var removedTask = removedTasks.OrderBy(x => x.Value).LastOrDefault();
                LastRemovedTaskTime = removedTask.Value;
            }
        }

        // Минимальная дата, из которой мы считываем записи задач из БД
        private static readonly DateTime _minDate = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Default collector period in milliseconds; the constructor accepts configured values from
        /// 50 to 2000.
        /// </summary>
        private const int CollectStatusInterval = 250;
        /// <summary>
        /// Default memory cleanup period in milliseconds (one minute); configured values from 60000
        /// to 7200000 (two hours) are accepted.
        /// </summary>
        private const int CleanUpMemoryInterval = 60000;

        /// <summary>
        /// How long a removed id stays in _removedTasks and _listOfTasksToRemove before
        /// CleanUpRemovedTaskList drops it.
        /// </summary>
        private const int RemovedTaskLiveIntervalSeconds = 30;

        /// <summary>
        /// Default database cleanup period; only the constructor reads it.
        /// </summary>
        private readonly TimeSpan CleanUpDbInterval = TimeSpan.FromHours(1);

        /// <summary>
        /// Age after which stored executed records are deleted by the database cleaner; the
        /// constructor may replace it from configuration.
        /// </summary>
        private readonly TimeSpan CleanUpFromDbOlderThan = TimeSpan.FromDays(30);

        /// <summary>
        /// Single shared instance; its constructor reads configuration and creates the recurring
        /// tasks but starts none of them.
        /// </summary>
        public static readonly TaskStatusHolder Instance = new TaskStatusHolder();

        /// <summary>
        /// Supplied by Start; the collector, completion and cleanup code all call it, so none of
        /// them may run before Start.
        /// </summary>
        private MainServerTaskDispatcher _dispatcher;

        private readonly RecurrentTask _collectStatusTask;
        private readonly RecurrentTask _cleanUpMemoryTask;
        private readonly RecurrentTask _cleanUpDbTask;

        // Защищают доступ к коллекциям
        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();
        /// <summary>
        /// Guards _listOfTasksToRemove and _removedTasks and serializes completion with collection.
        /// Whenever a method in this class holds both locks, it takes this one first and the _lock
        /// writer second.
        /// </summary>
        private readonly object _updateDataLock = new object();

        /// <summary>
        /// Replaced wholesale by each collector pass; only admin polls read it.
        /// </summary>
        private Dictionary<Guid, TaskExecutionData> _monitoredTasks = new Dictionary<Guid, TaskExecutionData>();
        /// <summary>
        /// Replaced wholesale by each collector pass; read when matching request filters.
        /// </summary>
        private Dictionary<Guid, TaskExecutionData> _requestableTasks = new Dictionary<Guid, TaskExecutionData>();

        /// <summary>
        /// Tracked executing tasks indexed per user; replaced each pass and also edited in place
        /// when a task completes.
        /// </summary>
        private TaskStatusCollection _executingTrackedTasks = new TaskStatusCollection();

        /// <summary>
        /// Completed tasks grouped per user; unlike the snapshots it persists across passes and is
        /// trimmed only by RemoveOldTasksFromMemory.
        /// </summary>
        private readonly ExecutedTaskStatusCollection _completedTasks = new ExecutedTaskStatusCollection();

        /// <summary>
        /// Maps a removed task id to the local time it was marked; every poll reports it until it
        /// is older than RemovedTaskLiveIntervalSeconds.
        /// </summary>
        private readonly Dictionary<Guid, DateTime> _removedTasks = new Dictionary<Guid, DateTime>();

        /// <summary>
        /// Ids queued by AddToRemovedList; while queued, the task is not saved, and its stored
        /// record is deleted.
        /// </summary>
        private readonly List<Guid> _listOfTasksToRemove = new List<Guid>();

        /// <summary>
        /// Lets Stop skip stopping tasks that were never started.
        /// </summary>
        private bool _isStarted = false;

        /// <summary>
        /// May stay null; every repository access in this class checks for null first and then
        /// skips the work or returns an empty or null result.
        /// </summary>
        IExecutedTaskRepository _executedTaskRepository;

        /// <summary>
        /// Starts from the defaults and overrides each one only when the configured value falls in
        /// its accepted range; out-of-range values are ignored without any message.
        /// </summary>
        private TaskStatusHolder()
        {
            var collectStatusInterval = CollectStatusInterval;
            var cleanUpMemoryInterval = CleanUpMemoryInterval;
            var cleanUpDbInterval = CleanUpDbInterval;

            MainServerConfigurationSection config = MainServerConfigurationSection.GetSection("mainserver.settings");
            if (config != null)
            {
                if (config.TaskStatusHolder != null)
                {
                    TaskStatusHolderElement ts = config.TaskStatusHolder;

                    if (ts.CollectInterval >= 50 && ts.CollectInterval <= 2000)
                    {
                        collectStatusInterval = config.TaskStatusHolder.CollectInterval;
                    }

                    if (ts.CleanUpMemoryInterval >= 60000 && ts.CleanUpMemoryInterval <= 7200000)
                    {
                        cleanUpMemoryInterval = config.TaskStatusHolder.CleanUpMemoryInterval;
                    }
                    // One parsed value drives both checks below: as a period it must be 1 to 24
                    // hours, and as a retention age 1 to 60 days. For example, 12 hours sets only
                    // the period, 7 days sets only the retention, and exactly 24 hours satisfies
                    // both.
                    TimeSpan interval = StringToTimeSpanConverter.ToTimeSpan(ts.CleanUpDbInterval, TimeSpan.FromDays(30));

                    // Проверка, что интервал очистки БД от часа до суток
                    if (interval >= TimeSpan.FromHours(1) && interval <= TimeSpan.FromHours(24))
                    {
                        cleanUpDbInterval = interval;
                    }

                    // Проверка, что срок хранения задач в БД от суток до 60 дней
                    if (interval >= TimeSpan.FromDays(1) && interval <= TimeSpan.FromDays(60))
                    {
                        CleanUpFromDbOlderThan = interval;
                    }
                }
            }

            // The tasks are only created here; they begin running in Start.
            _collectStatusTask = new RecurrentTask(collectStatusInterval, CollectTasks, "TaskStatusHolder executing processes collector", false);
            _cleanUpMemoryTask = new RecurrentTask(cleanUpMemoryInterval, RemoveOldTasksFromMemory, "TaskStatusHolder memory clean up", true);
            _cleanUpDbTask = new RecurrentTask(cleanUpDbInterval, RemoveOldTasksFromDb, "TaskStatusHolder DB clean up", false);
        }

        /// <summary>
        /// Order matters: the dispatcher and repository must be assigned before
        /// PutRunningQueueClientTasksToFailedState reads the repository, and that repair finishes
        /// before any recurring task starts.
        /// </summary>
        public void Start(MainServerTaskDispatcher dispatcher, IExecutedTaskRepository executedTaskRepository)
        {
            _dispatcher = dispatcher;
            _executedTaskRepository = executedTaskRepository;

            // Перевод выполняющихся задач на клиентском Queue в состояние failed, если выполнялся перезапуск основного сервера .
            PutRunningQueueClientTasksToFailedState();

            _collectStatusTask.Start();
            _cleanUpMemoryTask.Start();
            _cleanUpDbTask.Start();
            _isStarted = true;
        }

        /// <summary>
        /// Stops the recurring tasks only if Start ran; a second call does nothing.
        /// </summary>
        public void Stop()
        {
            if (_isStarted)
            {
                _collectStatusTask.Stop();
                _cleanUpMemoryTask.Stop();
                _cleanUpDbTask.Stop();
            }
            _isStarted = false;
        }

        #region Сбор данных о процессах

        /// <summary>
        /// One collector pass. It builds fresh collections from the satellite cache without locks,
        /// adds the dispatcher's tasks under _updateDataLock and swaps the snapshots in under the
        /// writer lock. It then saves completed satellite tasks and handles queued removals after
        /// all locks are released, so repository calls do not block readers.
        /// </summary>
        private void CollectTasks()
        {
            var stopWatch = Stopwatch.StartNew();

            var postedExecutingProcesses = 0;

            // Не очищаем старые коллекции, а создаем новые, чтобы не блокировать доступ к коллекциям, 
            // если отдаем их другому потоку на запросы статусов
            var monitoredTasks = new Dictionary<Guid, TaskExecutionData>();
            var requestableTasks = new Dictionary<Guid, TaskExecutionData>();
            var postedCompletedTask = new List<TaskStatusData>();
            var executingTrackedTasks = new TaskStatusCollection();


            // Составляем новый список задач удаленных узлов
            var completedSatelliteTasks = SatelliteTaskStatusCache.Instance.GetSatelliteTasks();
            var removedTasks = new List<Guid>();

            // Перегоняем активные и выполняющиеся задачи в локальный список
            foreach (var task in completedSatelliteTasks)
            {
                // Completed satellite tasks are left out of the snapshots; they go to the
                // completed store and may be saved.
                if (task.IsCompleted)
                {
                    postedCompletedTask.Add(task);
                }
                else
                {
                    var executionData = new TaskExecutionData(task.Task);
                    // A satellite task counts as tracked if it is tracked or logged, while the
                    // dispatcher loop below checks tracking only.
                    if (task.TrackMode.HasTrackOrLog())
                    {
                        executingTrackedTasks.AddTask(executionData);
                        postedExecutingProcesses++;
                    }
                    if (task.IsMonitored)
                    {
                        // Dictionary.Add throws on a repeated id, which would abort this pass.
                        monitoredTasks.Add(task.Task.Id, executionData);
                    }
                    if (task.IsRequestable)
                    {
                        requestableTasks.Add(task.Task.Id, executionData);
                    }
                }
            }

            var completedTasksForSave = new List<TaskExecutionData>(postedCompletedTask.Count);

            // Holding _updateDataLock keeps this pass from interleaving with
            // AddToCompletedCollection and AddToRemovedList, so the copied pending-removal list
            // matches the snapshot being published.
            lock (_updateDataLock)
            {
                // Добавляем в список удаленных задачи, которые ожидают удаления, чтобы не сохранить их в таблицу Executed Tasks
                removedTasks.AddRange(_listOfTasksToRemove);

                // Добавляем задачи основного сервера
                var taskDispatcherProcesses = _dispatcher.GetAskableExecutingTask();
                foreach (var task in taskDispatcherProcesses)
                {
                    var executionData = new TaskExecutionData(task.Task);
                    if (task.TrackMode.HasTrack())
                    {
                        executingTrackedTasks.AddTask(executionData);
                        postedExecutingProcesses++;
                    }
                    if (task.IsMonitored)
                    {
                        // Dispatcher tasks go into the same dictionaries as satellite tasks, so an
                        // id present in both would make Add throw.
                        monitoredTasks.Add(task.Task.Id, executionData);
                    }
                    if (task.IsRequestable)
                    {
                        requestableTasks.Add(task.Task.Id, executionData);
                    }
                }

                // Readers under the reader lock see either all the old collections or all the new
                // ones, never a mix.
                using (ReaderWriterLockService.GetWriter(_lock))
                {
                    // Подменяем коллекции на новые, с готовыми данными
                    _executingTrackedTasks = executingTrackedTasks;
                    _monitoredTasks = monitoredTasks;
                    // Completed satellite tasks enter the per-user store inside the writer lock
                    // because readers walk those lists under the reader lock; AddRange runs the
                    // Select eagerly here.
                    completedTasksForSave.AddRange(postedCompletedTask.Select(AddToCompletedInternal));

                    _requestableTasks = requestableTasks;
                }
            }

            // Сохранение в базу завершенных задач, кроме ожидающих удаления, за пределами блокировок
            foreach (var task in completedTasksForSave.Where(x => !removedTasks.Contains(x.TaskId)))
            {
                // Сохранение задачи в Executed, если необходимо
                SaveTaskIfNeeded(task);
            }


            // Обрабатываем коллекцию removedTasks: запоминаем время удаления задач 
            // и удаляем их из хранилища, если они еще не были удалены.
            foreach (var removedTaskId in removedTasks)
            {
                // The check-and-add under the lock means only the pass that first marks an id
                // deletes it from storage here. Later passes find it already marked until
                // CleanUpRemovedTaskList drops it after RemovedTaskLiveIntervalSeconds.
                var needRemoveFromStorage = false;
                lock (_updateDataLock)
                {
                    if (!_removedTasks.ContainsKey(removedTaskId))
                    {
                        _removedTasks.Add(removedTaskId, DateTime.Now);
                        needRemoveFromStorage = true;
                    }
                }
                if (needRemoveFromStorage)
                {
                    // Удаляем задачу из хранилища (active, executed), если требуется
                    RemoveCompletedTaskFromStorage(removedTaskId);
                }
            }

            // ReSharper disable once UnusedVariable
            var monitoredProcessesCount = monitoredTasks.Count;
            // ReSharper disable once UnusedVariable
            var completedProcessesCount = postedCompletedTask.Count;

            stopWatch.Stop();
        }

        /// <summary>
        /// Запись задачи в статус выполнивишихся
        /// </summary>
        /// <param name="completedTask"></param>
        public void AddToCompleted(BizTask completedTask)
        {
            // Добавление в кэш завершенных задач и прерывание трекинга задачи, чтобы не обновлять "вручную" статус задачи
            var taskInfo = AddToCompletedCollection(completedTask);

            // Сохранение задачи в Executed, если необходимо
            var saveTask = true;

            // После помещения завершенной задачи в очередь, возможно, её удалили. Тогда задачу не сохраняем
            lock (_updateDataLock)
            {
                // A removal queued after the task finished wins: the task is not saved, and its
                // stored record is deleted instead.
                if (_listOfTasksToRemove.Contains(taskInfo.TaskId))
                {
                    saveTask = false;
                }
            }

            if (saveTask)
            {
                SaveTaskIfNeeded(taskInfo);
            }
            else
            {
                // Удаляем задачу из хранилища (если есть запись в Executed)
                var taskId = taskInfo.TaskId;
                lock (_updateDataLock)
                {
                    // The id is marked only if it is not already present, but the storage delete
                    // below runs either way.
                    if (!_removedTasks.ContainsKey(taskId))
                    {
                        _removedTasks.Add(taskId, DateTime.Now);
                    }
                }
                RemoveCompletedTaskFromStorage(taskId);
            }
        }

        /// <summary>
        /// Marks the task completed, clones it with BpCloneContext.Persistence and builds the
        /// status entry from the clone. Then, under both locks, it moves the task from the
        /// executing and monitored views into the completed store.
        /// </summary>
        private TaskExecutionData AddToCompletedCollection(BizTask completedTask)
        {
            TaskExecutionData taskInfo;
            lock (_updateDataLock)
            {
                // Status is set on the live object before cloning, so the clone also carries
                // Completed.
                completedTask.Status = BpStatus.Completed;
                var committedTask = completedTask.Clone(BpCloneContext.Persistence);

                var statusData = TaskStatusData.CreateForComplete(committedTask);

                // Вызываем перед очередями - это не блокируемая операция, так как объект уже в списке выполняющихся задач
                _dispatcher.RemoveTaskFromRootCollection(committedTask.Id);

                // The add and both removals share one writer section, so a reader under the reader
                // lock sees all of them or none.
                using (ReaderWriterLockService.GetWriter(_lock))
                {
                    taskInfo = _completedTasks.AddTask(statusData);
                    _executingTrackedTasks.RemoveTask(taskInfo);                    
                    _monitoredTasks.Remove(committedTask.Id);
                }
            }

            return taskInfo;
        }

        /// <summary>
        /// CollectTasks calls this while it already holds the writer lock; it takes no lock of its
        /// own.
        /// </summary>
        private TaskExecutionData AddToCompletedInternal(TaskStatusData completedTask)
        {
            return _completedTasks.AddTask(completedTask);
        }

        /// <summary>
        /// Writes only tasks whose track mode includes logging, passing the task id as both Guid
        /// and TaskId to CreateOrUpdateCommand. Exceptions are logged by message and swallowed, so
        /// a failed save leaves the task only in memory.
        /// </summary>
        private void SaveTaskIfNeeded(TaskExecutionData taskInfo)
        {
            if (!taskInfo.TrackMode.HasLog())
            {
                return;
            }

            try
            {
                if (_executedTaskRepository != null)
                {
                    var executedTask = new MarshalExecutedTask
                        {
                            Guid = taskInfo.TaskId,
                            TaskId = taskInfo.TaskId,
                            ExecutedDate = taskInfo.CompleteTime,
                            UserLogin = taskInfo.UserLogin,
                            TaskTree = taskInfo.SerializedTask
                        };
                

                    _executedTaskRepository.CreateOrUpdateCommand(executedTask);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Wraps a live task for SaveTaskIfNeeded; a null task or a missing repository does
        /// nothing, and non-logged tasks are still skipped there.
        /// </summary>
        public void SaveTaskInDatabase(BizTask task)
        {
            if (_executedTaskRepository == null || task == null)
            {
                return;
            }

            var taskInfo = new TaskExecutionData(task);
            SaveTaskIfNeeded(taskInfo);
        }

        /// <summary>
        /// Reads every tracked record over the full date range, deserializes each one and orders
        /// them by start time, newest first; without a repository it returns an empty list.
        /// </summary>
        public List<BizTask> GetAllTaskFromDatabase()
        {
            if (_executedTaskRepository == null)
            {
                return new List<BizTask>();
            }

            var getTasks = _executedTaskRepository.GetTrackedTasksFromDb(DateTime.MinValue, DateTime.MaxValue);
            return getTasks != null
                ? getTasks.Select(pair => TaskSerializer.GetTaskFromByteArray(pair.Value)).OrderByDescending(task => task.StartTime).ToList()
                : new List<BizTask>();
        }

        /// <summary>
        /// Returns the stored task deserialized, or null when there is no repository or no record.
        /// </summary>
        public BizTask GetTaskFromDatabase(Guid taskId)
        {
            if (_executedTaskRepository == null)
            {
                return null;
            }

            var task = _executedTaskRepository.GetByTaskId(taskId);
            return task!=null ? TaskSerializer.GetTaskFromByteArray(task.TaskTree) : null;
        }

        /// <summary>
        /// Clamps both bounds up to _minDate before querying, so DateTime.MinValue limits become
        /// _minDate. The upper bound comes from the memory trim time, so the query covers only the
        /// span trimmed from memory.
        /// </summary>
        private Dictionary<Guid, byte[]> GetTrackedTasksFromDb(Request request, DateTime topExclusiveLimit)
        {
            var limit = request.Limit;
            if (limit < _minDate)
            {
                limit = _minDate;
            }
            if (topExclusiveLimit < _minDate)
            {
                topExclusiveLimit = _minDate;
            }
            return _executedTaskRepository != null ? 
                _executedTaskRepository.GetTrackedTasksFromDb(limit, topExclusiveLimit) : 
                new Dictionary<Guid,byte[]>();
        }

        private Dictionary<Guid, byte[]> LoadFrozenTasks(Request request)
        {
            var result = new Dictionary<Guid, byte[]>();

            return result;
        }

        /// <summary>
        /// Метод вызывается только со стороны клиента
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Result GetLatestTasks(Request request)
        {
            // Ids key the merge, and earlier sources win: a task already taken from memory is not
            // overwritten by its repository copy.
            var result = new Dictionary<Guid, byte[]>();
            if (request.IsFirstMessage)
            {
                var frozenTasks = LoadFrozenTasks(request);
                foreach (var pair in frozenTasks)
                {
                    if (!result.ContainsKey(pair.Key))
                    {
                        result.Add(pair.Key, pair.Value);
                    }
                }
            }
            var needLoadFromDb = false;
            var topExclusiveLimit = request.Limit;
            // Returns the next limit and reports by ref whether memory fell short and, if so, the
            // upper bound for the repository read.
            var nextRequestLimit = GetLatestTasksFromCollection(request, result, ref needLoadFromDb, ref topExclusiveLimit);
            if (needLoadFromDb)
            {
                var databaseTasks = GetTrackedTasksFromDb(request, topExclusiveLimit);
                foreach (var pair in databaseTasks)
                {
                    if (!result.ContainsKey(pair.Key))
                    {
                        result[pair.Key] = pair.Value;
                    }
                }
            }
            // Expired removal entries are pruned before the result copies _removedTasks, so each
            // removed id is reported for about RemovedTaskLiveIntervalSeconds.
            CleanUpRemovedTaskList();
            lock (_updateDataLock)
            {
                // The Result constructor reads _removedTasks, so it is built under the same lock
                // that guards writes to that dictionary.
                return new Result(nextRequestLimit, new List<byte[]>(result.Values), _removedTasks);
            }
        }

        /// <summary>
        /// Fills resultDict under one reader lock, in priority order: monitored tasks for admins,
        /// tracked executing tasks, requestable tasks matching the filters, then completed tasks
        /// newer than Limit. Non-admin polls see only their own user's tracked and completed tasks,
        /// while admin polls walk every user's completed list.
        /// </summary>
        private DateTime GetLatestTasksFromCollection(Request request, Dictionary<Guid, byte[]> resultDict,
                                                      ref bool needLoadFromDb, ref DateTime topExclusiveLimit)
        {
            DateTime nextRequestLimit;
            using (ReaderWriterLockService.GetReader(_lock))
            {
                if (request.AdminMode)
                {
                    foreach (var executionData in _monitoredTasks.Values)
                    {
                        resultDict[executionData.TaskId] = executionData.SerializedTask;
                    }
                }
                UpdateCollectionWithTrackedTasks(request.UserLogin, request.AdminMode, resultDict);

                // Группировка запросов по типов задачи
                UpdateCollectionWithRequestableTasks(request.RequestData, resultDict);

                if (!request.AdminMode)
                {
                    // The walk stops at the first entry older than Limit, so it treats each user
                    // list as ordered from newest at First to oldest at Last, the order
                    // RemoveOldTasksFromMemory trims from the tail.
                    var tasks = _completedTasks.AcquireUserTaskCollection(request.UserLogin);
                    var current = tasks.Tasks.First;
                    while (current != null && current.Value.CompleteTime >= request.Limit)
                    {
                        // Completed untracked tasks are included only if the client asked for
                        // them, and the id is then taken out of the request's set.
                        if ((current.Value.TrackMode.HasTrackOrLog() || request.AwaitedNonTrackedTasks.Contains(current.Value.TaskId))
                            && !resultDict.ContainsKey(current.Value.TaskId))
                        {
                            request.AwaitedNonTrackedTasks.Remove(current.Value.TaskId);
                            resultDict.Add(current.Value.TaskId, current.Value.SerializedTask);
                        }
                        current = current.Next;
                    }
                    // Entries older than RemoveFromMemoryTime may already be trimmed. Example:
                    // Limit 10:00 and RemoveFromMemoryTime 10:05 set needLoadFromDb, so the
                    // repository read covers 10:00 up to 10:05.
                    if (request.Limit < tasks.RemoveFromMemoryTime)
                    {
                        needLoadFromDb = true;
                        topExclusiveLimit = tasks.RemoveFromMemoryTime;
                    }
                }
                else
                {
                    foreach (var pair in _completedTasks.Tasks)
                    {
                        var tasks = pair.Value;
                        var current = tasks.Tasks.First;
                        while (current != null && current.Value.CompleteTime >= request.Limit)
                        {
                            if ((current.Value.TrackMode.HasTrackOrLog() || request.AwaitedNonTrackedTasks.Contains(current.Value.TaskId))
                                && !resultDict.ContainsKey(current.Value.TaskId))
                            {
                                request.AwaitedNonTrackedTasks.Remove(current.Value.TaskId);
                                resultDict.Add(current.Value.TaskId, current.Value.SerializedTask);
                            }
                            current = current.Next;
                        }
                        // In admin mode each qualifying user list overwrites topExclusiveLimit, so
                        // the value from the last such list in enumeration order is used.
                        if (request.Limit < tasks.RemoveFromMemoryTime)
                        {
                            needLoadFromDb = true;
                            topExclusiveLimit = tasks.RemoveFromMemoryTime;
                        }
                    }
                }
                // Taken while still holding the reader lock, after all collections have been read.
                nextRequestLimit = DateTime.UtcNow;
            }
            return nextRequestLimit;
        }

        /// <summary>
        /// Each requestable task not yet in the result is added at its first matching filter; an
        /// empty filter list adds nothing.
        /// </summary>
        private void UpdateCollectionWithRequestableTasks(List<BpRequestData> list, Dictionary<Guid, byte[]> resultDict)
        {
            // Группировка запросов по типов задачи
            foreach (var executionData in _requestableTasks.Values)
            {
                if (!resultDict.ContainsKey(executionData.TaskId))
                {
                    foreach (var rd in list)
                    {
                        if (executionData.Task.IsRequestMatched(rd))
                        {
                            resultDict.Add(executionData.TaskId, executionData.SerializedTask);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Admins get every user's tracked executing tasks and others only their own; the overload
        /// below adds each task not already present.
        /// </summary>
        private void UpdateCollectionWithTrackedTasks(string userLogin, bool adminMode, Dictionary<Guid, byte[]> resultDict)
        {
            var data = adminMode
                           ? _executingTrackedTasks.EnumerateAll()
                           : _executingTrackedTasks.GetUserData(userLogin).Values;
            UpdateCollectionWithTrackedTasks(data, resultDict);
        }

        private void UpdateCollectionWithTrackedTasks(IEnumerable<TaskExecutionData> data, Dictionary<Guid, byte[]> resultDict)
        {
            foreach (var taskExecutionData in data)
            {
                if (!resultDict.ContainsKey(taskExecutionData.TaskId))
                {
                    resultDict.Add(taskExecutionData.TaskId, taskExecutionData.SerializedTask);
                }
            }
        }

        #region Получение задачи

        /// <summary>
        /// Looks in three places in order: the user's tracked executing tasks, the user's completed
        /// list, then the repository outside the lock. It prefers the live Task object and
        /// otherwise deserializes the stored bytes, returning null if no source has the task.
        /// </summary>
        public BizTask GetTaskStatus(string userLogin, Guid taskId)
        {
            using (ReaderWriterLockService.GetReader(_lock))
            {
                Dictionary<Guid, TaskExecutionData> collection;
                TaskExecutionData taskInfo;
                // Запрошена задача выполняющаяся
                collection = _executingTrackedTasks.GetUserData(userLogin);
                if (collection != null)
                {
                    if (collection.TryGetValue(taskId, out taskInfo))
                    {
                        return taskInfo.Task ?? TaskSerializer.GetTaskFromByteArray(taskInfo.SerializedTask);
                    }
                }

                // CompletedTask - запрошена завершенная задача
                var tasks = _completedTasks.AcquireUserTaskCollection(userLogin);
                var current = tasks.Tasks.First;
                while (current != null)
                {
                    var tinfo = current.Value;
                    if (tinfo.TaskId == taskId)
                    {
                        return tinfo.Task ?? TaskSerializer.GetTaskFromByteArray(tinfo.SerializedTask);
                    }

                    current = current.Next;
                }
            }

            // Запрашивается неотслеживаемая задача, ищем в Executed
            var taskInfoNonTracked = LoadTask(taskId);
            return taskInfoNonTracked == null ? null : TaskSerializer.GetTaskFromByteArray(taskInfoNonTracked.SerializedTask);
        }

        /// <summary>
        /// Returns the live task objects from the current requestable snapshot that match rd, not
        /// copies.
        /// </summary>
        public List<BizTask> GetTasksByRequest(BpRequestData rd)
        {
            var res = new List<BizTask>();
            using (ReaderWriterLockService.GetReader(_lock))
            {
                foreach (var executionData in _requestableTasks.Values)
                {
                    if (executionData.Task.IsRequestMatched(rd))
                    {
                        res.Add(executionData.Task);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the first match that is also a T; matches of another type are skipped, and null
        /// is returned when none fits.
        /// </summary>
        public T GetFirstTaskByRequest<T>(BpRequestData rd) where T : BizTask
        {
            using (ReaderWriterLockService.GetReader(_lock))
            {
                foreach (var executionData in _requestableTasks.Values)
                {
                    if (executionData.Task.IsRequestMatched(rd))
                    {
                        var task = executionData.Task as T;
                        if (task != null)
                        {
                            return task;
                        }
                    }
                }
            }

            return null;
        }

        #endregion

        #endregion
        
        #region Обслуживание задач
        
        /// <summary>
        /// В базе задач может остаться задача со статусом isRunning = 2, несмотря на то, что задача была выполнена.
        /// В подобном случае запись в таблице Action_Results будет отсутствовать. 
        /// В качестве временного решения проблемы устанавливаем Complete для таких задач при запуске мастер-узла.
        /// </summary>
        private void PutRunningQueueClientTasksToFailedState()
        {
            // Only QueueClientServerBizTask records still marked Running are changed; each gets a
            // failed result and Completed status and is written back, which SaveTaskIfNeeded does
            // only for logged track modes.
            var runningClientTasks = GetAllTaskFromDatabase().Where(task => task is QueueClientServerBizTask && task.Status == BpStatus.Running);
            foreach (var queueClientTask in runningClientTasks)
            {
                var excNode = new BusinessLogicException(Resource.RunningTaskInterruptedByServerFailure);
                queueClientTask.Result.SetFailed(excNode);
                queueClientTask.Status = BpStatus.Completed;
                SaveTaskInDatabase(queueClientTask);
            }
        }   

        /// <summary>
        /// Deletes expired records one at a time until LoadEarliestTask finds none, pausing 100 ms
        /// between them. Dispatcher cleanup runs only when the record deserialized, and its errors
        /// are logged; the storage delete is attempted in every case.
        /// </summary>
        private void RemoveOldTasksFromDb()
        {
            while (true)
            {
                var earliestTask = LoadEarliestTask();
                if (earliestTask == null)
                {
                    break;
                }

                if (earliestTask.Item2 != null)
                {
                    try
                    {
                        _dispatcher.CleanUpTask(earliestTask.Item2);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("TaskStatusHolder DB cleaner: {0}", e.Message);
                    }
                }
                RemoveCompletedTaskFromStorage(earliestTask.Item1);
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Загружает из БД самую раннюю задачу
        /// </summary>
        /// <returns></returns>
        private Tuple<Guid, BizTask> LoadEarliestTask()
        {
            // A record whose bytes fail to deserialize still returns its id with a null task, so
            // the caller can delete it.
            if (_executedTaskRepository == null)
            {
                return null;
            }

            var taskId = Guid.Empty;
            byte[] taskBytes = null;
            var taskFound = false;

            // With the default 30-day age, only records older than the current UTC time minus 30
            // days are candidates.
            var startTime = DateTime.UtcNow - CleanUpFromDbOlderThan;
            var firstOrDefaultEarliestTask = _executedTaskRepository.GetFirstOrDefaultEarliestTask(startTime);
            if (firstOrDefaultEarliestTask != null)
            {
                taskId = firstOrDefaultEarliestTask.Item1;
                taskBytes = firstOrDefaultEarliestTask.Item2;
                taskFound = true;
            }

            if (taskFound)
            {
                BizTask task;
                try
                {
                    task = TaskSerializer.GetTaskFromByteArray(taskBytes);
                }
                catch
                {
                    task = null;
                }

                return new Tuple<Guid, BizTask>(taskId, task);
            }
            return null;
        }

        /// <summary>
        /// Builds status data from stored fields only, without a live Task; callers deserialize
        /// SerializedTask when they need the task itself.
        /// </summary>
        private TaskExecutionData LoadTask(Guid taskId)
        {
            if (_executedTaskRepository == null)
            {
                return null;
            }
            var executedTask = _executedTaskRepository.GetByTaskId(taskId);
            return executedTask!=null ? new TaskExecutionData(executedTask.TaskId, executedTask.UserLogin, executedTask.ExecutedDate, executedTask.TaskTree) : null;
        }

        /// <summary>
        /// Удаляет запись о выполненной задаче
        /// </summary>
        /// <param name="taskId"></param>
        public void RemoveCompletedTask(Guid taskId)
        {
            // Dispatcher cleanup needs the deserialized task, so it runs only when a record is
            // found; its errors are logged, and the storage delete still follows.
            var taskExecutionData = LoadTask(taskId);
            if (taskExecutionData != null)
            {
                try
                {
                    var task = TaskSerializer.GetTaskFromByteArray(taskExecutionData.SerializedTask);
                    _dispatcher.CleanUpTask(task);
                }
                catch (Exception e)
                {
                    Logger.Error("TaskStatusHolder RemoveCompletedTask error: {0}", e.Message);
                }
            }
            RemoveCompletedTaskFromStorage(taskId);
        }

        /// <summary>
        /// Удаляет запись о выполненной задаче
        /// </summary>
        /// <param name="taskId"></param>
        public void RemoveCompletedTaskFromStorage(Guid taskId)
        {
            // Without a repository this does nothing.
            if (_executedTaskRepository != null)
            {
                _executedTaskRepository.Delete(taskId);
            }
        }

        private void RemoveOldTasksFromMemory()
        {
            using (ReaderWriterLockService.GetWriter(_lock))
            {
                foreach (var user_tasks in _completedTasks.Tasks.Values)
                {
                    // memoryCleanupTime будет не точным, а в прошлом, однако этот режим должен вызываться, только когда удаляется много задач
                    user_tasks.RemoveFromMemoryTime = _cleanUpMemoryTask.GetPreviousIterationTime();
                    // RemoveFromMemoryTime is set on every user list even when nothing is removed,
                    // and GetLatestTasksFromCollection later compares it with a poll's Limit.
                    // Example: if the previous iteration ran at 12:00, entries completed before
                    // 12:00 are dropped from the tail, and a poll with Limit 11:50 then reads
                    // 11:50 to 12:00 from the repository.
                    while (user_tasks.Tasks.Last != null && user_tasks.Tasks.Last.Value.CompleteTime < user_tasks.RemoveFromMemoryTime)
                    {
                        user_tasks.Tasks.RemoveLast();
                    }
                }
            }
        }

        private void CleanUpRemovedTaskList()
        {
            lock (_updateDataLock)
            {
                // Uses local time like the marking code, so an id marked at 12:00:00 leaves both
                // lists at the first cleanup after 12:00:30.
                var toRemove =
                    _removedTasks
                     .Where(x => x.Value < DateTime.Now.AddSeconds(-RemovedTaskLiveIntervalSeconds)).ToList();
                foreach (var x in toRemove)
                {
                    _removedTasks.Remove(x.Key);
                    _listOfTasksToRemove.Remove(x.Key);
                }
            }
        }

        /// <summary>
        /// Добавляет задачу в список тех, которые необходимо удалить, но ждали
        /// </summary>
        /// <param name="id">Идентификатор задачи</param>
        public void AddToRemovedList(Guid id)
        {
            // Duplicates are ignored; the next collector pass marks the id as removed and deletes
            // its stored record.
            lock (_updateDataLock)
            {
                if (!_listOfTasksToRemove.Contains(id))
                {
                    _listOfTasksToRemove.Add(id);
                }
            }
        }

        #endregion
    }
}
