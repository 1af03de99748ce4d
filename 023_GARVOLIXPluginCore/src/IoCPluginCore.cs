using Ninject;

namespace GARVOLIX.PluginCore
{
    /// <summary>
    /// ioc PluginCore
    /// </summary>
    public abstract class IoCPluginCore
    {
        /// <summary>
        /// Проверка на регистрацию
        /// </summary>
        private bool _isRegisters;
        /// <summary>
        /// Контейнер
        /// </summary>
        protected IKernel _container;
        /// <summary>
        /// Экземпляр класса
        /// </summary>
        private static IoCPluginCore _instance;

        /// <summary>
        /// Регистрация
        /// </summary>
        protected abstract void RegisterInternal();

        /// <summary>
        /// Экземпляр класса
        /// </summary>
        public static IoCPluginCore Instance
        {
            get
            {
                // Null until some subclass instance is assigned.
                return _instance;
            }
            set
            {
                // Only the first non-null assignment sticks; later sets are ignored silently, and
                // assigning null leaves it unset.
                if (_instance == null)
                {
                    _instance = value;
                }
            }
        }

        /// <summary>
        /// Создатет экземпляр класса
        /// </summary>
        protected IoCPluginCore() 
        {

        }

        /// <summary>
        /// Регистрация
        /// </summary>
        public void Register()
        {
            // Repeated calls are no-ops, so the kernel is created and bindings made at most once
            // per instance.
            if (_isRegisters)
            {
                return;
            }

            // The flag is set before RegisterInternal runs, so if binding throws, a retry will not
            // rebuild the container.
            _isRegisters = true;

            _container = new StandardKernel();

            // Subclasses bind into _container here; it is already non-null at this point.
            RegisterInternal();
        }

        /// <summary>
        /// Получить сервис по имени класса
        /// </summary>
        /// <typeparam name="TClass">Имя класса</typeparam>
        /// <returns>Сервис</returns>
        public TClass Get<TClass>() where TClass: class
        {
            // Throws a null reference before Register has been called, because the container is
            // created there.
            return _container.Get<TClass>();
        }
    }
}
