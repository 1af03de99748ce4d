using System;

namespace GARVOLIX.PluginCore.Results
{
    /// <summary>
    /// base model result for the selection of additional information
    /// </summary>
    [Serializable]
    public abstract class BaseInformationResult
    {
        /// <summary>
        /// execute task result
        /// </summary>
        public TaskExecuteResult ExecuteResult { get; private set; }

        /// <summary>
        /// new instance of BaseInformationResult 
        /// </summary>
        /// <param name="executeResult">execute task result</param>
        protected BaseInformationResult(TaskExecuteResult executeResult)
        {
            // Stored as given. Derived results pass their outcome up through this constructor and
            // cannot change it afterwards.
            ExecuteResult = executeResult;
        }
    }
}
