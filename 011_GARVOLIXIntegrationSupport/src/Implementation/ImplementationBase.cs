/*
 * Gives integration implementations shared channel lookup and access checks. Channels come either
 * from the live system perimeter or from the channel facade, and a missing channel raises
 * PerimeterChannelIsErrorException instead of returning null.
 */
using System;
using GARVOLIX.IntegrationInterface.Exceptions;
using GARVOLIX.IntegrationSupport.Helpers;
using GARVOLIX.IntegrationSupport.Session;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.IntegrationSupport.Implementation
{
    public abstract class ImplementationBase
    {
        #region Fields

        /// <summary>
        /// Each derived instance gets its own LoggerHelper, while the serializer cache inside it is
        /// static and shared.
        /// </summary>
        protected readonly LoggerHelper _loggerHelper = new LoggerHelper();

        #endregion Fields

        #region Methods

        protected static MarshalChannel GetChannel(Guid deviceGuid, int channelNumber)
        {
            return GetChannelInternal(deviceGuid, channelNumber);
        }

        static MarshalChannel GetChannelInternal(Guid deviceGuid, int channelNumber)
        {
            var channel = IoCServiceHelper.SystemPerimeter.GetChannelByNumber(deviceGuid, channelNumber);
            if (channel == null)
            {
                throw new PerimeterChannelIsErrorException();
            }

            return channel;
        }

        protected MarshalChannel GetChannelFromDb(Guid channelGuid)
        {
            var channel = IoCServiceHelper.ChannelFacade.GetByGuid(channelGuid);
            if (channel == null)
            {
                throw new PerimeterChannelIsErrorException();
            }

            return channel;
        }

        /// <summary>
        /// Access is allowed when the session's user holds the configured admin role or lists the
        /// channel guid. For example, a non-admin user whose channels are {A, B} passes for A and
        /// fails for C.
        /// </summary>
        protected bool IsAllowChannel(Guid sessionGuid, Guid channelGuid)
        {
            var user = SessionClient.Instance.GetUser(sessionGuid);
            var roleAdmin = ServerNodeParameters.Instance.CommonParameters.RoleAdmin;
            return user.Roles.Contains(roleAdmin) || user.Channels.Contains(channelGuid);
        }

        /// <summary>
        /// Throws SecurityAccessChannelException on denial, so callers can check access in one
        /// line.
        /// </summary>
        protected void CheckAllowChannel(Guid sessionGuid, Guid channelGuid)
        {
            if (!IsAllowChannel(sessionGuid, channelGuid)) throw new SecurityAccessChannelException();
        }
        #endregion
    }
}
