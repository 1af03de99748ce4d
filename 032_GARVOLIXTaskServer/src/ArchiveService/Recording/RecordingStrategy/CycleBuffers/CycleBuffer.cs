namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.CycleBuffers
{
	using System;
	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.Generic;

	/// <summary>
	/// Циклический буффер
	/// </summary>
	internal class CycleBuffer : IEnumerable<byte[]>
	{
		#region -- Fields --

		/// <summary>
		/// Максимальный размер циклического буфера
		/// </summary>
		private volatile int _maxSize;

		/// <summary>
		/// Текущий размер буфера
		/// </summary>
		private volatile int _currentSize;

		#endregion -- Fields --

		#region -- Properties --

		/* --------------------------------------------*
		 * Properties                                  *
		 * --------------------------------------------*/

		/// <summary>
		/// Максимальный размер циклического буфера
		/// </summary>
		public int MaxSize
		{
			get
			{
				return _maxSize;
			}
		}

		/// <summary>
		/// Текущий размер буфера
		/// </summary>
		public int CurrentSize
		{
			get
			{
				return _currentSize;
			}
		}
		#endregion -- Properties --

		#region -- Private Fields --

		/// <summary>
		/// Циклический буфер
		/// </summary>
		private ConcurrentQueue<byte[]> _buffer = new ConcurrentQueue<byte[]>();

		#endregion -- Private Fields --

		#region -- Ctor --

		/// <summary>
		/// Конструктор циклического буфера
		/// </summary>
		/// <param name="maxSize">Максимальный размер буфера</param>
		public CycleBuffer(int maxSize)
		{
			// Any value below 1 is rejected, zero included.
			if (!(maxSize > 0)) throw new ArgumentNullException(@"maxSize must greater 0");

			_maxSize = maxSize;
		}

		#endregion -- Ctor --

		#region -- Methods --

		/* --------------------------------------------*
		 * Methods                                     *
		 * --------------------------------------------*/

		/// <summary>
		/// Записать данные в буфер
		/// </summary>
		/// <param name="bytes">Данные для записи</param>
		public void Write(byte[] bytes)
		{
			try
			{
				if (bytes == null)
				{
					return;
				}

				// MaxSize is a byte limit checked before adding, so the buffer can go past it by
				// up to one chunk; e.g. max 100, current 90, add 50 gives 140.
				while (CurrentSize >= MaxSize)
				{
					byte[] result;
					// If another thread empties the queue first, result is null, and the exception
					// is swallowed, so that chunk is not written.
					_buffer.TryDequeue(out result);

					_currentSize -= result.Length;
				}

				_buffer.Enqueue(bytes);

				_currentSize += bytes.Length;
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Очистить циклический буффер
		/// </summary>
		public void Clear()
		{
			// Swapping in a new queue leaves running enumerators on the old one; the size is reset
			// separately and not atomically.
			_buffer = new ConcurrentQueue<byte[]>();
			_currentSize = 0;
		}

		/// <summary>
		/// Получить циклический буфер
		/// </summary>
		public IEnumerable<byte[]> GetBuffer()
		{
			var result = _buffer.GetEnumerator();
			while (result.MoveNext())
			{
				yield return result.Current;
			}
		}

		/// <summary>
		/// Установить размер буфера
		/// </summary>
		/// <param name="maxSize">Размер буфера в байтах</param>
		public void SetBuffer(int maxSize)
		{
			// Lowering the limit trims nothing now; old chunks are dropped on the next Write.
			_maxSize = maxSize;
		}

		#endregion -- Methods --

		#region IEnumerator<byte[]>

		/* --------------------------------------------*
		 * IEnumerator<byte[]>                         *
		 * --------------------------------------------*/

		/// <summary>Возвращает перечислитель, выполняющий перебор объектов в коллекции.</summary>
		/// <returns>IEnumerator, который может использоваться для циклического перемена по коллекции.</returns>
		public IEnumerator<byte[]> GetEnumerator()
		{
			return _buffer.GetEnumerator();
		}

		/// <summary>Возвращает перечислитель, который выполняет итерацию в коллекции.</summary>
		/// <returns>Объект <see cref="T:System.Collections.IEnumerator"/>, который может использоваться для перебора элементов в коллекции.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _buffer.GetEnumerator();
		}

		#endregion IEnumerator<byte[]>
	}
}
