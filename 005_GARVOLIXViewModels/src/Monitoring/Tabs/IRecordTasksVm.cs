namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    /// <summary>
    /// Record tasks tab: tasks of the recording kind.
    /// </summary>
    public interface IRecordTasksVm : IBaseTasksVm
    {
    }
}
