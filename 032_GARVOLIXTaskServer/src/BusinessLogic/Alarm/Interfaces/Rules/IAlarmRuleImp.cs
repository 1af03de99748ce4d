/*
 * Extends the alarm rule facade with lookups by Guid, device, template and schedule. It adds maps
 * from each active device to Int32 lists for detection and input rules, a schedule setter, a
 * per-channel detection toggle and a cache clear.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules
{
    interface IAlarmRuleImp : IAlarmRuleFacade
    {
        /// <summary>
        /// isLoadChild defaults to true.
        /// </summary>
        MarshalAlarmRule GetByGuid(Guid guid, bool isLoadChild = true);
        
        Dictionary<MarshalDevice, List<Int32>> ActiveDeviceByDetectionInRules();
        
        Dictionary<MarshalDevice, List<Int32>> ActiveDeviceByInputInRules();

        List<MarshalAlarmRule> GetByDeviceWithRecording(Guid deviceGuid);

        bool IsActiveTrigger(Guid channelGuid);

        List<MarshalAlarmRule> GetByTemplate(Guid templateId);

        List<MarshalAlarmRule> GetBySchedule(Guid guid);

        void SetSchedule(Guid alarmRuleGuid, Guid scheduleGuid);

        void ToggleDetectionRules(Guid channelGuid, Boolean enable);

        void ClearGetAllCache();
    }
}
