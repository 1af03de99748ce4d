/*
 * Implements IArchiveEventFacade on the client by forwarding each call to the server-side service
 * with the same interface. The constructor hands the server metadata and buffered transfer mode to
 * ClientContract, and the endpoint name comes from the WcfEndpointName override. Every method
 * passes a lambda over its own arguments to the inherited wrapper.Execute, then returns that
 * call's result unchanged.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using System.ServiceModel;

namespace GARVOLIX.Client.Wcf
{
	public class ArchiveEventFacadeClientContract : ClientContract<IArchiveEventFacade>, IArchiveEventFacade
	{
		/// <summary>
		/// Buffered mode makes WCF hold each whole message in memory before delivering it, so large
		/// event lists arrive complete rather than streamed.
		/// </summary>
		public ArchiveEventFacadeClientContract(ServerMetadata serverMetadata)
			: base(serverMetadata, TransferMode.Buffered)
		{
		}

		/// <summary>
		/// This constant is the only per-facade value given to the base class besides the metadata;
		/// the two sibling clients return their own names the same way.
		/// </summary>
		protected override string WcfEndpointName
		{
			get
			{
				return "ArchiveEventFacade";
			}
		}

		/// <summary>
		/// The null default applies only when the caller's static type is this class; a call
		/// through IArchiveEventFacade uses that interface's own default. Null is forwarded to the
		/// server as-is.
		/// </summary>
		public IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
		{
			return wrapper.Execute(proxy => proxy.GetArchiveEvents(channelGuid, fromDt, toDt, recordEventType));
		}

		public IList<MarshalArchiveEvent> GetArchiveEvents(Guid channelGuid, DateTime date)
		{
			return wrapper.Execute(proxy => proxy.GetArchiveEvents(channelGuid, date));
		}

		public List<DateTime> GetEventsByDay(List<Guid> channels, DateTime fromDt, DateTime toDt)
		{
			return wrapper.Execute(proxy => proxy.GetEventsByDay(channels, fromDt, toDt));
		}

		public bool HasEvents(Guid channelGuid, DateTime fromDt, DateTime toDt)
		{
			return wrapper.Execute(proxy => proxy.HasEvents(channelGuid, fromDt, toDt));
		}

		public MarshalArchiveEvent GetByExtGuid(Guid extGuid)
		{
			return wrapper.Execute(proxy => proxy.GetByExtGuid(extGuid));
		}

		public IList<MarshalArchiveEvent> GetGroupedRecordFilesFromInterval(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
		{
			return wrapper.Execute(proxy => proxy.GetGroupedRecordFilesFromInterval(channelGuid, fromDt, toDt, minGap));
		}

		public int CountEvents(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType = null)
		{
			return wrapper.Execute(proxy => proxy.CountEvents(channelGuid, fromDt, toDt, recordEventType));
		}

		/// <summary>
		/// Arguments keep the interface's order: minGapBetweenRecords comes before recordEventType
		/// here, but CountEventsIntersection below takes recordEventType before minGap, so
		/// positional calls must not be copied between the two.
		/// </summary>
		public IList<MarshalArchiveEvent> GetArchiveEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGapBetweenRecords, MarshalRecordEventType? recordEventType = null)
		{
			return wrapper.Execute(proxy => proxy.GetArchiveEventsIntersection(channelGuid, fromDt, toDt, minGapBetweenRecords, recordEventType));
		}

		public int CountRecordFilesGroupNumber(Guid channelGuid, DateTime fromDt, DateTime toDt, int minGap)
		{
			return wrapper.Execute(proxy => proxy.CountRecordFilesGroupNumber(channelGuid, fromDt, toDt, minGap));
		}

		public int CountEventsIntersection(Guid channelGuid, DateTime fromDt, DateTime toDt, MarshalRecordEventType? recordEventType, int minGap)
		{
			return wrapper.Execute(proxy => proxy.CountEventsIntersection(channelGuid, fromDt, toDt, recordEventType, minGap));
		}
	}
}
