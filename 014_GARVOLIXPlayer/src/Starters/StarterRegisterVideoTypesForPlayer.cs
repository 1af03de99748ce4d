/*
 * Rebuilds the shared video type table for the player, as Starter.Start does through
 * RegisterVideoTypes. After Clear it stores five record event types under their own keys, each
 * with a resource label and a distinct integer from 0 to 4 but no colour argument. Compared with
 * StarterRegisterVideoTypes it adds ExternalClient, which takes 4.
 */
using GARVOLIX.Controls.Resources;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;

namespace GARVOLIX.Player.Starters
{
    /// <summary>
    /// Регистрирует типы видеоданных для плеера.
    /// </summary>
    public class StarterRegisterVideoTypesForPlayer
    {
        public static void RegisterVideoTypes()
        {
            // Because the holder is cleared first, calling this twice still leaves five entries
            // rather than duplicates.
            VideoTypeHolder.Instance.Clear();
            //Регистрация типов видеоданных
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.Ordinary, new VideoTypeData(MarshalRecordEventType.Ordinary, UiCoreResource.StatusSchedule, 0));
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.Alarm, new VideoTypeData(MarshalRecordEventType.Alarm, UiCoreResource.StatusAlarm, 3));
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.ExternalClient, new VideoTypeData(MarshalRecordEventType.ExternalClient, UiCoreResource.StatusExternalClient, 4));
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.MoveDetection, new VideoTypeData(MarshalRecordEventType.MoveDetection, UiCoreResource.StatusMove, 2));
            VideoTypeHolder.Instance.SetData(MarshalRecordEventType.ManualRecord, new VideoTypeData(MarshalRecordEventType.ManualRecord, UiCoreResource.StatusHandle, 1));
        }
    }
}
