/*
 * Registers the two WCF services a satellite exposes, each mapped from its implementation type to
 * its contract, with a service name and buffered transfer mode.
 */
namespace GARVOLIX.TaskServer.Core.Satellite.Starters
{
    using System.ServiceModel;
    using GARVOLIX.MarshalObjects.Configuration;
	using GARVOLIX.Task.Core.Wcf.Holders;
	using GARVOLIX.Task.Core.Wcf.Holders.Items;
	using GARVOLIX.TaskServer.Core.MultiBase;
	using GARVOLIX.TaskServer.Core.MultiNodes;
	using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
	using GARVOLIX.TaskServer.Core.Tasks;

	public static class WcfRegister
    {
        public static void FillWcfServiceHolder()
        {
	        // SatelliteStarter.ConfigureNetworkEndpoints calls this just before
	        // WcfStarter.StartHosts receives ServiceHolder.Instance.
	        ServiceHolder.Instance.Add(typeof(ProcessDispatcherImp), typeof(GARVOLIX.TaskServer.Interface.IProcessDispatcher), "ProcessDispatcher", TransferMode.Buffered);
	        ServiceHolder.Instance.Add(typeof(Satellite), typeof(ISatellite), "Satellite", TransferMode.Buffered);
		}
	}
}
