/*
 * Forwards channel requests to the IChannelImp taken from the server's IoC container. These cover
 * finding a channel's recorded files in a time range, asking whether a channel is recording (in
 * general or for one event type), saving and reading channels, and listing a device's channels.
 * They also cover loading stream lists, reading stream parameters and building a vendor RTSP link
 * for a stream type. Nothing is checked here; arguments, results and exceptions pass through
 * unchanged.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;


namespace GARVOLIX.TaskServer.TaskServerFacade.Devices
{
	/// <summary>
	/// Channels entry point; every call is passed to the channel business logic.
	/// </summary>
	public class ChannelFacade : IChannelFacade
	{
		/// <summary>
		/// Resolved once per facade instance at construction and shared by all calls.
		/// </summary>
		private readonly IChannelImp _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();

		/// <summary>
		/// start and end go through as given; neither their order nor their time zone is checked
		/// here.
		/// </summary>
		public List<MarshalDeviceRecord> QueryRecordFiles(Guid channel, DateTime start, DateTime end)
		{
			return _channelImp.QueryRecordFiles(channel, start, end);
		}

		/// <summary>
		/// The two IsRecording overloads differ only in the event type argument, and the business
		/// logic answers both.
		/// </summary>
		public bool IsRecording(Guid channel, MarshalRecordEventType eventType)
		{
			return _channelImp.IsRecording(channel, eventType);
		}

		public bool IsRecording(Guid channel)
		{
			return _channelImp.IsRecording(channel);
		}

		public Guid Save(MarshalChannel channel)
		{
			return _channelImp.Save(channel);
		}

		public MarshalChannel GetByGuid(Guid guid)
		{
			return _channelImp.GetByGuid(guid);
		}

		public List<MarshalChannel> GetByDeviceGuid(Guid deviceGuid)
		{
			return _channelImp.GetByDeviceGuid(deviceGuid);
		}

		public List<MarshalStream> LoadStreams(Guid channelGuid)
		{
			return _channelImp.LoadStreams(channelGuid);
		}

		public StreamInfoHelper GetStreamParameters(Guid guidChannel, MarshalStreamTypes mStreamType)
		{
			return _channelImp.GetStreamParameters(guidChannel, mStreamType);
		}

		public string GetVendorRtspLink(Guid guidChannel, MarshalStreamTypes streamType)
		{
			return _channelImp.GetVendorRtspLink(guidChannel, streamType);
		}
	}
}
