using System;
using System.ServiceModel;

namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// Service contract for the Sdk Player host
    /// </summary>
    [ServiceContract]
    public interface ISdkPlayerHost
    {
        /// <summary>
        /// Allows setting the associated vendor. The associated vendor is used to ensure that a host only runs players
        /// from that particular vendor. If no vendor is associated, the host can run players from any vendor.
        /// </summary>
        /// <param name="vendor">
        /// The vendor to associate. Use 0 to disassociate.
        /// </param>
        [OperationContract]
        void SetAssociatedVendor(ushort vendor);

        /// <summary>
        /// Runs the Sdk player from the specified vendor asynchronously.
        /// </summary>
        /// <param name="vendorType">
        /// Type of the vendor.
        /// </param>
        /// <returns>
        /// The process ID or else an empty string.
        /// </returns>
        [OperationContract]
        [FaultContract(typeof(InsufficientMemoryFault))]
        string RunSdkPlayer(UInt16 vendorType);

        /// <summary>
        /// Determines whether the host can be killed.
        /// </summary>
        [OperationContract]
        bool CanKillProcess();

        /// <summary>
        /// Shuts down the host.
        /// </summary>
        [OperationContract]
        void ShutdownHost();

        /// <summary>
        /// True when the host is idle; the contract gives no criteria, so the host implementation
        /// decides what counts as idle.
        /// </summary>
        [OperationContract]
        bool IsIdle();

        /// <summary>
        /// Checks whether a player from this vendor may start here, e.g. given the associated
        /// vendor set through SetAssociatedVendor, where 0 means any vendor.
        /// </summary>
        [OperationContract]
        bool CanStartSdkPlayer(ushort vendorId);
    }
}
