namespace GARVOLIX.PluginCore.Exceptions
{
    /// <summary>
    /// Defines the <see cref="BusinessLogicException" />
    /// </summary>
    public class BusinessLogicException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BusinessLogicException" /> class.
        /// </summary>
        /// <param name="message">The message<see cref="string" /></param>
        /// <param name="innerException">The innerException<see cref="System.Exception" /></param>
        public BusinessLogicException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BusinessLogicException" /> class.
        /// </summary>
        /// <param name="message">The message<see cref="string" /></param>
        public BusinessLogicException(string message)
            : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BusinessLogicException" /> class.
        /// </summary>
        public BusinessLogicException()
        {

        }
    }
}
