using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages
{
    /// <summary>
    /// Вью-Модель шага выбора типа события. The chosen type picks the wizard's further steps.
    /// </summary>
    public class WizardAlarmTypeStepVm : WizardAlarmRulePageBase
    {
        private readonly ObservableCollection<WisardAlarmTypeItem> _types = new ObservableCollection<WisardAlarmTypeItem>();
        private WisardAlarmTypeItem _selectedItem;

        /// <summary>
        /// The rule's current type starts selected.
        /// </summary>
        public WizardAlarmTypeStepVm(int number, IWizardAlarmRules wisardAlarmRules)
            : base(number, wisardAlarmRules)
        {
            var currentType = wisardAlarmRules != null ? wisardAlarmRules.Type : MarshalAlarmEventType.Detection;

            _types.Add(new WisardAlarmTypeItem(Resources.WizardAlarmTemplateStepVm_Detection, MarshalAlarmEventType.Detection, currentType == MarshalAlarmEventType.Detection));
            _types.Add(new WisardAlarmTypeItem(Resources.WizardAlarmTemplateStepVm_External, MarshalAlarmEventType.External, currentType == MarshalAlarmEventType.External));
            _types.Add(new WisardAlarmTypeItem(Resources.WizardAlarmTemplateStepVm_Input, MarshalAlarmEventType.Input, currentType == MarshalAlarmEventType.Input));

            _selectedItem = _types.FirstOrDefault(t => t.IsChecked);
        }

        public override string DisplayName
        {
            get { return Resources.WisardAlarmTypeStepBaseVm_DisplayName; }
        }

        public ObservableCollection<WisardAlarmTypeItem> Types
        {
            get { return _types; }
        }

        /// <summary>
        /// Selecting an item checks it and unchecks the others. While an existing rule is edited
        /// its type stays as it is.
        /// </summary>
        public WisardAlarmTypeItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value == null || IsEditor)
                {
                    return;
                }

                _selectedItem = value;
                foreach (var item in _types)
                {
                    item.IsChecked = item == value;
                }
                RaisePropertyChanged("SelectedItem");
            }
        }

        public override bool IsValid()
        {
            return SelectedItem != null;
        }

        /// <summary>
        /// Written at once, so the context sees the new type when it picks the next steps.
        /// </summary>
        public override void ApplyChanges()
        {
            _wisardAlarmRules.AddEventType(SelectedItem.Type);
        }
    }
}
