using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskServer;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using Ninject;
using Ninject.Activation;
using EventDataBase = GARVOLIX.MarshalObjects.Tasks.Events.EventDataBase;

namespace GARVOLIX.Tests
{
    /// <summary>
    /// The server's IoC container for the tests of server code: IoCServiceServer takes one container for
    /// the whole process, so every such test uses this one. It holds the server's own bindings and serves
    /// the fakes a test sets in their place (repositories, where there is no database).
    /// </summary>
    internal class TestServer : StandardKernel
    {
        public readonly Dictionary<Type, object> Fakes = new Dictionary<Type, object>();

        public static readonly TestServer Instance = Register();

        private static TestServer Register()
        {
            var kernel = new TestServer();
            IoCServiceServer.Instance.Register(kernel, true);
            // The server's events: kept by the holder and handed to the subscribers, as the server starts them.
            EventHolder.Instance = new EventHolder();
            EventProducer.Instance.Start();
            return kernel;
        }

        // Get<T>() and TryGet(type) come here: a fake set for the requested service is served in its place. Only
        // for the request made of the container: the services built for its constructor resolve on the bindings.
        public override IEnumerable<object> Resolve(IRequest request)
        {
            object fake = Fake(request);
            return fake != null ? new[] { fake } : base.Resolve(request);
        }

        public override bool CanResolve(IRequest request) { return Fake(request) != null || base.CanResolve(request); }
        public override bool CanResolve(IRequest request, bool ignoreImplicitBindings) { return Fake(request) != null || base.CanResolve(request, ignoreImplicitBindings); }

        private object Fake(IRequest request)
        {
            object fake;
            return request.ParentRequest == null && Fakes.TryGetValue(request.Service, out fake) ? fake : null;
        }

        /// <summary>
        /// Serves (or, as Stub, makes) an interface whose calls go to the given handlers by method name (an event's add_ and
        /// remove_ included); any other call does nothing and returns the result type's default, as does
        /// every void call.
        /// </summary>
        public void Fake<T>(params KeyValuePair<string, Func<object[], object>>[] calls) where T : class
        {
            Fakes[typeof(T)] = Stub<T>(calls);
        }

        public static T Stub<T>(params KeyValuePair<string, Func<object[], object>>[] calls) where T : class
        {
            return Proxy<T>.Create(calls);
        }

        public static KeyValuePair<string, Func<object[], object>> Call(string method, Func<object[], object> call)
        {
            return new KeyValuePair<string, Func<object[], object>>(method, call);
        }

        /// <summary>
        /// The events the server raises from now on, as its clients receive them.
        /// </summary>
        public static ConcurrentQueue<EventDataBase> Events()
        {
            var consumer = new Consumer();
            EventProducer.Instance.Subscribe(consumer);
            return consumer.Received;
        }

        private class Consumer : IEventConsumer
        {
            public readonly ConcurrentQueue<EventDataBase> Received = new ConcurrentQueue<EventDataBase>();

            public void ConsumeEvent(EventDataBase eventData)
            {
                Received.Enqueue(eventData);
            }
        }

        private class Proxy<T> : RealProxy where T : class
        {
            private readonly Dictionary<string, Func<object[], object>> _calls = new Dictionary<string, Func<object[], object>>();

            private Proxy() : base(typeof(T))
            {
            }

            public static T Create(KeyValuePair<string, Func<object[], object>>[] calls)
            {
                var proxy = new Proxy<T>();
                foreach (var call in calls)
                {
                    proxy._calls[call.Key] = call.Value;
                }
                return (T)proxy.GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((MethodInfo)call.MethodBase).ReturnType;
                Func<object[], object> handler;
                var value = _calls.TryGetValue(call.MethodName, out handler) ? handler(call.Args) : null;
                if (returnType == typeof(void))
                {
                    value = null;
                }
                else if (value == null && returnType.IsValueType)
                {
                    value = Activator.CreateInstance(returnType);
                }
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
