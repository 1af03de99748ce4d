/*
 * WCF contract for channel data: record files, recording state, saving and loading channels, and
 * their streams and stream parameters.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using System.Diagnostics.CodeAnalysis;

namespace GARVOLIX.TaskServer.Interface.Interfaces
{
    #region Interface - IChannelFacade
	
	[ServiceContract]
    public interface IChannelFacade
    {
		[OperationContract]
        List<MarshalDeviceRecord> QueryRecordFiles(Guid channel, DateTime start, DateTime end);

        [OperationContract]
        bool IsRecording(Guid channel, MarshalRecordEventType eventType);

        /// <summary>
        /// Renamed because the other IsRecording overload would otherwise give WCF two operations
        /// with one name.
        /// </summary>
        [OperationContract(Name = "IsRecordingChannel")]
        bool IsRecording(Guid channel);

        [OperationContract]
        Guid Save(MarshalChannel channel);

		[OperationContract]
		MarshalChannel GetByGuid(Guid guid);

        [OperationContract]
        List<MarshalChannel> GetByDeviceGuid(Guid deviceGuid);

        [OperationContract]
        List<MarshalStream> LoadStreams(Guid channelGuid);

        /// <summary>
        /// Like GetVendorRtspLink, this takes a MarshalStreamTypes value alongside the channel
        /// Guid.
        /// </summary>
        [OperationContract]
        StreamInfoHelper GetStreamParameters(Guid guidChannel, MarshalStreamTypes mStreamType);

        [OperationContract]
        string GetVendorRtspLink(Guid guidChannel, MarshalStreamTypes streamType);
    }

	#endregion
}
