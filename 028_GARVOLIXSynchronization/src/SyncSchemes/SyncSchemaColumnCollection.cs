/*
 * An ordered list of column descriptions, with an Add overload that builds each entry from a name,
 * a type and nullability, nullable unless stated.
 */
using System;

namespace GARVOLIX.Synchronization.SyncSchemes
{
    public class SyncSchemaColumnCollection : System.Collections.ObjectModel.Collection<SyncSchemaColumn>
    {
        #region public methods

        public void Add(string name, Type dataType, bool isAllowNull = true)
        {
            base.Add(new SyncSchemaColumn(name, dataType, isAllowNull));
        }
        #endregion
    }
}
