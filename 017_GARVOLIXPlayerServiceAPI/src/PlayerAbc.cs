using System;

namespace GARVOLIX.PlayerServiceAPI
{
    [Serializable]
    public sealed class PlayerAbc
    {
        private readonly string _bindingConfig;
        private string _adress;

        /// <summary>
        /// Both values are stored as given; nothing here checks them for null or empty.
        /// </summary>
        public PlayerAbc
            (
                string bindingConfig,
                string adress
            )
        {
            _bindingConfig = bindingConfig;
            _adress = adress;
        }

        /// <summary>
        /// Конфигурация привязки (binding).
        /// </summary>
        public string BindingConfig
        {
            get
            {
                return _bindingConfig;
            }
        }

        /// <summary>
        /// Адрес, по которому доступен сервис
        /// </summary>
        public string Adress
        {
            get
            {
                return _adress;
            }

            // Private setter is never called, so the address is fixed after
            // construction.
            private set
            {
                _adress = value;
            }
        }
    }
}
