/*
 * Adds to the template trigger facade the same two deletions, by config client Guid and by
 * SurvGrid Guid.
 */
using System;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates
{
    interface IAlarmTemplateTriggerImp : IAlarmTemplateTriggerFacade
    {
        void DeleteConfigClient(Guid configClientGuid);
        void DeleteTriggersWithSurvGrid(Guid survGrid);
    }
}
