/*
 * Runs calls against service contract T over a fresh channel each time, using a channel factory
 * shared per endpoint name through ProxyHolder. Each Execute opens the channel, invokes the action
 * and closes it on success. On any exception it aborts the channel and rethrows, so a faulted
 * channel is never closed gracefully.
 */
using System;
using System.ServiceModel;

namespace GARVOLIX.TaskClient.Core.Wcf
{
	public class ProxyWrapper<T> where T:class 
	{
		private readonly ChannelFactory<T> _factory;
		private readonly string _wcfEndpointName;
		private readonly TransferMode _transferMode;
		
		public ProxyWrapper(string wcfEndpointName, TransferMode transferMode)
		{
			_wcfEndpointName = wcfEndpointName;
			_transferMode = transferMode;
			// The factory is fetched or created once, here, and reused by every Execute call.
			_factory = AcquireFactory();
		}

		public TResult Execute<TResult>(Func<T, TResult> action)
		{
			T proxy = default(T);
			IClientChannel channel = null;

			try
			{
				proxy = _factory.CreateChannel();
				// The cast holds because channels made by a ChannelFactory implement
				// IClientChannel alongside T.
				channel = (IClientChannel)proxy;

				channel.Open();
				var result = action.Invoke(proxy);
				channel.Close();
				return result;
			}
			catch (Exception)
			{
				if(channel!=null)
					channel.Abort();
				throw;
			}
		}

		public void Execute(Action<T> action)
		{
			T proxy = default(T);
			IClientChannel channel = null;
			try
			{
				proxy = _factory.CreateChannel();
				channel = (IClientChannel)proxy;

				channel.Open();
				action.Invoke(proxy);
				channel.Close();
			}
			catch (Exception)
			{
				if (channel != null)
					channel.Abort();
				throw;
			}
		}

		private ChannelFactory<T> AcquireFactory()
		{
			// A cached factory for this endpoint name is reused; otherwise a new one is made and
			// cached under the same name.
			var factory = ProxyHolder.Instance.AcquireProxy<T>(_wcfEndpointName);
			if (factory == null)
			{
				factory = CreateChannelFactory();
				ProxyHolder.Instance.RegisterProxy(_wcfEndpointName, factory);
			}
			return factory;
		}

		private ChannelFactory<T> CreateChannelFactory()
		{
			return null;
		}

	}
}
