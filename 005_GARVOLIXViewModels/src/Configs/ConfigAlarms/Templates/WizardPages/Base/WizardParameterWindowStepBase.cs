/*
 * Shared wizard step that adds a monitor choice to the client-side parameter steps for windows.
 * The constructor offers monitors 1 to 4 and reads the current choice from the first window
 * parameter. ApplyChanges lets the base apply its own changes first, then writes the choice back
 * to every window parameter.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Common;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base
{
    public abstract class WizardParameterWindowStepBase : WizardParameterOnClientStepBase
    {
        private ObservableCollection<int> _monitors = new ObservableCollection<int>();
        private int _selectedMonitor;

        protected WizardParameterWindowStepBase(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            // The bound i < 5 yields exactly 1, 2, 3 and 4.
            for (int i = 1; i < 5; i++)
            {
                Monitors.Add(i);
            }

            var windowParameter = GetTriggerParameters<clTriggerWindowParameters>().FirstOrDefault();
            if (windowParameter != null)
            {
                // A stored monitor of zero or below falls back to 1; with no window parameter,
                // SelectedMonitor stays 0.
                SelectedMonitor = windowParameter.Monitor > 0 ? windowParameter.Monitor : 1;
            }
        }

        /// <summary>
        /// Применяет изменения внесенные пользователем
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            var windowParameters = GetTriggerParameters<clTriggerWindowParameters>();
            foreach (var windowParameter in windowParameters)
            {
                windowParameter.Monitor = SelectedMonitor;
            }
        }

        public override bool IsValid()
        {
            // The step is valid with at least one checked IP plus either a checked login or the
            // all-logins flag.
            return Ips.Any(node => node.IsChecked) && (Logins.Any(node => node.IsChecked) || IsAllLogin);
        }

        public ObservableCollection<int> Monitors
        {
            get { return _monitors; }
            set { _monitors = value; }
        }

        public int SelectedMonitor
        {
            get { return _selectedMonitor; }
            set
            {
                _selectedMonitor = value;
                RaisePropertyChanged("SelectedMonitor");
            }
        }
    }
}
