/*
 * Keeps a grid's Source collection in step with a snapshot of task progress. UpdateTasks asks the
 * subclass to pick its tasks from the full list, inserts a row for each new Guid and copies fields
 * into rows whose Guid already exists. It then drops rows that are absent from that filtered
 * snapshot or whose business task is completed. Subclasses supply the header and the selection
 * rule, and the insert, update and remove steps are virtual.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.Utilities;
using Task = System.Threading.Tasks.Task;
namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    public abstract class BaseTasksVm : GridViewModelBase<TaskInfo>, IBaseTasksVm
    {
        /// <summary>
        /// Held around each find-then-insert-or-update step in UpdateTasks; the removal pass runs
        /// afterwards, outside it.
        /// </summary>
        protected object _lockSource = new object();

        protected BaseTasksVm()
        {
        }

        public abstract string Header { get; }

        public abstract List<TaskInfo> GetByTypeTasks(ObservableCollection<TaskInfo> list);

        public virtual void UpdateTasks(ObservableCollection<TaskInfo> list)
        {
            List<TaskInfo> allByTypeTasks = GetByTypeTasks(list);

            foreach (var progressInfo in allByTypeTasks)
            {
                lock (_lockSource)
                {
                    // Rows are matched by Guid only; if Source held two rows with one Guid, only
                    // the first would be updated.
                    var rowInSource = Source.FirstOrDefault(s => s.Guid == progressInfo.Guid);
                    if (rowInSource == null)
                    {
                        InsertToSource(progressInfo);
                    }
                    else
                    {
                        UpdateRowInSource(rowInSource, progressInfo);
                    }
                }
            }

            // Runs against the same filtered list, so a task inserted above whose BizTask status
            // is Completed is removed again within this same call.
            RemoveCompletedTasks(allByTypeTasks);
        }

        protected virtual void InsertToSource(TaskInfo progressInfo)
        {
            Source.Add(progressInfo);
        }

        protected virtual void UpdateRowInSource(TaskInfo rowInSource, TaskInfo progressInfo)
        {
            // Every field except Guid is copied onto the existing row object, so Source keeps the
            // same instance and the match key is left unchanged.
            rowInSource.CreateDate = progressInfo.CreateDate;
            rowInSource.Server = progressInfo.Server;
            rowInSource.ElapsedTime = progressInfo.ElapsedTime;
            rowInSource.Status = progressInfo.Status;
            rowInSource.Task = progressInfo.Task;
            rowInSource.Operation = progressInfo.Operation;
            rowInSource.ProcessedCount = progressInfo.ProcessedCount;
            rowInSource.TotalCount = progressInfo.TotalCount;
            rowInSource.PercentValue = progressInfo.PercentValue;
            rowInSource.BizTask = progressInfo.BizTask;
            rowInSource.BizTaskStatus = progressInfo.BizTaskStatus;
        }

        protected virtual void RemoveCompletedTasks(List<TaskInfo> allByTypeTasks)
        {
            // Iterates a copy, because removing from Source while enumerating it directly would
            // throw.
            foreach (var taskInfo in Source.ToList())
            {
                var task = allByTypeTasks.FirstOrDefault(progressInfo => progressInfo.Guid == taskInfo.Guid);
                if (task == null || task.BizTask.Status == BpStatus.Completed)
                {
                    Source.Remove(taskInfo);
                }
            }
        }
    }
}
