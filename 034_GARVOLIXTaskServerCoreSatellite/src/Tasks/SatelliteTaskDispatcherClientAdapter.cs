using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.Core.Satellite.Tasks
{
	/// <summary>
	/// Class that encapsulates all the TaskDispatcher functionality that will be accesible for the satellite classes
	/// That way, it does not know the TaskDispatcher class exists and its methods are not going to be further exposed by 
	/// the TaskDispatcherImp class
	/// </summary>
	public class SatelliteTaskDispatcherClientAdapter : TaskDispatcherClientAdapter
	{
		/// <summary>
		/// Internal constructor: only this assembly creates the adapter, and the satellite starter
		/// does so when the dispatcher is set up.
		/// </summary>
		internal SatelliteTaskDispatcherClientAdapter() { }
	}
}
