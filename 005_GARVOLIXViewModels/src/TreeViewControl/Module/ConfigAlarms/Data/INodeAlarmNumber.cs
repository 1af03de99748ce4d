/*
 * Gives the alarm input number of a node together with a clDevice.
 */
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.Utilities;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigAlarms.Data
{
    public interface INodeAlarmNumber
    {
        int AlarmInputNumber { get; }
        clDevice Device { get; }
    }
}
