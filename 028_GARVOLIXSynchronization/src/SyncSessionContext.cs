using System;

namespace GARVOLIX.Synchronization
{
    /// <summary>
    /// A bag that is given by the consumer to the producer when it requests a session
    /// </summary>
    [Serializable]
    public class SyncSessionContext
    {
        /// <summary>
        /// Determines whether all the object, or only those who are in the object metadata and object attach metadata.
        /// </summary>
        public bool IsObjects { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncSessionContext"/> class.
        /// </summary>
        public SyncSessionContext(bool isObjects = false)
        {
            // The flag is set only here. The private setter keeps it fixed while the serializable
            // bag is passed to the producer.
            IsObjects = isObjects;
        }
    }
}
