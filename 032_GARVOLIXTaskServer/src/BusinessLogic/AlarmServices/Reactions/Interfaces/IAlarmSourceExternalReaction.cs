using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces
{
    /// <summary>
    /// Reactions to a user's external trigger.
    /// </summary>
    interface IAlarmSourceExternalReaction : IAlarmSourceReactionBase<MarshalAlarmSourceExternal>
    {
    }
}
