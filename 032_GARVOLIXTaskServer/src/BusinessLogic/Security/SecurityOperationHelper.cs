/*
 * Maps a security operation to the object type it applies to, using the numeric range of the
 * operation's enum value.
 */
using GARVOLIX.MarshalObjects.Marshal.Security;

namespace GARVOLIX.TaskServer.BusinessLogic.Security
{
    public static class SecurityOperationHelper
    {

        public static MarshalSecurityObjectType GetObjectType(this MarshalSecurityOperation mso)
        {
            var code = (int)mso;

            // Zero and negative codes never reach a range and get None; for example, code 150
            // gives Channel.
            if (code > 0 && code < 100)
            {
                return MarshalSecurityObjectType.System;
            }

            if (code >= 100 && code < 200)
            {
                return MarshalSecurityObjectType.Channel;
            }

            return MarshalSecurityObjectType.None;
        }
    }
}
