/*
 * Defines a client-server task, identified by a fixed ID, that is sent to a given server and
 * tracked, and whose typed result is read back through ResultEx. RunSync builds the task, runs it
 * and returns the result object, while RunAsync sets network async mode and returns the execution
 * state instead. Serialization adds only a version mark after the base data, and the current stage
 * ID in Progress selects the caption shown.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.Utils;

namespace GARVOLIX.MarshalObjects.Tasks.Configs
{
	[Serializable]
	public class FindServerWithoutConfigurationTask : ClientServerBizTask
	{
		public const string ID = "FindServerWithoutConfigurationTask";
		/// <summary>
		/// Stage IDs that GetTaskOperationDescription maps to localized captions; any other stage
		/// ID is shown as it is.
		/// </summary>
		public const string StageStart = "StageStart";
		public const string StageEnd = "StageEnd";
		public const string StageError = "StageError";
		private const string VersionMark_V0 = @"V0";

		public BpResultData<FindServerWithoutConfigurationResult> ResultEx
		{
			// Null when Result is unset or holds another result type, because of the as cast.
			get { return Result as BpResultData<FindServerWithoutConfigurationResult>; }
		}

		public FindServerWithoutConfigurationTask(string serverId)
			: base(ID, serverId)
		{
			SetDontChangeServerNode();
			_sendOnServer = true;
			PopulateExceptions = true;
			TrackMode = BpTrackMode.Track;
		}

		protected override void SerializeInternal(CustomBinaryWriter bw)
		{
			base.SerializeInternal(bw);

			// The mark follows the base data, so DeserializeInternal must read it at the same
			// position, after the base call.
			bw.Write(VersionMark_V0);
		}

		protected FindServerWithoutConfigurationTask(SerializationInfo info, StreamingContext context) 
			: base(info, context)
		{
		}

		protected override void DeserializeInternal(CustomBinaryReader br)
		{
			base.DeserializeInternal(br);

			string vMark = br.ReadString();
		}

		public override BizTask Clone(BpCloneContext cloneContext)
		{
			return new FindServerWithoutConfigurationTask(this, cloneContext);
		}

		public FindServerWithoutConfigurationTask(FindServerWithoutConfigurationTask origin,
			BpCloneContext cloneContext)
			: base(origin, cloneContext)
		{
			if (cloneContext == BpCloneContext.SendOnServer)
			{
			}
		}

		public static FindServerWithoutConfigurationResult RunSync(string serverId)
		{
			FindServerWithoutConfigurationTask task = new FindServerWithoutConfigurationTask(serverId);
			// Blocks until Run returns; if ResultEx is null because the result has another type,
			// this line throws NullReferenceException.
			return task.Run<FindServerWithoutConfigurationTask>().ResultEx.ResultObject;
		}

		public static BpExecuteState RunAsync(string serverId)
		{
			FindServerWithoutConfigurationTask task = new FindServerWithoutConfigurationTask(serverId);
			task.SetNetworkAsync();
			return task.RunAsync();
		}

		public override string GetTaskDescription()
		{
			return TaskResources.FindServerWithoutConfigurationTask_Caption;
		}

		public override string GetTaskOperationDescription()
		{
			// With no progress or an empty stage ID, the general caption is shown.
			if (Progress == null || (string.IsNullOrEmpty(Progress.StageId)))
			{
				return GetTaskDescription();
			}

			switch (Progress.StageId)
			{
				case StageStart:
					return TaskResources.FindServerWithoutConfigurationTask_StageStart;
				case StageEnd:
					return TaskResources.FindServerWithoutConfigurationTask_StageEnd;
				case StageError:
					return TaskResources.FindServerWithoutConfigurationTask_StageError;
				default:
					return Progress.StageId;
			}
		}			
	}
}
