/*
 * Base for messages that carry an instance Guid, a type id and a node name. A single message can
 * be serialized through ISerializable, packed into a byte array under "_" as the result types are.
 * Many can also be packed into one stream with WriteMessageList and restored with ReadMessageList.
 * In the list form each message is preceded by its TypeId, which ReadMessageList resolves through
 * a MessageHandlerHolder to a handler that creates an empty instance to read the fields into.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.Tasks.Messages
{
	[Serializable]
	public abstract class MessageBase : ISerializable
	{
		public string NodeName;

		/// <summary>
		/// ID-экземпляра сообщения
		/// </summary>
		public Guid Id;
        /// <summary>
		/// ID-типа сообщения
		/// </summary>
		public string TypeId;

		protected MessageBase (string messageTypeId)
		{
			TypeId = messageTypeId;
			// Every new message gets a fresh Guid; deserialization replaces it with the stored
			// one.
			Id = Guid.NewGuid ();
		}

		#region ISerializable Members

		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			using (var ms = new MemoryStream ()) {
				using (var nsw = new CustomBinaryWriter (ms)) {
					SerializeInternal (nsw);
				}
				info.AddValue ("_", ms.ToArray ());
			}
		}

		/// <summary>
		/// TypeId is not in this block; the list format writes it ahead of each message instead.
		/// Subclasses must write after this call and read in the same order, because list messages
		/// sit back to back in one stream with no lengths between them.
		/// </summary>
		public virtual void SerializeInternal (CustomBinaryWriter bw)
		{
			bw.Write (Id);
			bw.Write (NodeName);
		}

		// Используется при сериализации
		protected MessageBase (SerializationInfo info, StreamingContext context)
		{
			using (var ms = new MemoryStream ((byte[])info.GetValue ("_", typeof(byte[])))) {
				using (var br = new CustomBinaryReader (ms)) {
					DeserializeInternal (br);
				}
			}
		}

		public virtual void DeserializeInternal (CustomBinaryReader br)
		{
			Id = br.ReadGuid ();
			NodeName = br.ReadString ();
		}
		#endregion

		public static List<MessageHandleData> ReadMessageList (Byte[] mba, MessageHandlerHolder holder)
		{
			var result = new List<MessageHandleData> ();

			using (var ms = new MemoryStream (mba)) {
				ms.Position = 0;

				using (var reader = new CustomBinaryReader (ms)) {
					// The layout is an Int32 count, then for each message its TypeId string, Id,
					// NodeName and subclass fields; for example, a count of 2 means two such
					// records in a row.
					var count = reader.ReadInt32 ();
					for (var i = 0; i < count; i++) {
						var typeId = reader.ReadString ();

						var handler = holder.GetHandler (typeId);
						// An unknown TypeId stops the whole read with ArgumentNullException, and
						// the messages already read are lost with the partial list.
						if (handler == null)
							throw new ArgumentNullException ();

						var msg = handler.GetNewInstance ();
						// The TypeId read above is used only to find the handler; it is not
						// assigned to msg.
						msg.DeserializeInternal (reader);

						result.Add (new MessageHandleData (msg, handler));
					}
				}
			}

			return result;
		}

		public static Byte[] WriteMessageList (List<MessageBase> list)
		{
			using (var ms = new MemoryStream ()) {
				using (var writer = new CustomBinaryWriter (ms)) {

					// A null list throws NullReferenceException here, before anything is written.
					writer.Write (list.Count);

					foreach (var msg in list) {
						writer.Write (msg.TypeId);
						msg.SerializeInternal (writer);
					}

					return ms.ToArray ();
				}
			}
		}
	}
}
