/*
 * Chooses the RTSP-based or SDK-based implementation from one flag, with one overload for live
 * channels and one for recorded files starting at a given position.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using System;
using GARVOLIX.TaskServer.Retranslator.Factory.LocalFile;
using GARVOLIX.TaskServer.Retranslator.Factory.Online;

namespace GARVOLIX.TaskServer.Retranslator.Factory
{
	class RetranslatorStreamFactory
	{
		internal static BaseOnlineChannelStreamer Create(bool isRtsp, MarshalStartNodeOnlineInfo startOnlineInfo, RetranslatorId retranslatorId, bool isTcp)
		{
			// The cast gives the conditional a common type, since neither concrete class converts
			// to the other.
			return isRtsp
					   ? (BaseOnlineChannelStreamer)new OnlineChannelStreamerByRtsp(startOnlineInfo, retranslatorId, isTcp)
					   : new OnlineChannelStreamerBySdk(startOnlineInfo, retranslatorId, isTcp);
		}

		internal static BaseLocalFileStreamer Create(bool isRtsp, MarshalRecordFile recordFile, DateTime position, RetranslatorId retranslatorId)
		{
			return isRtsp
					   ? (BaseLocalFileStreamer)new LocalFileStreamerByRtspFile(recordFile, position, retranslatorId)
					   : new LocalFileStreamerBySdk(recordFile, position, retranslatorId);
		}
	}

}
