/*
 * Holds an exception together with an end time and carries both through ISerializable by packing
 * them into one byte array. GetObjectData runs SerializeInternal on a CustomBinaryWriter over a
 * memory stream and stores the bytes under the key "_". The deserialization constructor reads that
 * array back and hands it to DeserializeInternal. Both internal methods must keep the same order:
 * version tag, exception, end time.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;

    using GARVOLIX.Exceptions;
    using GARVOLIX.MarshalObjects.CustomSerialization;

    [Serializable]
    public class BpErrorData : ISerializable
    {
        #region Constants: Private

        /// <summary>
        /// Version tag written ahead of the fields. DeserializeInternal accepts only this exact
        /// string, so a changed layout needs a new tag and a new read branch.
        /// </summary>
        private const string VersionMark_V0 = "V0";

        #endregion

        #region Properties: Public

        public Exception Exception;
        public DateTime EndTime;

        #endregion

        #region Constructors: Internal

        /// <summary>
        /// Leaves Exception null and EndTime at DateTime.MinValue until the caller fills them.
        /// </summary>
        internal BpErrorData()
        {
        }

        #endregion

        #region Methods: Public

        #region Methods: ISerializable

        /// <summary>
        ///     Serialization.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            using (var ms = new MemoryStream())
            {
                using (var bw = new CustomBinaryWriter(ms))
                {
                    SerializeInternal(bw);
                }

                // The whole payload goes into a single byte-array entry, so the formatter sees one
                // opaque value rather than separate fields.
                info.AddValue("_", ms.ToArray());
            }
        }

        #endregion

        #endregion

        #region Methods: Private internal

        #region Methods: Serialization/deserialization for ISerializable

        internal virtual void SerializeInternal(CustomBinaryWriter bw)
        {
            //////////////////////////////////////////////////
            // Сохраняем тег версии
            //////////////////////////////////////////////////
            bw.Write(VersionMark_V0);

            //////////////////////////////////////////////////
            // Сохраняем поля объекта
            //////////////////////////////////////////////////
            bw.WriteObject(Exception);
            bw.Write(EndTime);
        }

        /// <summary>
        ///     Deserialization.
        /// </summary>
        public BpErrorData(SerializationInfo info, StreamingContext context)
        {
            using (var ms = new MemoryStream((byte[])info.GetValue("_", typeof(byte[]))))
            using (var br = new CustomBinaryReader(ms))
            {
                DeserializeInternal(br);
            }
        }

        internal virtual void DeserializeInternal(CustomBinaryReader br)
        {
            //////////////////////////////////////////////////
            // Проверяем версию
            //////////////////////////////////////////////////
            String versionMark = br.ReadString();
            if (versionMark == VersionMark_V0)
            {
                // The cast expects the stored object to be an Exception or null; any other object
                // throws InvalidCastException here.
                Exception = (Exception)br.ReadObject();
                EndTime = br.ReadDateTime();
            }
            else
            {
                // Неверная версия - эксцепшен
                throw new DeserializeVersionException(GetType(), typeof(BpErrorData), versionMark);
            }
        }
        #endregion
        #endregion
    }
}
