/*
 * Record-event trigger service with no members of its own. All of its behaviour comes from the
 * event trigger base, typed to record-event triggers and their repository.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates
{
    class TriggerRecordEventImp : TriggerEventBaseImp<MarshalTriggerRecordEvent, ITriggerRecordEventRepository>,
        ITriggerRecordEventImp
    {
    }
}
