/*
 * WCF client for the ISdkPlayerHost service contract, built from a caller-supplied binding and
 * endpoint address. Each method forwards its call unchanged to the ClientBase channel and returns
 * the remote result. Communication or fault exceptions from the channel propagate to the caller.
 */
using System.ServiceModel;
using GARVOLIX.PlayerServiceAPI;
using GARVOLIX.MarshalObjects.Marshal;
using System.ServiceModel.Channels;

namespace GARVOLIX.MediaSource.MediaSources.StreamSource
{
    class HostServiceProxy : ClientBase<ISdkPlayerHost>, ISdkPlayerHost
    {
        public HostServiceProxy(Binding binding, EndpointAddress endpointAddress) 
            : base(binding, endpointAddress) { }

        public string RunSdkPlayer(MarshalVendor vendorType)
        {
            // This overload accepts a MarshalVendor, casts its Id to ushort and then calls the
            // same remote RunSdkPlayer operation as the ushort overload.
            return Channel.RunSdkPlayer((ushort)vendorType.Id);
        }

        public void SetAssociatedVendor(ushort vendor)
        {
            Channel.SetAssociatedVendor(vendor);
        }

        public string RunSdkPlayer(ushort vendorType)
        {
            return Channel.RunSdkPlayer(vendorType);
        }

        public bool CanKillProcess()
        {
            return Channel.CanKillProcess();
        }

        public void ShutdownHost()
        {
            Channel.ShutdownHost();
        }

        public bool IsIdle()
        {
            return Channel.IsIdle();
        }

        public bool CanStartSdkPlayer(ushort vendorId)
        {
            return Channel.CanStartSdkPlayer(vendorId);
        }
    }
}
