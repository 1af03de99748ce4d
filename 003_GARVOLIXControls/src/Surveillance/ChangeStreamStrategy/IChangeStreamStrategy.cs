/*
 * Contract for a disposable strategy whose Start call yields an IMediaSource asynchronously under
 * a cancellation token, plus an OnExecuted event for listeners.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.MediaSource.MediaSources;

namespace GARVOLIX.Controls.Surveillance.ChangeStreamStrategy
{
	public interface IChangeStreamStrategy : IDisposable
	{
		Task<IMediaSource> Start(CancellationToken token);

		event EventHandler OnExecuted;
	}
}
