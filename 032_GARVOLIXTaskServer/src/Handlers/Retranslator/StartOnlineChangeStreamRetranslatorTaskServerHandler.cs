/*
 * Switches an online retranslation from one stream to another for a client. Execute identifies the
 * retranslator by client IP and thread id and calls the service synchronously with the old and new
 * online info. The service result, or an error result built from the exception message, is stored
 * on the task before any exception propagates.
 */
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Retranslator;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Retranslator
{
    /// <summary>
    /// Обработчик серверной задачи смены потока ретрансляции
    /// </summary>
    public class StartOnlineChangeStreamRetranslatorTaskServerHandler : ServerTaskHandlerBase<StartOnlineChangeStreamRetranslatorServerTask>
    {
        #region Members

        private readonly IRetranslatorService _service = IoCServiceServer.Instance.Get<IRetranslatorService>();

        #endregion

        #region Methos

        public override void Execute(StartOnlineChangeStreamRetranslatorServerTask task)
        {
            StartRetranslatorResult result = null;
            try
            {
                var retranslatorId = new RetranslatorId(task.ClientIp, task.ThreadId);
                result = _service.ChangeStream(retranslatorId, task.OldOnlineInfo, task.NewOnlineInfo);
            }
            catch (System.Exception e)
            {
                // The error flag is set on the result that finally stores, but the exception still
                // reaches the caller.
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

        #endregion
    }
}
