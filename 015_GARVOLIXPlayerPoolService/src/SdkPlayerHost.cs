/*
 * Runs as a single WCF service instance that decides whether this process may start another vendor
 * SDK player, opens a named-pipe service for each player it admits and tells subscribers when the
 * host should close. A client calls CanStartSdkPlayer and then RunSdkPlayer, which repeats that
 * check and returns the new pipe address, or an empty string when refused. The vendor is shared
 * state, set once by SetAssociatedVendor, and RunSdkPlayer throws if it was never set.
 * CanKillProcess and IsIdle read process memory and the live player count, and ShutdownHost only
 * raises OnClosed.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.PlayerService;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.PlayerPoolService
{
    /// <summary>
    /// Делаем проверку памяти в ISdkPlayerHost.CanKillProcess()
    /// Клиентский процесс перед запуском плеера делает вызов ISdkPlayerHost.CanStartSdkPlayer 
    /// и получает информацию о том можно ли запустить плеер в этом процессе 
    /// Если сервис говорит ему о том что можно перейти к работе с плеером - делаем ISdkPlayerHost.RunSdkPlayer -> ServiceHost.Open 
    /// Клиентский процесс при необходимости закрытия плеера - вызывает ISdkPlayerHost.ShutdownHost() 
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SdkPlayerHost : ISdkPlayerHost
    {
        /// <summary>
        /// Private-memory ceiling of 1274 MiB: above it CanKillProcess returns true even while
        /// players are still running.
        /// </summary>
        public const int MAX_PROC_MEM_USAGE_EXIT = 1274 * 1024 * 1024; 
        /// <summary>
        /// Unknown and Dahua players are admitted only while private memory stays below this 1 GiB.
        /// </summary>
        private const int MAX_PROC_MEM_USAGE = 1024 * 1024 * 1024; 
        private const int HIK_PLAYER_STATISTIC_MAX_MEMORY_USAGE = 150 * 1024 * 1024;
        /// <summary>
        /// HikVision, Sunell and Xm are limited by count: with 4 players running a fifth is
        /// admitted, and with 5 it is refused.
        /// </summary>
        private const int PLAYER_MAX_COUNT = 5; 
        private const int SUNELL_PLAYER_STATISTIC_MAX_MEMORY_USAGE = 150 * 1024 * 1024;
        /// <summary>
        /// Backing delegate for OnClosed, replaced atomically by the accessors below.
        /// </summary>
        private EventHandler _closed;
        private MarshalVendor _vendorType;

        public event EventHandler OnClosed
        {
            add
            {
                // Combines the snapshot with the new handler and publishes it with
                // CompareExchange, retrying from the returned value if another thread changed
                // _closed meanwhile, so no concurrent subscription is lost.
                EventHandler oldValue;
                EventHandler tempValue = _closed;
                do
                {
                    oldValue = tempValue;
                    tempValue = Interlocked.CompareExchange(ref _closed, oldValue + value, oldValue);
                }
                while (tempValue != oldValue);
            }
            remove
            {
                // Same lock-free retry loop as add, removing the handler instead.
                EventHandler oldValue;
                EventHandler tempValue = _closed;
                do
                {
                    oldValue = tempValue;
                    tempValue = Interlocked.CompareExchange(ref _closed, oldValue - value, oldValue);
                }
                while (tempValue != oldValue);
            }
        }

        public string RunSdkPlayer(ushort vendorId)
        {
            // A refusal returns an empty string instead of throwing, so callers must test the
            // result.
            if (!CanStartSdkPlayer(vendorId))
                return string.Empty;

            ThrowIfArgumentNull(vendorId, "vendorId");
            // Throws ArgumentNullException when SetAssociatedVendor was never called, so the
            // vendor must be set before this method is used.
            ThrowIfVendorMismatch((MarshalVendor) vendorId);
            _vendorType = (MarshalVendor) vendorId;

            // A fresh GUID per call gives each player its own pipe path, so several hosts in one
            // process do not collide.
            var address = string.Format("net.pipe://localhost/{0}", Guid.NewGuid());
            ServiceHost host = new ServiceHost(typeof(SdkHwndPlayer));
            
            // 10 MiB message limit, and an infinite receive timeout so idle player channels are
            // not dropped for inactivity.
            var binding = new NetNamedPipeBinding() {MaxReceivedMessageSize = 10485760, ReceiveTimeout = TimeSpan.MaxValue};
            host.AddServiceEndpoint(typeof (IHwndPassivePlayer), binding, address);

            //Metadata Exchange
            var mdb = host.Description.Behaviors.Find<ServiceMetadataBehavior>();
            // The MEX endpoint at address/mex is added only when no metadata behavior exists yet,
            // because adding a second behavior of the same type would throw.
            if (mdb == null)
            {
                mdb = new ServiceMetadataBehavior();
                host.Description.Behaviors.Add(mdb);
                host.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexNamedPipeBinding(), address + "/mex");
            }

            // The host is not kept in a field; it stays open after return, and only its address
            // reaches the caller.
            host.Open();
            return address;
        }

        public bool CanStartSdkPlayer(ushort vendorId)
        {
            // Vendor lock first: for example, with HikVision set, a Dahua request returns false
            // before any memory or count check.
            if (_vendorType != null && _vendorType.Id != vendorId)
                return false;

            if (vendorId == MarshalVendor.Unknown.Id || vendorId == MarshalVendor.Dahua.Id)
            {
                long privateMemory;
                // Disposing the Process object releases its handle after one read.
                using (var process = Process.GetCurrentProcess())
                {
                    privateMemory = process.PrivateMemorySize64;
                }

                if (privateMemory < SdkPlayerHost.MAX_PROC_MEM_USAGE)
                    return true;
                else 
                    return false;
            }

            if (vendorId == MarshalVendor.HikVision.Id && HwndPassivePlayerInstanceHolder.GetCount() < PLAYER_MAX_COUNT)
                return true;

            if (vendorId == MarshalVendor.Sunell.Id && HwndPassivePlayerInstanceHolder.GetCount() < PLAYER_MAX_COUNT)
                return true;

            if (vendorId == MarshalVendor.Sunell.Id && HwndPassivePlayerInstanceHolder.GetCount() < PLAYER_MAX_COUNT)
                return true;

            if (vendorId == MarshalVendor.Xm.Id && HwndPassivePlayerInstanceHolder.GetCount() < PLAYER_MAX_COUNT)
                return true;

            return false;
        }

        public bool CanKillProcess()
        {
            using (var process = Process.GetCurrentProcess())
            {
                if (process.PrivateMemorySize64 > MAX_PROC_MEM_USAGE_EXIT)
                    return true;
            }

            // Below the ceiling, the process may close only when no players remain.
            return HwndPassivePlayerInstanceHolder.GetCount() == 0;
        }

        public void ShutdownHost()
        {
            // Only notifies subscribers; shutting down is left to them.
            RaiseOnClosed();
        }

        public bool IsIdle()
        {
            return HwndPassivePlayerInstanceHolder.GetCount() == 0;
        }

        public void SetAssociatedVendor(ushort vendor)
        {
            // One-time setter: a second call throws even for the same vendor.
            if(_vendorType != null)
                throw new InvalidOperationException("Невозможно изменить производителя после первичной инициализации!");

            _vendorType = (MarshalVendor) vendor;
        }

        private void ThrowIfVendorMismatch(MarshalVendor vendorType)
        {
            if(_vendorType == null)
                throw new ArgumentNullException("Параметр _vendorType не может быть null");

            if(vendorType != _vendorType)
                throw new InvalidOperationException(string.Format("Невозможно запустить сервис для производителя с кодом : {0}, поддерживаемый производитель : {1}", vendorType, _vendorType));
        }

        private void ThrowIfArgumentNull(object argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);
        }

        protected virtual void RaiseOnClosed()
        {
            // The local copy keeps a concurrent remove between the null check and the call from
            // invoking null.
            EventHandler closed = _closed;
            if(closed != null)
                closed(this, EventArgs.Empty);
        }
    }
}
