namespace GARVOLIX.MarshalObjects.MethodCallService
{
    /// <summary>
    /// Base for <see cref="IMethodCallService"/> wrappers: Start is called before the method and
    /// Finish after it. Disposing a started wrapper that was not finished calls Finish, so the
    /// wrapper can be used in a using block.
    /// </summary>
    public abstract class MethodCallServiceBase : IMethodCallService
    {
        protected bool _isStarted;
        protected bool _isFinished;

        public abstract void Start();

        public abstract void Finish();

        public void Dispose()
        {
            if (_isStarted && !_isFinished)
            {
                Finish();
            }
        }
    }
}
