using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;

namespace GARVOLIX.ViewModels.PopupWindow
{
    /// <summary>
    /// Интерфейс модели контентного окна.
    /// </summary>
    /// <typeparam name="T">Тип объекта.</typeparam>
    /// <typeparam name="Tid">Тип id.</typeparam>
    public interface IWindowContentModel<T, Tid> where T : clObject
    {
        /// <summary>
        /// Является окном подтверждения удаления модальным.
        /// </summary>
        bool IsModalConfirmDelete { get; set; }

        /// <summary>
        /// Заголовок окна.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Заголовок гриды.
        /// </summary>
        string TitleGrid { get; set; }

        /// <summary>
        /// Текст в окне подтверждения команды.
        /// </summary>
        string TextConfirmCommand { get; set; }

        /// <summary>
        /// Добавление.
        /// </summary>
        DelegateCommand AddCommand { get; }

        /// <summary>
        /// Редактирование.
        /// </summary>
        DelegateCommand EditCommand { get; }

        /// <summary>
        /// Подтверждение удаление.
        /// </summary>
        DelegateCommand RemoveConfirmCommand { get; }

        /// <summary>
        /// Закрыть окно подтверждения.
        /// </summary>
        DelegateCommand CloseConfirmCommand { get; }

        /// <summary>
        /// Удаление.
        /// </summary>
        DelegateCommand RemoveCommand { get; }
    }
}
