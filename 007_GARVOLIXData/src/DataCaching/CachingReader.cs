/*
 * A forward-only data reader over one in-memory CachedResults, used for cache hits and for results
 * just read by CachingCommand. Read moves an enumerator over the stored rows, and every getter
 * reads from the current row by column position. Column names and types come from the stored
 * metadata. There is only ever one result set, and closing the reader releases no resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using GARVOLIX.Data.DataCaching.Cache;

namespace GARVOLIX.Data.DataCaching
{
    /// <summary>
    /// Reads the rows of a cached result as a data reader, one row after another; the cached rows
    /// themselves are never changed.
    /// </summary>
    internal class CachingReader : DbDataReader
    {
        private readonly CachedResults _cachedResults;
        /// <summary>
        /// The enumerator starts before the first row, so Read must be called before any value can
        /// be read.
        /// </summary>
        private readonly IEnumerator<object[]> _resultRowsEnumerator;
        /// <summary>
        /// Close only sets this flag; there is no connection or provider reader behind this object
        /// to release.
        /// </summary>
        private bool _isClosed;

        public CachingReader(CachedResults cachedResults)
        {
            _cachedResults = cachedResults;
            _resultRowsEnumerator = cachedResults.Results.GetEnumerator();
        }

        public override bool Read()
        {
            return _resultRowsEnumerator.MoveNext();
        }

        public override bool NextResult()
        {
            // Cached results hold a single result set, so there is never a next one.
            return false;
        }

        public override int FieldCount
        {
            get { return _cachedResults.ColumnMetadatas.Length; }
        }

        public override bool HasRows
        {
            // HasRows is taken from the stored row count and does not depend on how far Read has
            // moved.
            get { return _cachedResults.Results.Count > 0; }
        }

        public override bool IsClosed
        {
            get { return _isClosed; }
        }

        public override int RecordsAffected
        {
            get { return _cachedResults.RecordsAffected; }
        }

        public override int Depth
        {
            // Depth is always zero, because the rows are never nested.
            get { return 0; }
        }

        public override object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override void Close()
        {
            _isClosed = true;
        }

        public override string GetName(int ordinal)
        {
            return _cachedResults.ColumnMetadatas[ordinal].Name;
        }

        public override string GetDataTypeName(int ordinal)
        {
            return _cachedResults.ColumnMetadatas[ordinal].DataTypeName;
        }

        public override Type GetFieldType(int ordinal)
        {
            return _cachedResults.ColumnMetadatas[ordinal].DataType;
        }

        public override int GetOrdinal(string name)
        {
            // The search is linear and ignores case; the first column whose name matches wins.
            for (var i = 0; i < _cachedResults.ColumnMetadatas.Length; i++)
            {
                if (string.Equals(_cachedResults.ColumnMetadatas[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            // A missing name throws IndexOutOfRangeException with the name as its message, the
            // same exception type a column index out of range gives.
            throw new IndexOutOfRangeException(name);
        }

        /// <summary>
        /// Every getter reads from the row Read last moved to.
        /// </summary>
        public override object GetValue(int ordinal)
        {
            return _resultRowsEnumerator.Current[ordinal];
        }

        public override int GetValues(object[] values)
        {
            var row = _resultRowsEnumerator.Current;
            // The count copied is the smaller of the two lengths. For example, a buffer of 3
            // against a row of 5 columns copies and returns 3.
            var count = Math.Min(values.Length, row.Length);
            Array.Copy(row, values, count);
            return count;
        }

        public override bool IsDBNull(int ordinal)
        {
            return GetValue(ordinal) is DBNull;
        }

        /// <summary>
        /// Each typed getter unboxes with a direct cast, so the stored value must already be
        /// exactly that type; for example, an int value read with GetInt64 throws
        /// InvalidCastException.
        /// </summary>
        public override bool GetBoolean(int ordinal)
        {
            return (bool)GetValue(ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return (byte)GetValue(ordinal);
        }

        public override char GetChar(int ordinal)
        {
            return (char)GetValue(ordinal);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)GetValue(ordinal);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)GetValue(ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return (double)GetValue(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return (float)GetValue(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return (Guid)GetValue(ordinal);
        }

        public override short GetInt16(int ordinal)
        {
            return (short)GetValue(ordinal);
        }

        public override int GetInt32(int ordinal)
        {
            return (int)GetValue(ordinal);
        }

        public override long GetInt64(int ordinal)
        {
            return (long)GetValue(ordinal);
        }

        public override string GetString(int ordinal)
        {
            return (string)GetValue(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var data = (byte[])GetValue(ordinal);
            return CopyFrom(data, dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var value = GetValue(ordinal);
            // The column may hold a char array or a string; a string is turned into a new array on
            // each call.
            var data = value as char[] ?? ((string)value).ToCharArray();
            return CopyFrom(data, dataOffset, buffer, bufferOffset, length);
        }

        /// <summary>
        /// A null buffer asks for the full length, as with a provider's reader.
        /// </summary>
        private static long CopyFrom<T>(T[] data, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
            {
                return data.Length;
            }

            // The count is the smaller of the requested length and what is left after dataOffset,
            // never less than zero. For example, 10 items from offset 8 with length 5 copy 2, and
            // an offset past the end copies none.
            var count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            if (count > 0)
            {
                Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            }

            return count;
        }

        public override IEnumerator GetEnumerator()
        {
            // DbEnumerator walks this reader by calling Read, so enumerating it moves the same
            // current row the getters read.
            return new DbEnumerator(this);
        }
    }
}
