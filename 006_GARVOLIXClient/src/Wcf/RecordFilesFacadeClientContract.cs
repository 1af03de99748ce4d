/*
 * Client proxy for IRecordFilesFacade. The constructor and WcfEndpointName configure the inherited
 * ClientContract, and each method relays its arguments through wrapper.Execute and returns the
 * server's result.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;
using System.ServiceModel;

namespace GARVOLIX.Client.Wcf
{
	public class RecordFilesFacadeClientContract : ClientContract<IRecordFilesFacade>, IRecordFilesFacade
	{
		public RecordFilesFacadeClientContract(ServerMetadata serverMetadata)
			: base(serverMetadata, TransferMode.Buffered)
		{
		}

		protected override string WcfEndpointName
		{
			get
			{
				return "RecordFilesFacade";
			}
		}

		public IList<MarshalRecordFile> GetRecordFilesInInterval(Guid channel, DateTime from, DateTime till)
		{
			return wrapper.Execute(proxy => proxy.GetRecordFilesInInterval(channel, from, till));
		}

		public int GetRecordFilesNumberInInterval(Guid channel, DateTime from, DateTime till)
		{
			return wrapper.Execute(proxy => proxy.GetRecordFilesNumberInInterval(channel, from, till));
		}

		/// <summary>
		/// GetReordFileSnapshot must keep this exact spelling because it implements the interface
		/// member and calls the proxy member of that name; width and height are passed through
		/// untouched.
		/// </summary>
		public byte[] GetReordFileSnapshot(Guid channel, DateTime timeStamp, int width, int height)
		{
			return wrapper.Execute(proxy => proxy.GetReordFileSnapshot(channel, timeStamp, width, height));
		}
	}
}
