/*
 * Client-side WCF proxy for the alarm rule execution service. Each method forwards its arguments
 * unchanged to the same-named operation of IAlarmServiceExecuteFacade through the base class's
 * wrapper, so this class keeps no state of its own. Start and stop calls come in detection, input
 * and external source variants, and there is also a rule variant for starting. The endpoint comes
 * from WcfEndpointName, and the constructor fixes buffered transfer mode.
 */
using System;
using System.ServiceModel;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Wcf.Contracts;

namespace GARVOLIX.TaskServer.Wcf
{
	public class AlarmServiceExecuteFacadeClientContract : ClientContract<IAlarmServiceExecuteFacade>, IAlarmServiceExecuteFacade
	{
		/// <summary>
		/// ServerMetadata identifies the remote node and goes to the base constructor with
		/// TransferMode.Buffered, so whole messages are buffered rather than streamed.
		/// </summary>
		public AlarmServiceExecuteFacadeClientContract(ServerMetadata serverMetadata)
		: base(serverMetadata, TransferMode.Buffered)
		{	}

		/// <summary>
		/// Gives the base class its endpoint name, the AlarmServiceExecuteFacadeServer constant,
		/// which differs from the facade's interface name.
		/// </summary>
		protected override string WcfEndpointName
		{
			get
			{
				return TaskServerNetworkConstans.AlarmServiceExecuteFacade;
			}
		}
		public void StartSync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceDetection source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StartSync(source, date));
		}

		public void StartAsync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceDetection source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StartAsync(source, date));
		}

		public void StartSync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StartSync(source, date));
		}

		public void StartAsync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StartAsync(source, date));
		}

		/// <summary>
		/// External-source and rule starts also carry the external event Guid, which is passed
		/// through as is.
		/// </summary>
		public void StartSync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceExternal source, DateTime date, Guid externalEvent)
		{
			wrapper.Execute((proxy) => proxy.StartSync(source, date, externalEvent));
		}

		public void StartAsync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceExternal source, DateTime date, Guid externalEvent)
		{
			wrapper.Execute((proxy) => proxy.StartAsync(source, date, externalEvent));
		}

		public void StartSync(MarshalAlarmRule rule, DateTime date, Guid externalEvent)
		{
			wrapper.Execute((proxy) => proxy.StartSync(rule, date, externalEvent));
		}

		public void StartAsync(MarshalAlarmRule rule, DateTime date, Guid externalEvent)
		{
			wrapper.Execute((proxy) => proxy.StartAsync(rule, date, externalEvent));
		}

		public void StopAsync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceDetection source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StopAsync(source, date));
		}

		public void StopSync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceDetection source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StopSync(source, date));
		}

		public void StopAsync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StopAsync(source, date));
		}

		public void StopSync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceInput source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StopSync(source, date));
		}

		/// <summary>
		/// Unlike the matching start call, stopping an external source sends only the source and
		/// the date, with no external event Guid.
		/// </summary>
		public void StopAsync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceExternal source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StopAsync(source, date));
		}

		public void StopSync(GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources.MarshalAlarmSourceExternal source, DateTime date)
		{
			wrapper.Execute((proxy) => proxy.StopSync(source, date));
		}

	}
}
