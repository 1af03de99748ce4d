namespace GARVOLIX.Repository.Exception
{
    /// <summary>
    /// A repository operation that cannot be carried out: a row that is not found, or an object
    /// without a created, edited or deleted state to save.
    /// </summary>
    [System.Serializable]
    public class RepositoryException : System.Exception
    {
        public RepositoryException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// The message is a format string (e.g. a resource text with {0}) filled with the arguments.
        /// </summary>
        public RepositoryException(string format, params object[] args)
            : base(args == null || args.Length == 0 ? format : string.Format(format, args))
        {
        }
    }
}
