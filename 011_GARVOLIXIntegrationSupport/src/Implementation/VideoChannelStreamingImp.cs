/*
 * Starts a live retranslation of one camera channel's stream and returns either a network endpoint
 * or an RTSP link to the caller. Both public methods follow the same steps: resolve the channel,
 * check the session against the channel's Guid, and pick a stream with GetChannelStream. They then
 * run StartOnlineRetranslatorServerTask synchronously and copy its result into the output
 * document. A missing stream, or an empty RTSP link, is logged against the session and raises
 * StreamNotFoundException.
 */
using System;
using System.Linq;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationInterface.XmlSchemas.Video;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.IntegrationSupport.Implementation
{
	/// <summary>
	/// Содержит в себе функции для работы со стримингом по протоколу GARVOLIX.
	/// ТОЛЬКО для работы в синхронном режиме.
	/// </summary>
	internal class VideoChannelStreamingImp : ImplementationBase
	{
        /// <summary>
        /// Создает ретранслятор для трансляции потока указанной камеры.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
		public ChannelStreamingStartOut VideoStreamingStart(ChannelStreamingStartIn documentIn, ChannelStreamingStartOut documentOut)
		{
			MarshalChannel channel = GetChannel(documentIn.DeviceGuid, documentIn.ChannelNumber);
			CheckAllowChannel(documentIn.Header.Session, channel.Guid);
		    // In this method the retranslator is requested from the server node handling this
		    // call, not from the server that owns the device.
		    var serverId = ServerNodeParameters.Instance.CurrentServer.ServerId;

			// Any StreamNumber other than 0 selects the first extra stream; see GetChannelStream.
			var stream = GetChannelStream(documentIn.StreamNumber, channel);

			if (stream == null)
			{
                _loggerHelper.WriteLog(documentIn.Header.Session, TaskServer.Core.Resource.VideoChannelStreamingImp_StreamNotAvailableForDeviceChannelDevice,
                    documentIn.StreamNumber, documentIn.ChannelNumber, documentIn.DeviceGuid);
				throw new StreamNotFoundException();
			}

            // Запросим трансляцию.
            var onlineRetranslatorInfo = new MarshalObjects.Marshal.Retranslator.MarshalStartOnlineInfo(channel.Guid, (uint)stream.Type);
		    // The stream type is cast to uint for the start info, and each request carries a newly
		    // generated Guid. The task is run synchronously, and its IPEndPoint is read right
		    // after it returns.
		    var semaTask = MarshalObjects.Tasks.Retranslator.StartOnlineRetranslatorServerTask.RunSync(
                serverId, onlineRetranslatorInfo, "external_client", Guid.NewGuid());

            // Only the endpoint comes from the task; channel number, device Guid and stream number
            // are echoed back unchanged from the input.
            documentOut.EndPointAdress = semaTask.IPEndPoint.Address.ToString();
            documentOut.EndPointPort = semaTask.IPEndPoint.Port;
            documentOut.ChannelNumber = documentIn.ChannelNumber;
            documentOut.DeviceGuid = documentIn.DeviceGuid;
            documentOut.StreamNumber = documentIn.StreamNumber;

			return documentOut;
		}

        /// <summary>
        /// Отправляет запрос на трансляцию RTSP-потока.
        /// </summary>
        /// <param name="documentIn"></param>
        /// <param name="documentOut"></param>
        /// <returns></returns>
        public ChannelRtspStreamingStartOut VideoRtspStartStreaming(ChannelRtspStreamingStartIn documentIn, ChannelRtspStreamingStartOut documentOut)
        {
            MarshalChannel channel = GetChannelFromDb(documentIn.ChannelGuid);
            CheckAllowChannel(documentIn.Header.Session, channel.Guid);
            // Unlike VideoStreamingStart, the retranslator is started on the server coupled to the
            // channel's device, which can differ from the node handling this call.
            var serverId = channel.CoupledDevice.Server.ServerId;
            MarshalStream stream = GetChannelStream(documentIn.StreamNumber, channel);

            if (stream == null)
            {
                _loggerHelper.WriteLog(documentIn.Header.Session,
                    TaskServer.Core.Resource.VideoChannelStreamingImp_StreamNotAvailableForDeviceChannel,
                    documentIn.StreamNumber, documentIn.ChannelGuid);
                throw new StreamNotFoundException();
            }

            // Запросим трансляцию.
            var onlineRetranslatorInfo = new MarshalObjects.Marshal.Retranslator.MarshalStartOnlineInfo(channel.Guid, (uint)stream.Type);
            var semaTask = MarshalObjects.Tasks.Retranslator.StartOnlineRetranslatorServerTask.RunSync(
                serverId, onlineRetranslatorInfo, "external_client", Guid.NewGuid());

            // Проверка простенькая - path не должен быть пустым, иначе ничего трансляться не будет
            if (String.IsNullOrEmpty(semaTask.RtspLink))
            {
                _loggerHelper.WriteLog(documentIn.Header.Session,
                    TaskServer.Core.Resource.VideoChannelStreamingImp_RtspLinkNotReceivedForChannel,
                    documentIn.StreamNumber, documentIn.ChannelGuid);
                throw new StreamNotFoundException();
            }

            documentOut.Uri = semaTask.RtspLink;
            documentOut.ChannelGuid = documentIn.ChannelGuid;
            documentOut.StreamNumber = documentIn.StreamNumber;

            return documentOut;
        }


		private MarshalStream GetChannelStream(int streamNumber, MarshalChannel deviceChannel)
		{
            // Maps the number onto a type: 0 gives MainStream, while 1, 2 or -1 all give
            // ExtraStream1.
            var streamType = 
                streamNumber == 0 ? MarshalStreamTypes.MainStream : MarshalStreamTypes.ExtraStream1;
			// Returns null when the channel has no stream of that type; both callers check for
			// that null.
			return deviceChannel.Streams.FirstOrDefault(st => st.Type == streamType);
		}
	}
}
