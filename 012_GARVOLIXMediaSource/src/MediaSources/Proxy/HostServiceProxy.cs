namespace GARVOLIX.MediaSource.MediaSources.Proxy
{
    #region

    using System.ServiceModel.Channels;

    #endregion

    /// <summary>
    /// Client proxy for the player host service
    /// </summary>
    internal class HostServiceProxy : System.ServiceModel.ClientBase<GARVOLIX.PlayerServiceAPI.IPlayerHost>, GARVOLIX.PlayerServiceAPI.IPlayerHost
    {
        #region

        /// <summary>
        /// Initializes a new instance of the <see cref="HostServiceProxy"/> class.
        /// </summary>
        /// <param name="binding">
        /// The binding.
        /// </param>
        /// <param name="endpointAddress">
        /// The endpoint Address.
        /// </param>
        public HostServiceProxy(Binding binding, System.ServiceModel.EndpointAddress endpointAddress)
            : base(binding, endpointAddress)
        {
        }
        #endregion

        #region

        /// <summary>
        /// Converts the vendor id to ushort before calling the service; ids above 65535 are
        /// truncated.
        /// </summary>
        public string RunSdkPlayer(GARVOLIX.MarshalObjects.Marshal.MarshalVendor vendorType)
        {
            return this.Channel.RunPlayer(((ushort)vendorType.Id));
        }

        /// <summary>
        /// Sets the vendor associated with the host.
        /// </summary>
        public void SetAssociatedVendor(ushort vendor)
        {
            // Every member forwards directly to the WCF channel, so communication faults surface
            // to the caller as channel exceptions.
            this.Channel.SetAssociatedVendor(vendor);
        }

        /// <summary>
        /// Runs a player for the vendor.
        /// </summary>
        /// <param name="vendorType">
        /// The vendor type.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public string RunPlayer(ushort vendorType)
        {
            return this.Channel.RunPlayer(vendorType);
        }

        /// <summary>
        /// Checks whether the host process can be killed.
        /// </summary>
        public bool CanKillProcess()
        {
            // Asks the host whether its process may be terminated; the decision is made on the
            // service side.
            return this.Channel.CanKillProcess();
        }

        public void ShutdownHost()
        {
            this.Channel.ShutdownHost();
        }

        public bool IsIdle()
        {
            return this.Channel.IsIdle();
        }

        public bool CanStartPlayer(ushort vendorId)
        {
            // The vendor id is passed through unchanged; whether a player can start is decided by
            // the host.
            return this.Channel.CanStartPlayer(vendorId);
        }

        #endregion
    }
}
