using System;
using System.ServiceModel;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Core.MultiNodes;

namespace GARVOLIX.TaskServer.Wcf
{
	/// <summary>
	/// Контракт с волкером, что бы очистить конфигурационные файлы.
	/// </summary>
	public class UnistallFromConfigClientContract : ClientContract<IUnistallFromConfigFacade>, IUnistallFromConfigFacade
	{
		/// <summary>
		/// Holds the channel of the latest ClearConfig call so that it can be aborted if the call
		/// fails.
		/// </summary>
		IClientChannel _channel = null;
		IUnistallFromConfigFacade _proxy;

		/// <summary>
		/// Создает экземпляр контракта с одной точкой присоединения.
		/// </summary>
		/// <param name="server">Сервер.</param>
		public UnistallFromConfigClientContract(NodeBaseMetadata server)
			: base(server,TransferMode.Buffered)
		{ }

		/// <summary>
		/// Заменяет базовую реализацию.
		/// </summary>
		protected override string WcfEndpointName
		{
			get
			{
				return TaskServerNetworkConstans.UnistallFromConfigFacade;
			}
		}

		public void ClearConfig()
		{
			try
			{
				// Opening explicitly makes a connection failure throw here, where the catch can
				// abort the channel.
				_proxy = wrapper.GetProxy();
				_channel = _proxy as IClientChannel;
				_channel.Open();

				_proxy.ClearConfig();
			}
			catch (Exception)
			{
				// Abort is used because a faulted channel cannot be closed gracefully. The
				// original exception is rethrown.
				if (_channel != null)
					_channel.Abort();
				wrapper.ReleaseFactory();
				throw;
			}
		}
	}
}
