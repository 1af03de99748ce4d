/*
 * Declares loading and saving of MarshalAlarmWindowSettings as one whole object, with no key and
 * no partial update.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules.Windows
{
    public interface IAlarmWindowSettingsImp
    {
        MarshalAlarmWindowSettings Load();

        void Save(MarshalAlarmWindowSettings data);
    }
}
