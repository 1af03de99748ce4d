using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.Base;

namespace GARVOLIX.Task.Core.Wcf
{
    /// <summary>
    /// Обертка для работы с WCF, решает проблему 
    /// (http://wcf.codeplex.com/wikipage?title=WCF%20Generic%20Proxy&referringTitle=Home Generic WCF proxy for better exception handling) 
    /// вида:
    ///MyHelloWorld.WCFHelloWorldClient lWcfClient = new MyHelloWorld.WCFHelloWorldClient(); 
    ///try 
    ///{ 
    ///Label1.Text = lWcfClient.HelloWorld(“Message From Default.aspx”); 
    ///lWcfClient.Close(); 
    ///} 
    ///catch 
    ///{ 
    ///if (lWcfClient != null) 
    ///{ 
    ///lWcfClient.Abort(); 
    ///} 
    ///}
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ProxyWrapper<T> where T : class
    {
        /// <summary>
        /// A single factory is reused across calls, and each Execute makes its own channel.
        /// </summary>
        private readonly ChannelFactory<T> _factory;

        private readonly NodeBaseMetadata _server;
        private readonly string _wcfEndpointName;

        public ProxyWrapper(NodeBaseMetadata server, string wcfEndpointName, TransferMode transferMode)
        {
            _factory = server.AcquireChannelFactory<T>(wcfEndpointName, transferMode);
            _server = server;
            _wcfEndpointName = wcfEndpointName;
        }

        public ProxyWrapper(NodeBaseMetadata server, string wcfEndpointName, InstanceContext typeCallback)
        {
            _factory = server.AcquireChannelFactory<T>(wcfEndpointName, typeCallback);
        }

        public ProxyWrapper(ClientEndpointElement endpoint, string wcfEndpointName, TransferMode transferMode)
        {
            // The port is cast from the endpoint element to uint, so a negative value would wrap.
            var serverMetadata = new ServerMetadata(endpoint.Protocol, endpoint.Ip, (uint)endpoint.Port);
            _factory = serverMetadata.AcquireChannelFactory<T>(wcfEndpointName, transferMode);
        }

        /// <summary>
        /// Opens a new channel for each call and closes it on success. On any failure, including a
        /// failed Close, it aborts the channel and rethrows, so a faulted channel is never left
        /// open.
        /// </summary>
        public TResult Execute<TResult>(Func<T, TResult> action)
        {
            var result = default(TResult);
            var proxy = default(T);
            IClientChannel channel = null;

            try
            {
                proxy = _factory.CreateChannel();
                // The factory's proxies implement IClientChannel, so this cast is expected to
                // succeed.
                channel = proxy as IClientChannel;

                channel.Open();

                result = action.Invoke(proxy);

                channel.Close();
            }
            catch (Exception)
            {
                if (channel != null)
                {
                    channel.Abort();
                }
                ReleaseFactory();

                throw;
            }

            return result;
        }

        /// <summary>
        /// Mono's client channel aborts its channel factory with it: the node's shared factory is
        /// dropped after a failed call (also by the callers that abort a channel of GetProxy), so that
        /// the next call makes a new one.
        /// </summary>
        public void ReleaseFactory()
        {
            if (_server != null)
                _server.ReleaseChannelFactory(_wcfEndpointName);
        }

        /// <summary>
        /// Достать прокси
        /// </summary>
        /// <returns></returns>
        public T GetProxy()
        {
            return _factory.CreateChannel();
        }

        /// <summary>
        /// Same open, close and abort lifecycle as the result-returning Execute.
        /// </summary>
        public void Execute(Action<T> action)
        {
            var proxy = default(T);
            IClientChannel channel = null;

            try
            {
                proxy = _factory.CreateChannel();
                channel = proxy as IClientChannel;

                channel.Open();

                action.Invoke(proxy);

                channel.Close();
            }
            catch (Exception)
            {
                if (channel != null)
                {
                    channel.Abort();
                }
                ReleaseFactory();

                throw;
            }
        }

        /// <summary>
        /// Метод устраняющий проблему недоступности сервиса, при работе в пуле. 
        /// Подробнее смотрите http://stackoverflow.com/questions/14440347/service-permanently-disappears-when-using-net-tcp-binding-with-reliable-session-e.
        /// Требуется очень быстрое переподключение с использованием асинхронного открытия.
        /// </summary>
        public TResult ExecutePool<TResult>(Func<T, TResult> action)
        {
            var result = default(TResult);
            var proxy = default(T);
            IClientChannel channel = null;

            try
            {
                proxy = _factory.CreateChannel();
                channel = proxy as IClientChannel;

                // Do asynchronous open
                // должно устранить проблему total failure при оборыве по inactive (channel hangs until the channel factory reaches the Faulted state)

                var o = channel.BeginOpen(null, null);

                // A fixed 1000 ms limit. On timeout the thrown exception reaches the catch, which
                // aborts the pending open.
                if (!o.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(1000), true))
                    throw new TimeoutException("Service is not available");
                // Finish
                // It may rise exception, but it's fine because otherwise following code
                // may hung (being on silent dead-end)
                channel.EndOpen(o);

                result = action.Invoke(proxy);

                channel.Close();
            }
            catch (Exception)
            {
                if (channel != null)
                {
                    channel.Abort();
                }
                ReleaseFactory();

                throw;
            }

            return result;
        }
    }
}
