using System.Linq;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.PlaySound
{
    /// <summary>
    /// Parameter step of the play-sound trigger: the workplaces and users it plays for, as the
    /// window triggers' step, and for how many seconds the sound plays.
    /// </summary>
    public class WizardParameterPlaySoundStep : WizardParameterOnClientStepBase
    {
        private int _duration;

        public WizardParameterPlaySoundStep(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            var soundParameters = GetTriggerParameters<clTriggerSoundParameters>().FirstOrDefault();
            if (soundParameters != null)
            {
                _duration = soundParameters.Duration;
            }
        }

        public int Duration
        {
            get { return _duration; }
            set
            {
                _duration = value;
                RaisePropertyChanged("Duration");
            }
        }

        /// <summary>
        /// A workplace, a user (or all users) and a duration the sound plays for (the client stops
        /// it after that many seconds).
        /// </summary>
        public override bool IsValid()
        {
            return Ips.Any(ip => ip.IsChecked) && (Logins.Any(login => login.IsChecked) || IsAllLogin) && Duration > 0;
        }

        public override void ApplyChanges()
        {
            base.ApplyChanges();
            foreach (var soundParameters in GetTriggerParameters<clTriggerSoundParameters>())
            {
                soundParameters.Duration = Duration;
            }
        }
    }
}
