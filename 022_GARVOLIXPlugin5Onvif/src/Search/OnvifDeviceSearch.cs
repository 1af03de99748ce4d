/*
 * Finds ONVIF cameras on the local network by WS-Discovery over UDP multicast, asking only for
 * services that declare the ONVIF NetworkVideoTransmitter type. StartInternal launches an
 * asynchronous find with no time or result limit and returns at once. Each match raises
 * FindProgressChanged, which turns the device's first listen URI into a search result for the base
 * class. This continues until StopInternal cancels the find.
 */
using System;
using System.Linq;
using System.ServiceModel.Discovery;
using System.Threading;
using System.Xml;

using GARVOLIX.Plugin5.Onvif.Interfaces;
using GARVOLIX.PluginCore.Base.DeviceSearch;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.DeviceSearch;
using GARVOLIX.PluginCore.Results.DeviceSearch;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin5.Onvif.Search
{
    public class OnvifDeviceSearch : BaseDeviceSearch, IOnvifDeviceSearch
    {

        #region IBaseSearchService Members

        protected override int VendorId
        {
            get { return (int)Vendor.Onvif; }
        }

        /// <summary>
        /// Set only in StartInternal and used by StopInternal to cancel, so StopInternal needs a
        /// prior successful start.
        /// </summary>
        private System.ServiceModel.Discovery.DiscoveryClient _discoveryClient;

        protected override bool StartInternal(StartDeviceSearchInfo startInfo, Action<IDeviceSearchResult> findDeviceAction, CancellationToken token)
        {
            try
            {
                // Now creating a discover client to discover devices.
                // DiscoveryVersion determines what WS-Discovery version we want to use.
                // DiscoveryVersion.WSDiscoveryApril2005 is most widely used one.
                var discoveryEndpoint = new UdpDiscoveryEndpoint(DiscoveryVersion.WSDiscoveryApril2005);
                _discoveryClient = new DiscoveryClient(discoveryEndpoint);

                // Subscribing on FindProgressChanged event
                _discoveryClient.FindProgressChanged += discoveryClient_FindProgressChanged;
                
                // Finding device endpoints
                var findCriteria = new FindCriteria()
                    {
                        Duration = TimeSpan.MaxValue, // let us search for the device non-stop
                        MaxResults = int.MaxValue // all services
                    };

                // Devices check this type in the probe, so only endpoints advertising it answer,
                // and other WS-Discovery services on the network stay silent.
                findCriteria.ContractTypeNames.Add(new XmlQualifiedName("NetworkVideoTransmitter", "http://www.onvif.org/ver10/network/wsdl"));

                // Асинхронное выполнение поиска. Чтоб не заморачиваться, будем использовать Event BaseProgress, а не IAsyncResult
                _discoveryClient.FindAsync(findCriteria, _discoveryClient);

                // True means the find was launched, not that any device was found. Devices arrive
                // later through the event.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure while setting up the client is logged and reported as false instead
                // of being thrown.
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);
            }
            return false;
        }

        protected override void StopInternal()
        {
            // The client itself served as the userState of FindAsync, so passing it again cancels
            // that same find operation.
            _discoveryClient.CancelAsync(_discoveryClient);
        }

        void discoveryClient_FindProgressChanged(object sender, FindProgressChangedEventArgs e)
        {
            // Only the first listen URI is used. For a URI with host H and port 8080, H and 8080
            // become the result's address and the URI's full text goes into OnvifInfo.
            var address = e.EndpointDiscoveryMetadata.ListenUris.FirstOrDefault();
            var result = new DeviceSearchResult(VendorId, address.Host, address.Port, "", "","", new OnvifInfo(address.ToString()));
            RaiseOnFindDevice(result);
        }

        #endregion
    }
}
