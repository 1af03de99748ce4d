/*
 * Hands out UDP multicast group addresses from a configured range and takes them back.
 * ResolveGroup scans upward from the lowest address one Increment at a time and claims the first
 * address not already in the shared used list. ReleaseGroup removes an address so a later call can
 * claim it again. Both methods run under the same static lock, so every resolver instance in the
 * process shares one used list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Retranslator.Exceptions;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Retranslator.Listeners.Udp.Helpers
{
    public class MulticastGroupResolver : IMulticastGroupResolver
    {
        #region fields

        /// <summary>
        /// The lock is static like the used-address list, so instances share both the
        /// list and the lock.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// collection of adresses that are used by listeners
        /// </summary>
        private static readonly List<IPAddress> _usedAdressCollection = new List<IPAddress>();

        /// <summary>
        /// Both bounds are parsed from server configuration on the first ResolveGroup call and then
        /// kept for this instance.
        /// </summary>
        private IPAddress _lowestAddress;

        private IPAddress _higestAddress;

        #endregion

        public IPAddress ResolveGroup()
        {
            IPAddress freeAddress;
            lock (_lockObject)
            {

                if (_lowestAddress == null || _higestAddress == null)
                {
                    _lowestAddress = IPAddress.Parse(ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.LowestUdpMulticastAddress);
                    _higestAddress = IPAddress.Parse(ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.HighestUdpMulticastAddress);
                }

                // The bytes are copied into a new address, so each call starts its scan from the
                // bottom of the range.
                freeAddress = new IPAddress(_lowestAddress.GetAddressBytes());

                while (true)
                {
                    if (freeAddress.Equals(_higestAddress.Increment()))
                    {
                        throw new FreeAddressNotFoundException();
                    }
                    if (!(_usedAdressCollection.Any(x => x != null && x.Equals(freeAddress))))
                    {
                        _usedAdressCollection.Add(freeAddress);
                        Logger.Debug(Resource.MulticastGroupResolver_AddressReceived, freeAddress);
                        break;
                    }
                    freeAddress = freeAddress.Increment();
                }
            }
            return freeAddress;
        }

        public void ReleaseGroup(IPAddress addressToRelease)
        {
            IPAddress address;
            lock (_lockObject)
            {
                // An address that isn't in the list, such as one already released, is ignored and
                // nothing is logged.
                address = _usedAdressCollection.FirstOrDefault(x => x.Equals(addressToRelease));
                if (address != null)
                {
                    _usedAdressCollection.Remove(address);
                    Logger.Debug(Resource.MulticastGroupResolver_ManagedThreadIdReleasedAddress, Thread.CurrentThread.ManagedThreadId, addressToRelease);
                }
            }
        }
    }
}
