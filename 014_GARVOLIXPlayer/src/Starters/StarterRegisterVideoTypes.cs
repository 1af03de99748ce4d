/*
 * Rebuilds the shared video type table. Clear empties VideoTypeHolder, and then four record event
 * types (Ordinary, Alarm, MoveDetection and ManualRecord) are each stored under their own key.
 * Each entry carries a resource label, a distinct integer from 0 to 3 and a colour string;
 * whichever registrar clears the holder last decides what the table holds.
 */
using GARVOLIX.Controls.Resources;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Player.Starters
{
    /// <summary>
    /// Регистрирует типы видеоданных общие.
    /// </summary>
    public static class StarterRegisterVideoTypes
    {
        public static void RegisterVideoTypes()
        {
            VideoTypeHolder.Instance.Clear();
            //Регистрация типов видеоданных
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.Ordinary, new VideoTypeData(MarshalRecordEventType.Ordinary, UiCoreResource.StatusSchedule, 0, "#00FF33"));
            // In each line the key and the first VideoTypeData argument are the same event type.
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.Alarm, new VideoTypeData(MarshalRecordEventType.Alarm, UiCoreResource.StatusAlarm, 3, "#FD561E"));
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.MoveDetection, new VideoTypeData(MarshalRecordEventType.MoveDetection, UiCoreResource.StatusMove, 2, "#F7B757"));
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.ManualRecord, new VideoTypeData(MarshalRecordEventType.ManualRecord, UiCoreResource.StatusHandle, 1, "#3699FF"));
        }
    }
}
