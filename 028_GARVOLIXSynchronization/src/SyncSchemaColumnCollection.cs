/*
 * Extends a generic collection of schema columns with a shortcut that builds each column from a
 * name, type and nullability flag.
 */
using System;
using System.Collections.ObjectModel;
using GARVOLIX.Synchronization.SyncSchemes;

namespace GARVOLIX.Synchronization
{
    public class SyncSchemaColumnCollection : System.Collections.ObjectModel.Collection<GARVOLIX.Synchronization.SyncSchemes.SyncSchemaColumn>
    {
        /// <summary>
        /// When isAllowNull is omitted, the new column allows nulls.
        /// </summary>
        public void Add(string name, Type dataType, bool isAllowNull = true)
        {
            base.Add(new SyncSchemaColumn(name, dataType, isAllowNull));
        }
    }
}
