using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces
{
    /// <summary>
    /// View model behind the dialog that picks channels from the device tree.
    /// </summary>
    public interface IChannelsSelectDialogControlVm
    {
        #region Props

        /// <summary>
        /// Каналы в конфигурации
        /// </summary>
        List<clChannel> SelectedChannels { get; set; }

        /// <summary>
        /// ViewModel дерева устройств
        /// </summary>
        ITreeViewControlVm TreeViewControlVm { get; }

        /// <summary>
        /// Отметить/убрать выделение сразу со всех
        /// </summary>
        bool IsSelectAll { get; set; }

        /// <summary>
        /// Lets the caller tell whether the selection was confirmed with Ok or dropped with Cancel.
        /// </summary>
        DialogResultForm Result { get; }
        #endregion

        #region Commands

        /// <summary>
        /// Закрыть и сохранить
        /// </summary>
        DelegateCommand OkCommand { get; }

        /// <summary>
        /// Закрыть без сохранения
        /// </summary>
        DelegateCommand CancelCommand { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Must run before the dialog is shown so the tree holds this server's channels.
        /// </summary>
        void Initialization(clConfigServer server);

        #endregion
    }
}
