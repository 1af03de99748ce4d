/*
 * Writes values to a stream in a fixed layout that a matching reader must follow field for field.
 * Nullable values get a leading bool flag. Objects and ADO.NET tables get an Int32 length prefix,
 * with 0 meaning null. Guid, DateTime and TimeSpan go out as raw bytes or 64-bit integers.
 * Arbitrary objects go through a BinaryFormatter that uses an AdoNetFastSerializerSurrogate as its
 * surrogate selector.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    public class CustomBinaryWriter : BinaryWriter
    {
        // Adding AdoNetSerialization support for normal Binary Serialization
        readonly BinaryFormatter _formatter = new BinaryFormatter(new AdoNetFastSerializerSurrogate(), new System.Runtime.Serialization.StreamingContext(System.Runtime.Serialization.StreamingContextStates.All));

        public CustomBinaryWriter(Stream input)
            : base(input)
        {
        }

        public void Write(Guid guid)
        {
            // Writes the Guid's 16 bytes with no length prefix, since the size is fixed.
            Write(guid.ToByteArray());
        }

        public override void Write(string str)
        {
            // The flag has an inverted sense: true marks null, so "ab" is written as false
            // followed by the length-prefixed string.
            if (str == null)
            {
                base.Write(true);
            }
            else
            {
                base.Write(false);
                base.Write(str);
            }
        }

        public void WriteObject(object obj)
        {
            if (obj == null)
            {
                // A 0 Int32 length stands for null; otherwise the length comes before the
                // serialized bytes so the reader knows how many bytes to take.
                base.Write(0);
            }
            else
            {
                using (var stm = new MemoryStream())
                {
                    _formatter.Serialize(stm, obj);
                    var buffer = stm.ToArray();
                    base.Write(buffer.Length);
                    base.Write(buffer);
                }
            }
        }

        public void Write(DataTable dt)
        {
            if (dt == null)
            {
                base.Write(0);
            }
            else
            {
                var buffer = AdoNetHelper.SerializeDataTable(dt);
                base.Write(buffer.Length);
                base.Write(buffer);
            }
        }

        public void Write(DataSet ds)
        {
            if (ds == null)
            {
                base.Write(0);
            }
            else
            {
                var buffer = AdoNetHelper.SerializeDataSet(ds);
                base.Write(buffer.Length);
                base.Write(buffer);
                buffer = null;

                GcCollector.Collect(true, 100);
            }
        }

        public void Write(DateTime dateTime)
        {
            // ToBinary packs the ticks and the Kind into one Int64.
            base.Write(dateTime.ToBinary());
        }

        public void WriteNullable(int? i)
        {
            // For example, 5 is written as true followed by four bytes, and null as a single false
            // byte.
            base.Write(i.HasValue);
            if (i.HasValue)
            {
                base.Write(i.Value);
            }
        }

        public void WriteNullable(bool? i)
        {
            base.Write(i.HasValue);
            if (i.HasValue)
            {
                base.Write(i.Value);
            }
        }

        public void WriteNullable(Guid? i)
        {
            base.Write(i.HasValue);
            if (i.HasValue)
            {
                Write(i.Value);
            }
        }

        public void Write(TimeSpan value)
        {
            Write(value.Ticks);
        }
    }
}
