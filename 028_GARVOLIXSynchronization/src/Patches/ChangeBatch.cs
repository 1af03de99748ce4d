using System;

namespace GARVOLIX.Synchronization.Patches
{
    /// <summary>
    /// A patch: the changes of one table that one provider hands to the other. Serializable, so a
    /// batch and its subclasses travel between servers as they are.
    /// </summary>
    [Serializable]
    public abstract class ChangeBatch
    {
        /// <summary>
        /// The table the changes belong to.
        /// </summary>
        public abstract string TableName { get; }
    }
}
