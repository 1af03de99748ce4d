using System;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.Client.ConfigWindows
{
    /// <summary>
    /// Which window layout a user gets on a workplace (MarshalConfigUserWindow).
    /// </summary>
    public class clConfigUserWindow : clObject
    {
        public Guid UserGuid { get; set; }
        public Guid ConfigClientGuid { get; set; }
        public Guid ConfigWindowGuid { get; set; }
        public clConfigWindow ConfigWindow { get; set; }

        public clConfigUserWindow(MarshalConfigUserWindow mConfigUserWindow)
        {
            Guid = mConfigUserWindow.Guid;
            IsCreated = mConfigUserWindow.IsCreated;
            IsEdited = mConfigUserWindow.IsEdited;
            IsDeleted = mConfigUserWindow.IsDeleted;
            UserGuid = mConfigUserWindow.UserGuid;
            ConfigClientGuid = mConfigUserWindow.ConfigClientGuid;
            ConfigWindowGuid = mConfigUserWindow.ConfigWindowGuid;
            if (mConfigUserWindow.ConfigWindow != null)
            {
                ConfigWindow = new clConfigWindow(mConfigUserWindow.ConfigWindow);
            }
        }

        /// <summary>
        /// The layout of the user on the workplace with the given address and name (this
        /// workplace's name when none is given); null when none is set.
        /// </summary>
        public static clConfigUserWindow GetForUser(Guid userGuid, string clientIp, string workplaceName = null)
        {
            var mConfigUserWindow = ProcessManager.GetConfigUserWindowFacade()
                .GetByUserGuid(userGuid, clientIp, workplaceName ?? ClientParameters.WorkplaceName);
            return mConfigUserWindow != null ? new clConfigUserWindow(mConfigUserWindow) : null;
        }
    }
}
