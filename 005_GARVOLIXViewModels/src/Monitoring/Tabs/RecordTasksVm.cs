/*
 * Defines the recording monitoring tab. Its four-column grid has fixed widths for the server,
 * elapsed time and task columns, and no width set for Operation. It is filled only with tasks
 * whose type is exactly NodeServerStartRecordTask.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    public class RecordTasksVm : BaseTasksVm, IRecordTasksVm
    {
        public RecordTasksVm()
        {
            Source = new ObservableCollection<TaskInfo>();
            Columns = new ObservableCollection<Column>
                          {
                              new Column { FieldName = "Server", Header = Resources.Monitoring_BizTask_Column_Server, Width = 120, FixedWidth = true},
                              new Column { FieldName = "ElapsedTime", Header = Resources.Monitoring_BizTask_Column_ElapsedTime, Settings = ColumnType.Time, Width = 120, FixedWidth = true},
                              new Column { FieldName = "Task", Header = Resources.Monitoring_BizTask_Column_Task, Width = 150, FixedWidth = true},
                              new Column { FieldName = "Operation", Header = Resources.Monitoring_BizTask_Column_Operation }
                          };            
        }


        public override string Header
        {
            get
            {
                return Resources.MonitoringControl_Record;
            }
        }

        public override List<TaskInfo> GetByTypeTasks(ObservableCollection<TaskInfo> list)
        {
            var typeTasks = new List<Type>
                                {
                                    typeof(NodeServerStartRecordTask),
                                };
            // Unlike CommonTasksVm, this keeps matches rather than dropping them, so a
            // NodeServerStartRecordTask shows here and not on the basic tab. A list with none
            // empties this grid on the next update, since RemoveCompletedTasks drops every row
            // missing from the filtered list.
            return list.Where(task => typeTasks.Contains(task.Type)).ToList();
        }
    }
}
