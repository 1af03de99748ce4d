/*
 * Open-window trigger service built on the window trigger base. It adds bulk deletion of the
 * triggers tied to one surveillance grid. Matching triggers are loaded and filled, then each is
 * marked deleted and saved through the inherited Save.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates
{
    class TriggerOpenWindowImp : TriggerWindowBaseImp<MarshalTriggerOpenWindow, ITriggerOpenWindowRepository>, 
        ITriggerOpenWindowImp
    {
        public void DeleteTriggersWithSurvGrid(Guid survGrid)
        {
            var triggers = GetBySurvGrid(survGrid);
            foreach (var trigger in triggers)
            {
                trigger.SetDeleted();
                Save(trigger);
            }
        }

        /// <summary>
        /// The triggers are fetched by grid Guid from _repository, and each one is filled before
        /// the list is returned.
        /// </summary>
        private List<MarshalTriggerOpenWindow> GetBySurvGrid(Guid survGrid)
        {
            var triggers = _repository.GetBySurvGrid(survGrid);
            foreach (var trigger in triggers)
            {
                FillData(trigger);
            }
            return triggers;
        }
    }
}
