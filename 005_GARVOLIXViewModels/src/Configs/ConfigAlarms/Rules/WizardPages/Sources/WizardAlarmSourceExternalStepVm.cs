/*
 * Step for choosing the external user that triggers the rule. It lists every external user as an
 * item and preselects the user of the rule's first external source. On apply it hands back exactly
 * one external source for the chosen user, so only a single selection is supported, unlike the
 * tree-based steps.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.Client.Security;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Sources
{
    public class WizardAlarmSourceExternalStepVm:WizardAlarmSourceStepBaseVm
    {
        private WisardAlarmExternalItem _selectedItem;
        private readonly ReadOnlyCollection<clAlarmSourceExternal> _alarmSource;

        private readonly ObservableCollection<WisardAlarmExternalItem> _source = new ObservableCollection<WisardAlarmExternalItem>();
        public ObservableCollection<WisardAlarmExternalItem> Source
        {
            get { return _source; }
        }
        /// <summary>
        /// Null assignments are ignored, so once a user is chosen the selection cannot be cleared
        /// through the binding and IsValid stays true.
        /// </summary>
        public WisardAlarmExternalItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }

        public WizardAlarmSourceExternalStepVm(int number, IWizardAlarmRules wisardAlarmRules):base(number,wisardAlarmRules)
        {
            var users = clUser.GetExternalUsers();
            foreach (var user in users)
            {
                Source.Add(new WisardAlarmExternalItem(user));
            }

            var source = _wisardAlarmRules.GetAlarmSources<clAlarmSourceExternal>().FirstOrDefault();
            if (source != null)
            {
                // If the stored user is not among the external users, FirstOrDefault gives null
                // and the setter leaves nothing selected.
                SelectedItem = Source.FirstOrDefault(s => s.User.Guid == source.UserGuid);
            }

            _alarmSource = wisardAlarmRules.GetAlarmSources<clAlarmSourceExternal>().AsReadOnly();
        }

        public override bool IsValid()
        {
            return SelectedItem!=null;
        }

        /// <summary>
        /// Relies on SelectedItem being set, which IsValid reports.
        /// </summary>
        public override void ApplyChanges()
        {
            _wisardAlarmRules.AddSource(CreateSources(SelectedItem.User));
        }
        protected List<clAlarmSourceBase> CreateSources(clUser user)
        {
            // An existing source for the same user Guid is reused so its Guid survives re-editing;
            // otherwise a new source marked IsCreated with a fresh Guid is built.
            clAlarmSourceExternal s = _alarmSource.FirstOrDefault(t => t.UserGuid == user.Guid) ??
                                      new clAlarmSourceExternal
                                          {
                                              IsCreated = true,
                                              Guid = System.Guid.NewGuid(),
                                              User = user,
                                              UserGuid = user.Guid
                                          };
            return new List<clAlarmSourceBase>{s};
        }
    }
}
