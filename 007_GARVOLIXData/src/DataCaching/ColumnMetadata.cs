/*
 * Immutable, serializable value that holds a column's name, its data type name and its CLR type,
 * all set once through the constructor.
 */
using System;

namespace GARVOLIX.Data.DataCaching
{
    /// <summary>
    /// Marked serializable so instances can be written out by binary serialization.
    /// </summary>
    [Serializable]
    internal struct ColumnMetadata
    {
        private readonly string _name;
        public string Name { get { return _name; } }

        private readonly string _dataTypeName;
        public string DataTypeName { get { return _dataTypeName; } }

        private readonly Type _dataType;
        public Type DataType { get { return _dataType; } }

        public ColumnMetadata(string name, string dataTypeName, Type dataType)
        {
            _name = name;
            _dataTypeName = dataTypeName;
            _dataType = dataType;
        }
    }
}
