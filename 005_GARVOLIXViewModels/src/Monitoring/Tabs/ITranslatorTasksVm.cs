namespace GARVOLIX.ViewModels.Monitoring.Tabs
{
    /// <summary>
    /// Translator tasks tab: tasks of the stream translation (retranslator) kind.
    /// </summary>
    public interface ITranslatorTasksVm : IBaseTasksVm
    {
    }
}
