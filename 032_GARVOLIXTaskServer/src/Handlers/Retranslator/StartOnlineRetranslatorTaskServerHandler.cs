/*
 * Starts an online retranslation for a client, with the transport chosen from the current server's
 * retranslator configuration. Execute calls the service synchronously. It then stores the result,
 * or an error result made from the exception message, on the task before rethrowing.
 */
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Retranslator;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Retranslator
{
    /// <summary>
    /// Обработчик серверной задачи возобновления ретрансляции
    /// </summary>
    public class StartOnlineRetranslatorTaskServerHandler : ServerTaskHandlerBase<StartOnlineRetranslatorServerTask>
    {
        #region Members

        private readonly IRetranslatorService _service = IoCServiceServer.Instance.Get<IRetranslatorService>();

        #endregion

        #region Methods

        public override void Execute(StartOnlineRetranslatorServerTask task)
        {
            StartRetranslatorResult result = null;
            try
            {
                var retranslatorId = new RetranslatorId(task.ClientIp, task.ThreadId);

                // The third argument is true for every configured protocol other than UDP, and the
                // fourth is always false here.
                result = _service.Start(retranslatorId, task.StartOnlineInfo, !IsUdp(), false);
            }
            catch (System.Exception e)
            {
                result = new StartRetranslatorResult(e.Message, true);
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
                throw;
            }
            finally
            {
                task.Result = new BpResultData<StartRetranslatorResult>(result);
            }
        }

        /// <summary>
        /// The comparison ignores case, so "udp" and "Udp" both count as UDP.
        /// </summary>
        private bool IsUdp()
        {
            var prt = ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.Protocol;
            return prt.Equals("UDP", System.StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
