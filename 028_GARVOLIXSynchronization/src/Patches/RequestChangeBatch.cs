using System;

namespace GARVOLIX.Synchronization.Patches
{
    /// <summary>
    /// What the consumer asks the producer for: the changes of a table, or of one object in it
    /// when ObjectGuid is set.
    /// </summary>
    [Serializable]
    public class RequestChangeBatch
    {
        public string TableName { get; private set; }

        public Guid? ObjectGuid { get; private set; }

        public RequestChangeBatch(string tableName, Guid? objectGuid = null)
        {
            TableName = tableName;
            ObjectGuid = objectGuid;
        }
    }
}
