using System;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;

namespace GARVOLIX.PluginCore.Info.Streams.Observers
{
    /// <summary>
    /// wrapper for monitoring threading streams
    /// </summary>
    public class StreamObserverProxy : MarshalByRefObject, IStreamObserver
    {
        /// <summary>
        /// event to process received frame
        /// </summary>
        public event EventHandler<ReceiveNewFrameEventArgs> OnReceiveNewFrame;

        /// <summary>
        /// new instance of StreamObserverProxy
        /// </summary>
        public StreamObserverProxy()
        {
            // Each instance gets a fresh Guid, so two proxies never share an Id.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// observer id
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// new frame receive
        /// </summary>
        /// <param name="buffer">frame</param>
        [OneWay]
        public void ReceiveNewFrame(byte[] buffer)
        {
            // The method is OneWay, so a remote caller neither waits for handlers nor sees their
            // exceptions. The delegate is copied first so that an unsubscribe on another thread
            // cannot null it between the check and the call.
            var handler = OnReceiveNewFrame;
            if (handler != null)
            {
                handler(this, new ReceiveNewFrameEventArgs(buffer));
            }
        }

        /// <summary>
        /// override for remoting lifetime
        /// </summary>
        /// <returns>lifetime service</returns>
        public override object InitializeLifetimeService()
        {
            var lease = (ILease)base.InitializeLifetimeService();
            // Lease times can only be changed while the lease is still in its initial state.
            if (lease.CurrentState == LeaseState.Initial)
            {
                // Without calls or a sponsor, the proxy is disconnected one minute after
                // activation. Each call extends the lease to at least one minute.
                lease.InitialLeaseTime = TimeSpan.FromMinutes(1);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(1);
                lease.RenewOnCallTime = TimeSpan.FromMinutes(1);
            }
            return lease;
        }
    }
}
