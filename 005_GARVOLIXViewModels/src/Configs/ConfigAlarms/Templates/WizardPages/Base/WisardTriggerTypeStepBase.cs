using System.Collections.ObjectModel;
using System.Linq;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages.Base
{
    /// <summary>
    /// Базовый класс шага выбора типа триггера. The chosen type picks the wizard's further steps.
    /// </summary>
    public abstract class WisardTriggerTypeStepBase : WisardTriggerPageBase
    {
        private readonly ObservableCollection<WisardTriggerTypeItem> _types = new ObservableCollection<WisardTriggerTypeItem>();
        private WisardTriggerTypeItem _selectedItem;

        /// <summary>
        /// Offers the trigger types the wizard has steps for; the wizard's current type starts
        /// selected.
        /// </summary>
        protected WisardTriggerTypeStepBase(int number, IWizardTriggers wisardTriggers)
            : base(number, wisardTriggers)
        {
            _types.Add(new WisardTriggerTypeItem(Resources.WisardTriggerTypeStep_RecordChannel, WizardTriggerType.Record));
            _types.Add(new WisardTriggerTypeItem(Resources.WisardTriggerTypeStep_AlarmWindow, WizardTriggerType.Alarm));
            _types.Add(new WisardTriggerTypeItem(Resources.WisardTriggerTypeStep_OpenWindow, WizardTriggerType.OpenWindow));
            _types.Add(new WisardTriggerTypeItem(Resources.WisardTriggerTypeStep_PlaySound, WizardTriggerType.PlaySound));
            _types.Add(new WisardTriggerTypeItem(Resources.WisardTriggerTypeStep_PresetTransfer, WizardTriggerType.PresetTransfer));

            _selectedItem = _types.FirstOrDefault(t => t.Type == wisardTriggers.Type);
            if (_selectedItem != null)
            {
                _selectedItem.IsChecked = true;
            }
        }

        public override string DisplayName
        {
            get { return Resources.WisardTriggerTypeStep_Header; }
        }

        public ObservableCollection<WisardTriggerTypeItem> Types
        {
            get { return _types; }
        }

        /// <summary>
        /// Selecting an item checks it and unchecks the others. While a trigger is edited its type
        /// stays as it is.
        /// </summary>
        public WisardTriggerTypeItem SelectedItem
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
            _wisardTriggers.Type = SelectedItem.Type;
        }
    }

    /// <summary>
    /// Элемент списка типов триггера.
    /// </summary>
    public class WisardTriggerTypeItem
    {
        public bool IsChecked { get; set; }
        public string Name { get; private set; }
        public WizardTriggerType Type { get; private set; }

        public WisardTriggerTypeItem(string name, WizardTriggerType type)
        {
            Name = name;
            Type = type;
        }
    }
}
