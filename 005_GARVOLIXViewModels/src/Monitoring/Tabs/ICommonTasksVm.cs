/*
 * Common task tab, which adds a way to abort all tasks.
 */
namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    public interface ICommonTasksVm : IBaseTasksVm
    {
        void AbortAll();
    }
}
