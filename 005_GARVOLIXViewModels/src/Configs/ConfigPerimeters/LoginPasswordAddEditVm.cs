using System;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs.ConfigPerimeters.Interfaces;
using GARVOLIX.Client.Device;


namespace GARVOLIX.ViewModels.Configs.ConfigPerimeters
{
    #region согласно шаблону MVVM

    /// <summary>
    /// Вспомогательный класс для реализации связи между диалоговым окном и его моделью.
    /// </summary>
    /// <remarks>
    /// Здесь необходимо всего лишь записать в конструкторе всю необходимую
    /// информацию из входного аргумента WindowVm.
    /// </remarks>
    public class LoginPasswordAddEditDialogShowEventArgs : EventArgs
    {
        /// <summary>
        /// Получить класс, отвечающий за формирование логики на англ.
        /// </summary>
        public ILoginPasswordAddEditVm WindowVm { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public LoginPasswordAddEditDialogShowEventArgs(ILoginPasswordAddEditVm windowVm)
        {
            // Записываем входной параметр в локальную переменную для его дальнейшего обращения
            // для бизнес-логики на англ
            WindowVm = windowVm;
        }

    }
    #endregion согласно шаблону MVVM

    /// <summary>
    /// Класс, отвечающий за бизнес-логику диалогового окна добавления логина и пароля к перимерту.
    /// </summary>
    public class LoginPasswordAddEditVm :
        ViewModelBase, ILoginPasswordAddEditVm
    {

        #region Поля
      
        /// <summary>
        /// Логин
        /// </summary>
        private string _login;

        /// <summary>
        /// Пароль
        /// </summary>
        private string _password;

        /// <summary>
        /// Флаг, отвечающий за то, что присоединение к перимерту логина и пароля произошло. UI показывает это.
        /// </summary>
        private bool _isCreated;

        /// <summary>
        /// Флаг, отвечающий за то, что присоединение к перимерту логина и пароля выполнен, а указанный логин и пароль 
        /// существует в базе данных.
        /// </summary>
        private bool _isLoginPasswordExist;

        /// <summary>
        /// Заголовок окна для добавления логина и пароля к перимтеру.
        /// </summary>
        private string _title;

        #region Команды
        /// <summary>
        /// Команда инициализации применения настроек окна на основной страничке.
        /// </summary>
        DelegateCommand _applyCommand; 
        #endregion Команды

        #endregion Поля

        #region События

        /// <summary>
        /// Событие, возникающие при нажатии кнопки присоединения логина и пароля к перимету
        /// </summary>
        public event EventHandler OnApply;
        #endregion События

        #region Реализация интерфейсов

        /// <summary>
        /// ИНтерфейс, отвечающий за присоединение к перимерту логина и пароля произошло. UI показывает это.
        /// </summary>
        public bool IsCreated
        {
            get { return _isCreated; }
            // No change notification is raised here, so a view bound to IsCreated does not refresh
            // when ApplyInternal sets it.
            set { _isCreated = value; }
        }

        /// <summary>
        /// ИНтерфейс, отвечающий за присоединение к перимерту логина и пароля существует в базе данных.
        /// </summary>
        public bool IsLoginPasswordExist
        {
            get { return _isLoginPasswordExist; }
            set 
            { 
                // Setting this always raises PropertyChanged, even when the value is unchanged, so
                // the UI sees every result of a fresh check.
                _isLoginPasswordExist = value;

                // Включить уведомление
                RaisePropertyChanged("IsLoginPasswordExist");
            }
        }

        /// <summary>
        /// Интерфейс, отвечающий за получение заголовка окна для добавления логина и пароля к перимтеру.
        /// </summary>
        public string Title
        {
            get { return _title; }
            // Plain setter with no notification, so Title should be set before the view binds to
            // it.
            set { _title = value; }
        }

        /// <summary>
        /// Интерфейс, отвечающий за получение логина.
        /// </summary>
        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }

        /// <summary>
        /// Интерфейс, отвечающий за получение пароля.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Интерфейс для доступа к коллекции подстановки пар логин-пароль по умолчанию.
        /// </summary>
        public ObservableCollection<clDevicePassword> DefaultPasswordCollection { get; private set; }

        #endregion Реализация интерфейсов

        #region Конструктор(ы)
        /// <summary>
        /// Конструктор
        /// </summary>
        public LoginPasswordAddEditVm()
        {
            // Вначале очищаем всё
            _login = "";
            // Login and password start as empty strings rather than null, so CheckUnique receives
            // non-null values if the user applies without typing anything.
            _password = "";
        }

        #endregion Конструктор(ы)

        #region Функции работы с DelegateCommand
        /// <summary>
        /// Определяет, можно ли сейчас выполнить команду CommandApply
        /// </summary>
        /// <returns>true, если можно выполнить команду иначе - false</returns>
        bool CanApplyInternal()
        {
                // No input check happens here; empty login and password still reach the uniqueness
                // check.
                return true;
        }

        /// <summary>
        /// Выполняет команду CommandApply
        /// </summary>
        void ApplyInternal()
        {
            // Проверить уникальность введённых логина и пароля
            IsLoginPasswordExist = clDevicePassword.CheckUnique(Login, Password);

            // Если логин и пароль уникален
            if (IsLoginPasswordExist == false)
            {
                // Запомнить, что создано
                IsCreated = true;

                // Произошло событие OnApply
                if (OnApply != null)
                {
                    // The event fires only after IsCreated is set to true, so a handler can read
                    // the flag. Nothing fires when the pair already exists; in that case the only
                    // signal to the view is the IsLoginPasswordExist notification.
                    OnApply(this, EventArgs.Empty);
                }
            }
        }

        #region Команды

        #region CommandApply - команда присоединения логина и пароля к перимтеру

        /// <summary>
        /// Инициализирует команду CommandApply
        /// </summary>
        public DelegateCommand ApplyCommand
        {
            // The command is created on first read and then reused, so every binding shares one
            // instance. The third argument is passed to DevExpress DelegateCommand as given;
            // CanApplyInternal always returns true, so the button is never disabled by this model.
            get { return _applyCommand ?? (_applyCommand = new DelegateCommand(ApplyInternal, CanApplyInternal, true));}
        }
        #endregion CommandApply - команда присоединения логина и пароля к перимтеру

        #endregion Команды

        #endregion Функции работы с DelegateCommand
    }

}
