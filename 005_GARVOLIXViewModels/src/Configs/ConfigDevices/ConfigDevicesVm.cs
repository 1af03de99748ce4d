using System;
using System.Linq.Expressions;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices
{
    /// <summary>
    ///  Вьюмодель конфигурации устройств.
    /// </summary>
    public class ConfigDevicesVm : TabMain, IConfigDevicesVm
    {
        #region Fields

        private int _selectedTab;
        private bool _isAllowedSwitchTabs;

        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ConfigDevicesVm(
            IIndividualConfigDevicesVm individualConfigDevicesVm, IGroupConfigDevicesVm groupConfigDevicesVm)
        {
            IndividualConfigDevicesVm = individualConfigDevicesVm;
            GroupConfigDevicesVm = groupConfigDevicesVm;

            // Handlers are attached once in the constructor and never detached.
            individualConfigDevicesVm.OnViewExpand += IndividualConfigDevicesVmOnOnViewExpand;
            GroupConfigDevicesVm.OnApplying += GroupConfigDevicesVm_OnApplying;
            GroupConfigDevicesVm.OnApplyed += GroupConfigDevicesVm_OnApplyed;

            // Switching starts allowed; a group apply blocks it until OnApplyed arrives.
            _isAllowedSwitchTabs = true;
        }

        #endregion

        #region Public Props

        /// <summary>
        /// Главная ВМ диалога, внутри которого используется данный класс.
        /// </summary>
        public IIndividualConfigDevicesVm IndividualConfigDevicesVm { get; private set; }

        /// <summary>
        /// Главная ВМ диалога для группового обновления
        /// </summary>
        public IGroupConfigDevicesVm GroupConfigDevicesVm { get; private set; }

        /// <summary>
        /// Разрешено ли переключение вкладок "Параметры" и "Групповые параметры".
        /// </summary>
        public bool IsAllowedSwitchTabs
        {
            get
            {
                return _isAllowedSwitchTabs;
            }
            set
            {
                _isAllowedSwitchTabs = value;
                RaisePropertyChanged("IsAllowedSwitchTabs");
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Событие срабатывает для сворачивания окна групповой настройки
        /// при переходе в индивидуальные настройки
        /// </summary>
        public event EventHandler IndividualSettingsOpen;

        #endregion

        #region Private Methods

        private void RaiseIndividualSettingsOpen()
        {
            if (IndividualSettingsOpen != null)
            {
                IndividualSettingsOpen(this, EventArgs.Empty);
            }
        }

        #endregion 

        #region Обработчики событий
        
        /// <summary>
        ///  Обработка события, если в ВМ парамметров устройства свернули окно, 
        ///  необходимо передать событие вверх, для Окна.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="eventArgs">Аргументы события</param>
        private void IndividualConfigDevicesVmOnOnViewExpand(object sender, EventArgs eventArgs)
        {
            RaiseIndividualSettingsOpen();
        }

        private void GroupConfigDevicesVm_OnApplyed(object sender, EventArgs e)
        {
            // Unblocks tab switching once the group apply reports it is finished.
            IsAllowedSwitchTabs = true;
        }

        private void GroupConfigDevicesVm_OnApplying(object sender, EventArgs e)
        {
            // Blocks tab switching while a group apply runs. It stays blocked if OnApplyed is
            // never raised.
            IsAllowedSwitchTabs = false;
        }

        #endregion

        #region Переопределенные методы

        /// <summary>
        /// Метод загрузки вкладок.
        /// </summary>
        protected override void SwitchTabPage(int index)
        {
            // -1 from ResetActivate, or any other index, loads nothing and leaves the header
            // unchanged.
            switch (index)
            {
                // Конкретные настройки устройства
                case 0:
                    // Initialization runs on every switch to this tab, because TabMain calls
                    // SwitchTabPage on each index change. The header is read after initialization.
                    IndividualConfigDevicesVm.Initialization();
                    SelectedTabItemHeader = IndividualConfigDevicesVm.Header;
                    break;

                // Групповые настройки
                case 1:
                    GroupConfigDevicesVm.Initialization();
                    SelectedTabItemHeader = GroupConfigDevicesVm.Header;
                    break;
            }
        }

        #endregion
    }
}
