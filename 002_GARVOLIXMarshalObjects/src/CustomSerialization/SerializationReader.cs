/*
 * Reads back, value by value, the stream that SerializationWriter produces, on top of
 * BinaryReader. Strings carry a leading boolean that marks null. ReadObject takes a one-byte type
 * code and then the value in the form that code implies. Callers must read in exactly the order
 * the writer wrote.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TypeCode = GARVOLIX.MarshalObjects.CustomSerialization.SerializationWriter.TypeCode;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    /// <summary>
    /// Reads what <see cref="SerializationWriter"/> writes, in the same order.
    /// </summary>
    public class SerializationReader : BinaryReader
    {
        public SerializationReader(Stream input)
            : base(input)
        {
        }

        /// <summary>
        /// Every string, not only those inside ReadObject, starts with a flag. True means null and
        /// nothing else follows; false is followed by BinaryReader's length-prefixed string.
        /// </summary>
        public override string ReadString()
        {
            if (ReadBoolean())
            {
                return null;
            }

            return base.ReadString();
        }

        public object ReadObject()
        {
            // The byte is read as a SerializationWriter.TypeCode, so both sides share one set of
            // codes.
            var code = (TypeCode)ReadByte();
            switch (code)
            {
                case TypeCode.Null:
                    return null;
                case TypeCode.DBNull:
                    return DBNull.Value;
                case TypeCode.String:
                    // Goes through the overridden ReadString, so the null flag applies here too.
                    return ReadString();
                case TypeCode.Boolean:
                    return ReadBoolean();
                case TypeCode.Byte:
                    return ReadByte();
                case TypeCode.Char:
                    return ReadChar();
                case TypeCode.Int16:
                    return ReadInt16();
                case TypeCode.Int32:
                    return ReadInt32();
                case TypeCode.Int64:
                    return ReadInt64();
                case TypeCode.Single:
                    return ReadSingle();
                case TypeCode.Double:
                    return ReadDouble();
                case TypeCode.Decimal:
                    return ReadDecimal();
                case TypeCode.DateTime:
                    // FromBinary reads the 64-bit form that keeps the Kind as well as the ticks.
                    return DateTime.FromBinary(ReadInt64());
                case TypeCode.Guid:
                    return new Guid(ReadBytes(16));
                case TypeCode.TimeSpan:
                    return TimeSpan.FromTicks(ReadInt64());
                case TypeCode.ByteArray:
                    // The length comes first as an Int32, then that many bytes.
                    return ReadBytes(ReadInt32());
                case TypeCode.Other:
                    using (var ms = new MemoryStream(ReadBytes(ReadInt32())))
                    {
                        return new BinaryFormatter().Deserialize(ms);
                    }
                default:
                    // An unknown code ends reading, because the size of what follows cannot be
                    // known.
                    throw new InvalidDataException("Unknown type code " + (byte)code);
            }
        }
    }
}
