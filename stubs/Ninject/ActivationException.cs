// Stand-in for Ninject's ActivationException: thrown by the kernel stand-in (StandardKernel.cs)
// when a service cannot be built.
using System;

namespace Ninject
{
    /// <summary>
    /// A service could not be resolved: no binding, no constructor that can be satisfied, more
    /// than one binding, or a cyclical dependency.
    /// </summary>
    [Serializable]
    public class ActivationException : Exception
    {
        public ActivationException(string message)
            : base(message)
        {
        }
    }
}
