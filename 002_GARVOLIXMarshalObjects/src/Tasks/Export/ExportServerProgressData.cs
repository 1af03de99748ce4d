/*
 * Progress payload for an export stage: a list of file names plus an error flag and message, on
 * top of the stage and timing fields of BpProgressData. Its binary form follows the base block
 * with a "V0" mark, the flag, the message, a count and the file names. Clone goes through the copy
 * constructor, and the SetForRecordProgress overloads refill an existing instance between reports.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.Exceptions;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects.Tasks.Export
{
	[Serializable]
	public class ExportServerProgressData : BpProgressData
	{
		const string VersionMark_V0 = "V0";

		public List<string> Files;
		public bool IsError;
		public string ErrorMessage;

		#region Конструкторы

		public ExportServerProgressData (List<string> files, bool isError = false, string errorMessage = null)
		{
			IsError = isError;
			ErrorMessage = errorMessage;
			// A null list becomes a new empty list, so Files is non-null after either public
			// constructor.
			Files = files ?? new List<string> ();
		}

		public ExportServerProgressData ()
		{
			Files = new List<string> ();
		}

		protected override void SerializeInternal (CustomBinaryWriter bw)
		{
			base.SerializeInternal (bw);

			bw.Write (VersionMark_V0);

			bw.Write (IsError);
			bw.Write (ErrorMessage);
			// A null Files is written as count 0 and read back as an empty list, so null does not
			// survive a round trip.
			if (Files != null) {
				bw.Write (Files.Count);
				foreach (var item in Files) {
					bw.Write (item);
				}
			} else {
				bw.Write (0);
			}
		}

		// Используется при сериализации
		protected ExportServerProgressData (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{
		}

		protected override void DeserializeInternal (CustomBinaryReader br)
		{
			base.DeserializeInternal (br);

			var version = br.ReadString ();
			if (version == VersionMark_V0) {
				IsError = br.ReadBoolean ();
				ErrorMessage = br.ReadString ();
				Files = new List<string> ();
				// Reads back the count that was written; for example, 2 followed by "a.txt" and
				// "b.txt" rebuilds a two-item list in that order.
				var count = br.ReadInt32 ();
				for (int i = 0; i < count; i++) {
					Files.Add (br.ReadString ());
				}
			} else {
				throw new DeserializeVersionException (GetType (), typeof(ExportServerProgressData), version);
			}
		}

		public override BpProgressData Clone (BpCloneContext cloneContext)
		{
			return new ExportServerProgressData (this, cloneContext);
		}

		//При клонировании
		protected ExportServerProgressData (ExportServerProgressData origin, BpCloneContext cloneContext)
			: base (origin, cloneContext)
		{
			// Only the list reference is copied, so the clone and the origin share one List, and a
			// change to its items shows in both.
			Files = origin.Files;
			IsError = origin.IsError;
			ErrorMessage = origin.ErrorMessage;
		}
		#endregion
		public void SetForRecordProgress (string stageId)
		{
			StageId = stageId;
		}

		public void SetForRecordProgress (string stageId, TimeSpan elapsed, List<string> files, bool isError = false,
			string errorMessage = null)
		{
			StageId = stageId;
			ElapsedTime = elapsed;
			// A null files argument keeps the current list. IsError and ErrorMessage are always
			// overwritten, so leaving those arguments out resets them to false and null.
			if (files != null) {
				Files = files;
			}
			IsError = isError;
			ErrorMessage = errorMessage;
		}
	}
}
