/*
 * Describes a server-side request to start recording on one channel for a given record event type,
 * and carries that request between client and server. RunSync and RunAsync build the task and hand
 * it to the inherited run logic. Serialization appends a version mark, the channel and the event
 * type after the base data, and deserialization reads them back in the same order. Clones made for
 * sending to the server keep both fields.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.MarshalObjects.Utils;


namespace GARVOLIX.MarshalObjects.Tasks.Recording
{
	/// <summary>
	/// Запуск записи
	/// </summary>
	[Serializable]
	public class RecordingStartServerTask : ClientServerBizTask
	{
		public const string ID = "RecordingStartServerTask";
		public const string StageStart = "StageStart";
		/// <summary>
		/// Мы используем рутинную последовательность версий с пометками V0, V1, и т.п.
		/// </summary>
		private const string VersionMark_V0 = "V0";
		/// <summary>
		/// канал.
		/// </summary>
		public MarshalChannel Channel;
		/// <summary> Тип события записи</summary>
		public MarshalRecordEventType RecordEventType;
		/// <summary>
		/// Sets _sendOnServer and PopulateExceptions to true and TrackMode to None. The inherited
		/// ClientServerBizTask logic defines what these flags do.
		/// </summary>
		public RecordingStartServerTask(string serverId, MarshalChannel channel, MarshalRecordEventType recordEventType)
		    : base(ID, serverId)
		{
			Channel = channel;
			RecordEventType = recordEventType;
			_sendOnServer = true;
			PopulateExceptions = true;
			TrackMode = BpTrackMode.None;
		}

		protected override void SerializeInternal(CustomBinaryWriter bw)
		{
			base.SerializeInternal(bw);
			// The mark comes after the base data and before the fields, so DeserializeInternal can
			// check it first. The channel and the integer event type must stay in this order.
			bw.Write(VersionMark_V0);

			bw.WriteObject(Channel);
			bw.Write((int) RecordEventType);
		}

		protected RecordingStartServerTask(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Чтение из массива байт с контролем версий.
		/// </summary>
		/// <param name="br"></param>
		protected override void DeserializeInternal(CustomBinaryReader br)
		{
			base.DeserializeInternal(br);
			var mark = br.ReadString();
			switch (mark)
			{
				// V0 is the only known layout: the channel object, then the event type read as
				// Int32 and cast back. Any other mark, such as "V1", throws
				// DeserializeVersionException.
				case VersionMark_V0:
					Channel = br.ReadObject<MarshalChannel>();
					RecordEventType = (MarshalRecordEventType) br.ReadInt32();
					break;

				default:
					throw new DeserializeVersionException(GetType(), typeof(RecordingStartServerTask), mark);
			}
		}

		/// <summary>
		/// Фабричный метод для создания задачи. Вызывать обязательно для конкретного типа задачи!
		/// Новый метод вызывается когда задача запускается - с разными параметрами.
		/// </summary>
		/// <returns></returns>
		public override BizTask Clone(BpCloneContext cloneContext)
		{
			return new RecordingStartServerTask(this, cloneContext);
		}

		/// <summary>
		/// Копирующий конструктор.
		/// </summary>
		/// <param name="origin"></param>
		/// <param name="cloneContext"></param>
		public RecordingStartServerTask(RecordingStartServerTask origin, BpCloneContext cloneContext)
			: base(origin, cloneContext)
		{
			// The fields are copied only for the SendOnServer context. For any other context,
			// Channel stays null and RecordEventType keeps its default value.
			if (cloneContext == BpCloneContext.SendOnServer)
			{
				Channel = origin.Channel;
				RecordEventType = origin.RecordEventType;
			}
		}

		/// <summary>
		/// Выполнение синхронное.
		/// </summary>
		public static void RunSync(string serverId, MarshalChannel channel, MarshalRecordEventType recordEventType)
		{
			var task = new RecordingStartServerTask(serverId, channel, recordEventType);
			task.Run<RecordingStartServerTask>();
		}

		/// <summary>
		/// Выполнение асинхронное.
		/// </summary>
		public static BpExecuteState RunAsync(string serverId, MarshalChannel channel, MarshalRecordEventType recordEventType)
		{
			var task = new RecordingStartServerTask(serverId, channel, recordEventType);
			// Network-async mode is switched on before the run starts, and the returned state
			// object gives access to the run.
			task.SetNetworkAsync();
			return task.RunAsync();
		}

		/// <summary>
		/// Описание задачи.
		/// </summary>
		/// <returns>
		/// Строка с описанием задачи.
		/// </returns>
		public override string GetTaskDescription()
		{
			return TaskResources.NodeServerDeviceRecordTask_ChannelRecording;
		}

		public override string GetTaskOperationDescription()
		{
			// With no progress or an empty stage id, the general description is shown. StageStart
			// gets its own localized text, and any other stage id is returned unchanged, so a
			// stage "Prepare" shows as "Prepare".
			if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
			{
				return GetTaskDescription();
			}

			switch (Progress.StageId)
			{
				case StageStart:
					return TaskResources.NodeServerDeviceRecordTask_StartingChannelRecording;
			}

			return Progress.StageId;
		}
	}
}
