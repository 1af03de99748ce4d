/*
 * List item that pairs a display name with an alarm event type and a mutable checked flag, which
 * starts unchecked unless the caller passes true.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages
{
    /// <summary>
    /// Элемент списка типов сигнала тревоги
    /// </summary>
    public class WisardAlarmTypeItem
    {
        public bool IsChecked { get; set; }
        public string Name { get; private set; }
        public MarshalAlarmEventType Type { get; private set; }

        public WisardAlarmTypeItem(string name, MarshalAlarmEventType type, bool isChecked = false)
        {
            IsChecked = isChecked;
            Type = type;
            Name = name;
        }
    }
}
