/*
 * Base for transport steps: it creates the temporary directory on construction if it is missing,
 * and it never deletes its input files after a run.
 */
using System.IO;
using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Transport;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Steps.Base
{
    internal abstract class TransportStepBase : ExportStepBase, ITransportStep
    {
        protected TransportStepBase(bool readOnlyInput, string destFileExt)
            : base(readOnlyInput, destFileExt)
        {
            if (!Directory.Exists(TemporaryDir))
            {
                Directory.CreateDirectory(TemporaryDir);
            }
        }

        /// <summary>
        /// Transport inputs are never queued for deletion, so their source files stay in place.
        /// </summary>
        protected override void DeleteUselessInput()
        {
            return;
        }
    }
}
