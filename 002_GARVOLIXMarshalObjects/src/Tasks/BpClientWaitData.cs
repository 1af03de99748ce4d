/*
 * Carries the client id that the server sends back to a client in reply to a long-running task
 * request, and implements its own ISerializable support. GetObjectData writes a version mark and
 * the id through a CustomBinaryWriter into a memory buffer and stores the bytes under one "_"
 * entry; the serialization constructor reads that byte array back and DeserializeInternal parses
 * it. Equality is decided by the client id.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Данные, пересылаемые от сервера клиенту в ответ на запрос выполнения LongTask.
    /// </summary>
    [Serializable]
    public class BpClientWaitData:ISerializable
    {
        #region VersionMark

        /// <summary>
        /// Written first by SerializeInternal; DeserializeInternal throws for any other mark.
        /// </summary>
        private const string VersionMark_V0 = "V0";
        
        #endregion
        
        /// <summary>
        /// Id клиента, для которого зарезервирован тоннель для получения ответа от сервера 
        /// </summary>
        public string ClientId;

        #region Constructors
        public BpClientWaitData(string clientId)
        {
            ClientId = clientId;
        }
        #endregion

        #region Serialization
        public void GetObjectData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The whole payload ends up as one byte array in a single entry named "_", taken from
            // the stream once the writer's using block has closed.
            using (MemoryStream stream = new MemoryStream())
            {
                using (CustomBinaryWriter bw = new CustomBinaryWriter(stream))
                {
                    SerializeInternal(bw);
                }
                info.AddValue("_", stream.ToArray());
            }
        }

        /// <summary>
        /// Internal and virtual, so a derived type can append its own fields after the mark and id.
        /// </summary>
        internal virtual void SerializeInternal(CustomBinaryWriter bw)
        {
            bw.Write(VersionMark_V0);
            bw.Write(ClientId);
        }

        /// <summary>
        /// Expects the "_" entry written by GetObjectData; SerializationInfo.GetValue throws when
        /// that entry is absent.
        /// </summary>
        public BpClientWaitData(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            using (MemoryStream stream = new MemoryStream((byte[])info.GetValue("_", typeof(byte[]))))
            {
                using (CustomBinaryReader br = new CustomBinaryReader(stream))
                {
                    DeserializeInternal(br);
                }
            }
        }

        internal virtual void DeserializeInternal(CustomBinaryReader br)
        {
            string mark = br.ReadString();
            switch (mark)
            {
                case VersionMark_V0:
                    {
                        // Layout "V0" holds just the id string.
                        ClientId = br.ReadString();
                        break;
                    }
                default:
                    {
                        throw new DeserializeVersionException(GetType(), typeof(BpClientWaitData), mark);
                    }
            }
        }

        #region Overrided Members

        /// <summary>
        /// Null or any object that is not a BpClientWaitData counts as unequal; otherwise the ids
        /// are compared with the static String.Equals, where two null ids are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            BpClientWaitData data = obj as BpClientWaitData;
            if (data == null)
                return false;

            return String.Equals(ClientId, data.ClientId);
        }

        public override int GetHashCode()
        {
            // Combines the id's hash with the hash of the runtime type using XOR.
            return ClientId.GetHashCode() ^ GetType().GetHashCode();
        }

        #endregion

        #endregion
    }
}
