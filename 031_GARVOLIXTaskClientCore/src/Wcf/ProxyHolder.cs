/*
 * A process-wide cache of channel factories keyed by endpoint name, built on GenericSimpleHolder
 * and guarded by its lock. ProxyWrapper looks factories up here and registers new ones, so a
 * single factory is shared per endpoint name.
 */
using System;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.MethodCallService;


namespace GARVOLIX.TaskClient.Core.Wcf
{
	public class ProxyHolder : MarshalObjects.GenericSimpleHolder<string, ChannelFactory>
	{
		public static readonly ProxyHolder Instance = new ProxyHolder();

		private ProxyHolder() : base(true, false)
		{
			// empy
		}

		public void RegisterProxy(string endpointName, ChannelFactory proxy)
		{
			if (string.IsNullOrWhiteSpace(endpointName) || proxy == null)
				throw new InvalidOperationException("ExceptionsResources.HolderCannotAddElementFormat(endpointName, this.GetType())");

			SetValue(endpointName, proxy);
		}

		public ChannelFactory AcquireProxy(string endpointName)
		{
			return GetValue(endpointName);
		}

		public ChannelFactory<T> AcquireProxy<T>(string endpointName)
		{
			// Returns null both when nothing is stored under the name and when the stored factory
			// is for a different contract type.
			return GetValue(endpointName) as ChannelFactory<T>;
		}

		public void ClearCache()
		{
			using (ReaderWriterLockService.GetWriter(_lock))
				_collection.Clear();
		}
	}
}
