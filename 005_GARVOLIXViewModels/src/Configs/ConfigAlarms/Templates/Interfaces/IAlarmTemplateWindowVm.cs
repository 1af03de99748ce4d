namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces
{
    /// <summary>
    /// Интерфейс VM окна раюоты с шаблоном тревоги.
    /// </summary>
    public interface IAlarmTemplateWindowVm
    {
        /// <summary>
        /// VM работы с шаблоном.
        /// </summary>
        IAlarmTemplateVm AlarmTemplateVm { get; }

        /// <summary>
        /// Заголовок диалогового окна. 
        /// </summary>
        string Title { get; }
    }
}
