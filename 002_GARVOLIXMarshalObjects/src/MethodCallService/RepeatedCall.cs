using System;
using System.Threading;

namespace GARVOLIX.MarshalObjects.MethodCallService
{
    /// <summary>
    /// Класс за повторно вызовите методи.
    /// </summary>
    public static class RepeatedCall {
		/// <summary>
		/// Повторно вызволване на кода от делегата като при грешка се изчаква определено време, след което се опита пак 
		/// да се вика кода.
		/// </summary>
		/// <param name="action">Делегат, в който е код, които трябва да се извика повторно</param>
		/// <param name="tryCount">Брой пъти, които трябва да се опита да се изпълни кода</param>
		/// <param name="interval">Интервал между изпълненията в милисекунди</param>
		/// <exception cref="ArgumentNullException">Ако делегата е null</exception>
		/// <exception cref="ArgumentException">Аратви невалидни</exception>

		public static void Action(Action action, int tryCount, int interval) 
		{
			// No error callback and no try count stored in exception data.
			Action(action, tryCount, interval, null, null);
		}
		
		/// <summary>
		/// Повторно вызволване на кода от делегата като при грешка се изчаква определено време, след което се опита пак 
		/// да се вика кода. 
		/// </summary>
		/// <param name="action">Делегат, в който е код, които трябва да се извика повторно</param>
		/// <param name="tryCount">Брой пъти, които трябва да се опита да се изпълни кода</param>
		/// <param name="interval">Интервал между изпълненията в милисекунди</param>
		/// <param name="exceptionalAction">Делегат, който получа информация за грешка, която е възникнала при изпълнение 
		/// на метода. Ако бъде подаден null, се игнорира, а в случаи външно извикане на метода при грешка се връща ексепшън 
		/// към външен код</param>
		/// <param name="tryCountKey">Ключ за съхранение на брой опити в екцепшън дата</param>
		/// <exception cref="ArgumentNullException">Ако делегата е null</exception>
		/// <exception cref="ArgumentException">Аратви невалидни</exception>
		public static void Action(Action action, int tryCount, int interval, Action<Exception> exceptionalAction,
			string tryCountKey)
		{
			// tryCount must be at least 1 and interval at least 0 (in milliseconds; 0 means retry
			// at once).
			if (action == null) {
				throw new ArgumentNullException("action");
			}
			if (tryCount < 1) {
				throw new ArgumentException("tryCount");
			}
			if (interval < 0) {
				throw new ArgumentException("interval");
			}

			Int32 i = 0;
			while (i < tryCount) 
			{
				try {
					action();
					return;
				} 
				catch (Exception ex) 
				{
					// Stores the 1-based attempt number, so with tryCount 3 a third failure
					// carries 3 under this key.
					if (!string.IsNullOrEmpty(tryCountKey)) {
						ex.Data[tryCountKey] = i + 1;
					}
					// Called on every failure, including the last, before the exception is
					// rethrown.
					if (exceptionalAction != null) {
						exceptionalAction(ex);
					}
					// On the last attempt the original exception is rethrown with its stack trace;
					// earlier failures are swallowed.
					if (i == tryCount - 1) {
						throw;
					}
				}
				// The pause follows every failed attempt except the last, so 3 tries at 500 ms
				// wait at most 1000 ms in total.
				if (interval > 0) {
					Thread.Sleep(interval);
				}
				i++;
			}
		}
	}
}
