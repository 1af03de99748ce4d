using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.ViewModels.Wizard;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base
{
    /// <summary>
    /// Базовый класс страниц мастера триггеров: каждая страница читает и меняет общий перечень
    /// триггеров мастера.
    /// </summary>
    public abstract class WisardTriggerPageBase : WizardPageVmBase
    {
        protected readonly IWizardTriggers _wisardTriggers;

        protected WisardTriggerPageBase(int number, IWizardTriggers wisardTriggers)
            : base(number)
        {
            _wisardTriggers = wisardTriggers;
        }

        /// <summary>
        /// True while an existing trigger is edited rather than new ones added.
        /// </summary>
        public bool IsEditor
        {
            get { return _wisardTriggers != null && _wisardTriggers.IsEditor; }
        }

        /// <summary>
        /// The wizard's triggers of exactly the kind T (or derived from it), in their order.
        /// </summary>
        protected List<T> GetTriggers<T>() where T : clTriggerBase
        {
            return _wisardTriggers.Triggers.Select(triggerVm => triggerVm.GetTrigger()).OfType<T>().ToList();
        }

        /// <summary>
        /// The parameters of the wizard's triggers that are of the kind T.
        /// </summary>
        protected List<T> GetTriggerParameters<T>() where T : clTriggerParametersBase
        {
            return _wisardTriggers.Triggers.Select(triggerVm => triggerVm.GetTrigger().Parameters).OfType<T>().ToList();
        }
    }
}
