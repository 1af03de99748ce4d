/*
 * Change batch for one object: its marshal objects stored under a table name and object id, with
 * foreign-key batches of the same type nested below it. The class is marked serializable.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.Synchronization.Patches;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.Objects
{
    [Serializable]
    public class ChangeObjectRecordBatch : ChangeBatch
    {
        private readonly string _tableName;

        public List<IMarshalObject> Changes { get; private set; }

        public IEnumerable<ChangeObjectRecordBatch> ForeignKeyRows { get; private set; }

        public override string TableName
        {
            get { return _tableName; }
        }

        public Guid ObjectId { get; private set; }

        public ChangeObjectRecordBatch(string tableName, Guid objectId, List<IMarshalObject> changes,
                                       IEnumerable<ChangeObjectRecordBatch> foreignKeyRows)
        {
            _tableName = tableName;
            ObjectId = objectId;
            // The lists are stored exactly as passed in: they are not copied, and nulls are kept.
            Changes = changes;
            ForeignKeyRows = foreignKeyRows;
        }
    }
}
