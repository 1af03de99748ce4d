using System;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.VmBase.EventArgs;

namespace GARVOLIX.ViewModels.VmBase
{
    /// <summary>
    /// Интерфейс для VM-классов диалоговых окон, которые работают по-средством диалогового окна
    /// </summary>
    public interface IDialogViewModel
    {
        /// <summary>
        /// Событие закрытия формы
        /// </summary>
        event EventHandler<DialogResultCloseEventArgs> CloseWindow;

        /// <summary>
        /// Raised when the window opens; CloseWindow carries the result.
        /// </summary>
        event EventHandler OpenWindow;
        /// <summary>
        /// Результат закрытия окна
        /// </summary>
        DialogResultForm DialogResult { get; }
    }
}
