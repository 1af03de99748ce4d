using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Device.GroupConfig;
using GARVOLIX.MarshalObjects.Marshal.Device.GroupConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig
{
    /// <summary>
    /// Базовая ВМ блока настроек для группового обновления настроек.
    /// </summary>
    public abstract class GroupConfigItemBaseVm : ViewModelBase, IGroupConfigItemVm
    {
        #region Fields

        /// <summary>
        /// Subclasses supply Server, Device, Channel and TargetGuid; this class holds selection and
        /// last-apply state for binding.
        /// </summary>
        private bool _isSelcted;
        private DateTime? _time;
        private clGroupTemplate _lastSuccess;
        private clGroupTemplate _last;
        private ApplicationStatus _lastStatus;
        private string _lastStatusName;
        private string _lastDescription;
        private bool _isGettingCurrentSettings;

        #endregion

        #region IGroupConfigItemVm

        /// <summary>
        /// Конфигурация сервера.
        /// </summary>
        public abstract clConfigServer Server { get; }

        /// <summary>
        /// Клиентский класс устройства.
        /// </summary>
        public abstract clDevice Device { get; }

        /// <summary>
        /// Канал для которого отображаются настройки.
        /// </summary>
        public abstract clChannel Channel { get; }

        /// <summary>
        /// Guid целевого объекта для которого отображаются настройки.
        /// </summary>
        public abstract Guid TargetGuid { get; }

        #endregion

        #region Public Props

        /// <summary>
        /// Выбран/не выбран.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelcted;
            }
            set
            {
                // Every setter in this class notifies even when the value is unchanged.
                _isSelcted = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Время последнего применения.
        /// </summary>
        public DateTime? Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
                RaisePropertyChanged("Time");
            }
        }

        /// <summary>
        /// Параметры последнего успешного применения.
        /// </summary>
        public clGroupTemplate LastSuccess
        {
            get
            {
                return _lastSuccess;
            }
            set
            {
                _lastSuccess = value;
                RaisePropertyChanged("LastSuccess");
            }
        }

        /// <summary>
        /// Параметры последнего применения.
        /// </summary>
        public clGroupTemplate Last
        {
            get
            {
                return _last;
            }
            set
            {
                _last = value;
                RaisePropertyChanged("Last");
            }
        }

        /// <summary>
        /// Статус последнего применения.
        /// </summary>
        public ApplicationStatus LastStatus
        {
            get
            {
                return _lastStatus;
            }
            set
            {
                _lastStatus = value;

                // Only Success and Error set a name; any other status keeps the previous name. The
                // field is written directly rather than through LastStatusName, so LastStatusName
                // is announced together with LastStatus.
                if (value.Equals(ApplicationStatus.Done))
                {
                    _lastStatusName = Resources.GroupConfigItemBaseVm_Success;
                }
                else if (value.Equals(ApplicationStatus.Error))
                {
                    _lastStatusName = Resources.GroupConfigItemBaseVm_Error;
                }

                RaisePropertyChanged("LastStatus");
                RaisePropertyChanged("LastStatusName");
            }
        }

        /// <summary>
        /// Наименование статуса последнего применения.
        /// </summary>
        public string LastStatusName
        {
            get
            {
                return _lastStatusName;
            }
            set
            {
                // A value set here stays until LastStatus is next set to Success or Error.
                _lastStatusName = value;
                RaisePropertyChanged("LastStatusName");
            }
        }

        /// <summary>
        /// Описание последнего применения.
        /// </summary>
        public string LastDescription
        {
            get
            {
                return _lastDescription;
            }
            set
            {
                _lastDescription = value;
                RaisePropertyChanged("LastDescription");
            }
        }

        /// <summary>
        /// Производится ли загрузка текущих настроек.
        /// </summary>
        public bool IsGettingCurrentSettings
        {
            get
            {
                return _isGettingCurrentSettings;
            }
            set
            {
                _isGettingCurrentSettings = value;
                RaisePropertyChanged("IsGettingCurrentSettings");
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected GroupConfigItemBaseVm()
        {
        }

        #endregion
    }
}
