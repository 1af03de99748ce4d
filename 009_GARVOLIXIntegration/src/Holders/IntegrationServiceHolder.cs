/*
 * Exposes one shared IntegrationServiceHolder through the static Instance field; the private
 * constructor prevents any other instance from being created.
 */
using GARVOLIX.Task.Core.Wcf.Holders;

namespace GARVOLIX.Integration.Holders
{
    public class IntegrationServiceHolder : NodeBaseHolder
    {
        #region Singleton implementation

        private IntegrationServiceHolder()
        {
        }

        public static readonly IntegrationServiceHolder Instance = new IntegrationServiceHolder();

        #endregion
    }
}
