/*
 * Defines an event that carries a server, a device, a set of error messages and the local time the
 * event was created. Its own fields are serialized before the base data and read back in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.MarshalObjects.Tasks.Events.ClientServer
{
	[Serializable]
	public class PerimeterDeviceNotAdd : EventDataBase
	{
		public const string ID = "PerimeterDeviceNotAdd";

		public MarshalConfigServer Server;
		public MarshalDevice Device;
		public DateTime Date;
		public IEnumerable<string> Errors;

		public PerimeterDeviceNotAdd(MarshalConfigServer server, MarshalDevice device, IEnumerable<string> errors)
			: base(ID)
		{
			Server = server;
			Device = device;
			// Local time at construction; deserialization replaces it with the written value.
			Date = DateTime.Now;
			Errors = errors;
		}

		protected override void SerializeInternal(CustomBinaryWriter bw)
		{
			bw.WriteObject(Server);
			bw.WriteObject(Device);
			bw.Write(Date);
			bw.WriteObject(Errors);

			// Base data is written last here, so DeserializeInternal must also call the base after
			// its own reads.
			base.SerializeInternal(bw);
		}

		protected PerimeterDeviceNotAdd(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		protected override void DeserializeInternal(CustomBinaryReader br)
		{
			Server = br.ReadObject<MarshalConfigServer>();
			Device = br.ReadObject<MarshalDevice>();
			Date = br.ReadDateTime();
			Errors = br.ReadObject<IEnumerable<string>>();

			base.DeserializeInternal(br);
		}
	}
}
