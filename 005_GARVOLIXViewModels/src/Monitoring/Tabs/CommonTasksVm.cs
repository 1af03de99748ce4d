/*
 * Defines the basic monitoring tab. Its seven-column grid shows server, elapsed time, task,
 * operation, processed count, total count and percentage. It is filled with every task whose type
 * is not one of six node-server and export task types. An abort command asks the task dispatcher
 * to cancel each listed task by Guid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Export;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    public class CommonTasksVm : BaseTasksVm, ICommonTasksVm
    {
        public CommonTasksVm()
        {
            Source = new ObservableCollection<TaskInfo>();
            Columns = new ObservableCollection<Column>
                          {
                              new Column { FieldName = "Server", Header = Resources.Monitoring_BizTask_Column_Server, Width = 100 },
                              new Column { FieldName = "ElapsedTime", Header = Resources.Monitoring_BizTask_Column_ElapsedTime, Settings = ColumnType.Time, Width = 100 },
                              new Column { FieldName = "Task", Header = Resources.Monitoring_BizTask_Column_Task },
                              new Column { FieldName = "Operation", Header = Resources.Monitoring_BizTask_Column_Operation },
                              new Column { FieldName = "ProcessedCount", Header = Resources.Monitoring_BizTask_Column_ProcessedCount, Settings = ColumnType.Integer, Width = 80 },
                              new Column { FieldName = "TotalCount", Header = Resources.Monitoring_BizTask_Column_TotalCount, Settings = ColumnType.Integer, Width = 80 },
                              new Column { FieldName = "PercentValue", Header = Resources.Monitoring_BizTask_Column_PercentValue, Settings = ColumnType.Percent, Width = 80 }
                          };            
        }

        public override string Header
        {
            get
            {
                return Resources.MonitoringControl_Basic;
            }
        }

        public override List<TaskInfo> GetByTypeTasks(ObservableCollection<TaskInfo> list)
        {
            // Type matching is exact, so subclasses of these types are not excluded. For example,
            // from a list holding an ExportServerTask and a task of any other type, only the
            // second reaches this tab, while RecordTasksVm takes NodeServerStartRecordTask, one of
            // these six.
            var typeTasks = new List<Type>
                                {
                                    typeof(NodeServerStartRecordTask),
                                    typeof(NodeServerStartOnlineTask),
                                    typeof(NodeServerLocalFileTask),
                                    typeof(NodeServerDeviceRecordTask),
                                    typeof(ExportServerTask),
                                    typeof(ClientExportServerTask)
                                };
            return list.Where(task => !typeTasks.Contains(task.Type)).ToList();
        }

        public void AbortAll()
        {
            // Works on a copy of Source. Aborting only sends a request by Guid, so each row stays
            // until a later UpdateTasks finds it gone from the list or completed.
            foreach (var taskInfo in Source.ToList())
            {
                Abort(taskInfo);
            }
        }

        private void Abort(TaskInfo task)
        {
            // Guid is the same key BaseTasksVm uses to match rows.
            TaskDispatcher.Instance.AbortTask(task.Guid);
        }

    }
}
