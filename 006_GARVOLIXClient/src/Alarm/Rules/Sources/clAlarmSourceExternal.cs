using System;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;

namespace GARVOLIX.Client.Alarm.Rules.Sources
{
    /// <summary>
    /// An alarm raised from a client by a user (MarshalAlarmSourceExternal).
    /// </summary>
    public class clAlarmSourceExternal : clAlarmSourceBase
    {
        public Guid UserGuid { get; set; }

        public clUser User { get; set; }

        public clAlarmSourceExternal()
        {
        }

        public clAlarmSourceExternal(MarshalAlarmSourceExternal mSource)
        {
            UpdateBase(mSource);
            UserGuid = mSource.UserGuid;
            User = mSource.User != null ? new clUser(mSource.User) : null;
        }

        public override MarshalAlarmSourceBase CreateMarshal()
        {
            return FillMarshal(new MarshalAlarmSourceExternal { UserGuid = User != null ? User.Guid : UserGuid });
        }

        /// <summary>
        /// Two external sources are the same source when they name the same user.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as clAlarmSourceExternal;
            return other != null && other.UserGuid == UserGuid;
        }

        public override int GetHashCode()
        {
            return UserGuid.GetHashCode();
        }
    }
}
