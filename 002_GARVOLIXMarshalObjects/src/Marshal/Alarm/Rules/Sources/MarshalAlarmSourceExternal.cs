/*
 * Alarm source raised externally by a user. It stores that user both by Guid and as a MarshalUser
 * reference, beside the inherited rule fields.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Base;
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources
{
    [Serializable]
    public class MarshalAlarmSourceExternal : MarshalAlarmSourceBase
    {
        private Guid _userGuid;
        private MarshalUser _user;

        public Guid UserGuid
        {
            get { return _userGuid; }
            set { _userGuid = value; }
        }

        public MarshalUser User
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}
