// Stand-in for Ninject's IKernel: the container interface the GARVOLIX IoC holders (IoCControls,
// IoCServiceViewModels, IoCServiceServer, IoCPluginCore, the plugins' IoCPlugin) take and bind into.
// Written from those callers; it carries only the calls they make.
using System;
using Ninject.Parameters;
using Ninject.Syntax;

namespace Ninject
{
    /// <summary>
    /// A container that holds bindings from a service type to what builds it, and resolves
    /// services by building them with their constructor arguments injected.
    /// </summary>
    public interface IKernel
    {
        /// <summary>
        /// Starts a binding for the service type <typeparamref name="T"/>.
        /// </summary>
        IBindingToSyntax<T> Bind<T>();

        /// <summary>
        /// Resolves the service <typeparamref name="T"/>; the parameters apply to the requested
        /// type's own constructor only. Throws <see cref="ActivationException"/> when it cannot.
        /// </summary>
        T Get<T>(params IParameter[] parameters);

        /// <summary>
        /// Resolves the service, or returns null when no binding for it exists and it cannot be
        /// bound to itself.
        /// </summary>
        object TryGet(Type service, params IParameter[] parameters);
    }
}
