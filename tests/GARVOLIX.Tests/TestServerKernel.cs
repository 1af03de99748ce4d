using System;
using System.Collections.Generic;
using GARVOLIX.TaskServer;
using Ninject;
using Ninject.Parameters;
using Ninject.Syntax;

namespace GARVOLIX.Tests
{
    /// <summary>
    /// The server's own bindings (032 IoCServiceServer, which takes one container a process), with
    /// the services set in Fakes served in their place.
    /// </summary>
    internal class TestServerKernel : IKernel
    {
        public static readonly TestServerKernel Server = Register();

        private readonly StandardKernel _kernel = new StandardKernel();
        public readonly Dictionary<Type, object> Fakes = new Dictionary<Type, object>();

        public IBindingToSyntax<T> Bind<T>() { return _kernel.Bind<T>(); }
        public T Get<T>(params IParameter[] parameters) { return (T)(Fake(typeof(T)) ?? _kernel.Get<T>(parameters)); }
        public object TryGet(Type service, params IParameter[] parameters) { return Fake(service) ?? _kernel.TryGet(service, parameters); }

        private object Fake(Type service)
        {
            object fake;
            return Fakes.TryGetValue(service, out fake) ? fake : null;
        }

        private static TestServerKernel Register()
        {
            var kernel = new TestServerKernel();
            IoCServiceServer.Instance.Register(kernel, true);
            return kernel;
        }
    }
}
