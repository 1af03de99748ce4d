using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    /// <summary>
    /// Reads back what <see cref="CustomBinaryWriter"/> writes: every Read* here mirrors the Write*
    /// of the same type there, so values must be read in the order they were written.
    /// </summary>
    public class CustomBinaryReader : BinaryReader
    {
        // The same surrogate as the writer, so DataSet and DataTable inside objects read back.
        readonly BinaryFormatter _formatter = new BinaryFormatter(new AdoNetFastSerializerSurrogate(), new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.All));

        public CustomBinaryReader(Stream input)
            : base(input)
        {
        }

        public Guid ReadGuid()
        {
            return new Guid(ReadBytes(16));
        }

        /// <summary>
        /// The writer puts a null flag before each string: true means null and nothing follows.
        /// </summary>
        public override string ReadString()
        {
            if (base.ReadBoolean())
            {
                return null;
            }

            return base.ReadString();
        }

        /// <summary>
        /// A length of 0 stands for null; otherwise that many bytes of BinaryFormatter data follow.
        /// </summary>
        public object ReadObject()
        {
            var length = base.ReadInt32();
            if (length == 0)
            {
                return null;
            }

            using (var stm = new MemoryStream(ReadBytes(length)))
            {
                return _formatter.Deserialize(stm);
            }
        }

        public T ReadObject<T>()
        {
            return (T)ReadObject();
        }

        public DataTable ReadDataTable()
        {
            var length = base.ReadInt32();
            if (length == 0)
            {
                return null;
            }

            return AdoNetHelper.DeserializeDataTable(new DataTable(), ReadBytes(length));
        }

        public DataSet ReadDataSet()
        {
            var length = base.ReadInt32();
            if (length == 0)
            {
                return null;
            }

            return AdoNetHelper.DeserializeDataSet(new DataSet(), ReadBytes(length));
        }

        public DateTime ReadDateTime()
        {
            return DateTime.FromBinary(base.ReadInt64());
        }

        public int? ReadNullableInt32()
        {
            if (base.ReadBoolean())
            {
                return base.ReadInt32();
            }

            return null;
        }

        public bool? ReadNullableBoolean()
        {
            if (base.ReadBoolean())
            {
                return base.ReadBoolean();
            }

            return null;
        }

        public Guid? ReadNullableGuid()
        {
            if (base.ReadBoolean())
            {
                return ReadGuid();
            }

            return null;
        }

        public TimeSpan ReadTimeSpan()
        {
            return TimeSpan.FromTicks(base.ReadInt64());
        }
    }
}
