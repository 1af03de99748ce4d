using System;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Templates.TemplateView.Interfaces
{
    /// <summary>
    /// Представление окна для создания группового шаблона
    /// </summary>
    public interface IGroupTemplateWindowVm
    {
        /// <summary>
        /// Settable so the window can host a different template view.
        /// </summary>
        IGroupTemplateViewVm TemplateViewVm { get; set; }
        string Title { get; set; }

        /// <summary>
        /// Окно модальное или нет
        /// </summary>
        bool IsModal { get; }


        /// <summary>
        /// Вызывается при закрытии окна
        /// </summary>
        void WindowClosed();
        /// <summary>
        /// Raised from WindowClosed so owners can release the window.
        /// </summary>
        event EventHandler OnClosed;
    }
}
