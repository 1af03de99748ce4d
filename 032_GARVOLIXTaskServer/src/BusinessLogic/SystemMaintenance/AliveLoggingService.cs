/*
 * Implements IAliveLoggingService over a repository manager and a system log supplied through the
 * constructor. A service session counts as crashed when its record has a start but no stop time.
 */
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemMaintenance
{
    class AliveLoggingService : IAliveLoggingService
    {
        private readonly IRepositoryManager _repositoryManager;
        private readonly ISystemLogImp _systemLog;

        public AliveLoggingService(IRepositoryManager repositoryManager, ISystemLogImp systemLog)
        {
            _repositoryManager = repositoryManager;
            _systemLog = systemLog;
        }

        public void ProcessAppStart()
        {
        }

        public void ProcessAppStop()
        {
        }

        private void LogCurrentMoment(object state)
        {
        }

        /// <summary>
        /// Any non-null StopTime means a normal stop; only a missing StopTime returns true.
        /// </summary>
        private bool CheckLastSessionCrash(SessionInfo sessionInfo)
        {
            return sessionInfo.StopTime == null; //если был сделан start, но stop не было - значит наша служба отвалилась
        }
    }
}
