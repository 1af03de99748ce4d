/*
 * Runs as a single WCF service instance that decides whether this process may take another video
 * player and, if it may, opens one named-pipe player service and returns its address. A caller
 * first binds the host to a vendor with SetAssociatedVendor. RunPlayer then checks capacity with
 * CanStartPlayer, checks the vendor, and opens the player host once, returning the stored address
 * on later calls. Capacity and shutdown checks read the process's private memory and the player
 * count kept by PlayerService.HwndPassivePlayerInstanceHolder. ShutdownHost only raises OnClosed
 * for whoever owns the process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.PlayerServiceAPI;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.PlayerPoolService
{
	/// <summary>
	/// InstanceContextMode.Single makes every client share this one object, so the vendor and
	/// address fields below are common to all calls.
	/// </summary>
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	public class PlayerHost : IPlayerHost
	{
		/// <summary>
		/// Private memory above this byte count lets CanKillProcess report true even while players
		/// are still running.
		/// </summary>
		public const int MAX_PROC_MEM_USAGE_EXIT = 1335885824;
		/// <summary>
		/// Below this byte count, CanStartPlayer admits the Unknown and Dahua vendors, which are
		/// limited by memory rather than by player count.
		/// </summary>
		private const int MAX_PROC_MEM_USAGE = 1073741824; //1 Гб

		private const int HIK_PLAYER_STATISTIC_MAX_MEMORY_USAGE = 157286400; //150 МБ.

		/// <summary>
		/// Player count limit for HikVision, Sunell, Xm and vendor id 2000.
		/// </summary>
		private const int SDK_PLAYER_MAX_COUNT = 5;
		private const int RTSP_PLAYER_MAX_COUNT = 7;
		private const int SUNELL_PLAYER_STATISTIC_MAX_MEMORY_USAGE = 157286400; //150 МБ.

        #region OnClosed handler
        public event EventHandler OnClosed;
        #endregion //OnClosed handler

        #region Private data
        /// <summary>
        /// Null until SetAssociatedVendor or RunPlayer sets it; once it is set, CanStartPlayer
        /// refuses any other vendor id.
        /// </summary>
        private MarshalVendor _vendorType;
        /// <summary>
        /// Set only after the service host opens, so a failed Open leaves it empty and the next
        /// RunPlayer tries again.
        /// </summary>
        private string _playerServiceAddress;
        #endregion //Private data

        #region Constructor
        public PlayerHost()
        {
            Logger.Debug("SdkPlayerHost создан");
        }
        #endregion //Constructor

        #region Implementation of IPlayerHost

        public string RunPlayer(ushort vendorId)
        {
            // A refused start is reported as an empty string, not as an exception.
            if (!CanStartPlayer(vendorId))
            {
                return string.Empty;
            }

            ThrowIfArgumentNull(vendorId, "vendorId");
            // Throws if no vendor was associated beforehand, so SetAssociatedVendor must come
            // before the first RunPlayer.
            ThrowIfVendorMismatch((MarshalVendor) vendorId);

            _vendorType = (MarshalVendor) vendorId;

            // Only one player service host is opened per instance; later calls get the same
            // address.
            if (!string.IsNullOrEmpty(_playerServiceAddress))
            {
                return _playerServiceAddress;
            }

            // A fresh GUID gives each opened host its own pipe address on the machine.
            var address = string.Format("{0}{1}", "net.pipe://localhost/", Guid.NewGuid());
            ServiceHost serviceHost;
            if (_vendorType == MarshalVendor.Rtsp)
            {
                serviceHost = new ServiceHost(typeof(PlayerService.RtspHwndPlayer));
            }
            else
            {
                serviceHost = new ServiceHost(typeof(PlayerService.SdkHwndPlayer));
            }

            // Messages up to 10485760 bytes (10 MB) are accepted, and the infinite receive timeout
            // keeps idle sessions from timing out.
            var playerServiceBinding = new NetNamedPipeBinding
                           {
                               MaxReceivedMessageSize = 10485760,
                               ReceiveTimeout = TimeSpan.MaxValue,
                               Security = new NetNamedPipeSecurity { Mode = NetNamedPipeSecurityMode.None }
                           };
            serviceHost.AddServiceEndpoint(typeof(IHwndPassivePlayer), playerServiceBinding, address);

            var svcBehavior = serviceHost.Description.Behaviors.Find<ServiceMetadataBehavior>();
            if (svcBehavior == null)
            {
			    var behaviour = new ServiceMetadataBehavior();
                serviceHost.Description.Behaviors.Add(behaviour);
                // The mex endpoint is added together with the metadata behavior it needs, at the
                // player address plus /mex.
                serviceHost.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexNamedPipeBinding(),
                                               address + "/mex");
            }

            // Whichever branch runs, exception details end up included in faults sent to clients.
            var serviceDebugBehavior = serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (serviceDebugBehavior == null)
            {
                serviceHost.Description.Behaviors.Add(new ServiceDebugBehavior {IncludeExceptionDetailInFaults = true});
            }
            else
            {
                if (!serviceDebugBehavior.IncludeExceptionDetailInFaults)
                {
                    serviceDebugBehavior.IncludeExceptionDetailInFaults = true;
                }
            }
            
            serviceHost.Open();
            _playerServiceAddress = address;
            return address;
        }

        public bool CanStartPlayer(ushort vendorId)
        {
            if ((_vendorType != null) && (_vendorType.Id != vendorId))
            {
                return false;
            }

            // Example: with 6 RTSP players running, an Rtsp request passes because 6 < 7; with 5
            // running, a HikVision request fails because 5 is not < 5. Unknown and Dahua requests
            // over the memory limit fall through to false, as do vendor ids not listed here.
            if ((vendorId == MarshalVendor.Unknown.Id) || (vendorId == MarshalVendor.Dahua.Id))
            {
                long memUsage;
                using (Process currentProc = Process.GetCurrentProcess())
                {
                    memUsage = currentProc.PrivateMemorySize64;

                }
                if (memUsage < MAX_PROC_MEM_USAGE)
                {
                    return ( true );
                }
            }
            else if ((vendorId == MarshalVendor.Rtsp.Id) && (PlayerService.HwndPassivePlayerInstanceHolder.GetCount() < RTSP_PLAYER_MAX_COUNT))
            {
                return true;
            }
            else if ((vendorId == MarshalVendor.HikVision.Id) && (PlayerService.HwndPassivePlayerInstanceHolder.GetCount() < SDK_PLAYER_MAX_COUNT))
            {
                return true;
            }
            else if ((vendorId == MarshalVendor.Sunell.Id) && (PlayerService.HwndPassivePlayerInstanceHolder.GetCount() < SDK_PLAYER_MAX_COUNT))
            {
                return true;
            }
            else if ((vendorId == MarshalVendor.Xm.Id) && (PlayerService.HwndPassivePlayerInstanceHolder.GetCount() < SDK_PLAYER_MAX_COUNT))
            {
                return true;
            }
            else if ((2000 == vendorId) && (PlayerService.HwndPassivePlayerInstanceHolder.GetCount() < SDK_PLAYER_MAX_COUNT))
            {
                return true;
            }

            return ( false );
        }

	    public bool CanKillProcess()
	    {
            using (Process currentProc = Process.GetCurrentProcess())
            {
                // The memory check comes first, so an oversized process is reported killable
                // whatever its player count.
                if (currentProc.PrivateMemorySize64 > MAX_PROC_MEM_USAGE_EXIT)
                {
                    Logger.Debug("CanKillProcess = {0}", true);
                    return true;
                }
            }

            int playerCount = PlayerService.HwndPassivePlayerInstanceHolder.GetCount();
            Logger.Debug("CanKillProcess : PlayerInstanceCount = {0}", playerCount);

	        return ( 0 == playerCount );
	    }

        public void ShutdownHost()
        {
            // Only notifies subscribers; the service host opened by RunPlayer is not closed here.
            RaiseOnClosed();
        }

        public bool IsIdle()
        {
            int playerCount = PlayerService.HwndPassivePlayerInstanceHolder.GetCount();
            // The count guard matters because Aggregate throws on an empty sequence; ids are
            // joined with spaces, and "-" is logged when there are none.
            Logger.Debug(TaskResources.PlayerHost_PlayersProcess,
                playerCount,
                (playerCount > 0) ? PlayerService.HwndPassivePlayerInstanceHolder.GetIds().Aggregate((s, s1) => s + " " + s1) : "-");

            return playerCount == 0;
        }
        #endregion //Implementation of IPlayerHost

        public void SetAssociatedVendor(ushort vendor)
        {
            // The vendor can be associated only once.
            if (_vendorType != null)
            {
                throw new InvalidOperationException(TaskResources.PlayerHost_CanNotChangeManufacturer);
            }
            _vendorType = (MarshalVendor) vendor;
        }

        #region Helpers
        private void ThrowIfVendorMismatch(MarshalVendor vendorType)
        {
            if (_vendorType == null)
            {
                throw new ArgumentNullException(TaskResources.PlayerHost_ParameterNotNull);
            }

            if (vendorType != _vendorType)
            {
                throw new InvalidOperationException(string.Format(TaskResources.PlayerHost_UnableStartService, vendorType, _vendorType));
            }
        }

        private void ThrowIfArgumentNull(object argument, string argumentName)
        {
            if (argument == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }

        protected virtual void RaiseOnClosed()
        {
            // Copying the delegate to a local keeps a subscriber removed after the null check from
            // causing a NullReferenceException.
            var handler = OnClosed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        } 
        #endregion //Helpers
    }
}
