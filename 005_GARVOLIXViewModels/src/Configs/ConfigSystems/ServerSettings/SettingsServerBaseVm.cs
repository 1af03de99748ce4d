using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;
using GARVOLIX.Client;
using GARVOLIX.MarshalObjects.Validator;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings
{
    /// <summary>
    /// Описывает общий функционал для настроек сервера.
    /// </summary>
    /// <typeparam name="T">Тип конфигурации сервера.</typeparam>
    public abstract class SettingsServerBaseVm<T> : ViewModelBase, ISettingsServerBaseVm<T>, IDataErrorInfo
        where T : clObject
    {
        /// <summary>
        /// Конфигурационные данные для сервера на основе клиентских объектов.
        /// </summary>
        protected T _entity;
        
        /// <summary>
        /// True, если есть ошибка при заполнении формы.
        /// </summary>
        public bool HasValidationError { get; private set; }

        /// <summary>
        /// True, если есть ошибка при заполнении формы.
        /// </summary>
        public virtual bool HasValidationErrorName { get; set; }

        /// <summary>
        /// True, если есть ошибка при заполнении формы.
        /// </summary>
        public bool HasValidationError2 { get; private set; }

        /// <summary>
        /// True, если есть ошибка при заполнении формы.
        /// </summary>
        public bool HasValidationError3 { get; private set; }

        /// <summary>
        /// Base for server settings forms: Initialization keeps the entity and GetResult writes
        /// form values back into that same instance.
        /// </summary>
        protected SettingsServerBaseVm()
        {
        }

        private readonly ObservableCollection<string> _protocols = new ObservableCollection<string>();
        /// <summary>
        /// Доступные протоколы сервера.
        /// </summary>
        public ObservableCollection<string> Protocols
        {
            get { return _protocols; }
        }

        private string _selectedProtocol;
        /// <summary>
        /// Выбранный протокол сервера.
        /// </summary>
        public string SelectedProtocol
        {
            get { return _selectedProtocol; }
            set
            {
                _selectedProtocol = value;
                RaisePropertyChanged("SelectedProtocol");
            }
        }

        /// <summary>
        /// Паттерн ip-адреса.
        /// </summary>
        public string PatternIP { get { return ResourceValidate.PatternIp; } }

        private ushort _port;
        /// <summary>
        /// Порт сервера устройства.
        /// </summary>
        public ushort Port
        {
            get { return _port; }
            set
            {
                _port = value;
                RaisePropertyChanged("Port");
            }
        }

        /// <summary>
        /// Паттерн порта.
        /// </summary>
        public string PatternPort { get { return ResourceValidate.PatternPort; } }

        /// <summary>
        /// True - если отличаются входные и отображаемые данные.
        /// </summary>
        public abstract bool IsEdit { get; }

        /// <summary>
        /// Инициализация из входных данных.
        /// </summary>
        /// <param name="entity">Конфигурационные данные для сервера на основе клиентских объектов.</param>
        public void Initialization(T entity)
        {
            // The entity must be stored before InitializationData, because derived IsEdit getters
            // read it during the property changes it raises.
            _entity = entity;
            InitializationData(entity);
        }

        /// <summary>
        /// Инициализация входных данных.
        /// </summary>
        /// <param name="entity">Конфигурационные данные для сервера на основе клиентских объектов.</param>
        protected abstract void InitializationData(T entity);

        /// <summary>
        /// Получение данных о настройках сервера из формы.
        /// </summary>
        /// <returns>Данные о настройках сервера.</returns>
        public T GetResult()
        {
            // GetResult mutates and returns the same object given to Initialization; calling it
            // first throws on the null entity in the shown subclasses.
            FillData(_entity);
            return _entity;
        }

        /// <summary>
        /// Заполнение входных данных.
        /// </summary>
        /// <param name="entity">Конфигурационные данные для сервера на основе клиентских объектов.</param>
        protected abstract void FillData(T entity);
        #region IDataErrorInfo

        /// <summary>
        /// Индексатор ErrorCheck
        /// </summary>
        public virtual string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "Port":
                        // A port of 0 counts as missing. ushort already limits the upper bound to
                        // 65535.
                        return PortValidation(Port);
                    default:
                        // Names other than Port go to subclasses; returning null means no error.
                        return CustomValidation(columnName);
                }
            }
        }

        public virtual string Error
        {
            get { return null; }
        }
        
        /// <summary>
        /// Проверка на корректность ip-адреса.
        /// </summary>
        /// <param name="ip">ip-адрес.</param>
        /// <returns>Возвращает ошибку.</returns>
        protected string IpValidation(string ip)
        {
            // Only emptiness is checked here; format is enforced by PatternIP in the view.
            return string.IsNullOrEmpty(ip) ? Resources.SettingsServerBaseVm_IpRequired : null;
        }

        /// <summary>
        /// Проверка на корректность порта.
        /// </summary>
        /// <param name="port">Порт.</param>
        /// <returns>Возвращает ошибку.</returns>
        protected string PortValidation(ushort port)
        {
            return port == 0 ? Resources.SettingsServerBaseVm_PortRequired : null;
        }
        
        /// <summary>
        /// Проверка, как правило, уникального значения.
        /// </summary>
        /// <param name="columnName">Имя.</param>
        /// <returns>Возвращает ошибку.</returns>
        protected virtual string CustomValidation(string columnName)
        {
            return null;
        }

        #endregion
    }
}
