using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces
{
    /// <summary>
    /// Вью-модель индивидуального конфигурирования устройств
    /// </summary>
    public interface IIndividualConfigDevicesVm : ITabHeader
    {
        /// <summary>
        /// Вью-модель дерева устройств
        /// </summary>
        ITreeViewControlVm DeviceTree { get; }

        /// <summary>
        /// Вью-модель для конфигурации настроек устройства
        /// </summary>
        IConfigDeviceVm ConfigDeviceVm { get; }

        /// <summary>
        /// Вью-модель для конфигурации настроек каналов устройства
        /// </summary>
        IConfigChannelVm ConfigChannelVm { get; }

        /// <summary>
        /// Производит инициализацию данных модели
        /// </summary>
        void Initialization();

        /// <summary>
        /// Команда для применения конфигурации
        /// </summary>
        AsyncProgressCommand AsyncSaveCommand { get; }

        /// <summary>
        /// Раскрывает ноду в информационном дереве
        /// </summary>
        /// <param name="data">выбранный узел</param>
        void ExpandNode(ItemData data);
        /// <summary>
        /// Asynchronous form of ExpandNode, so the tree does not block while child nodes load.
        /// </summary>
        void ExpandNodeAsync(ItemData data);

        /// <summary>
        /// Обновляет дерево
        /// </summary>
        void DeviceTreeRefresh();

        /// <summary>
        /// Событие, показывающее открытие окна индивидуальных настроек
        /// </summary>
        event EventHandler OnViewExpand;

        /// <summary>
        /// True when input fails validation; saving should be blocked while it is set.
        /// </summary>
        bool HasValidationError { get; }

        /// <summary>
        /// Index of the selected channel of the current device.
        /// </summary>
        int SelectedChannel { get; set; }
    }
}
