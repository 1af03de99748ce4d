/*
 * Extends the alarm template facade with deletions keyed by a config client Guid and by a SurvGrid
 * Guid.
 */
using System;

using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates
{
    interface IAlarmTemplateImp : IAlarmTemplateFacade
    {
        void DeleteConfigClient(Guid configClientGuid);
        void DeleteTriggersWithSurvGrid(Guid survGrid);
    }
}
