/*
 * Holds sync settings: a direction order and a table collection created once with the object.
 */
using GARVOLIX.Synchronization.Enums;

namespace GARVOLIX.Synchronization
{
    public class SyncConfiguration
    {
        private SyncDirectionOrder _syncDirectionOrder;

        /// <summary>
        /// Readonly and exposed without a setter, so callers fill this collection in place rather
        /// than replacing it.
        /// </summary>
        private readonly SyncTableCollection _syncTables = new SyncTableCollection();
        public SyncTableCollection SyncTables
        {
            get { return _syncTables; }
        }

        public SyncDirectionOrder SyncDirectionOrder
        {
            get { return _syncDirectionOrder; }
            set { _syncDirectionOrder = value; }
        }

        /// <summary>
        /// The parameterless constructor leaves the direction order at its enum default value.
        /// </summary>
        public SyncConfiguration(){}

        public SyncConfiguration(SyncDirectionOrder syncDirectionOrder)
        {
            _syncDirectionOrder = syncDirectionOrder;
        }
    }
}
