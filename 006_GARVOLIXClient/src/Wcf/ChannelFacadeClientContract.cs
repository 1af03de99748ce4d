/*
 * Forwards each IChannelFacade call from the client to the server through the inherited wrapper.
 * It is built the same way as the other facade clients, with buffered transfer and the endpoint
 * name returned by WcfEndpointName. It keeps no state beyond what ClientContract holds: each
 * method builds a lambda over its arguments and returns whatever the proxy call yields.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using System.ServiceModel;

namespace GARVOLIX.Client.Wcf
{
	public class ChannelFacadeClientContract : ClientContract<IChannelFacade>, IChannelFacade
	{
		public ChannelFacadeClientContract(ServerMetadata serverMetadata)
			: base(serverMetadata, TransferMode.Buffered)
		{
		}

		protected override string WcfEndpointName
		{
			get
			{
				return "ChannelFacade";
			}
		}

		public List<MarshalDeviceRecord> QueryRecordFiles(Guid channel, DateTime start, DateTime end)
		{
			return wrapper.Execute(proxy => proxy.QueryRecordFiles(channel, start, end));
		}

		/// <summary>
		/// Both IsRecording overloads map one-to-one onto the proxy's overloads, and the argument
		/// count selects which one is called. Removing either overload here leaves the interface
		/// unimplemented.
		/// </summary>
		public bool IsRecording(Guid channel, MarshalRecordEventType eventType)
		{
			return wrapper.Execute(proxy => proxy.IsRecording(channel, eventType));
		}

		public bool IsRecording(Guid channel)
		{
			return wrapper.Execute(proxy => proxy.IsRecording(channel));
		}

		/// <summary>
		/// Returns the Guid produced by the server call; the MarshalChannel argument is sent
		/// exactly as given.
		/// </summary>
		public Guid Save(MarshalChannel channel)
		{
			return wrapper.Execute(proxy => proxy.Save(channel));
		}

		public MarshalChannel GetByGuid(Guid guid)
		{
			return wrapper.Execute(proxy => proxy.GetByGuid(guid));
		}

		public List<MarshalChannel> GetByDeviceGuid(Guid deviceGuid)
		{
			return wrapper.Execute(proxy => proxy.GetByDeviceGuid(deviceGuid));
		}

		public List<MarshalStream> LoadStreams(Guid channelGuid)
		{
			return wrapper.Execute(proxy => proxy.LoadStreams(channelGuid));
		}

		public StreamInfoHelper GetStreamParameters(Guid guidChannel, MarshalStreamTypes mStreamType)
		{
			return wrapper.Execute(proxy => proxy.GetStreamParameters(guidChannel, mStreamType));
		}

		public string GetVendorRtspLink(Guid guidChannel, MarshalStreamTypes streamType)
		{
			return wrapper.Execute(proxy => proxy.GetVendorRtspLink(guidChannel, streamType));
		}
	}
}
