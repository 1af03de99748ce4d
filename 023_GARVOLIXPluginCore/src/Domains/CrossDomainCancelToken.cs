/*
 * Wraps a CancellationTokenSource in a MarshalByRefObject, so a caller in another application
 * domain holds a proxy whose Cancel reaches the same source that local code watches through Token.
 * A short remoting lease limits how long an unused instance stays reachable.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Threading;


namespace GARVOLIX.PluginCore.Domains
{
    /// <summary>
    /// Токен отмены который может передавать данные из одного домана в другой
    /// </summary>
    public class CrossDomainCancelToken : MarshalByRefObject, ICrossDomainCancelToken, IDisposable
    {
        private readonly CancellationTokenSource _cts;

        /// <summary>
        /// Токен
        /// </summary>
        public CancellationToken Token
        {
            get { return _cts.Token; }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public CrossDomainCancelToken()
        {
            _cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Отменить операцию
        /// </summary>
        public void Cancel()
        {
            // _cts is set once in the constructor, so in practice this check only skips a second
            // Cancel after cancellation was already requested.
            if (_cts != null && !_cts.IsCancellationRequested)
            {
                _cts.Cancel();
            }
        }

        /// <summary>
        /// конфигурируем время жизни объекта
        /// </summary>
        /// <returns></returns>
        public override Object InitializeLifetimeService()
        {
            ILease lease = (ILease) base.InitializeLifetimeService();
            // Lease times can be set only while the lease is still Initial, so they are applied
            // once, on activation.
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.FromSeconds(10);
                lease.SponsorshipTimeout = TimeSpan.FromSeconds(10);
                // Each remote call extends the lease so that at least ten seconds remain; with no
                // calls or sponsors, the object is disconnected after that.
                lease.RenewOnCallTime = TimeSpan.FromSeconds(10);
            }

            return lease;
        }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                _cts.Dispose();

                IsDisposed = true;
            }
        }

        public bool IsDisposed { get; private set; }
    }
}
