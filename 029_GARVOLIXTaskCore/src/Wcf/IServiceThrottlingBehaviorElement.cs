namespace GARVOLIX.Task.Core.Wcf
{
    /// <summary>
    /// This element for ManageConfigElements
    /// </summary>
    public interface IServiceThrottlingBehaviorElement
    {
        /// <summary>
        /// These values are copied unchanged into ServiceThrottlingBehavior, which rejects values
        /// below 1.
        /// </summary>
        int MaxConcurrentCalls { get; }

        int MaxConcurrentInstances { get; }

        int MaxConcurrentSessions { get; }
    }
}
