/*
 * Play-sound trigger service on the plain trigger base. Its FillData override has an empty body,
 * so loaded play-sound triggers get no extra data filled in.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.Repository.Interfaces.Alarm.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates.Base;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Templates
{
    class TriggerPlaySoundImp : TriggerBaseImp<MarshalTriggerPlaySound, ITriggerPlaySoundRepository>,
        ITriggerPlaySoundImp
    {
        /// <summary>
        /// The empty body replaces the base fill step for this trigger type.
        /// </summary>
        protected override void FillData(MarshalTriggerPlaySound mEntity, bool isLoadChild = true)
        {
        }
    }
}
