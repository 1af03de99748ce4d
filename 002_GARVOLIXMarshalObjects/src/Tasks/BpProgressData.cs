/*
 * Holds one stage's progress (elapsed time, processed and total counts, an optional explicit
 * percent, stage type and id) and derives a percentage and a time-left estimate from those fields.
 * Setters fill the fields for a general, counted or record-only stage. Copies go through the
 * virtual Clone and the protected copy constructor. Binary serialization packs every field into
 * one byte array stored under the key "_", with a "V0" mark first, and subclasses append their own
 * data by overriding SerializeInternal and DeserializeInternal.
 */
using System;
using System.Runtime.Serialization;
using System.IO;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.Tasks
{
	[Serializable]
	public class BpProgressData : ISerializable
	{
		private const string VersionMark_V0 = "V0";

		public TimeSpan ElapsedTime;
		public decimal ProcessedCount = 0;
		public decimal TotalCount = 0;
		public decimal PercentValue = 0;
		public TaskStageType StageType;
		public string StageId;

        /// <summary>
        /// A nonzero PercentValue always wins; otherwise the ratio is scaled to percent, e.g. 25 of
        /// 200 gives 12.5, and a zero TotalCount returns 0 instead of dividing by zero.
        /// </summary>
        public decimal GetProgressPercentage()
        {
			if (PercentValue != 0)
				return PercentValue;
			else if (TotalCount == 0)
				return 0;

			return ((decimal)ProcessedCount / (decimal)TotalCount) * 100;
        }
		public TimeSpan GetExecutionTimeLeft()
		{
			// Either count at zero gives no basis for extrapolation, and a zero ProcessedCount
			// would also divide by zero below.
			if (TotalCount == 0 || ProcessedCount == 0)
				return TimeSpan.Zero;
			
			// Assumes a constant rate: p is remaining work per unit done, e.g. 30 of 120 done in
			// 60 s gives p = 3, so 180 s are left.
			var p = (decimal) (TotalCount - ProcessedCount) / (decimal) ProcessedCount;
			var ticks = (long) (ElapsedTime.Ticks * p);

			return new TimeSpan(ticks);
		}
		public void SetProgress(string stageId, TaskStageType stageType, decimal processedCount, decimal totalCount, decimal percent, TimeSpan span)
		{
			StageId = stageId;
			StageType = stageType;
			ProcessedCount = processedCount;
			TotalCount = totalCount;
			PercentValue = percent;
			ElapsedTime = span;
		}
		/// <summary>
		/// PercentValue is not reset here, so a nonzero percent set earlier still overrides the
		/// ratio in GetProgressPercentage.
		/// </summary>
		public void SetForProgressEnabled(string stageId, decimal totalCount, decimal processedCount, TimeSpan elapsed)
		{
			StageId = stageId;
			StageType = TaskStageType.ProgressEnabled;
			TotalCount = totalCount;
			ProcessedCount = processedCount;
			ElapsedTime = elapsed;
		}

		/// <summary>
		/// TotalCount keeps its old value; while it is 0, both the percentage and the time left
		/// come out as 0.
		/// </summary>
		public void SetForRecordProgress(string stageId, int processedCount, TimeSpan elapsed)
		{
			StageId = stageId;
			StageType = TaskStageType.RecordProgress;
			ProcessedCount = processedCount;
			ElapsedTime = elapsed;
		}

		/// <summary>
		/// The cast only succeeds when P's class overrides Clone to return an instance of P.
		/// </summary>
		public static P Clone<P>(P progress) where P : BpProgressData
		{
			return (P) progress.Clone(BpCloneContext.Status);
		}

		#region Clone

		public virtual BpProgressData Clone(BpCloneContext cloneContext)
		{
			return new BpProgressData(this, cloneContext);
		}

		protected BpProgressData(BpProgressData origin, BpCloneContext cloneContext)
		{
			ElapsedTime = origin.ElapsedTime;
			PercentValue = origin.PercentValue;
			ProcessedCount = origin.ProcessedCount;
			StageId = origin.StageId;
			StageType = origin.StageType;
			TotalCount = origin.TotalCount;
		}
		#endregion Clone

		#region ISerializable
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			using (MemoryStream m = new MemoryStream())
			{
				using (CustomBinaryWriter bw = new CustomBinaryWriter(m))
				{
					SerializeInternal(bw);
				}

				info.AddValue("_", m.ToArray());
			}
		}

		/// <summary>
		/// The write order must match the read order in DeserializeInternal exactly, since the
		/// stream has no field names.
		/// </summary>
		protected virtual void SerializeInternal(CustomBinaryWriter bw)
		{
			bw.Write(VersionMark_V0);
			bw.Write(ElapsedTime);
			bw.Write((byte) StageType);
            bw.Write(StageId);
			bw.Write(ProcessedCount);
			bw.Write(TotalCount);
			bw.Write(PercentValue);
		}

		protected internal BpProgressData() {}

		public BpProgressData(SerializationInfo info, StreamingContext context)
		{
			byte[] data = (byte[]) info.GetValue("_", typeof(byte[]));

			using (MemoryStream m = new MemoryStream(data))
			{
				using (CustomBinaryReader br = new CustomBinaryReader(m))
				{
					DeserializeInternal(br);
				}
			}
		}

		protected virtual void DeserializeInternal(CustomBinaryReader br)
		{
			string versionMark = br.ReadString();

			if (versionMark == VersionMark_V0)
			{
				ElapsedTime = br.ReadTimeSpan();
				StageType = (TaskStageType) br.ReadByte();
				StageId = br.ReadString();
				ProcessedCount = br.ReadDecimal();
				TotalCount = br.ReadDecimal();
				PercentValue = br.ReadDecimal();
			}
			else
			{
				// Any mark other than "V0", including data from an unknown layout, stops
				// deserialization.
				throw new DeserializeVersionException(this.GetType(), typeof(BpProgressData), versionMark);
			}
		}
		#endregion
    }
}
