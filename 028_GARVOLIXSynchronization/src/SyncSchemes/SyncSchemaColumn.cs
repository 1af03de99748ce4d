/*
 * Describes one synchronised column by name, CLR type and whether it accepts null; all three are
 * set once in the constructor and have private setters.
 */
using System;

namespace GARVOLIX.Synchronization.SyncSchemes
{
    /// <summary>
    /// SyncSchemaColumn
    /// </summary>
    public class SyncSchemaColumn
    {
        #region properties

        /// <summary>
        /// Имя столбца таблицы
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// type of data
        /// </summary>
        public Type DataType { get; private set; }

        /// <summary>
        /// True when the column may hold null.
        /// </summary>
        public bool IsAllowNull { get; private set; }
        #endregion
        #region constructor

        public SyncSchemaColumn(string name, Type dataType, bool isAllowNull)
        {
            Name = name;
            DataType = dataType;
            IsAllowNull = isAllowNull;
        }
        #endregion
    }
}
