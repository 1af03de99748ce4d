/*
 * A hybrid locker keyed by StreamLockerKey that passes its key, token and a false flag to
 * BaseHybridLocker.
 */
using System.Threading;
using GARVOLIX.PluginCore.Base.Lockers;

namespace GARVOLIX.TaskServer.Retranslator.Streamers.Locker
{
    internal class StreamHybridLocker : BaseHybridLocker<StreamLockerKey>
    {
        public StreamHybridLocker(StreamLockerKey key, CancellationToken token) : base(key, token, false)
        {
        }
    }
}
