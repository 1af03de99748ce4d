/*
 * Handles creating, finding, saving and naming schedules by forwarding to an IScheduleImp that is
 * resolved once at construction. The check for whether rules use a schedule is the exception,
 * because it asks the alarm-rule facade instead. The class has no access modifier, so it is
 * internal to its assembly.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Schedules
{
	class ScheduleFacade : IScheduleFacade
	{
		private readonly IScheduleImp _scheduleImp = IoCServiceServer.Instance.Get<IScheduleImp>();

		public MarshalSchedule Create()
		{
			return _scheduleImp.Create();
		}

		public MarshalSchedule GetByGuid(Guid guid)
		{
			return _scheduleImp.GetByGuid(guid);
		}

		public Guid Save(MarshalSchedule schedule)
		{
			return _scheduleImp.Save(schedule);
		}

		public List<MarshalSchedule> GetAll()
		{
			return _scheduleImp.GetAll();
		}

		public MarshalSchedule GetScheduleByChannelGuid(Guid channelGuid)
		{
			return _scheduleImp.GetScheduleByChannelGuid(channelGuid);
		}

		public Dictionary<Guid, MarshalSchedule> GetChannelsBySchedules(Guid serverGuid)
		{
			return _scheduleImp.GetChannelsBySchedules(serverGuid);
		}

		public bool IsScheduleUsedInRules(Guid schedule)
		{
			// IAlarmRuleFacade is fetched from IoCServiceServer on every call instead of being
			// kept in a field the way _scheduleImp is.
			return IoCServiceServer.Instance.Get<IAlarmRuleFacade>().IsScheduleUsedInRules(schedule);
		}

		public bool HasChannelsIdsForScheduleId(Guid scheduleGuid)
		{
			return _scheduleImp.HasChannelsIdsForScheduleId(scheduleGuid);
		}

		public string GetNewName()
		{
			return _scheduleImp.GetNewName();
		}
	}
}
