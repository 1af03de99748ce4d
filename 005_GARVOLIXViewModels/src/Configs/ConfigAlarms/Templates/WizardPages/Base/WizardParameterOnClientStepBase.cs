using System;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Security;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Common;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base
{
    /// <summary>
    /// Базовый класс шага параметров триггера, выполняемого на клиенте: на каких рабочих местах
    /// (адресах) и для каких пользователей (или для всех) он срабатывает.
    /// </summary>
    public abstract class WizardParameterOnClientStepBase : WizardParameterStepBase
    {
        private readonly ObservableCollection<ICheckedNameVm> _ips = new ObservableCollection<ICheckedNameVm>();
        private readonly ObservableCollection<ICheckedNameVm> _logins = new ObservableCollection<ICheckedNameVm>();
        private bool _isAllLogin;

        /// <summary>
        /// Lists the workplaces of the current system and all users; what the first trigger's
        /// parameters hold starts checked.
        /// </summary>
        protected WizardParameterOnClientStepBase(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            var parameters = GetTriggerParameters<clTriggerOnClientParameters>().FirstOrDefault();

            var configSystemGuid = ClientParameters.CurrentConfigSystem;
            var configSystem = configSystemGuid == Guid.Empty ? null : clConfigSystem.GetByGuid(configSystemGuid);
            if (configSystem != null)
            {
                foreach (var configClient in configSystem.ConfigClients)
                {
                    _ips.Add(new CheckedNameVm(configClient.Guid, configClient.IP,
                                               parameters != null && parameters.Ips.Contains(configClient.IP)));
                }
            }

            foreach (var user in clUser.GetAll())
            {
                _logins.Add(new CheckedNameVm(user.Guid, user.Login,
                                              parameters != null && parameters.Logins.Contains(user.Login)));
            }

            _isAllLogin = parameters != null && parameters.IsAllLogin;
        }

        public ObservableCollection<ICheckedNameVm> Ips
        {
            get { return _ips; }
        }

        public ObservableCollection<ICheckedNameVm> Logins
        {
            get { return _logins; }
        }

        public bool IsAllLogin
        {
            get { return _isAllLogin; }
            set
            {
                _isAllLogin = value;
                RaisePropertyChanged("IsAllLogin");
            }
        }

        /// <summary>
        /// Writes the checked addresses and logins into every client parameter of the triggers;
        /// with all logins chosen the login list is left empty.
        /// </summary>
        public override void ApplyChanges()
        {
            var ips = _ips.Where(ip => ip.IsChecked).Select(ip => ip.Name).ToList();
            var logins = IsAllLogin ? new System.Collections.Generic.List<string>() : _logins.Where(login => login.IsChecked).Select(login => login.Name).ToList();

            foreach (var parameters in GetTriggerParameters<clTriggerOnClientParameters>())
            {
                parameters.Ips = ips.ToList();
                parameters.Logins = logins.ToList();
                parameters.IsAllLogin = IsAllLogin;
            }
        }
    }
}
