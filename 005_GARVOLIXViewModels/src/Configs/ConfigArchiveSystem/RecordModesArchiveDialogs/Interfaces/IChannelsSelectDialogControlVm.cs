using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.TreeViewControl;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces
{
    /// <summary>
    /// View model of the dialog content where channels are picked from the device tree.
    /// </summary>
    public interface IChannelsSelectDialogControlVm
    {
        /// <summary>
        /// Выбранные каналы
        /// </summary>
        List<clChannel> SelectedChannels { get; set; }

        /// <summary>
        /// Представление дерева устройств
        /// </summary>
        ITreeViewControlVm TreeViewControlVm { get; }

        /// <summary>
        /// Отображает, выбраны ли все каналы
        /// </summary>
        bool IsSelectAll { get; set; }

        /// <summary>
        /// Отображает, какую функцию необходимо выполнить
        /// </summary>
        DialogResultForm Result { get; }

        /// <summary>
        /// Команда для ОК кнопки
        /// </summary>
        DelegateCommand OkCommand { get; }

        /// <summary>
        /// Команда для кнопки Отмены
        /// </summary>
        DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Производит инициализацию вью-модели
        /// </summary>
        /// <param name="server">Представление сервера, в котором будут хранится устройства</param>
        void Initialization(clConfigServer server);
    }
}
