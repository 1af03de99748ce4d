// Part of the Ninject stand-in: the record of one Bind<T>() call, held by StandardKernel. It sits in
// Ninject.Modules because IoCControls imports that namespace (Ninject keeps its binding sources there).
using System;
using Ninject.Syntax;

namespace Ninject.Modules
{
    /// <summary>
    /// One binding: the service, the type that builds it, its scope and, for a singleton, the
    /// instance once built.
    /// </summary>
    public sealed class Binding<T> : IBindingToSyntax<T>, IBindingInSyntax<T>, IBinding
    {
        private readonly object _sync = new object();
        private object _instance;
        private bool _isBuilt;

        public Binding()
        {
            Service = typeof(T);
            Implementation = typeof(T);
        }

        public Type Service { get; private set; }

        public Type Implementation { get; private set; }

        public bool IsSingleton { get; private set; }

        public IBindingInSyntax<T> To<TImplementation>() where TImplementation : T
        {
            Implementation = typeof(TImplementation);
            return this;
        }

        public IBindingInSyntax<T> ToSelf()
        {
            Implementation = typeof(T);
            return this;
        }

        public void InSingletonScope()
        {
            IsSingleton = true;
        }

        public void InTransientScope()
        {
            IsSingleton = false;
        }

        public object Resolve(Func<Type, object> build)
        {
            if (!IsSingleton)
                return build(Implementation);

            // The first resolve builds the instance under the binding's lock; every later one,
            // on any thread, gets that same instance.
            lock (_sync)
            {
                if (!_isBuilt)
                {
                    _instance = build(Implementation);
                    _isBuilt = true;
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// A binding seen apart from its service's type parameter.
    /// </summary>
    public interface IBinding
    {
        Type Service { get; }

        Type Implementation { get; }

        bool IsSingleton { get; }

        /// <summary>
        /// Returns the instance for this binding, calling <paramref name="build"/> with the
        /// implementation type whenever a new one is needed.
        /// </summary>
        object Resolve(Func<Type, object> build);
    }
}
