using System;
using System.Threading;

namespace GARVOLIX.MarshalObjects.MethodCallService
{
    /// <summary>
    /// Takes a read, upgradeable read or write lock on a <see cref="ReaderWriterLockSlim"/> and
    /// releases it on Dispose, so a lock can be held for the span of a using block.
    /// </summary>
    public class ReaderWriterLockService : IDisposable
    {
        enum LockKind
        {
            Read,
            UpgradeableRead,
            Write
        }

        readonly ReaderWriterLockSlim _lock;
        readonly LockKind _kind;
        bool _released;

        ReaderWriterLockService(ReaderWriterLockSlim rwLock, LockKind kind)
        {
            _lock = rwLock;
            _kind = kind;
        }

        /// <summary>
        /// Read lock; with <paramref name="upgradeable"/> an upgradeable read lock, inside which a
        /// write lock may be taken by the same thread.
        /// </summary>
        public static ReaderWriterLockService GetReader(ReaderWriterLockSlim rwLock, bool upgradeable = false)
        {
            if (upgradeable)
            {
                rwLock.EnterUpgradeableReadLock();
                return new ReaderWriterLockService(rwLock, LockKind.UpgradeableRead);
            }

            rwLock.EnterReadLock();
            return new ReaderWriterLockService(rwLock, LockKind.Read);
        }

        public static ReaderWriterLockService GetWriter(ReaderWriterLockSlim rwLock)
        {
            rwLock.EnterWriteLock();
            return new ReaderWriterLockService(rwLock, LockKind.Write);
        }

        public void Dispose()
        {
            if (_released)
            {
                return;
            }

            _released = true;
            switch (_kind)
            {
                case LockKind.Read:
                    _lock.ExitReadLock();
                    break;
                case LockKind.UpgradeableRead:
                    _lock.ExitUpgradeableReadLock();
                    break;
                default:
                    _lock.ExitWriteLock();
                    break;
            }
        }
    }
}
