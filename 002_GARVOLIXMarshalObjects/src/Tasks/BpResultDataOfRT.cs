/*
 * Typed task result that keeps its own RT value next to the untyped base value, hiding the base
 * ResultObject with a new property. Serialization appends a second versioned block after the base
 * block: first the base mark and fields, then "V0" and the RT value.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;

namespace GARVOLIX.MarshalObjects.Tasks
{

	/// <summary>
	/// Результат выполнения <see cref="TaskBase"/>.
	/// </summary>
	/// <typeparam name="RT">Тип объекта, который хранится в результате</typeparam>
	[Serializable]
	public class BpResultData<RT> : BpResultData
	{
		const string VersionMark_V0 = "V0";

		RT _resultObject;

		public BpResultData (RT resultObject)
		{
			// Sets the RT property declared here; the base ResultObject stays null, and code
			// holding a BpResultData reference reads that base property.
			ResultObject = resultObject;
		}
		/// <summary>
		/// Результат выполнения задачи.
		/// </summary>
		public new RT ResultObject { 
			get { return _resultObject; }
			set { _resultObject = value; }
		}

		#region ISerializable Members

		protected override void SerializeInternal (CustomBinaryWriter bw)
		{
			base.SerializeInternal (bw);

			bw.Write (VersionMark_V0);

			bw.WriteObject (ResultObject);
		}

		// Используется при сериализации
		public BpResultData (SerializationInfo info, StreamingContext context)
			: base (info, context)
		{	
		}

		protected override void DeserializeInternal (CustomBinaryReader br)
		{
			// The base block is read first because SerializeInternal writes it first; reading out
			// of order would take the base mark as this level's mark.
			base.DeserializeInternal (br);
			var version = br.ReadString ();
			if (version == VersionMark_V0) {
				// The cast throws if the stored object is not an RT.
				ResultObject = (RT)br.ReadObject ();
			} else {
				throw new DeserializeVersionException (GetType (), typeof(BpResultData<RT>), version);
			}
		}
		#endregion
	}
}
