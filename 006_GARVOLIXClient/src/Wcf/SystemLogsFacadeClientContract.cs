/*
 * Client proxy for the system log service that forwards each ISystemLogFacade call unchanged
 * through the inherited wrapper.Execute. It covers reading the event-type filter and log entries,
 * clearing entries by a day count, adding a record, and loading and saving log settings. The class
 * keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Wcf
{
	public class SystemLogsFacadeClientContract : ClientContract<ISystemLogFacade>, ISystemLogFacade
	{
		public SystemLogsFacadeClientContract(ServerMetadata serverMetadata)
			: base(serverMetadata, System.ServiceModel.TransferMode.Buffered)
		{
		}

		protected override string WcfEndpointName
		{
			get { return "SystemLogsFacade"; }
		}

		public List<MarshalEventGeneralType> GetFilter()
		{
			return wrapper.Execute(proxy => proxy.GetFilter());
		}

		/// <summary>
		/// start, end, types and count all go to the service as given. This class does not check
		/// that start precedes end or that count is positive.
		/// </summary>
		public List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types, int count)
		{
			return wrapper.Execute(proxy => proxy.GetAll(start, end, types, count));
		}

		public bool Clear(int day)
		{
			return wrapper.Execute(proxy => proxy.Clear(day));
		}

		/// <summary>
		/// Each optional argument defaults to null and is forwarded as null.
		/// </summary>
		public void AddLogRecord(DateTime dateTime, SystemLogEventTypes eventType, string userName, string[] messageParameters = null,
			MarshalDevice device = null, MarshalChannel channel = null)
		{
			wrapper.Execute(proxy => proxy.AddLogRecord(dateTime, eventType, userName, messageParameters, device, channel));
		}

		public MarshalSystemLogSettings LoadSettings()
		{
			return wrapper.Execute(proxy => proxy.LoadSettings());
		}

		public Guid SaveSettings(MarshalSystemLogSettings settings)
		{
			return wrapper.Execute(proxy => proxy.SaveSettings(settings));
		}
	}
}
