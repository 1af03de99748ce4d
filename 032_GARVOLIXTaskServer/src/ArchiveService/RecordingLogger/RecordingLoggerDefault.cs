/*
 * Forwards Debug and Error messages to the shared static Logger, but only if the
 * RecordService_IsLogger server setting was on when this instance was built. Disposing the
 * instance silences it.
 */
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.ArchiveService.RecordingLogger
{
	internal class RecordingLoggerDefault : RecordingObject, IRecordingLogger
	{
		#region Fields

		/// <summary>
		/// All logger data is sending in the one log file. 
		/// </summary>

		private object _logger;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Performs initialization of <see cref="Logger"/> class.
		/// </summary>
		public RecordingLoggerDefault()
		{
			// The setting is read once, here, so changing it later does not affect an existing
			// instance.
			if (ServerNodeParameters.Instance.ServerParameters.RecordService_IsLogger)
			{
				_logger = new object();
			}
		}

		#endregion Constructor

		#region Public methods

		public void Debug(string message, params object[] pars)
		{
			if (_logger != null)
			{
				Logger.Debug(message, pars);
			}
		}

		public void Error(string message, params object[] pars)
		{
			if (_logger != null)
			{
				Logger.Error(message, pars);
			}
		}

		#endregion Public methods

		#region RecordingObject implementation

		protected override void DisposeObject()
		{
			// Clearing the marker turns every later Debug or Error call into a no-op.
			_logger = null;
		}

		#endregion RecordingObject implementation
	}
}
