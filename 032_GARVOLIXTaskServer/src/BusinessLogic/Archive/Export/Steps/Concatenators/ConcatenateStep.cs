using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base;


namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Concatenators
{
    /// <summary>
    /// Class for concat exact two elements in a single execution.
    /// </summary>
    class ConcatenateStep : ConcatenateNStep
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConcatenateStep"/> class.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <param name="destExtFile">
        /// The destination Extended File.
        /// </param>
        public ConcatenateStep(IConcatenatorProvider provider, string destExtFile = ".mpeg")
            : base(provider, 2, destExtFile)
        {
        }
    }
}
