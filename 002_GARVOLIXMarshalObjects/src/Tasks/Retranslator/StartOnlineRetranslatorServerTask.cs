/*
 * Defines a serializable client-server task that carries start-online info, a client IP and a
 * thread id, and exposes the server's StartRetranslatorResult. RunSync builds the task, runs it
 * and unwraps that result. Serialization writes the base state first, then a version mark and this
 * task's fields, and deserialization must read them back in exactly that order.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks;

namespace GARVOLIX.MarshalObjects.Tasks.Retranslator
{
	[Serializable]
	public class StartOnlineRetranslatorServerTask : ClientServerBizTask {
		public const string ID = "StartOnlineRetranslatorServerTask";
		
		private const string VersionMark_V0 = "V0";

		private MarshalStartOnlineInfo _startOnlineInfo;

		public MarshalStartOnlineInfo StartOnlineInfo {
			get { return _startOnlineInfo; }
		}

		/// <summary>
		/// Null when Result is null or is not a BpResultData of StartRetranslatorResult.
		/// </summary>
		public StartRetranslatorResult ResultEx {
			get {
				BpResultData<StartRetranslatorResult> result = Result as BpResultData<StartRetranslatorResult>;
				return result == null ? null : result.ResultObject;
			}
		}

		private Guid _threadId;

		public Guid ThreadId {
			get { return _threadId; }
		}
		private string _clientIp;

		public string ClientIp {
			get { return _clientIp; }
		}

		/// <summary>
		/// The public constructor chains here, so a task built with it has _sendOnServer set to
		/// true. The clone and serialization constructors do not pass through here.
		/// </summary>
		protected StartOnlineRetranslatorServerTask(String serverId, String clientIp, Guid threadId)
			: base(ID, serverId) {
			_clientIp = clientIp;
			_threadId = threadId;
			_sendOnServer = true;
		}

		public StartOnlineRetranslatorServerTask(
			string serverId, MarshalStartOnlineInfo startOnlineInfo,
			String clientIp, Guid threadId
		)
			: this(serverId, clientIp, threadId) {
			_startOnlineInfo = startOnlineInfo;
		}

		public static StartRetranslatorResult RunSync(
			String serverId, MarshalStartOnlineInfo startTraslationInfo,
			String clientIp, Guid threadId
		) {
			StartOnlineRetranslatorServerTask task = new StartOnlineRetranslatorServerTask(serverId, startTraslationInfo, clientIp, threadId);
			return task.Run<StartOnlineRetranslatorServerTask>().ResultEx;
		}

		/// <summary>
		/// The field order here must match DeserializeInternal. If a field is added, it needs a new
		/// version mark so that V0 data can still be read.
		/// </summary>
		protected override void SerializeInternal(CustomBinaryWriter bw) {
			base.SerializeInternal(bw);

			bw.Write(VersionMark_V0);
			bw.Write(ThreadId);
			bw.Write(ClientIp);
			bw.WriteObject(StartOnlineInfo);
		}


		protected StartOnlineRetranslatorServerTask(SerializationInfo info, StreamingContext context) : base(info, context) { }

		/// <summary>
		/// An unrecognised version mark throws DeserializeVersionException instead of reading a
		/// layout it does not know.
		/// </summary>
		protected override void DeserializeInternal(CustomBinaryReader br) {
			base.DeserializeInternal(br);

			String versionMark = br.ReadString();

			switch (versionMark) {
				case VersionMark_V0:
					_threadId = br.ReadGuid();
					_clientIp = br.ReadString();
					_startOnlineInfo = br.ReadObject<MarshalStartOnlineInfo>();
					break;
				default:
					throw new DeserializeVersionException(GetType(), typeof(StartOnlineRetranslatorServerTask), versionMark);
			}
		}


		public override BizTask Clone(BpCloneContext cloneContext) {
			return new StartOnlineRetranslatorServerTask(this, cloneContext);
		}

		/// <summary>
		/// The task's own fields are copied only for BpCloneContext.SendOnServer. Any other context
		/// leaves them at their defaults: null info, Guid.Empty and a null IP.
		/// </summary>
		public StartOnlineRetranslatorServerTask(StartOnlineRetranslatorServerTask origin, BpCloneContext cloneContext)
			: base(origin, cloneContext) {
			if (cloneContext == BpCloneContext.SendOnServer) {
				_startOnlineInfo = origin.StartOnlineInfo;
				_threadId = origin._threadId;
				_clientIp = origin._clientIp;
			}
		}
	}
}
