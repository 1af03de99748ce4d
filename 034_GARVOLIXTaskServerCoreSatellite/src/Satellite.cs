/*
 * Service object exposed to the main server. Initialize forwards the first call to a statically
 * registered initializer and caches the id it returns, while Poll always answers true.
 */
using System.ServiceModel;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;

namespace GARVOLIX.TaskServer.Core.Satellite {
	public class Satellite : ISatellite {

		private static ISatelliteInitializer _initializer;
		private static bool _initialized = false;
		private static int _idProccess = 0;

		public static void SetInitializer(ISatelliteInitializer satelliteInitializer)
		{
			_initializer = satelliteInitializer;
		}

		public int Initialize(SatelliteInitData satelliteInitData)
		{
			// Both fields are static, so across all instances only the first call runs the
			// initializer; later calls return the cached id whatever data they carry.
			// SetInitializer must run first.
			if (!_initialized) {
				_idProccess = _initializer.OnInitializeByMainServer(satelliteInitData);
				_initialized = true;
			}
			
			return _idProccess;
		}

		public bool Poll()
		{
			return true;
		}
	}
}
