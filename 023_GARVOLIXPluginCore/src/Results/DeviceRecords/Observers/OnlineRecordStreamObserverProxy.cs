using System;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using GARVOLIX.PluginCore.Info.Streams.Observers;

namespace GARVOLIX.PluginCore.Results.DeviceRecords.Observers
{
    /// <summary>
    /// wrapper for monitoring threading streams for positions online records
    /// </summary>
    public class OnlineRecordStreamObserverProxy : MarshalByRefObject, IOnlineRecordStreamObserver
    {
        /// <summary>
        /// event to process received frame
        /// </summary>
        public event EventHandler<ReceiveNewFrameEventArgs> OnReceiveNewFrame;

        /// <summary>
        /// event to process of getting online video in percent
        /// </summary>
        public event EventHandler<ProgressReceiveEventArgs> OnProgressReceive;

        /// <summary>
        /// new instance of OnlineRecordStreamObserverProxy
        /// </summary>
        public OnlineRecordStreamObserverProxy()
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
            // exceptions. The delegate is copied first so a concurrent unsubscribe cannot null it
            // between the check and the call.
            var handler = OnReceiveNewFrame;
            if (handler != null)
            {
                handler(this, new ReceiveNewFrameEventArgs(buffer));
            }
        }

        /// <summary>
        /// arguments for setting of download progress online record
        /// </summary>
        public void ProgressReceive(uint progress)
        {
            // Unlike ReceiveNewFrame this is not OneWay, so a remote caller blocks until every
            // progress handler returns and receives any exception they throw.
            var handler = OnProgressReceive;
            if (handler != null)
            {
                handler(this, new ProgressReceiveEventArgs(progress));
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
                // Without calls or a sponsor, the proxy is disconnected after one minute. Each
                // call extends the lease to at least one minute.
                lease.InitialLeaseTime = TimeSpan.FromMinutes(1);
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(1);
                lease.RenewOnCallTime = TimeSpan.FromMinutes(1);
            }
            return lease;
        }
    }
}
