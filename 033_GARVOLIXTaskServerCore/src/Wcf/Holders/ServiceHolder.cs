/*
 * A process-wide NodeBaseHolder. Its private constructor makes Instance the only holder, and that
 * is the registry WcfStarter walks to open hosts.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;

namespace GARVOLIX.TaskServer.Core.Wcf.Holders
{
    /// <summary>
    /// Обертка для сервисов
    /// </summary>
    public class ServiceHolder : NodeBaseHolder
    {
        #region .ctors

        private ServiceHolder() { }

        #endregion

        /// <summary>
        /// Экземпляр для хранения сервисов
        /// </summary>
        public static readonly ServiceHolder Instance = new ServiceHolder();

    }
}
