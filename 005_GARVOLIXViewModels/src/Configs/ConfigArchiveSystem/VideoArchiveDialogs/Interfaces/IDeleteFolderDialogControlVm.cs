using GARVOLIX.TaskClient.Tasks;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.VideoArchiveDialogs.Interfaces
{
    /// <summary>
    /// Delete confirmation dialog; Result tells which button closed it.
    /// </summary>
    public interface IDeleteFolderDialogControlVm
    {        
        /// <summary>
        /// Отображает, какую функцию необходимо выполнить
        /// </summary>
        DialogResultForm Result { get; }
        
        /// <summary>
        /// Команда для кнопки Ок
        /// </summary>
        DelegateCommand OkCommand { get; }

        /// <summary>
        /// Команда для кнопки Отмена
        /// </summary>
        DelegateCommand CancelCommand { get; }
    }
}
