using System;

namespace GARVOLIX.Synchronization
{
    /// <summary>
    /// Describing what has occurred during applied all patches.
    /// </summary>
    [Serializable]
    public class ApplyChangesStatistics
    {
        #region Fields

        /// <summary>
        /// Counters filled by the apply step, one each for inserted, updated and deleted records.
        /// </summary>
        private int _inserted;
        private int _updated;
        private int _deleted;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the number of changes that were inserted in the replica.
        /// </summary>
        public int Inserted
        {
            get { return _inserted; }
            set { _inserted = value; }
        }

        /// <summary>
        /// Gets or sets the number of changes that were updated in the replica.
        /// </summary>
        public int Updated
        {
            get { return _updated; }
            set { _updated = value; }
        }

        /// <summary>
        /// Gets or sets the number of changes that were deleted in the replica.
        /// </summary>
        public int Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }
        #endregion
    }
}
