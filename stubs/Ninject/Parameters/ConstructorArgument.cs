// Stand-in for Ninject's parameters (Ninject.Parameters): IParameter and ConstructorArgument, which
// IoCControls.GetByInterface hands to the kernel to pass values to constructor parameters by name.
namespace Ninject.Parameters
{
    /// <summary>
    /// A value handed to the kernel with a resolve request.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// The name of the constructor parameter the value is for.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The value passed.
        /// </summary>
        object Value { get; }
    }

    /// <summary>
    /// A value for the constructor parameter of the given name on the requested type.
    /// </summary>
    public class ConstructorArgument : IParameter
    {
        public ConstructorArgument(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
