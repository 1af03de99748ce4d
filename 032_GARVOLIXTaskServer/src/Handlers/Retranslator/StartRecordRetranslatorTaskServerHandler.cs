/*
 * Starts retranslation of a recording for a client. The retranslator id comes from the client IP
 * and thread id, and the service is started asynchronously. Execute waits up to
 * RetranslatorWaitThread seconds, reads the task's result and stores it on the server task.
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
    public class StartRecordRetranslatorTaskServerHandler : ServerTaskHandlerBase<StartRecordRetranslatorServerTask>
    {
        #region Members

        private readonly IRetranslatorService _service = IoCServiceServer.Instance.Get<IRetranslatorService>();

        #endregion

        #region Methods

        public override void Execute(StartRecordRetranslatorServerTask task)
        {
            StartRetranslatorResult result = null;
            try
            {
                var retranslatorId = new RetranslatorId(task.ClientIp, task.ThreadId);
                var startTask = _service.StartAsync(retranslatorId, task.StartRecordInfo);
                startTask.Wait(System.TimeSpan.FromSeconds(ServerNodeParameters.Instance.RetranslatorWaitThread));
                result = startTask.Result;
            }
            catch (System.Exception e)
            {
                // On failure, the stored result carries the exception message with the error flag,
                // and the exception is rethrown after finally runs.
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
