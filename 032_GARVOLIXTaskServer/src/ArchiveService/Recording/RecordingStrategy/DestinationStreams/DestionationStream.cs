/*
 * Abstract base for recording destinations. It holds the disposal and flushing flags that
 * subclasses read and set, and an optional logger. Dispose marks the stream disposed and then
 * calls the subclass's Close once.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.DestinationStreams
{
	using System;
	using RecordingLogger.Interfaces;

	internal abstract class DestionationStream : IDestionationStream
	{
		#region -- Fields --

		/// <summary>
		/// Контроллер освобождения ресурсов
		/// </summary>
		protected bool _isDisposed;

		/// <summary>
		/// Контроллер сброса на диск
		/// </summary>
		protected volatile bool _isFlushing;

		/// <summary>
		/// Контроллер логирования
		/// </summary>
		protected readonly IRecordingLoggerImp _loggerImp;

		/// <summary>
		/// Сброс на диск
		/// </summary>
		public abstract bool IsFlushing { get; }

		public abstract int CurrentSize { get; }

		public abstract string Path { get; }

		public abstract bool CanCreate();

		public abstract bool Create(DateTime starTime);
		public abstract bool CanWrite();
		public abstract void Write(byte[] bytes);
		public abstract void Close();

		#endregion -- Fields --

		protected DestionationStream(IRecordingLoggerImp loggerImp)
		{
			_loggerImp = loggerImp;
		}

		/// <summary>
		/// A null logger is allowed, in which case messages are dropped.
		/// </summary>
		protected void WriteMessage(string message, params object[] pars)
		{
			if (_loggerImp != null)
			{
				_loggerImp.Debug(message, pars);
			}
		}

		#region IDisposible

		/// <summary>
		/// Освобождение ресурсов
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}
			// The flag is set before Close, so a Close that throws still leaves the stream
			// disposed. BufferDestionationStream.Write then ignores further data.
			_isDisposed = true;
			Close();
		}

		#endregion IDisposible
	}
}
