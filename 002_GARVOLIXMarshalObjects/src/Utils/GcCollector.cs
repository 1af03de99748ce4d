/*
 * Requests a garbage collection across all generations. It can optionally wait a bounded time for
 * pending finalizers and then collect again.
 */
using System;

namespace GARVOLIX.MarshalObjects.Utils
{
	public static class GcCollector
	{
		public static void Collect( bool tryWaitForPendingFinalizers = false, int timeoutForWaitForPendingFinalizers = 100 )
		{
			GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
			if(tryWaitForPendingFinalizers)
			{
				// The wait runs on a separate thread through InterruptibleTask, so a slow
				// finalizer cannot hold the caller past the timeout (default 100 ms).
				if (InterruptibleTask.Run( GC.WaitForPendingFinalizers, TimeSpan.FromMilliseconds(timeoutForWaitForPendingFinalizers) ))
				{
					// Если WaitForPendingFinalizers прошла без таймаута, высвобождаем память из под объектов,
					// финализаторы которых отработали в процессе вызова WaitForPendingFinalizers.
					GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized);
				}
			}
		}
	}
}
