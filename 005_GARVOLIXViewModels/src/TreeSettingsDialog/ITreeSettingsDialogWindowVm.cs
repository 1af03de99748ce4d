namespace GARVOLIX.ViewModels.TreeSettingsDialog
{
    /// <summary>
    /// Window-level VM that owns the inner settings VM. Its own OnApply is a separate event from
    /// the inner one's.
    /// </summary>
    public interface ITreeSettingsDialogWindowVm
    {
        /// <summary>
        /// Возможность изменения настроек
        /// </summary>
        event System.EventHandler OnApply;

        /// <summary>
        /// Инициализация
        /// </summary>
        void Initialization();

        /// <summary>
        /// VM для изменения настроек для дерева
        /// </summary>
        ITreeSettingsDialogVm TreeSettingsDialogVm { get; }
    }
}
