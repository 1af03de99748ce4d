/*
 * Abstract base for request payloads that carry a type id and serialize themselves through
 * ISerializable. Derived types supply SerializeInternal and DeserializeInternal. GetObjectData
 * wraps the bytes they write into one entry keyed "_", and the protected deserialization
 * constructor feeds that array back to DeserializeInternal.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{
    using System;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;

    #region Using directives

    using System.IO;

    using GARVOLIX.MarshalObjects.CustomSerialization;

    #endregion


    [Serializable]
    public abstract class BpRequestData : ItemData, ISerializable
    {
        #region Properties: Public

        public readonly String RequestTypeId;

        #endregion

        #region Methods: Public

        public abstract void SerializeInternal(CustomBinaryWriter bw);

        public abstract void DeserializeInternal(CustomBinaryReader br);

        #endregion

        protected BpRequestData(string typeId)
        {
            RequestTypeId = typeId;
        }

        #region Methods: ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (var ms = new MemoryStream())
            {
                using (var bw = new CustomBinaryWriter(ms))
                {
                    SerializeInternal(bw);
                }

                info.AddValue("_", ms.ToArray());
            }
        }

        protected BpRequestData(SerializationInfo info, StreamingContext context)
        {
            using (var ms = new MemoryStream((byte[])info.GetValue("_", typeof(byte[]))))
            using (var br = new CustomBinaryReader(ms))
            {
                // This virtual call runs from the base constructor, before any derived constructor
                // body, so overrides can rely only on what they read from the stream.
                DeserializeInternal(br);
            }
        }

        #endregion
    }
}
