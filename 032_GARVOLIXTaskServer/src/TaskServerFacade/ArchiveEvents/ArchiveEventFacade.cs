/*
 * Passes every archive event query unchanged to IArchiveEventImp: event lists, counts, day lists
 * and grouped record files for channels and time ranges. The facade adds no checks, conversions or
 * caching, so time ranges, gap values and the record type filter are interpreted only by the
 * business logic.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.BusinessLogic.ArchiveEvents.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.ArchiveEvents
{
	/// <summary>
	/// Archive events entry point; every call is passed to the archive event business logic.
	/// </summary>
	public class ArchiveEventFacade : IArchiveEventFacade
	{
		/// <summary>
		/// Resolved once per facade instance in the field initialiser and shared by every method.
		/// </summary>
		private readonly IArchiveEventImp _archiveEventImp = IoCServiceServer.Instance.Get<IArchiveEventImp>();

		/// <summary>
		/// The optional recordEventType defaults to null and is forwarded as given.
		/// </summary>
		public IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
		{
			return _archiveEventImp.GetArchiveEvents(channelGuid, fromDt, toDt, recordEventType);
		}

		/// <summary>
		/// minGapBetweenRecords is forwarded unchanged; its unit and meaning belong to the business
		/// logic.
		/// </summary>
		public IList<MarshalArchiveEvent> GetArchiveEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGapBetweenRecords, MarshalRecordEventType? recordEventType = null)
		{
			return _archiveEventImp.GetArchiveEventsIntersection(channelGuid, fromDt, toDt, minGapBetweenRecords, recordEventType);
		}

		public IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelGuid, DateTime date)
		{
			return _archiveEventImp.GetArchiveEvents(channelGuid, date);
		}

		/// <summary>
		/// The channel list is passed on as it is, including an empty or null list.
		/// </summary>
		public List<DateTime> GetEventsByDay(List<Guid> channels, DateTime fromDt, DateTime toDt)
		{
			return _archiveEventImp.GetEventsByDay(channels, fromDt, toDt);
		}

		public bool HasEvents(Guid channelGuid, DateTime fromDt, DateTime toDt)
		{
			return _archiveEventImp.HasEvents(channelGuid, fromDt, toDt);
		}

		public int CountEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
		{
			return _archiveEventImp.CountEvents(channelGuid, fromDt, toDt, recordEventType);
		}

		/// <summary>
		/// minGap is forwarded unchanged, as in the other grouping calls.
		/// </summary>
		public int CountRecordFilesGroupNumber(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
		{
			return _archiveEventImp.CountRecordFilesGroupNumber(channelGuid, fromDt, toDt, minGap);
		}

		public int CountEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, int minGap)
		{
			return _archiveEventImp.CountEventsIntersection(channelGuid, fromDt, toDt, recordEventType, minGap);
		}

		public MarshalArchiveEvent GetByExtGuid(Guid extGuid)
		{
			return _archiveEventImp.GetByExtGuid(extGuid);
		}

		/// <summary>
		/// Returns whatever grouping the business logic builds for the interval and gap; no further
		/// processing happens here.
		/// </summary>
		public IList<MarshalArchiveEvent> GetGroupedRecordFilesFromInterval(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
		{
			return _archiveEventImp.GetGroupedRecordFilesFromInterval(channelGuid, fromDt, toDt, minGap);
		}
	}
}
