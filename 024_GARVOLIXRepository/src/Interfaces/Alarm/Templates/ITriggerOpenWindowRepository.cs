/*
 * Specializes the trigger repository contract for open-window triggers, adding a list lookup by
 * SurvGrid GUID.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;

namespace GARVOLIX.Repository.Interfaces.Alarm.Templates
{
    public interface ITriggerOpenWindowRepository : ITriggerBaseRepository<MarshalTriggerOpenWindow>
    {
        List<MarshalTriggerOpenWindow> GetBySurvGrid(Guid survGridGuid);        
    }
}
