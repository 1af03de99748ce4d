/*
 * Stops a client's retranslation, identified by client IP and thread id, and stores a short text
 * outcome on the task.
 */
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Retranslator;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Retranslator
{
    /// <summary>
    /// Обработчик серверной задачи остановки ретрансляции
    /// </summary>
    public class StopRetranslatorTaskServerTaskHandler : ServerTaskHandlerBase<StopRetranslatorServerTask>
    {
        #region Members

        private readonly IRetranslatorService _service = IoCServiceServer.Instance.Get<IRetranslatorService>();

        #endregion

        #region Methods

        public override void Execute(StopRetranslatorServerTask task)
        {
            // Stays "stop success" unless the service throws, in which case the exception message
            // replaces it. Finally stores either text, and then the exception is rethrown.
            string result = "stop success";
            try
            {
                var retranslatorId = new RetranslatorId(task.ClientIp, task.ThreadId);
                _service.Stop(retranslatorId);
            }
            catch (System.Exception e)
            {
                result = e.Message;
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
                throw;
            }
            finally
            {
                task.Result = new BpResultData<string>(result);
            }
        }

        #endregion
    }
}
