namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.DestinationStreams
{
	using System;
	using RecordingLogger.Interfaces;
	using CycleBuffers;
	using GARVOLIX.TaskServer.Core;

	/// <summary>
	/// Целевой поток - буфер
	/// </summary>
	internal class BufferDestionationStream : DestionationStream, IBufferDestionationStream
	{
		#region -- Fields --

		/// <summary>
		/// Файловый поток
		/// </summary>
		private readonly FileDestionationStream _fileStream;

		/// <summary>
		/// Буффер записи
		/// </summary>
		private readonly CycleBuffer _cycleBuffer;

		/// <summary>
		/// Контроллер запущен ли сброс на диск
		/// </summary>
		private volatile bool _isFlushingEvent;

		/// <summary>
		/// Контроллер использования буффера
		/// </summary>
		private bool _isUseBuffer;

		#endregion -- Fields --

		#region -- Properties --

		/// <summary>
		/// Проверить идет ли сброс на диск
		/// </summary>
		public override bool IsFlushing
		{
			get
			{
				return _isFlushing;
			}
		}

		/// <summary>
		/// Путь до файла
		/// </summary>
		public override string Path
		{
			get
			{
				return _fileStream.Path;
			}
		}

		public override bool CanWrite()
		{
			// While flushing, whether writing is possible depends on the file; otherwise it
			// depends only on whether buffering is on.
			return _isFlushing ? _fileStream.CanWrite() : IsUseBuffer;
		}

		#endregion -- Properties --

		#region -- Public Methods --

		/* --------------------------------------------*
		 * Public Methods                              *
		 * --------------------------------------------*/

		public BufferDestionationStream(IRecordingLoggerImp loggerImp, FileDestionationStream fileStream, bool isUseBuffer, int maxSize = 1048576)
			: base(loggerImp)
		{
			// The default maxSize of 1048576 bytes gives 1 MiB of pre-record data.
			_fileStream = fileStream;
			_cycleBuffer = new CycleBuffer(maxSize);

			IsUseBuffer = isUseBuffer;
		}

		/// <summary>
		/// Текущий размер данных в потоке
		/// </summary>
		public override int CurrentSize
		{
			get
			{
				return _isFlushing ? _fileStream.CurrentSize : _cycleBuffer.CurrentSize;
			}
		}

		/// <summary>
		/// Возможно ли создать поток 
		/// </summary>
		/// <returns>Да/Нет</returns>
		public override bool CanCreate()
		{
			return _fileStream.CanCreate();
		}

		/// <summary>
		/// Создать поток
		/// </summary>
		/// <param name="starTime">Время запуска записи</param>
		/// <returns>Результат создания потока</returns>
		public override bool Create(DateTime starTime)
		{
			return _fileStream.Create(starTime);
		}

		/// <summary>
		/// Записать массив байтов в поток
		/// </summary>
		/// <param name="bytes">Массив байтов</param>
		public override void Write(byte[] bytes)
		{
			if (_isDisposed || bytes == null || bytes.Length == 0) return;

			if (!_isFlushing && IsUseBuffer)
			{
				_cycleBuffer.Write(bytes);
			}
			else
			{
				// While flushing or with buffering off, the buffer is cleared on every write, so
				// only data received before flushing began is kept for the pre-record part.
				_cycleBuffer.Clear();
			}

			// While the buffered data is being copied (_isFlushingEvent), live chunks are not
			// written to the file, so they are lost instead of interleaved with the older data.
			if (_isFlushing && !_isFlushingEvent && _fileStream.CanWrite())
			{
				_fileStream.Write(bytes);
			}
		}

		/// <summary>
		/// Закрыть поток
		/// </summary>
		public override void Close()
		{
			try
			{
				_fileStream.Close();
			}
			catch (Exception ex)
			{
				WriteMessage(Resource.BufferDestionationStream_ClosingStreamHappenedError, ex.Message);
			}
		}

		/// <summary>
		/// Использовать внутренний буффер
		/// </summary>
		public bool IsUseBuffer
		{
			get
			{
				return _isUseBuffer;
			}
			set
			{
				_isUseBuffer = value;

				if (!value)
				{
					_cycleBuffer.Clear();
				}
			}
		}

		/// <summary>
		/// Установить размер буфера
		/// </summary>
		/// <param name="maxSize">Размер буфера в байтах</param>
		public void SetBuffer(int maxSize)
		{
			_cycleBuffer.SetBuffer(maxSize);
		}

		/// <summary>
		/// Запустить сброс на диск
		/// </summary>
		/// <param name="dateStartFile">Дата начало записи</param>
		/// <param name="headerBytes">Заголовок массива байтов</param>
		/// <param name="writeOnDisk">Флаг записи в файл</param>
		/// <returns>Результат запуска сброса</returns>
		public bool StartFlush(DateTime dateStartFile, bool writeOnDisk, byte[] headerBytes = null)
		{
			if (_isFlushing) return true;

			if (writeOnDisk)
			{
				// _isFlushing is set only after CanCreate is checked, so when creation is not
				// possible this returns false and later writes keep going to the buffer.
				if (!_fileStream.CanCreate()) return false;

				_isFlushing = true;

				_fileStream.Create(dateStartFile);

				// The header is written first, then buffered chunks oldest first, so the file
				// begins with the recent data from before recording started.
				StartFlushFromBuffer(headerBytes);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Остановить сброс на диск
		/// </summary>
		/// <returns>Результат остановки записи</returns>
		public bool StopFlush()
		{
			var success = _isFlushing;
			// Cleared before the file is closed so that writes running at the same time switch
			// back to the buffer.
			_isFlushing = false;

			_fileStream.Close();

			return success;
		}

		#endregion -- Public Methods --

		#region -- Private Methods --

		private void StartFlushFromBuffer(byte[] headerBytes)
		{
			// With buffering off, only the header is written here.
			try
			{
				_isFlushingEvent = true;

				if (headerBytes != null)
				{
					_fileStream.Write(headerBytes);
				}

				if (IsUseBuffer)
				foreach (var bytes in _cycleBuffer.GetBuffer())
				{
					if (bytes != null)
					{
						_fileStream.Write(bytes);
					}
				}
			}
			finally
			{
				_isFlushingEvent = false;
			}
		}

		#endregion -- Private Methods --
	}
}
