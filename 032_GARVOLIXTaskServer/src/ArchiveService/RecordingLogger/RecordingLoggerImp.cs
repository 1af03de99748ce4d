/*
 * Wraps an IRecordingLogger and passes Debug and Error calls through to it. Disposing the wrapper
 * also disposes the wrapped logger, and a null logger turns every call into a no-op.
 */
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;

namespace GARVOLIX.TaskServer.ArchiveService.RecordingLogger
{
	internal class RecordingLoggerImp : RecordingObject, IRecordingLoggerImp
	{
		#region Fields

		private readonly IRecordingLogger _logger;

		#endregion Fields

		#region Constructor

		public RecordingLoggerImp(IRecordingLogger logger)
		{
			_logger = logger;
		}

		#endregion Constructor

		#region Public methods

		public void Debug(string message, params object[] pars)
		{
			if (_logger != null)
			{
				_logger.Debug(message, pars);
			}
		}

		public void Error(string message, params object[] pars)
		{
			if (_logger != null)
			{
				_logger.Error(message, pars);
			}
		}

		#endregion Public methods

		#region RecordingObject implementation

		protected override void DisposeObject()
		{
			if (_logger != null)
			{
				// Disposal passes through, so the inner logger's lifetime ends with this
				// wrapper's.
				_logger.Dispose();
			}
		}

		#endregion RecordingObject implementation
	}
}
