/*
 * Describes one sync table by its name, the names of its primary-key columns and its column
 * collection. Both constructors check name with ExceptionHelper before assigning it, while the key
 * argument is not checked.
 */
using System.Collections.Generic;
using GARVOLIX.Synchronization.SyncSchemes;
using GARVOLIX.Synchronization.Helpers;

namespace GARVOLIX.Synchronization
{
    /// <summary>
    /// схема таблицы
    /// </summary>
    public class SyncSchemaTable
    {
        private SyncSchemaColumnCollection _syncSchemaColumnCollection = new SyncSchemaColumnCollection();
        public SyncSchemaColumnCollection SyncSchemaColumnCollection
        {
            get { return _syncSchemaColumnCollection; }
            set { _syncSchemaColumnCollection = value; }
        }

        public string Name { get; private set; }

        /// <summary>
        /// Первичный ключ таблицы синхронизации. Набор должен совпадать с первичным ключом в таблице базы
        /// </summary>
        public List<string> PrimaryColumn { get; set; }

        public SyncSchemaTable(string name, string primaryColumn)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(name, "name is null");

            Name = name;
            // The single-column form wraps the key in a new one-element list; a null argument
            // gives a list holding null.
            PrimaryColumn = new List<string> { primaryColumn };
        }

        public SyncSchemaTable(string name, List<string>  primaryColumn)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(name, "name is null");

            Name = name;
            // Stores the caller's list reference, so later changes to that list show up in
            // PrimaryColumn.
            PrimaryColumn = primaryColumn;
        }
    }
}
