// Stand-in for Ninject's fluent binding syntax (Ninject.Syntax): the Bind<T>().To<TImpl>() /
// ToSelf() and InSingletonScope() / InTransientScope() calls the GARVOLIX IoC holders make.
namespace Ninject.Syntax
{
    /// <summary>
    /// Names what a bound service is built from.
    /// </summary>
    public interface IBindingToSyntax<T>
    {
        /// <summary>
        /// Builds the service from <typeparamref name="TImplementation"/>.
        /// </summary>
        IBindingInSyntax<T> To<TImplementation>() where TImplementation : T;

        /// <summary>
        /// Builds the service from its own type.
        /// </summary>
        IBindingInSyntax<T> ToSelf();
    }

    /// <summary>
    /// Names how long a built instance is kept.
    /// </summary>
    public interface IBindingInSyntax<T>
    {
        /// <summary>
        /// One instance for the kernel: the first resolve builds it, later ones return it.
        /// </summary>
        void InSingletonScope();

        /// <summary>
        /// A new instance on every resolve (what a binding does when no scope is named).
        /// </summary>
        void InTransientScope();
    }
}
