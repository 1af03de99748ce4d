/*
 * Turns values into a compact binary form: strings carry a one-byte null flag before the usual
 * length-prefixed text, and WriteObject puts one TypeCode byte ahead of each value, then the value
 * in a fixed layout for its type. Fixed-size values (numbers, DateTime, Guid, TimeSpan) are
 * written with no length, while byte arrays and BinaryFormatter output get an Int32 length first.
 * Every call appends to the one underlying stream, so values come back only in the order written.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    /// <summary>
    /// Writer for the compact ADO.NET data format (<see cref="AdoNetHelper"/>) and for
    /// <see cref="IOwnedDataSerializable"/> objects. Values of the common types are written with a
    /// one-byte type code instead of a full BinaryFormatter graph; <see cref="SerializationReader"/>
    /// reads them back.
    /// </summary>
    public class SerializationWriter : BinaryWriter
    {
        /// <summary>
        /// The codes take their byte values from their position, Null being 0 and Other 16, so
        /// inserting or reordering a member changes the byte written for every member after it.
        /// </summary>
        internal enum TypeCode : byte
        {
            Null,
            DBNull,
            String,
            Boolean,
            Byte,
            Char,
            Int16,
            Int32,
            Int64,
            Single,
            Double,
            Decimal,
            DateTime,
            Guid,
            TimeSpan,
            ByteArray,
            Other
        }

        public SerializationWriter(Stream output)
            : base(output)
        {
        }

        /// <summary>
        /// A null flag goes before the string, so a null string reads back as null.
        /// </summary>
        public override void Write(string value)
        {
            // The flag is true for null; an empty string writes false and then a zero length.
            base.Write(value == null);
            if (value != null)
            {
                base.Write(value);
            }
        }

        /// <summary>
        /// Writes a type code and the value; types without a code of their own go through the
        /// BinaryFormatter.
        /// </summary>
        public void WriteObject(object value)
        {
            if (value == null)
            {
                Write((byte)TypeCode.Null);
            }
            else if (value is DBNull)
            {
                Write((byte)TypeCode.DBNull);
            }
            else if (value is string s)
            {
                Write((byte)TypeCode.String);
                // Goes through the override above, so a false flag byte comes before the text:
                // "ab" gives code 2, flag 0, length 2 and two bytes, five bytes in all.
                Write(s);
            }
            else if (value is bool b)
            {
                Write((byte)TypeCode.Boolean);
                Write(b);
            }
            else if (value is byte by)
            {
                Write((byte)TypeCode.Byte);
                Write(by);
            }
            else if (value is char c)
            {
                Write((byte)TypeCode.Char);
                Write(c);
            }
            else if (value is short i16)
            {
                Write((byte)TypeCode.Int16);
                Write(i16);
            }
            else if (value is int i32)
            {
                Write((byte)TypeCode.Int32);
                // For 5 this is code 7 followed by the four little-endian bytes of 5.
                Write(i32);
            }
            else if (value is long i64)
            {
                Write((byte)TypeCode.Int64);
                Write(i64);
            }
            else if (value is float f)
            {
                Write((byte)TypeCode.Single);
                Write(f);
            }
            else if (value is double d)
            {
                Write((byte)TypeCode.Double);
                Write(d);
            }
            else if (value is decimal m)
            {
                Write((byte)TypeCode.Decimal);
                Write(m);
            }
            else if (value is DateTime dt)
            {
                Write((byte)TypeCode.DateTime);
                // ToBinary packs the ticks and the Kind into one Int64, so the Kind is kept.
                Write(dt.ToBinary());
            }
            else if (value is Guid g)
            {
                Write((byte)TypeCode.Guid);
                // Always 16 bytes, so no length is needed.
                Write(g.ToByteArray());
            }
            else if (value is TimeSpan ts)
            {
                Write((byte)TypeCode.TimeSpan);
                Write(ts.Ticks);
            }
            else if (value is byte[] bytes)
            {
                Write((byte)TypeCode.ByteArray);
                // The length comes first since Write(byte[]) writes only the bytes; an empty array
                // writes a zero length and nothing more.
                Write(bytes.Length);
                Write(bytes);
            }
            else
            {
                Write((byte)TypeCode.Other);
                using (var ms = new MemoryStream())
                {
                    // Serialized into memory first so its length is known before the bytes are
                    // written.
                    new BinaryFormatter().Serialize(ms, value);
                    var buffer = ms.ToArray();
                    Write(buffer.Length);
                    Write(buffer);
                }
            }
        }
    }
}
