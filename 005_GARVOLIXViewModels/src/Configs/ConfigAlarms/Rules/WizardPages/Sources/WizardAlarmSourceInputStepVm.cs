/*
 * Step for the alarm-input source: the tree lists the alarm inputs of devices, and each checked
 * node becomes an input source identified by its device and input number. It follows the same
 * pattern as the detection step, except that the match key is the pair of device and input number.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Base;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigAlarms;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigAlarms.Data;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages.Sources
{
    /// <summary>
    /// Вью-Модель шага выбора источника "Вход сигнала тревоги"
    /// </summary>
    public class WizardAlarmSourceInputStepVm
        : WizardTreeSourceStepBase<INodeAlarmNumber, clAlarmSourceInput>
    {
        public WizardAlarmSourceInputStepVm(int number, IWizardAlarmRules wisardAlarmRules)
            : base(number, wisardAlarmRules, new TreeAlarmNumberVm())
        {
        }

        protected override bool SourceEquals(ItemData itemData, clAlarmSourceInput source)
        {
            var item = itemData as INodeAlarmNumber;
            if (item == null || source == null)
            {
                return false;
            }
            // Both parts must match: a source for input 3 of a device does not match the node for
            // input 4 of the same device.
            return source.Device != null && source.Device.Equals(item.Device) &&
                   source.AlarmInputNumber == item.AlarmInputNumber;
        }

        protected override List<clAlarmSourceBase> CreateSources(List<INodeAlarmNumber> items)
        {
            var alarmList = new List<clAlarmSourceBase>();
            foreach (var item in items)
            {
                // Looking up by device Guid plus input number reuses an existing source; a node
                // with no such source gets a new one marked IsCreated with a fresh Guid.
                var source = _alarmSource.FirstOrDefault(s => s.GuidDevice == item.Device.Guid && s.AlarmInputNumber == item.AlarmInputNumber);
                if (source != null)
                {
                    alarmList.Add(source);
                }
                else
                {
                    var inp = new clAlarmSourceInput
                                  {
                                      IsCreated = true,
                                      Guid = System.Guid.NewGuid(),
                                      Device = item.Device,
                                      GuidDevice = item.Device.Guid,
                                      AlarmInputNumber = item.AlarmInputNumber
                                  };
                    alarmList.Add(inp);
                }
            }
            return alarmList;
        }
    }
}
