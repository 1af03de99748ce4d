/*
 * Backs the online tab of a monitoring view: it sets four grid columns, three of them with fixed
 * widths, and keeps only tasks whose Type is one of three node server task types. The Operation
 * column has no width set. Unlike the export tab, no user permission or channel check is applied
 * here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    public class TranslatorTasksVm : BaseTasksVm, ITranslatorTasksVm
    {
        public TranslatorTasksVm()
        {
            Source = new ObservableCollection<TaskInfo>();

            Columns = new ObservableCollection<Column>
                {
                    new Column
                        {
                            FieldName = "Server",
                            Header = Resources.Monitoring_BizTask_Column_Server,
                            Width = 120,
                            FixedWidth = true
                        },
                    new Column
                        {
                            FieldName = "ElapsedTime",
                            Header = Resources.Monitoring_BizTask_Column_ElapsedTime,
                            Settings = ColumnType.Time, 
                            Width = 120,
                            FixedWidth = true
                        },
                    new Column
                        {
                            FieldName = "Task",
                            Header = Resources.Monitoring_BizTask_Column_Task,
                            Width = 150,
                            FixedWidth = true
                        },
                    new Column
                        {
                            FieldName = "Operation",
                            Header = Resources.Monitoring_BizTask_Column_Operation
                        },
                };
        }
        public override string Header
        {
            get { return Resources.MonitoringControl_Online; }
        }
        /// <summary>
        /// A new list of allowed types is built on each call. Contains compares with Type equality,
        /// so a type derived from one of the three does not match.
        /// </summary>
        public override List<TaskInfo> GetByTypeTasks(ObservableCollection<TaskInfo> list)
        {
            var typeTasks = new List<System.Type>
                {
                    typeof(NodeServerStartOnlineTask),
                    typeof(NodeServerLocalFileTask),
                    typeof(NodeServerDeviceRecordTask),
                };

            // Tasks of any other type are left out, and an empty input gives an empty list.
            return list.Where(task => typeTasks.Contains(task.Type)).ToList();
        }
    }
}
