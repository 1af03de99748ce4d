using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.ArchiveService.RecordingLogger
{
	/// <summary>
	/// The class for creating ArchiveService thread logger implementation.
	/// Also it creates IRecordingLoggerImp from the IRecordingLogger.
	/// </summary>
	internal class RecordingLoggerProvider
	{
        /// <summary>
		/// Creates a logger for a record channel.
		/// </summary>
		/// <param name="channel">Record channel to create a logger.</param>
		/// <param name="isNeedCreate">Flag for creating empty file.</param>
		/// <returns>Returns logger instance.</returns>
		public static IRecordingLoggerImp Create(MarshalChannel channel, bool isNeedCreate = false)
		{
			// An empty name is passed because the channel, when not null, takes precedence in
			// CreateRecordingLoggerByFileInternal.
			return CreateInternal(channel, string.Empty, isNeedCreate);
		}

        /// <summary>
		/// Creates a logger with the given name.
		/// </summary>
		/// <param name="name">Name of the logger.</param>
		/// <param name="isNeedCreate">Flag for creating empty file.</param>
		/// <returns>Returns logger instance.</returns>
		public static IRecordingLoggerImp Create(string name, bool isNeedCreate = false)
		{
			return CreateInternal(null, name, isNeedCreate);
		}

		/// <summary>
		/// Creates a logger for a record channel.
		/// </summary>
		/// <param name="channel">Record channel to create a logger.</param>
		/// <param name="name">Name of the logger.</param>
		/// <param name="isNeedCreate">Flag for creating empty file.</param>
		/// <returns>Returns logger instance of the type specified in configs.</returns>
		private static IRecordingLoggerImp CreateInternal(MarshalChannel channel, string name, bool isNeedCreate)
		{
			IRecordingLogger logger;
			
			// The configured value is compared with class names, for example
			// "RecordingLoggerDefault" or "RecordingLoggerByFile".
			var currentThreadLogger = ServerNodeParameters.Instance.ServerParameters.RecordService_CurrentThreadLogger;

			// An empty or unset value falls back to the per-file logger.
			if (string.IsNullOrWhiteSpace(currentThreadLogger))
			{
				logger = CreateRecordingLoggerByFileInternal(channel, name, isNeedCreate);
			}
			else
			{
				if (currentThreadLogger == typeof(RecordingLoggerDefault).Name)
				{
					logger = new RecordingLoggerDefault();
				}
				else
					if (currentThreadLogger == typeof(RecordingLoggerByFile).Name)
					{
						logger = CreateRecordingLoggerByFileInternal(channel, name, isNeedCreate);
					}
					else
					{
						// Any unrecognised name also falls back to the per-file logger, so a
						// misspelt setting never causes an exception.
						logger = CreateRecordingLoggerByFileInternal(channel, name, isNeedCreate);
					}
			}

			// Every logger is wrapped, so callers always receive an IRecordingLoggerImp.
			return new RecordingLoggerImp(logger);
		}

		private static IRecordingLogger CreateRecordingLoggerByFileInternal(MarshalChannel channel, string name, bool isNeedCreate)
		{
			// Without a channel, a timestamp down to ten-thousandths of a second is appended to
			// the name, for example "Sync2024_01_02_03_04_05_0678", so repeated calls get separate
			// files.
			return channel != null ?
						new RecordingLoggerByFile(channel, isNeedCreate) :
						new RecordingLoggerByFile(name + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_ffff"), isNeedCreate);
		}
	}
}
