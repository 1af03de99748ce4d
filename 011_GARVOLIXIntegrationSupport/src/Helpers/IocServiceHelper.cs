/*
 * Exposes static properties that each resolve a service interface from the task server's IoC
 * container on every read. Nothing is cached in this class, so whether two reads return the same
 * object depends on how the container registered the service. Helpers and implementation classes
 * reach perimeter, archive, schedule, user, channel and alarm services through it, as
 * AutorizationHelper does with UserFacade.
 */
using GARVOLIX.Repository.Interfaces.Devices;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.TaskServer.Wcf.Contracts;

namespace GARVOLIX.IntegrationSupport.Helpers
{
    public class IoCServiceHelper
    {
        #region Properties

        public static ISystemPerimeter SystemPerimeter
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<ISystemPerimeter>(); }
        }

        public static IArchiveManager ArchiveManager
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IArchiveManager>(); }
        }

        public static IScheduleFacade ScheduleFacade
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IScheduleFacade>(); }
        }

        #region ArchiveService

        /// <summary>
        /// Gives the RTSP repository, resolved from the same container as the facades below.
        /// </summary>
        public static IRtspRepository RtspRepository
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IRtspRepository>(); }
        }

        #endregion ArchiveService

        #region TaskServer.Interface

        /// <summary>
        /// The property name differs from the type it resolves, which is
        /// IAuthorizationManagerFacade.
        /// </summary>
        public static IAuthorizationManagerFacade AccountController
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IAuthorizationManagerFacade>(); }
        }

        public static IArchiveEventFacade ArchiveEventFacade
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IArchiveEventFacade>(); }
        }

        public static ISystemLogFacade SystemLog
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<ISystemLogFacade>(); }
        }

        public static IAlarmRuleFacade AlarmRuleFacade
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IAlarmRuleFacade>(); }
        }

        /// <summary>
        /// Internal, so only code in this assembly can reach the alarm execution facade through
        /// here.
        /// </summary>
        internal static IAlarmServiceExecuteFacade AlarmServiceExecute
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IAlarmServiceExecuteFacade>(); }
        }

        /// <summary>
        /// Supplies both GetByLogin and CheckPassword for AutorizationHelper.
        /// </summary>
        public static IUserFacade UserFacade
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IUserFacade>(); }
        }

        public static ISurvGridFacade SurvGridManager
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<ISurvGridFacade>(); }
        }

        public static IRecordFilesFacade RecordFilesFacade
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IRecordFilesFacade>(); }
        }

        public static IChannelFacade ChannelFacade
        {
            get { return TaskServer.IoCServiceServer.Instance.Get<IChannelFacade>(); }
        }

        #endregion TaskServer.Interface

        #endregion Properties
    }
}
